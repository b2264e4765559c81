/*
 * Gives the TAGUS world a fresh, empty achievement map in the caller's dictionary, replacing any
 * existing entry, and registers no achievement groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievements_Tagus
{
	static public void Create(ref System.Collections.Generic.Dictionary<WorldGame.WorldType, System.Collections.Generic.Dictionary<string, Achievement>> kWorldsAchies)
	{		
		WorldGame.WorldType kWorld = WorldGame.WorldType.TAGUS;
		kWorldsAchies[kWorld] = new System.Collections.Generic.Dictionary<string, Achievement>();
		AchievementsManager kMan = AchievementsManager.Instance;
		
	}
}
