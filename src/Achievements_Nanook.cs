/*
 * Fills the NANOOK world's table, the first one CreateAchievements builds, with 27 achievements
 * through AchievementsManager.AddAchievement. Each call gives a general ID, which AddStep uses to
 * find the achievement, and one to three steps. Each step passes an ID, a title, a description, an
 * item ID with an amount, and a final number. For counted goals such as Drink 3 Potions, that
 * final number equals the count in the description.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------------------------
public class Achievements_Nanook
{
	//----------------------------------------------------------------
	public Achievements_Nanook()
	{

	}
	//----------------------------------------------------------------
	public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
	{
		WorldGame.WorldType eW = WorldGame.WorldType.NANOOK;
		// The map must be in place before the first AddAchievement call below, which indexes it by
		// this world.
		kWorldsAchies[eW] = new Dictionary<string, Achievement>();

		AchievementsManager kMgr = AchievementsManager.Instance;
		// Three steps of one achievement: game code calls AddStep("CompleteQuests", n) and the
		// manager advances whichever step is current. The same general ID exists in the EPOS
		// table, which works because each world has its own map.
		kMgr.AddAchievement("CompleteQuests", eW, new AchievementData("00_3q", "Apprentice Traveller", "Complete 5 Quests", Item.ItemID.Gold, 100, 5), new AchievementData("00_10q", "Journeyman Traveller", "Complete 15 Quests", Item.ItemID.Gem, 1, 15), new AchievementData("00_20q", "Loremaster", "Complete 35 Quests", Item.ItemID.Gem, 1, 35));

		// The final numbers 500, 3500 and 15000 match the gold totals in the descriptions, so the
		// counter here has to reach gold amounts, not a number of pickups.
		kMgr.AddAchievement("CollectGold", eW, new AchievementData("01_1kgd", "Fistful of Gold", "Collect 500 Gold", Item.ItemID.Gold, 120,500), new AchievementData("01_15kgd", "A Bag Full of Gold", "Collect 3500 Gold", Item.ItemID.Gem, 1, 3500), new AchievementData("01_150kgd", "Greedy", "Collect 15.000 Gold", Item.ItemID.Gem, 2, 15000));

		kMgr.AddAchievement("CollectGems", eW, new AchievementData("02_500gm", "My Bag Shines", "Collect 10 Gems", Item.ItemID.Gold, 200, 10));

		kMgr.AddAchievement("DrinkPots", eW, new AchievementData("03_3p", "Trust ye Doc!", "Drink 3 Potions", Item.ItemID.Gold, 150, 3), new AchievementData("03_5p", "Hard times", "Drink 10 Potions", Item.ItemID.Gold, 250, 10), new AchievementData("03_10p", "Cheers!", "Drink 20 Potions", Item.ItemID.Gem, 1, 20));

		kMgr.AddAchievement("CollectStuff", eW, new AchievementData("21_clcnk1", "Picking stuff", "Collect 15 items", Item.ItemID.Gold, 100, 15), new AchievementData("21_clcnk2", "Can't stop picking stuff", "Collect 50 items", Item.ItemID.Gem, 1, 50), new AchievementData("21_clcnk3", "The Harvester", "Collect 225 items", Item.ItemID.Gem, 2, 225));
		
		kMgr.AddAchievement("TapTap", eW, new AchievementData("05_500tt", "Tap tap .. who's there?", "Collect 500 Gold coins by tapping on the environment", Item.ItemID.Gem, 1, 500));

		// A single-step goal with a final 1, like this one, completes on the first AddStep with a
		// count of at least 1. In the percentage a completed single-step achievement counts
		// triple: 100/27/3 is 1.2346, plus 0.01 gives 1.2446, so it adds about 3.73.
		kMgr.AddAchievement("SwordMax", eW, new AchievementData("06_swmax", "Blade Master", "Upgrade your sword level", Item.ItemID.Gem, 1, 1));

		kMgr.AddAchievement("ScareRabbits", eW, new AchievementData("08_sdhnk1", "Scare the hare", "Scare 10 rabbits", Item.ItemID.Gold, 100, 10), new AchievementData("08_sdhnk2", "Hush Hush", "Scare 20 rabbits", Item.ItemID.Gold, 260, 20), new AchievementData("08_sdhnk3", "Bunny-Bully", "Scare 40 rabbits", Item.ItemID.Gem, 1, 40));
		
		// Step IDs like 22_fndtr1 are keys in the manager's dictionary of all steps, so a new step
		// needs an ID that no world uses.
		kMgr.AddAchievement("FindTreasures", eW, new AchievementData("22_fndtr1", "Treasure Hunter", "Find and open 7 Treasure chests", Item.ItemID.Gold, 150, 7), new AchievementData("22_fndtr2", "Don't need a map", "Find and open 17 Treasure chests", Item.ItemID.Gem, 1, 17), new AchievementData("22_fndtr3", "Icy Plains Master", "Find and open 30 Treasure chests", Item.ItemID.Gem, 3, 30));
		
		kMgr.AddAchievement("TrustyShield", eW, new AchievementData("09_trshld", "Trusty Shield", "Block (or perfect block) 25 attacks", Item.ItemID.Gold, 120, 25), new AchievementData("09_irnshld", "Iron Tower", "Block (or perfect block) 75 attacks", Item.ItemID.Gold, 220, 75), new AchievementData("09_tbasti", "The Bastion", "Block (or perfect block) 300 attacks", Item.ItemID.Gem, 1, 300));

		kMgr.AddAchievement("StreetFighter", eW, new AchievementData("11_combmastr1", "Determined Fighter", "Execute 20 combos with at least 6 hits", Item.ItemID.Gold, 150, 20), new AchievementData("11_combmastr2", "Relentless Fighter", "Execute 80 combos with at least 6 hits", Item.ItemID.Gold, 260, 80), new AchievementData("11_combmastr3", "The Fury", "Execute 300 combos with at least 6 hits", Item.ItemID.Gem, 1, 300));

		kMgr.AddAchievement("TheWall", eW, new AchievementData("10_twall", "The Wall", "Execute 20 perfect blocks", Item.ItemID.Gold, 150, 20));

		kMgr.AddAchievement("Evader", eW, new AchievementData("12_evadr1", "Nimble Fighter", "Evade 25 attacks", Item.ItemID.Gold, 120, 25), new AchievementData("12_shadw2", "The Shadow", "Evade 100 attacks", Item.ItemID.Gold, 250, 100), new AchievementData("12_ghost3", "The Ghost", "Evade 250 attacks", Item.ItemID.Gem, 1, 250));

		kMgr.AddAchievement("StrongAttack", eW, new AchievementData("28_strAttack1", "Power Hitter", "Execute 10 charged attacks", Item.ItemID.Gold, 100, 10), new AchievementData("28_strAttack2", "Mighty Blows", "Execute 50 charged attacks", Item.ItemID.Gem, 1, 50), new AchievementData("28_strAttack3", "The Hammer", "Execute 150 charged attacks", Item.ItemID.Gem, 2, 150));

		kMgr.AddAchievement("KillLesserMobs", eW, new AchievementData("14_kllmobs1", "Pest control", "Defeat 10 Lesser Monsters", Item.ItemID.Gold, 100, 10), new AchievementData("14_kllmobs2", "Fight for the Glory", "Defeat 50 Lesser Monsters", Item.ItemID.Gold, 250, 50), new AchievementData("14_kllmobs3", "Hand of Justice", "Defeat 160 Lesser Monsters", Item.ItemID.Gem, 1, 160));

		kMgr.AddAchievement("ReachLv12", eW, new AchievementData("13_rchlvlnk2", "Winter Hero", "Reach Equipment Level 12", Item.ItemID.Gem, 3, 1));
		
		// The descriptions give miles while the final numbers are 1000, 5000 and 15000, so each
		// mile in the text stands for 1000 counted units.
		kMgr.AddAchievement("Walk", eW, new AchievementData("16_wlkmls", "My Feet Hurt", "Walk for 1 mile", Item.ItemID.Gold, 120, 1000), new AchievementData("16_wlkmls2", "A Long Journey", "Walk for 5 miles", Item.ItemID.Gem, 1, 5000), new AchievementData("16_wlkmls3", "Next time bring Storm along", "Walk for 15 miles", Item.ItemID.Gem, 2, 15000));
		
		// The middle step uses Potion as its item ID, so steps of one achievement can mix item
		// types.
		kMgr.AddAchievement("RepairShield", eW, new AchievementData("18_rprshnk1", "Brand New", "Repair your shield 5 times", Item.ItemID.Gold, 100, 5), new AchievementData("18_rprshnk2", "Shiny New", "Repair your shield 12 times", Item.ItemID.Potion, 1, 12), new AchievementData("18_rprshnk3", "A Friend Restored", "Repair your shield 30 times", Item.ItemID.Gem, 1, 30));

		kMgr.AddAchievement("Revive", eW, new AchievementData("19_rvvcnk", "While there's blood in my veins", "Revive once", Item.ItemID.Potion, 1, 1));
		
		kMgr.AddAchievement("AduroChest", eW, new AchievementData("15_amcnk", "Aduro's Gambit", "Open Aduro's Magic Chest 10 times", Item.ItemID.Gem, 1, 10));
		
		kMgr.AddAchievement("Rest", eW, new AchievementData("20_rstnk", "Call it a day", "Use the Tent to rest with less than 15 hp", Item.ItemID.Potion, 1, 1));

		kMgr.AddAchievement("Blessed", eW, new AchievementData("25_blessed", "Blessed", "Use Aduro's Blessing once", Item.ItemID.Potion, 1, 1));

		kMgr.AddAchievement("SecretWall", eW, new AchievementData("26_secretWall", "Concealed riches", "Open a secret wall", Item.ItemID.Gold, 100, 1));

		// The IDs 25_blessed and 25_dscfwrvr start alike but differ as whole strings, which is all
		// the dictionary compares.
		kMgr.AddAchievement("DiscoverFrostwindRiver", eW, new AchievementData("25_dscfwrvr", "Beautiful Nature", "Discover the Frostwind River viewpoint", Item.ItemID.Gold, 150, 1));
		
		// The 35-second limit is not part of the data here; the step only counts to 1.
		kMgr.AddAchievement("WinFastBattle", eW, new AchievementData("17_fstbtlnk", "I'm in a hurry", "Win a level 4 battle in less than 35 seconds", Item.ItemID.Gem, 1, 1));
		
		kMgr.AddAchievement("WinCleanBattle", eW, new AchievementData("23_cleanbtlnk", "Not a scratch", "Win a level 4 battle without taking damage", Item.ItemID.Gold, 250, 1));
		
		kMgr.AddAchievement("NoShield", eW, new AchievementData("24_noShield", "Shield? What shield?", "Win a level 4 battle without blocking", Item.ItemID.Gold, 300, 1));

	}
}
