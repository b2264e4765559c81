/*
 * One SimpleSQL row of a player's progress keyed by PlayerWorldID: level and experience, equipment
 * levels, health, shield energy, last gate and temporary treasure count.
 */
using UnityEngine;
using SimpleSQL;

public class PlayerData 
{
	[PrimaryKey]
	public string PlayerWorldID { get; set; }
	public int PlayerLevel { get; set; }
	public int PlayerExp { get; set; }
	public int PlayerExpNext { get; set; }
	public int ArmorLevel { get; set; }
	public int SwordLevel { get; set; }
	public int ShieldLevel { get; set; }
	public int CurrentHP { get; set; }
	public int CurrentShieldEnergy { get; set; }
	public string LastGateName  { get; set; }
	public int TempCollectedTreasures  { get; set; }

	public PlayerData()
	{
		this.PlayerLevel = 1;
		this.PlayerExp = 0;
		// The level-2 threshold and starting shield energy come from BeastQuestDataLoader config,
		// so the loader must be available whenever a row is constructed.
		this.PlayerExpNext = (int)BeastQuestDataLoader.Instance.GetConfigValue("XPNeedToLevelUp2");
		this.ArmorLevel = 1;
		this.SwordLevel = 1;
		this.ShieldLevel = 1;
		this.CurrentHP = 100;
		this.CurrentShieldEnergy = (int)BeastQuestDataLoader.Instance.GetConfigValue("Start_Shield_Energy");
		LastGateName = "TP_BaseCamp";
		

	}
}
