/*
 * Registers an empty achievement map for the ARCTA world in the shared table, replacing any map
 * already stored there; with no entries, AddStep in that world logs a warning and returns.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------------------------
public class Achievements_Arcta 
{
	//----------------------------------------------------------------
	public Achievements_Arcta()
	{

	}
	//----------------------------------------------------------------
	public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
	{
		WorldGame.WorldType eW = WorldGame.WorldType.ARCTA;
		kWorldsAchies[eW] = new Dictionary<string, Achievement>();

		AchievementsManager kMgr = AchievementsManager.Instance;
	}
}
