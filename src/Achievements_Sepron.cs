/// <summary>
/// Registers the achievement set for the SEPRON world. Create first gives that world a fresh, empty
/// inner map in the caller's dictionary. It then hands each achievement group to the shared
/// AchievementsManager as a string key plus an array of tiers. Each tier is an AchievementData
/// built from an id, a title, a description, a reward item, a reward amount and a count. For goals
/// that count repeated actions the count matches the description, as in "Complete 30 Quests" with
/// 30, while one-off goals such as the 25-pound fish pass 1. Multi-tier groups list their tiers
/// with rising counts, e.g. kills at 10, 35 and 150.
/// </summary>
public class Achievements_Sepron
{
	/// <summary>
	/// Static, so it is called on the class with the shared outer map, whose keys are world types
	/// and whose values map strings to Achievement. A null map throws at the first indexer
	/// assignment, before the manager is touched. Running it twice repeats every AddAchievement
	/// call with the same keys and world, and the manager decides what happens to those repeats.
	/// </summary>
	static public void Create(ref System.Collections.Generic.Dictionary<WorldGame.WorldType, System.Collections.Generic.Dictionary<string, Achievement>> kWorldsAchies)
	{		
		// Held once so that the outer key set on the next line and the world argument of every
		// AddAchievement call below always agree. Changing this one value moves the whole set to
		// another world.
		WorldGame.WorldType kWorld = WorldGame.WorldType.SEPRON;
		// Assigns through the indexer, so an existing SEPRON entry is replaced rather than merged,
		// and a missing one is added. The new map is already in place and empty when the first
		// group is registered.
		kWorldsAchies[kWorld] = new System.Collections.Generic.Dictionary<string, Achievement>();
		// Fetched once and reused for every group below, so all registrations for this world go
		// through this single instance.
		AchievementsManager kMan = AchievementsManager.Instance;
	
		/* CompleteQuests */
		kMan.AddAchievement("CompleteQuests", kWorld, new AchievementData[]{
		new AchievementData("spr00_3q1", "Beachcomber", "Complete 3 Quests", Item.ItemID.Gold, 100, 3),
		new AchievementData("spr00_10q2", "The Pirate", "Complete 15 Quests", Item.ItemID.Gem, 1, 15),
		new AchievementData("spr00_20q3", "Lord of the Islands", "Complete 30 Quests", Item.ItemID.Gem, 2, 30)
		});
	
		/* TapCoconuts */
		kMan.AddAchievement("TapCoconuts", kWorld, new AchievementData[]{
		new AchievementData("spr01_coco1", "Coco-man", "Collect 10 coconuts", Item.ItemID.Gold, 100, 10),
		new AchievementData("spr01_coco2", "Nutfreak", "Collect 30 coconuts", Item.ItemID.Gem, 1, 30),
		new AchievementData("spr01_coco3", "Cocolord", "Collect 50 coconuts", Item.ItemID.Gem, 2, 50)
		});	
	  
		/* ShieldMaster */
		kMan.AddAchievement("ShieldMaster", kWorld, new AchievementData[]{
		new AchievementData("spr14_shieldMaster1", "Sturdy Shield", "Upgrade your shield 2 times", Item.ItemID.Gem, 1, 2)
		});	
		
		/* KillLesserMobs */
		kMan.AddAchievement("KillLesserMobs", kWorld, new AchievementData[]{
		new AchievementData("spr_kllmobs1", "Coastguard", "Defeat 10 Lesser Monsters", Item.ItemID.Gold, 100, 10),
		new AchievementData("spr_kllmobs2", "Champion", "Defeat 35 Lesser Monsters", Item.ItemID.Gold, 250, 35),
		new AchievementData("spr_kllmobs3", "Lethal weapon", "Defeat 150 Lesser Monsters", Item.ItemID.Gem, 1, 150)
		});	
	
		/* CatchFish */
		kMan.AddAchievement("CatchFish", kWorld, new AchievementData[]{
		new AchievementData("spr02_fsh1", "Fisherman's Friend", "Fish 10 fishes", Item.ItemID.Gold, 150, 10),
		new AchievementData("spr02_fsh2", "Angler", "Fish 25 fishes", Item.ItemID.Gem, 1, 25),
		new AchievementData("spr02_fsh3", "Master Angler", "Fish 50 fish", Item.ItemID.Gem, 2, 50)
		});
		
		/* HeavyFish */
		kMan.AddAchievement("HeavyFish", kWorld, new AchievementData[]{
		new AchievementData("spr03_hfsh1", "Heavy Lifting!", "Fish a 25 pounds fish", Item.ItemID.Gold, 200, 1)
		});			
	
		/* Fatality */
		kMan.AddAchievement("Fatality", kWorld, new AchievementData[]{
		new AchievementData("spr28_ftl1", "Final blow", "Defeat a lesser monsters with a charged attack", Item.ItemID.Gold, 100, 1),
		new AchievementData("spr28_ftl2", "This will leave a mark", "Defeat 8 lesser monsters with a charged attack", Item.ItemID.Potion, 1, 8),
		new AchievementData("spr28_ftl3", "Stylish finisher", "Defeat 30 lesser monsters with a charged attack", Item.ItemID.Gem, 1, 30)
		});		
	
		/* FindTreasures */
		kMan.AddAchievement("FindTreasures", kWorld, new AchievementData[]{
		new AchievementData("spr_fndtr1", "Treasure Digger", "Find and open 5 Treasure chests", Item.ItemID.Gold, 150, 5),
		new AchievementData("spr_fndtr2", "Treasure Hunter", "Find and open 15 Treasure chests", Item.ItemID.Gem, 1, 15),
		new AchievementData("spr_fndtr3", "Every nook and cranny", "Find and open 28 Treasure chests", Item.ItemID.Gem, 3, 28)
		});		
		
		/* BlockOrEvade */
		kMan.AddAchievement("BlockOrEvade", kWorld, new AchievementData[]{
		new AchievementData("spr_safe1", "Play it safe", "Block or evade 15 attacks", Item.ItemID.Gold, 150, 15),
		new AchievementData("spr_safe2", "Could have been me", "Block or evade 150 attacks", Item.ItemID.Gem, 1, 150),
		new AchievementData("spr_safe3", "Untouchable", "Block or evade 500 attacks", Item.ItemID.Gem, 2, 500)
		});
		
		/* Gorged */
		kMan.AddAchievement("FishGorgedSalmon", kWorld, new AchievementData[]{
		new AchievementData("spr05_gslm1", "Engorged", "Fish the rare Gorged Salmon", Item.ItemID.Gold, 220, 1)
		});
	
		/* Rainbow */
		kMan.AddAchievement("FishRainbowSeabass", kWorld, new AchievementData[]{
		new AchievementData("spr06_mnry1", "Technicolor Fish", "Fish the legendary Rainbow Seabass", Item.ItemID.Gem, 1, 1)
		});		
	
		/* Terrorfish */
		kMan.AddAchievement("FishTerrorfish", kWorld, new AchievementData[]{
		new AchievementData("spr07_trf1", "Scary Waters", "Fish the fearsome Terrorfish", Item.ItemID.Gem, 1, 1)
		});
	
		/* Junk */
		kMan.AddAchievement("FishJunk", kWorld, new AchievementData[]{
		new AchievementData("spr08_pllw1", "Polluted Waters", "Fish 10 Junk items", Item.ItemID.Gem, 1, 10)
		});
	
		/* TapTapGem */
		kMan.AddAchievement("TapTapGem", kWorld, new AchievementData[]{
		new AchievementData("spr_500ttgem1", "Shiny surprise", "Collect 1 gem by tapping on the environment", Item.ItemID.Gold, 100, 1),
		new AchievementData("spr_500ttgem2", "Lucky me!", "Collect 3 gems by tapping on the environment", Item.ItemID.Gold, 250, 3),
		new AchievementData("spr_500ttgem3", "Gem fever", "Collect 6 gems by tapping on the environment", Item.ItemID.Gold, 500, 6)
		});					
	
		/* FasterThanLightning */
		kMan.AddAchievement("FasterThanLightning", kWorld, new AchievementData[]{
		new AchievementData("spr09_fasLig", "Faster Than Lightning", "Win a battle in 5 seconds or less", Item.ItemID.Gem, 1, 1)
		});
	
		/* Gold Bag */
		kMan.AddAchievement("GoldBag", kWorld, new AchievementData[]{
		new AchievementData("spr10_rbnhd", "Gold fever", "Collect 250 gold from gold satchels", Item.ItemID.Gem, 1, 250)
		});
	
		/* Kicking Day */
		kMan.AddAchievement("KickingDay", kWorld, new AchievementData[]{
		new AchievementData("spr27_kickingday", "Kicking Day", "Kick or be kicked 20 times", Item.ItemID.Gem, 1, 20)
		});
	
		/* SBS */
		kMan.AddAchievement("DiscoverSBS", kWorld, new AchievementData[]{
		new AchievementData("spr11_sbs", "Hail to the Crabs", "Discover the hidden Silent Bay", Item.ItemID.Gem, 1, 1)
		});
	
		/* No Evade */
		kMan.AddAchievement("NoEvades", kWorld, new AchievementData[]{
		new AchievementData("spr12_solid", "Stand your ground", "Win a level 4 battle without evading", Item.ItemID.Gold, 300, 1)
		});
	
		/* Sequences */ 
		kMan.AddAchievement("PerfectBlocksRow", kWorld, new AchievementData[]{
		new AchievementData("spr15_perfectRow", "Practices makes perfect", "Execute 3 perfect blocks in a row", Item.ItemID.Gold, 150, 1)
		});
	
		/* Big Damage */
		kMan.AddAchievement("BigDamage", kWorld, new AchievementData[]{
		new AchievementData("spr13_bigDamage1", "Burst of pain", "Inflict a total damage of 1000", Item.ItemID.Gold, 120, 1000),
		new AchievementData("spr13_bigDamage2", "Punishment", "Inflict a total damage of 8000", Item.ItemID.Gem, 1, 8000),
		new AchievementData("spr13_bigDamage3", "Wrecking Ball", "Inflict a total damage of 35000", Item.ItemID.Gem, 2, 35000)
		});
		
		/* Snapjaw Sight */
		kMan.AddAchievement("DiscoverSnapjawSight", kWorld, new AchievementData[]{
		new AchievementData("spr17_snpjw", "Wet feet", "Discover the Snapjaw Sight in the Muddy Basin", Item.ItemID.Gem, 1, 1)
		});
		
		/* Aduro's Magic Chest */
		kMan.AddAchievement("AduroChest", kWorld, new AchievementData[]{
		new AchievementData("spr18_adrch", "Magic Friend", "Open Aduro's Magic Chest 10 times", Item.ItemID.Gem, 1, 10)
		});	
		
		/* Armor Max */
		kMan.AddAchievement("ArmorMax", kWorld, new AchievementData[]{
		new AchievementData("spr19_shmax", "Warforged", "Upgrade your armor 6 times", Item.ItemID.Gem, 1, 6)
		});	
		
		/* Island */
		kMan.AddAchievement("Island", kWorld, new AchievementData[]{
		new AchievementData("spr20_isld", "Cast Away", "Discover the hidden Island", Item.ItemID.Gem, 1, 1)
		});	
		
		// The level number appears only in the key and in the description. The count passed is 1,
		// like the other one-off goals such as discovering the Island, and this tier's reward of 3
		// gems is the largest gem amount in the set, matched only by the top treasure tier.
		kMan.AddAchievement("ReachLv12", kWorld, new AchievementData[]{
		new AchievementData("spr21_rchlvl", "Ocean Dweller", "Reach Equipment Level 12", Item.ItemID.Gem, 3, 1)
		});			
	
	}
}
