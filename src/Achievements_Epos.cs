/*
 * Fills the EPOS world's table with five achievements through AchievementsManager.AddAchievement,
 * so Instance must already be set when Create runs. Only CompleteQuests has several steps; its
 * final numbers are 5, 12 and 25. The descriptions here hold a $ where the NANOOK entries write
 * the number out.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------------------------
public class Achievements_Epos
{
	//----------------------------------------------------------------
	public Achievements_Epos()
	{
	
	}
	//----------------------------------------------------------------
	public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
	{
		WorldGame.WorldType eW = WorldGame.WorldType.EPOS;
		// Assigning the map first is required, because AddAchievement indexes m_kWorldAchievements
		// by this world and throws if the key is absent.
		kWorldsAchies[eW] = new Dictionary<string, Achievement>();
		
		AchievementsManager kMgr = AchievementsManager.Instance;

		// These step IDs share one manager-wide dictionary with every other world's step IDs,
		// where a duplicate would throw.
		kMgr.AddAchievement("CompleteQuests", eW, new AchievementData("epos00_q1", "It's hot 'round here", "Complete $ Quests", Item.ItemID.Gold, 100, 5), 
													new AchievementData("epos00_q2", "The Burning Brave", "Complete $ Quests", Item.ItemID.Gem, 1, 12), 
														new AchievementData("epos00_q3", "Firelord", "Complete $ Quests", Item.ItemID.Gem, 2, 25));

		kMgr.AddAchievement("KillBats", eW, new AchievementData("epos01_bats1", "Robin is better", "Kill $ Bats", Item.ItemID.Gold, 100, 15));

		kMgr.AddAchievement("DestroyWithBow", eW, new AchievementData("epos02_bow1", "Bow Master : Elenna", "Destroy $ objects with Elenna's Bow", Item.ItemID.Gold, 100, 10));


		kMgr.AddAchievement("KillBlueMosquitos", eW, new AchievementData("epos03_mosq1", "A Shiny Presence", "Collect $ Gems from Sapphire Mosquitos", Item.ItemID.Gold, 300, 50));

		kMgr.AddAchievement("LongShot", eW, new AchievementData("epos04_longsht", "Eagle Eye", "Hit a target with the bow from a 45 yards distance or more", Item.ItemID.Gem, 1, 1));

	}
}
