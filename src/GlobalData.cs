/*
 * One SimpleSQL row of shared game state keyed by GlobalDataID: two stage unlocks, three started
 * flags, potion, gold and gem counts, attempt and no-win counters, and four Has flags. The
 * constructor leaves every field at its default.
 */
using UnityEngine;
using SimpleSQL;

public class GlobalData 
{
	[PrimaryKey]
	public string GlobalDataID { get; set; }
	public bool UnlockedStageNanook  { get; set; }
	public bool UnlockedStageSepron  { get; set; }

	public bool NanookStarted  { get; set; }
	public bool SepronStarted  { get; set; }
	public bool EposStarted  { get; set; }
	public int Potions { get; set; }
	public int Gold { get; set; }
	public int Gems { get; set; }
	public int AduroAttempts { get; set; }
	public int AduroNoWins { get; set; }
	public bool HasCoinsDoubler  { get; set; }
	public bool HasCoinsProtection  { get; set; }
	public bool HasCartographer  { get; set; }
	public bool HasCollector  { get; set; }

	public GlobalData()
	{
	

	}
}
