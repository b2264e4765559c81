/*
 * Registers an empty achievement map for the FERNO world in the shared table, replacing any map
 * already stored there; with no entries, AddStep in that world logs a warning and returns.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------------------------
public class Achievements_Ferno 
{
	//----------------------------------------------------------------
	public Achievements_Ferno()
	{

	}
	//----------------------------------------------------------------
	public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
	{
		WorldGame.WorldType eW = WorldGame.WorldType.FERNO;
		kWorldsAchies[eW] = new Dictionary<string, Achievement>();

		AchievementsManager kMgr = AchievementsManager.Instance;
	}
}
