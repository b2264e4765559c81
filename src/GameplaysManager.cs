/*
 * Runs the player's side of a battle as a single MonoBehaviour reached through Instance. It
 * derives health, shield and sword damage from upgrade levels, charms and active blessings, and
 * its private On... handlers, which Unity's SendMessage can reach by name, react to blocks,
 * evades, potions, death, revive and surrender. OnInitBattle must run first for each battle,
 * because it stores the BattleData and resets the per-battle counters that OnBattleSuccess and the
 * surrender coroutine later report to tracking. OnChangeGameplay switches the HUD between battle
 * phases and forwards the new phase to the beast, the battle object, the camera and the player.
 * Update drives the timed parts: the delayed HUD, the revive popup, combo expiry and the poison or
 * curse damage ticks.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameplaysManager : MonoBehaviour {
	public enum MinionAttackTypes {Triple, Double, SingleCompanion, DoubleCompanion, SingleCompanionFree};	
	public enum PlayerStatusChanges {normal, cursed, poisoned, slowed, paralyzed, burning};
	public enum GameplayTypes {None, Fight, Throw, Climb, Cutscene, Resist, Pump, OpenWorld, KillQTE, SpamBubbles}
	public enum GameplayChangeConditions {MovesMade, BeastHitsTaken, BeastDamageTaken, BeastHealthUnderPerc, Other, BeastHealthUnderPercAndAttack}	
	public struct HitByBeastData
	{		
		public AttackMoveData hitByMove;		
		public GameObject beastGO;		
		public Character characterComp;		
	}
	public struct MinionAttackRequest
	{
		public MoveData moveData;
		public float executionTime;
	}
	protected Gameplay[] gameplayList;
	protected CameraManager cameraManager;
	protected GameManager gameManager;
	protected HabitatsManager habitatsManager;	
	protected Character playerChar;
	protected GameObject playerGO;
	protected GameObject beastGO;
	protected BattleData currentBattleData;
	protected bool isFakeCutscene;
	/// <summary>
	/// Gold taken on the first death of a battle. A non-zero value means the loss is already
	/// applied, so later deaths skip it until a revive gives the gold back or surrender clears it.
	/// </summary>
	protected int coinsLost;
	/// <summary>
	/// Game time at which the revive popup should open; -1 means none is pending.
	/// </summary>
	protected float showSaveMePopupTime = -1;
	public GameplayTypes currentGameplayType;
	public int SuccessBattleCoins, SuccessBattleGems,SuccessBattlePotions,SuccessBattleXP;
	public Artifact.ArtifactTypes SuccessArtifact;
	protected int maxPotions;	
	/// <summary>
	/// Set when leaving KillQTE for a fight, so the HUD is shown on the next Update instead of at
	/// once.
	/// </summary>
	protected bool showDelayedHud;
	protected bool armorBoosterActive;
	protected bool shieldBoosterActive;
	protected bool swordBoosterActive;
	/// <summary>
	/// Game time of the next poison or curse tick; -1 means no ticks are scheduled. Phase changes
	/// and revives push it later to give the player a short grace period.
	/// </summary>
	protected float nextPlayerStatusUpdateTime = -1;
	private int numOfDeaths;
	protected PlayerStatusChanges currentPlayerStatus;
	/// <summary>
	/// Points in the current combo. It can be -1 right after a maximum combo, so the next plain hit
	/// lands on 0.
	/// </summary>
	protected int comboCount;
	/// <summary>
	/// Game time when the combo lapses. -1 means no timer is running, and blocks and evades only
	/// extend it while it is positive.
	/// </summary>
	protected float comboExpireTime = -1;	
	/// <summary>
	/// Set once, on the first switch into a fight phase, and -1 until then. Success and surrender
	/// subtract it from the current time to get the battle length in seconds.
	/// </summary>
	protected float battleStartTime = -1;
	protected UIIngamePage ingamePage;
	protected int playerTotalDamageReceived;	
	protected int playerTotalShieldDamage;
	protected int blockCount;
	protected int evades;
	protected int potionsUsedInBattle;
	/// <summary>
	/// Consecutive perfect blocks; any imperfect block or any hit resets it.
	/// </summary>
	protected int perfectBlocksInRow;
	/// <summary>
	/// Stat formula inputs read lazily from config. A value of zero or less means not loaded, so
	/// the getter fetches it again on every call until it is positive.
	/// </summary>
	protected int SwordStartValue, SwordIncreaseEachlevel, HealthIncreaseEachlevel, HealthStartValue, ShieldIncreaseEachlevel, ShieldStartValue;
	/// <summary>
	/// Coin cost per stat level, indexed by level minus one. Awake creates it with 18 entries and
	/// Start fills them; any entry at zero or less is refilled on demand.
	/// </summary>
	protected int[] SkillUpgradeCosts;
	public int RespawnTime_Min_Healing_Items;
	public int RespawnTime_Max_Healing_Items;
	public int RespawnTime_Min_Tapping_Items;
	public int RespawnTime_Max_Tapping_Items;
	public int itemFindingProb;
	public int itemFindingProbMC;
	/// <summary>
	/// Set by OnBattleSuccess and read when returning to the open world, to decide whether the
	/// restoration charm heals.
	/// </summary>
	public bool completedBattle;
	[HideInInspector]
	public float blockStunDamage = 20;
	[HideInInspector]
	public float evadeStunDamage = 35;
	protected float lastGemTime = -1;
	private const int armorBoosterCost = 4;
	private const int shieldBoosterCost = 4;	
	private const int swordBoosterCost = 4;

	public PlayerStatusChanges CurrentPlayerStatus
	{
	    get { return currentPlayerStatus;}
    }	
	public int NumDeaths
	{
		get {return numOfDeaths;}
	}
	
	public float BattleStartTime
	{
		get {return battleStartTime;}
	}

	public int PotionsUsedInBattle
	{
		get {return potionsUsedInBattle;}
	}	
	
	public bool IsFakeCutscene
	{
		get {return isFakeCutscene;}
		set {isFakeCutscene = value;}
	}
	
	/// <summary>
	/// Gem price of each revive, indexed by deaths so far; Start replaces these defaults with three
	/// config values.
	/// </summary>
	private int[] reviveGemCosts = new int[] {8,10,12}; 
	public int ReviveGemCost
	{
		get {
			// Indexes by deaths in this battle and clamps to the last entry, so the first revive
			// costs the first entry and the fourth and every later revive all cost the third.
			int revLevel = numOfDeaths;
			if (revLevel > reviveGemCosts.Length-1)
			{
				revLevel = reviveGemCosts.Length-1;
			}
			return reviveGemCosts[revLevel];		
		}
	}	

	/// <summary>
	/// Max health is the start value plus one increase per armor level above 1, plus the flat charm
	/// bonuses, plus the health blessing while it is active. For example, a start of 100, an
	/// increase of 10 and armor level 3 give 120 before bonuses.
	/// </summary>
	public int MaxPlayerHealthBasedOnRank()
	{
		int hp = 100;
		int amuletOfLifeValue = 0;		

		if (AmuletOfLife.EnabledAbility)
		{
			amuletOfLifeValue += AmuletOfLife.value1;	
		}
		if (EmblemOfTheCastle.EnabledAbility)
		{
			amuletOfLifeValue += (int)EmblemOfTheCastle.value1;	
		}
		
		if (this.HealthIncreaseEachlevel <= 0)
		{
			this.HealthIncreaseEachlevel = (int)BeastQuestDataLoader.Instance.GetConfigValue("Health_Increase_Each_Level");
		}
		if (this.HealthStartValue <= 0)
		{
			this.HealthStartValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Start_Health");
		}
		hp = this.HealthStartValue + this.HealthIncreaseEachlevel * (GameData.ArmorLevel-1) + amuletOfLifeValue;
		if (armorBoosterActive)
		{
			hp += (int)BeastQuestDataLoader.Instance.GetConfigValue("Health_Blessing");
		}
		return hp;
	}

	/// <summary>
	/// Same shape as health: the start value plus one increase per shield level above 1, plus the
	/// wolf, oak and castle emblem bonuses, plus the shield blessing while it is active.
	/// </summary>
	public int MaxPlayerShieldBasedOnRank()
	{
		int shieldBooster =0;
		if (shieldBoosterActive)
		{
			shieldBooster = (int)BeastQuestDataLoader.Instance.GetConfigValue("Shield_Blessing");
		}

		int shieldBase;
		int emblemValue = 0;		
		if (EmblemOfTheWolf.EnabledAbility)
		{
			emblemValue += (int)EmblemOfTheWolf.value2;
		}
		if (EmblemOfTheOak.EnabledAbility)
		{
			emblemValue += (int)EmblemOfTheOak.value1;	// FLAT BONUS	
		}
		if (EmblemOfTheCastle.EnabledAbility)
		{
			emblemValue += (int)EmblemOfTheCastle.value2;	
		}
		
		if (this.ShieldIncreaseEachlevel <= 0)
		{
			this.ShieldIncreaseEachlevel = (int)BeastQuestDataLoader.Instance.GetConfigValue("Shield_Increase_Each_Level");
		}
		if (this.ShieldStartValue <= 0)
		{
			this.ShieldStartValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Start_Shield_Energy");
		}
		shieldBase = this.ShieldStartValue + this.ShieldIncreaseEachlevel * (GameData.ShieldLevel-1) + emblemValue;
		return shieldBase + shieldBooster;
	}			
	
	/// <summary>
	/// Fixed table of equipment slots by player level. Any level outside 1 to 12, including 0,
	/// falls to the default of 16.
	/// </summary>
	public int MaxEquipmentForLevel()
	{
		switch (GameData.PlayerLevel)
		{
			case 1:
				return 1;
			case 2:
				return 2;
			case 3:
				return 4;
			case 4:
				return 6;
			case 5:
				return 8;
			case 6:
				return 9;
			case 7:
				return 11;
			case 8:
				return 12;
			case 9:
				return 13;
			case 10:
				return 14;
			case 11:
				return 15;
			case 12:
				return 16;
			default:
				return 16;
		}
		
	}				
	
	/// <summary>
	/// Here the sword level is multiplied in full, not minus one as for health and shield. A start
	/// of 10, an increase of 5 and sword level 2 give 20, plus the sword blessing while it is
	/// active.
	/// </summary>
	protected int MaxPlayerDamageBasedOnRank()
	{	
		int swordBoost = 0;
		
		if (swordBoosterActive)
		{
			swordBoost = (int)BeastQuestDataLoader.Instance.GetConfigValue("Sword_Blessing");
		}			
		
		if (this.SwordIncreaseEachlevel <= 0)
		{
			this.SwordIncreaseEachlevel = (int)BeastQuestDataLoader.Instance.GetConfigValue("Sword_Increase_Each_Level");
		}
		if (this.SwordStartValue <= 0)
		{
			this.SwordStartValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Start_Sword_Damage");
		}
		return this.SwordStartValue + GameData.SwordLevel * this.SwordIncreaseEachlevel+swordBoost;
	}
	
	public int CostOfStatUpgrade(int level)
	{	
		// A level of 0 or less is treated as level 1.
		if (level <= 0)
		{
			level = 1;
		}
		
		int cost = SkillUpgradeCosts[level-1];
		// An entry of zero or less is fetched from config, scaled by 1.25 in the Sepron scene to
		// match Start, and cached. For example, 200 becomes 250.
		if (cost <= 0)
		{
			cost = (int)BeastQuestDataLoader.Instance.GetConfigValue("CoinsNeedSkillLevelUp" + level);			
			if (Application.loadedLevelName == "Sepron")			
			{
				cost = (int)(cost * 1.25f);		
			}			
			SkillUpgradeCosts [level-1] = cost;
		}
		return cost;
	}

	/// <summary>
	/// Price of refilling the shield: the missing points times the per-point repair cost. A max of
	/// 30, a current value of 22 and a cost of 5 give 40. The max includes the shield blessing
	/// while it is active.
	/// </summary>
	public int CostOfRepair()
	{	
		int shieldEnergyToRepair =MaxPlayerShieldBasedOnRank()-playerChar.ShieldEnergy;
		return shieldEnergyToRepair * (int)BeastQuestDataLoader.Instance.GetConfigValue("Shield_Repair_Cost");
	}
	
	/// <summary>
	/// Base damage scaled by power charge level. Level -1 is uncharged at 1x, then levels 0 to 3
	/// give 2x, 5.25x, 8.75x and 13.5x, and any other level keeps 1x. A base of 20 at level 2 gives
	/// 175.
	/// </summary>
	public float PlayerDamage
	{
		get
		{
			float bonus = 1.0f;
			switch(playerChar.PowerChargeLevel)
			{
				case -1:
					bonus = 1f;
					break;
				case 0:
					bonus = 2f;
					break;
				case 1:
					bonus = 5.25f;
					break;
				case 2:
					bonus = 8.75f;
					break;
				case 3:
					bonus = 13.5f;
					break;
			}
			return MaxPlayerDamageBasedOnRank() * bonus;			
		}
	}
	
	public float PlayerCriticalDamage
	{
		get
		{
			// Always 1.5 times PlayerDamage, so 175 becomes 262.5.
			return PlayerDamage*1.5f;
		}
	}

	public BattleData CurrentBattleData
	{
		get { return currentBattleData;}
	}

	/// <summary>
	/// Loads saved health and shield into the player character, then places the player at the last
	/// gate if that object exists in the scene.
	/// </summary>
	public void InitPlayer()
	{
		// A saved health of zero or less means the player left the game dead. They start at 70
		// percent of max, for example 84 of 120, and the new value is saved straight away.
		if (GameData.CurrentHP <= 0)
		{
			GameData.CurrentHP = (int)(MaxPlayerHealthBasedOnRank() * 0.7f);
			
			DataManager.SavePlayerData();
		}		
		
		playerChar.SetHp(GameData.CurrentHP, MaxPlayerHealthBasedOnRank());
		playerChar.OnSetShieldEnergy(GameData.CurrentShieldEnergy, MaxPlayerShieldBasedOnRank());
		
		
		Debug.LogWarning("LastGateName set to" + GameData.LastGateName);
		// If no object with that name is found, the player keeps its current position.
		if (!string.IsNullOrEmpty(GameData.LastGateName))
		{
			GameObject go = GameObject.Find(GameData.LastGateName);
			
			if (go != null)			
			{				
				Transform trans = go.transform;
				playerChar.transform.position = trans.position;
				playerChar.transform.rotation = trans.rotation;		
			}
		}
		
	}
		
	private void OnPlayerBeingHit()
	{		
		perfectBlocksInRow =0;
	}
	
	/// <summary>
	/// Blocks count toward stats and the block-or-evade achievement only during Fight, but the
	/// perfect-block streak runs in every phase.
	/// </summary>
	private void OnPlayerHasBlocked(bool perfectBlock)
	{
		if (currentGameplayType == GameplayTypes.Fight)
		{	
			blockCount++;
			AchievementsManager.Instance.AddStep("BlockOrEvade", 1);
		}
		
		if (perfectBlock)
		{
			perfectBlocksInRow ++;
		}
		else
		{
			perfectBlocksInRow = 0;
		}
		
		// The streak is not reset here, so every perfect block from the third in a row onward adds
		// another achievement step.
		if (perfectBlocksInRow >= 3)
		{
			AchievementsManager.Instance.AddStep("PerfectBlocksRow",1);
		}
	}
	
	/// <summary>
	/// Each evade adds 0.29 seconds to a running combo timer; with no timer running, nothing is
	/// extended.
	/// </summary>
	private void OnComboEvade()
	{
		if (comboExpireTime > 0)
		{
			comboExpireTime += 0.29f;
		}
		
		if (currentGameplayType == GameplayTypes.Fight)
		{	
			evades++;
			AchievementsManager.Instance.AddStep("BlockOrEvade", 1);
		}
}

	/// <summary>
	/// Perfect blocks extend a running combo by 0.32 seconds and other blocks by 0.28.
	/// </summary>
	private void OnComboBlock(bool perfectBlock)
	{
		if (comboExpireTime > 0)
		{
			if (perfectBlock)
			{
				comboExpireTime += 0.32f;
			}else
			{
				comboExpireTime += 0.28f;
			}
		}
	}	
	
	// increases combo count and returns combo gem reward
	public int CheckCombo()
	{
		// During a tutorial this returns 0 without touching the counter.
		if (TutorialsManager.Instance.InTutorial)
		{
			return 0;
		}
		
		// The in-game page is looked up once from the active UI page and cached for every later
		// combo UI call.
		if (ingamePage == null)
		{
			ingamePage = Manager<UIManager>.Get().ActivePage.GetComponent<UIIngamePage>();	
		}
		float time = TimeManager.Instance.MasterSource.TotalTime;
		int minCombo = 6;
		int midCombo = 12;
		int maxCombo = 22;
				
		// Charged hits count for more: levels -1 and 0 add 1, level 1 adds 2, level 2 adds 3 and
		// level 3 adds 5, so a charged hit can jump over a threshold.
		int powerChargeMult = 1;
		
		// needs to be before combo count increase			
		switch(playerChar.PowerChargeLevel)
		{
			case -1:
				powerChargeMult = 1;		
				break;
			case 0:
				powerChargeMult = 1;		
				break;
			case 1:
				powerChargeMult = 2;		
				break;
			case 2:
				powerChargeMult = 3;		
				break;
			case 3:
				powerChargeMult = 5;		
				break;
		}	

		int prevCombo = comboCount;
		comboCount +=powerChargeMult;										
		// A count of 0 happens when the -1 left after a maximum combo meets a plain hit, so the UI
		// is reset before a fresh combo starts.
		if (comboCount == 0)
		{
			// negative combo count
			ingamePage.combosUISystem.CombosExpired();			
		}
		// A count below 2 only opens a one-second window and gives nothing.
		if (comboCount < 2)
		{
			comboExpireTime = time + 1f;
			return 0;
		}
		
		ingamePage.combosUISystem.Hit(comboCount);
				
		// Higher combos lapse faster: counts 2 to 9 get 0.98 seconds, 10 to 15 get 0.62, and 16 or
		// more get 0.52.
		comboExpireTime = time+0.98f;
		if (comboCount > 9)
		{
			comboExpireTime = time+0.62f;
		}
		if (comboCount > 15)
		{
			comboExpireTime = time+0.52f;
		}
		
		// Rewards come at exactly 6, exactly 12, or 22 and above, or when a multi-point hit jumps
		// past 6 or 12. For example, going from 5 to 7 at charge level 1 still pays the first
		// tier.
		bool shouldGiveReward = comboCount==minCombo || comboCount==midCombo || comboCount>=maxCombo;
		bool diedDuringMin = comboCount>minCombo && prevCombo<minCombo;
		bool diedDuringMid = comboCount>midCombo && prevCombo<midCombo;
		
		shouldGiveReward = shouldGiveReward || diedDuringMin || diedDuringMid;
			
		int gemsFound = 0;
			
		if (!shouldGiveReward)
		{
			return 0;
		}
		
        if (comboCount == minCombo || diedDuringMin)
        {
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ComboMin);
			AchievementsManager.Instance.AddStep("StreetFighter",1);
        }

        if (comboCount == midCombo || diedDuringMid)
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ComboMiddle);
        }

		// Integer Random.Range excludes its maximum, so the gem roll succeeds with odds of one in
		// gemProb, and only if GameData allows a big win. A config of 20 gives 1 in 20, 1 in 17
		// from 12, and 1 in 15 from 22; the roll can only succeed when gemProb is at least 2.
		int gemProbability = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Combat");
		int gemProb = gemProbability;
		if (comboCount >= midCombo && comboCount < maxCombo)
		{
			gemProb = gemProbability -3;
		}
		if (comboCount >=maxCombo)
		{
			gemProb = gemProbability- 5;
		}
		bool gemReward =  UnityEngine.Random.Range(0,gemProb) == 1 && GameData.CheckCanWinBigMold();
		
		Vector3 flyOffset = playerChar.transform.forward * 1.75f + playerChar.transform.right * 0.5f + Vector3.up *0.5f;		
		
		// A gem win pays at once and returns 0. This skips the other reward kinds and also the
		// maximum-combo reset at the end, so that reset does not run on that hit.
		if (gemReward)
		{
			GameData.AddGems(1,true);
			GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
			
			lastGemTime = time;
			
			EffectsManager.Instance.OnCriticalFlash();			
			EffectsManager.Instance.AddGemCoin(playerChar.transform.position + flyOffset, 1, 0.75f);			
			
			ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.Gem, 1);			
			return 0;
		}
		
		// Experience joins the draw only when more than 10 points remain to the next level, which
		// widens the draw from 0 to 4 to 0 to 5.
		bool expCouldWin = GameData.PlayerExpNext - GameData.PlayerExp > 10; 
		
		int rewardType;
		if (expCouldWin)
		{
			rewardType =  UnityEngine.Random.Range(0,6);
		} else
		{
			rewardType =  UnityEngine.Random.Range(0,5);
		}			
		
		// Cases 2 and 3 both pay gold, so gold is twice as likely as any other kind. The bigger
		// tiers check for exactly 12 or exactly 22, so a count that jumped past them, such as 13
		// or 23, pays the base amounts.
		switch (rewardType)
		{
			case 0:
				EffectsManager.Instance.OnCriticalFlash();
				// Only this case sets the returned value: 4 to 6, or 9 to 11 at 12, or 14 to 16 at
				// 22. The caller receives the amount; no gems are added here.
				gemsFound = UnityEngine.Random.Range(4,7);
				if (comboCount == midCombo)
				{					
					gemsFound = UnityEngine.Random.Range(9,12);
				}
				if (comboCount == maxCombo)
				{					
					gemsFound = UnityEngine.Random.Range(14,17);
				}								
				ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.CriticalHit,-1);
				GameAudioManager.Instance.PlaySound( "Interface/critical_hit");
				break;
			case 1:
				// The heal bounds come from config, and the +1 makes the upper bound inclusive.
				// The higher tiers shift both ends up.
				int minHeal = (int)BeastQuestDataLoader.Instance.GetConfigValue("Combo_HealMin");
				int maxHeal = (int)BeastQuestDataLoader.Instance.GetConfigValue("Combo_HealMax");
				int toHeal = UnityEngine.Random.Range(minHeal, maxHeal+1);
				if (comboCount == midCombo)
				{												
					toHeal = UnityEngine.Random.Range(minHeal+3, maxHeal+4);
				}
				if (comboCount == maxCombo)
				{	
					toHeal = UnityEngine.Random.Range(minHeal+6, maxHeal+9);
				}
				playerChar.SendMessage("OnHeal", toHeal);
				GameAudioManager.Instance.PlaySound("Interface/combo_health", 0.5f);
				ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.Heal, toHeal);
				break;						
			case 2: // allow more often
			case 3:
				// gold
				int gfAmount = UnityEngine.Random.Range(2,4);
				if (comboCount == midCombo)
				{
					gfAmount = UnityEngine.Random.Range(5,7);
				}
				if (comboCount == maxCombo)
				{
					gfAmount = UnityEngine.Random.Range(8,11);
				}
				// The rolled amount passes through the coin multiplier before it is added.
				gfAmount =  GameData.ApplyCoinsMultiplier(gfAmount);
				GameData.AddGold(gfAmount, true, true);
				EffectsManager.Instance.AddCoin(playerChar.transform.position + flyOffset, 1, 0.75f);
                ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.Gold, gfAmount);
				GameAudioManager.Instance.PlaySound( "World/money_rocks", 0.9f);
				break;
			case 4:
				// shield
				int shieldAmount = 1;
				if (comboCount == midCombo)
				{
					shieldAmount = 2;
				}
				if (comboCount == maxCombo)
				{
					shieldAmount = 3;
				}
				playerChar.SendMessage("OnHealShield",shieldAmount);
				ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.Shield, shieldAmount);
				GameAudioManager.Instance.PlaySound("Interface/combo_shield", 1f);
				break;
			case 5:	// Exp
			{
				int expAmount = UnityEngine.Random.Range(1,3);
				if (comboCount == midCombo)
				{
					expAmount = UnityEngine.Random.Range(2,4);
				}
				if (comboCount == maxCombo)
				{
					expAmount = UnityEngine.Random.Range(4,6);
				}
				// The rolled amount is converted by CalculateExp, and the floating text only
				// appears when the result is positive.
				expAmount = GameData.CalculateExp(expAmount);
				GameData.AddExp(expAmount);
				if (expAmount > 0)
				{
				    EffectsManager.Instance.AddExperienceText(WorldGame.Instance.Player.transform.position+(WorldGame.Instance.Player.transform.forward * 0.3f), "+" + expAmount + " " + LocalizationsManager.GetLocaleString("xp_short"));
				}
				ingamePage.combosUISystem.PrizeWon(UICombos.ComboPrizeTypes.Xp, expAmount);
				break;
			}
		}
						
		// Reaching 22 or more ends the combo at -1 rather than 0, so the next plain hit lands on 0
		// and resets the UI.
		if (comboCount >= maxCombo)
		{
			ingamePage.combosUISystem.MaxCombo();
			comboCount = -1;
		}
		
		return gemsFound;
	}
	
	/// <summary>
	/// Clears the combo at once and is called on every phase change. The UI is only touched when
	/// the page has already been looked up.
	/// </summary>
	protected void StopComboCounter()
	{
		comboCount = 0;
		comboExpireTime = -1;
		if (ingamePage != null)
		{
			ingamePage.combosUISystem.CombosExpired();
		}
		
	}

	/// <summary>
	/// While the power charge level is 0 or more the combo never lapses, so holding a charge keeps
	/// it alive past its expiry time.
	/// </summary>
	protected void UpdateComboTimer()
	{
		float time = TimeManager.Instance.MasterSource.TotalTime;
		if (time > comboExpireTime && playerChar.PowerChargeLevel < 0)
		{
			ingamePage.combosUISystem.CombosExpired();
			comboCount = 0;				
			comboExpireTime = -1;
		}		
	}


	/// <summary>
	/// Only poison and curse show a floating label. Setting the next tick to now makes Update apply
	/// the first damage tick on the next frame spent in Fight.
	/// </summary>
	private void OnPlayerStatusChange(PlayerStatusChanges newStatus)
	{		
		Debug.Log("STATUS CHANGE" + newStatus);
		switch(newStatus)
		{
			case PlayerStatusChanges.poisoned:
				EffectsManager.Instance.AddCurseText(WorldGame.Instance.Player.transform.position, LocalizationsManager.GetLocaleString("poisoned"));
				break;
			case PlayerStatusChanges.cursed:
				EffectsManager.Instance.AddCurseText(WorldGame.Instance.Player.transform.position, LocalizationsManager.GetLocaleString("cursed"));
				break;
		}
		
		currentPlayerStatus = newStatus;		
		nextPlayerStatusUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	
	/// <summary>
	/// Only poison is cured here. A curse stays until a new status replaces it or the next battle
	/// starts.
	/// </summary>
	private void CureStatus()
	{
		if (currentPlayerStatus == PlayerStatusChanges.poisoned)
		{
			currentPlayerStatus = PlayerStatusChanges.normal;			
			Debug.Log("POISON CURED");			
		}
	}

	
	private void OnPotionUsed()
	{
		// The heal is a random whole number between the configured min and max, both inclusive.
		// The healer charm adds its bonus only while the world HUD is hidden.
		int amount = UnityEngine.Random.Range((int)BeastQuestDataLoader.Instance.GetConfigValue("Potion_Heal_Value_Min"), (int)BeastQuestDataLoader.Instance.GetConfigValue("Potion_Heal_Value_Max")+1);
		
		if (!WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			if (AmuletOfTheHealer.EnabledAbility)
				amount += (int)AmuletOfTheHealer.value1;		
		}	
		
		potionsUsedInBattle++;
		
		// Any poison is cured before the heal message is sent.
		CureStatus();
		playerChar.SendMessage("OnHeal", amount);				
		playerChar.SendMessage("OnPlayPotionSound");
	}
	
	/// <summary>
	/// These totals feed the clean-battle check and battle tracking.
	/// </summary>
	private void OnAddPlayerDamage(int damageReceived)
	{
		playerTotalDamageReceived += damageReceived;
	}
	
	private void OnAddShieldDamage(int damageReceived)
	{
		playerTotalShieldDamage += damageReceived;
	}
	
	private void OnActivateArmorBooster()
	{
		// The flag must be set before the max is read, because the max adds the health blessing
		// only while the flag is on.
		armorBoosterActive = true;		
		playerChar.SendMessage("OnResetHealth", MaxPlayerHealthBasedOnRank());		
		playerChar.SendMessage("OnActivateArmorBoosterGfx", true);
		AchievementsManager.Instance.AddStep("Blessed",1);
	}
	
	private void OnActivateShieldBooster()
	{
		// As with armor, the flag comes first so the shield max sent includes the shield blessing.
		shieldBoosterActive = true;
		playerChar.SendMessage("OnResetShieldEnergy", MaxPlayerShieldBasedOnRank());		
		playerChar.SendMessage("OnActivateShieldBoosterGfx", true);
		AchievementsManager.Instance.AddStep("Blessed",1);
	}
	
	/// <summary>
	/// The sword blessing only changes damage, which is worked out on every read, so no stat reset
	/// is sent.
	/// </summary>
	private void OnActivateSwordBooster()
	{
		swordBoosterActive = true;		
		playerChar.SendMessage("OnActivateSwordBoosterGfx", true);
		AchievementsManager.Instance.AddStep("Blessed",1);
	}
	
	public bool SwordBoosterActive()
	{
		return swordBoosterActive;
	}
	
	public bool ShieldBoosterActive()
	{
		return shieldBoosterActive;
	}
	
	public bool ArmorBoosterActive()
	{
		return armorBoosterActive;
	}	

			
	private void OnRemoveAllBoosters()
	{
		// Does nothing when there is no player character.
		if (playerChar == null)
		{
			return;							
		}
		
		// Each flag is cleared before its max is recomputed, so the new max leaves the blessing
		// out. If health is still above the reduced max afterward, OnRestoreHealth is sent.
		if (shieldBoosterActive)
		{
			shieldBoosterActive = false;
			playerChar.SendMessage("OnResetShieldEnergyOnlyMax", MaxPlayerShieldBasedOnRank());			
		}
		if (armorBoosterActive)
		{
			armorBoosterActive = false;
			playerChar.SendMessage("OnResetHealthOnlyMax", MaxPlayerHealthBasedOnRank());			
			if (playerChar.Hp > MaxPlayerHealthBasedOnRank())
			{
				playerChar.SendMessage("OnRestoreHealth");
			}
		}		
		
		swordBoosterActive = false;
		playerChar.SendMessage("OnDeactivateAllBoostersGfx", SendMessageOptions.DontRequireReceiver);		
	}

	private void OnBattleSuccess()
	{
		completedBattle = true;
		
		// The battle length in seconds; it drives the speed achievements and is sent to tracking.
		float battleDuration = TimeManager.Instance.MasterSource.TotalTime - this.battleStartTime;
		Debug.Log("DURATION" + battleDuration);	
		
		float mult = 1;
		int difficultyLevel = 1;
		// Difficulty sets the reward multiplier and the tracking number: easy or any other value
		// gives 1x and 1, medium 1.25x and 2, hard 1.5x and 3, nightmare 2x and 4, hell 2.25x and
		// 5.
		switch(currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.medium:
				mult = 1.25f;
				difficultyLevel = 2;
				break;
			case MonsterSpawner.SpawnDifficulty.hard:
				mult = 1.5f;
				difficultyLevel = 3;
				break;
			case MonsterSpawner.SpawnDifficulty.nightmare:
				mult = 2.0f;
				difficultyLevel = 4;
				break;
			case MonsterSpawner.SpawnDifficulty.hell:
				mult = 2.25f;
				difficultyLevel = 5;
				break;
		}
		
		// These achievement checks apply only to nightmare: a win within 35 seconds, no health
		// damage, no counted blocks and no counted evades.
		if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.nightmare)
		{
			// AchievementCheck End GS
			if (battleDuration <= 35)
			{
				AchievementsManager.Instance.AddStep("WinFastBattle",1);			
			}
			if (playerTotalDamageReceived <= 0)
			{
				AchievementsManager.Instance.AddStep("WinCleanBattle",1);
				QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.CleanBattle);				
			}
			if (blockCount <= 0)
			{
				AchievementsManager.Instance.AddStep("NoShield",1);
				QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.NoShieldBattle);					
			}
			if (evades <= 0)
			{
				AchievementsManager.Instance.AddStep("NoEvades",1);
				QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.NoEvadesBattle);
			}
		}
		
		if (battleDuration <= 5)
		{
			AchievementsManager.Instance.AddStep("FasterThanLightning",1);		
		}
		
		// Example: 100 basic XP and 50 basic coins on hard give 150 and 75. With 2 minions each
		// gains 40 percent, giving 210 and 105, and coins then round up to the next ten, giving
		// 110. Without minions, coins round to the nearest ten only above easy, so 72 becomes 70.
		float xpGain =  currentBattleData.basicXP * mult; 
		float coinsGain = currentBattleData.basicCoins * mult;
		
		if (currentBattleData.MinionsCount > 0)		
		{
			xpGain = xpGain + (xpGain * currentBattleData.MinionsCount) * 0.2f ;
			coinsGain = coinsGain + (coinsGain * currentBattleData.MinionsCount) * 0.2f ;
			coinsGain = Mathf.CeilToInt(coinsGain * 0.1f) * 10;						
		}
		else
		{
			if (mult > 1)
			{
				coinsGain = Mathf.RoundToInt(coinsGain * 0.1f) * 10;	
			}			
		}	
		int gemsGain = (int)currentBattleData.gems;        	
		
		SuccessBattleCoins = (int)coinsGain;        
        SuccessBattleXP = (int)xpGain;
        SuccessBattleGems = gemsGain;
        
        SuccessBattlePotions = 0;
       
   		// Falls back to the current spawner's main beast when the battle has no main beast object.
   		if (currentBattleData.mainBeastGO != null)        
   		{
   			SuccessArtifact = ArtifactsManager.Instance.DropArtifactCombat(currentBattleData.mainBeastGO.GetComponent<Character>().id, currentBattleData.Difficulty);
   		}else
   		{
   			SuccessArtifact = ArtifactsManager.Instance.DropArtifactCombat(gameManager.currentMonsterSpawnerGO.GetComponent<MonsterSpawner>().MainBeastOnly.GetComponent<Character>().id, currentBattleData.Difficulty);
   		}
   		
        // When an artifact drops and the battle also pays gems, the coin reward is cleared.
        if (SuccessArtifact != Artifact.ArtifactTypes.None)
        {
        	if (SuccessBattleGems > 0) // only give artifacts as top reward.
        	{
		      	coinsGain = 0;
		        SuccessBattleCoins = 0;
        	}
        }
        // Stops status ticks and the combo timer so neither fires after the win.
        nextPlayerStatusUpdateTime = -1;
        comboExpireTime = -1;

        // The battle object's parent decides which habitat check runs, so the battle object must
        // have a parent.
        WorldEntity tempParentEntity = currentBattleData.transform.parent.GetComponent<WorldEntity>();
        if (tempParentEntity != null)
        {
            habitatsManager.SendMessage("OnCheckActivationCurrentHabitatException", tempParentEntity);
        }else
        {
        	habitatsManager.SendMessage("OnCheckActivationCurrentHabitat");
		}	
		WorldGame.Instance.Cam.Restore(0, false);		        
        
        Character beastChar = MainBeastCharacter();
        
        // battleID starts as the beast's name from its ID. It is then remapped per difficulty for
        // tracking and for the achievement keyed on Nanook_2.
        string battleID = Character.GetNameFromID(beastChar.id);
        string type = "boss";
        bool win = true;
        if (!beastChar.isBoss)
        {
            type = "normal";
        }
        
        if (beastChar.id == Character.ID.GoblinChief)
        {
            GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.KillKrazbal_ID, 1);
        }
        
        if (beastChar.id == Character.ID.BlackWolf)
        {
            GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.KillBlackfang_ID, 1);
        }
        
        if (beastChar.id == Character.ID.CrabBoss)
        {
            GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.DefeatTitanCrab_ID, 1);
        }
        
        if (beastChar.id == Character.ID.FishPirateCaptain)
        {
            GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.DefeatSharkEye_ID, 1);
        }

        battleID = CheckSpecialNamingForTracking(battleID);
		if (battleID == "Nanook_2")
		{
			GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.RecoverSatchel_ID, 1);
		}
        // Blessings still active at the end are counted for tracking.
        int blessCount = 0;
        
        if (swordBoosterActive)
        {
            blessCount++;
        }
        if (shieldBoosterActive)
        {
            blessCount++;
        }
        if (armorBoosterActive)
        {
            blessCount++;
        }

		BeastQuest_OmniataManager.Instance.TrackBattleFinished(battleID, type, difficultyLevel, win, numOfDeaths, blessCount, potionsUsedInBattle, blockCount, evades, playerTotalDamageReceived, playerTotalShieldDamage, (int)battleDuration);
	}
	
	/// <summary>
	/// Leaving any phase ends the combo and pushes a pending status tick 1.5 seconds later.
	/// currentGameplayType still holds the old phase until the end of this method, which the
	/// KillQTE check below relies on.
	/// </summary>
	public void OnChangeGameplay(GameplayTypes newGameplayType)
	{
		showDelayedHud = false;

		StopComboCounter();
		
		if (nextPlayerStatusUpdateTime >= 0)
		{
			nextPlayerStatusUpdateTime += 1.5f;
		}
		
		switch(newGameplayType)
		{			
			// The default branch handles Fight, None and Climb. After KillQTE the HUD waits for
			// the next Update; otherwise it shows now, and the battle clock starts if it has not
			// already.
			default:  // fight			
				// switching from kilqte, show hud delayed
				if (currentGameplayType == GameplayTypes.KillQTE)
				{
					showDelayedHud = true;				
				}else
				{
					if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
					{
						Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);		
					}
					if (battleStartTime < 0)
					{
						battleStartTime = TimeManager.Instance.MasterSource.TotalTime;
					}
				}
				break;
			case GameplayTypes.Throw:		
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{
					// In a fake cutscene the throw phase leaves the HUD as it is but still hides
					// the fight buttons.
					if (!isFakeCutscene)
					{
						Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);
					}
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
				}
				break;
			case GameplayTypes.Resist:
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{
					Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
				}
				break;
			case GameplayTypes.Pump:
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{					
					Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
				}
				break;
			case GameplayTypes.Cutscene:
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{
					Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", false, SendMessageOptions.DontRequireReceiver);
				}
				
				WorldGame.Instance.HUD.gameObject.SetActive(false);
				break;				
			case GameplayTypes.KillQTE:
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{
					Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
				}				
				break;			
			case GameplayTypes.SpamBubbles:
				if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
				{					
					Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
				}
				break;			
			// Returning to the open world removes blessings, heals with the restoration charm
			// after a won battle, closes dialogs, and swaps the battle HUD for the world HUD.
			case GameplayTypes.OpenWorld:
				OnRemoveAllBoosters();
				if (completedBattle && AmuletOfRestoration.EnabledRestoration)
				{					
					WorldGame.Instance.PlayerChar.SendMessage("OnHeal", AmuletOfRestoration.value1);
				}
				DialogsManager.Instance.EndAllDialog();
				Debug.Log("cutscene open setting HUD true");
				WorldGame.Instance.HUD.gameObject.SetActive(true);
				WorldGame.Instance.BattleHUD.gameObject.SetActive(false);
				
				break;
		}

		// The new phase is stored after the switch and then sent to the beast's hierarchy, the
		// battle object, the camera and the player. Only the camera message requires a receiver.
		currentGameplayType = newGameplayType;
		if (beastGO != null && beastGO.activeSelf)
		{
			beastGO.BroadcastMessage("OnGameplayChanged", newGameplayType, SendMessageOptions.DontRequireReceiver);
		}		
		if (currentBattleData != null)
		{
			currentBattleData.gameObject.SendMessage("OnGameplayChanged", newGameplayType, SendMessageOptions.DontRequireReceiver);
		}
		
		cameraManager.SendMessage("OnGameplayChanged", newGameplayType);
		playerGO.SendMessage("OnGameplayChanged", newGameplayType, SendMessageOptions.DontRequireReceiver);
	}
		
	/// <summary>
	/// Gold loss applies only when no loss is pending and coin protection is off; for example, 1000
	/// gold at a configured 10 percent loses 100. The protection hint shows once, the first time
	/// the player dies while the world HUD is active. The revive popup opens one second later from
	/// Update.
	/// </summary>
	private void OnPlayerDead()
	{
		if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
		{					
			Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", false);
		}		
		
		if (coinsLost == 0)
		{
			if (!GameData.HasCoinsProtection)
			{			
				float percentageCoinsToLose = BeastQuestDataLoader.Instance.GetConfigValue("Percentual_Of_Coins_Lost_On_Defeat")*0.01f;
				coinsLost =	(int)(GameData.Gold * percentageCoinsToLose);

				if (!GameData.PlayerDied && WorldGame.Instance.HUD.gameObject.activeSelf)
				{
					GameData.PlayerDied = true;	
					WorldGame.Instance.GenericHUD.ShowHelpNotice(HelpNotice.HelpNoticeTypes.GoldProtection);
				}			
				
				Debug.Log("coins lost" + coinsLost);														
				
				GameData.RemoveGold(coinsLost);
			}
		}		
		
		showSaveMePopupTime = TimeManager.Instance.MasterSource.TotalTime + 1f;
	}

	/// <summary>
	/// Revive shows the fight buttons again except in SpamBubbles, cures poison, resets health and
	/// shield to their max and returns the lost gold. It then counts the death, which raises
	/// ReviveGemCost for the next revive, and pending status ticks wait 2 more seconds.
	/// currentBattleData must be set.
	/// </summary>
	private void OnRevivePlayer()
	{
		Debug.Log("revive player");
		if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
		{					
			switch(currentGameplayType)
			{
				case GameplayTypes.SpamBubbles:
					break;
				default:
					Manager<UIManager>.Get().ActivePage.SendMessage("SetFightButtonsVisibility", true);
					break;
					
			}						
		}

		CureStatus();

		playerChar.SendMessage("OnResetHealth", MaxPlayerHealthBasedOnRank());
		playerChar.SendMessage("OnResetShieldEnergy", MaxPlayerShieldBasedOnRank());
		playerGO.SendMessage("OnRevive", true);		
		
		GameData.AddGold(coinsLost, true, true);
		coinsLost = 0;
		
		// Notify battle idle beast to resume attack
		currentBattleData.gameObject.SendMessage("OnNotifyPlayerRevive");
		
		numOfDeaths++;
		
		if (nextPlayerStatusUpdateTime >= 0)
		{
			nextPlayerStatusUpdateTime += 2f;
		}
	}

	/// <summary>
	/// Starts a one-second fade to black and runs the surrender just before the fade finishes.
	/// </summary>
	private void OnSurrenderPlayerButton()
	{		
		Manager<UIRoot>.Get().FadeToBlack(1f);		
		StartCoroutine(TeleportAndResurrect(0.9f));
	}
	
	/// <summary>
	/// After 0.9 seconds the loss is tracked with the same fields as a win. The battle and spawner
	/// are then reset, the phase returns to the open world and the player is teleported.
	/// </summary>
	private IEnumerator TeleportAndResurrect(float after)
	{
		yield return new WaitForSeconds(after);
		float battleDuration = TimeManager.Instance.MasterSource.TotalTime - this.battleStartTime;
		int difficultyLevel = 1;
		switch(currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.medium:				
				difficultyLevel = 2;
				break;
			case MonsterSpawner.SpawnDifficulty.hard:				
				difficultyLevel = 3;
				break;
			case MonsterSpawner.SpawnDifficulty.nightmare:							
				difficultyLevel = 4;
				break;
			case MonsterSpawner.SpawnDifficulty.hell:				
				difficultyLevel = 5;
				break;
		}
		Character beastChar = MainBeastCharacter();
        string battleID = Character.GetNameFromID(beastChar.id);
        battleID = CheckSpecialNamingForTracking(battleID);
        string type = "boss";
        bool win = false;
        if (!beastChar.isBoss)
        {
            type = "normal";
        }
        
        int blessCount = 0;
        
        if (swordBoosterActive)
        {
            blessCount++;
        }
        if (shieldBoosterActive)
        {
            blessCount++;
        }
        if (armorBoosterActive)
        {
            blessCount++;
        }
		BeastQuest_OmniataManager.Instance.TrackBattleFinished(battleID, type, difficultyLevel, win, numOfDeaths, blessCount, potionsUsedInBattle, blockCount, evades, playerTotalDamageReceived, playerTotalShieldDamage, (int)battleDuration);
		
		cameraManager.SendMessage("OnResetFov");
		QuestManager.QuestMenuDelay = 4f;
		QuestManager.Instance.CheckNullableQuests();
		currentBattleData.SendMessage("OnRespawnBattle");		
		gameManager.currentMonsterSpawnerGO.SendMessage("OnRespawnBattle");				
		OnChangeGameplay(GameplayTypes.OpenWorld);					
		
		gameObject.SendMessage("OnSurrenderPlayer");
		
		
		string teleportDestinationName;
		// A last gate name containing ForcedGate overrides the habitat's death teleport point.
		if (GameData.LastGateName.Contains("ForcedGate"))
		{
			teleportDestinationName = GameData.LastGateName;
		}else
		{
			teleportDestinationName = habitatsManager.CurrentHabitat.deathTeleportTP.name;
		}
		
		// The habitat's death event is a method name sent to the habitat's own GameObject.
		if (!string.IsNullOrEmpty(habitatsManager.CurrentHabitat.deathEvent))
		{
			habitatsManager.CurrentHabitat.gameObject.SendMessage(habitatsManager.CurrentHabitat.deathEvent);
		}
		
		Debug.Log("teleporting to" + teleportDestinationName);
		Teleporter.Instance.Teleport(teleportDestinationName, 0, 0,0);
						
		yield return new WaitForSeconds(0.75f);
		OnRemoveAllBoosters();
		
		// Without coin protection the player comes back healed by 75 percent of max health, with a
		// shield of at least half its max; with protection both are full. For example, a max
		// shield of 30 and a current value of 10 give ceil(15) = 15, capped at the max.
		float healthPerc = 0.75f;
		float maxShieldPerc = 0.5f;
		if (GameData.HasCoinsProtection)
		{
			healthPerc = 1f;
			maxShieldPerc = 1f;
		}
		
		int shieldEnergyAfterDefeat = Mathf.Max(playerChar.ShieldEnergy, Mathf.CeilToInt(MaxPlayerShieldBasedOnRank() * maxShieldPerc));
		shieldEnergyAfterDefeat = Mathf.Min(shieldEnergyAfterDefeat, MaxPlayerShieldBasedOnRank());
		
		playerChar.OnSetShieldEnergy(shieldEnergyAfterDefeat, MaxPlayerShieldBasedOnRank());
		playerChar.IsDead = false;
		
		playerChar.SendMessage("OnCancelFreezeTime");
		WorldGame.Instance.Player.SendMessage("OnRevive", false);
	    
	    yield return new WaitForSeconds(1.0f);
	    
	    Manager<UIRoot>.Get().FadeToTransparent(1f);
	    
	    // The heal amount is a float; 0.75 of 120 sends 90. The gold lost is shown but not given
	    // back, unlike on revive.
	    playerChar.SendMessage("OnHeal", MaxPlayerHealthBasedOnRank() * healthPerc);
	    if (coinsLost > 0)
	    {
	        WorldGame.Instance.HUD.TopStatusBar.ShowGoldLoss(coinsLost, true);
	    }
	    coinsLost = 0;
	    
	    // Clearing the battle data ends the battle; later handlers that read it need a new
	    // OnInitBattle first.
	    currentBattleData = null;	   
	    
	    WorldGame.Instance.Cam.InputEnabled = true;
	}


	/// <summary>
	/// True in the four combat phases, and also whenever the FightBoostPopup or IngamePage page is
	/// active, whatever the phase.
	/// </summary>
	public bool IsFightGameplay()
	{
		return currentGameplayType == GameplayTypes.Fight || currentGameplayType == GameplayTypes.KillQTE || currentGameplayType ==GameplayTypes.Throw|| currentGameplayType ==GameplayTypes.Resist 
			|| UIManager.Instance.ActivePageName == "FightBoostPopup" || UIManager.Instance.ActivePageName == "IngamePage";
	}

	/// <summary>
	/// The battle's main beast: its own object, or, once MonsterSpawner.OnBattleSuccess has
	/// cleared that for a spawner with a main beast only, the spawner's main beast.
	/// </summary>
	private Character MainBeastCharacter()
	{
		if (currentBattleData.mainBeastGO != null)
		{
			return currentBattleData.mainBeastGO.GetComponent<Character>();
		}
		return this.gameManager.currentMonsterSpawnerGO.GetComponent<MonsterSpawner>().MainBeastOnly.GetComponent<Character>();
	}

	/// <summary>
	/// Maps the name to a per-difficulty tracking ID by substring, and the first matching rule
	/// wins. A name with no rule for its difficulty comes back unchanged; Nanook on easy, for
	/// example, stays as it is.
	/// </summary>
	private string CheckSpecialNamingForTracking(string baseID)
	{
		if (baseID.Contains("Nanook"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hard)
			{
				return "Nanook_2";
			}
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.nightmare)
			{
				return "Nanook_3";
			}
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Nanook_Daily";
			}
		}
		if (baseID.Contains("Dark Fang"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Dark Fang_Daily";
			}
		}
		if (baseID.Contains("Krazbal"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Krazbal_Daily";
			}
		}
		if (baseID.Contains("Sepron"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.medium)
			{
				return "Sepron_1";
			}
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hard)
			{
				return "Sepron_2";
			}
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.nightmare)
			{
				return "Sepron_3";
			}
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Sepron_Daily";
			}
		}
		if (baseID.Contains("Shark"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Shark-Eye_Daily";
			}
		}
		if (baseID.Contains("Titan Crab"))
		{
			if (currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell)
			{
				return "Titan Crab_Daily";
			}
		}
		return baseID;
	}

	/// <summary>
	/// Resets every per-battle counter and the player status, and hides ElennaNPC if present.
	/// battleStartTime goes back to -1, so the next fight phase restarts the clock.
	/// </summary>
	private void OnInitBattle(BattleData battleData)
	{		
		currentBattleData = battleData;		
		beastGO = currentBattleData.mainBeastGO;
			
		coinsLost = 0;
		numOfDeaths = 0;
		comboCount = 0;
		comboExpireTime = -1;
		battleStartTime = -1;
		playerTotalDamageReceived = 0;
		playerTotalShieldDamage = 0;
		blockCount = 0;		
		evades = 0;
		potionsUsedInBattle = 0;		
		perfectBlocksInRow = 0;
		if (WorldGame.Instance.ElennaNPC != null)
		{
			WorldGame.Instance.ElennaNPC.gameObject.SetActive(false);
		}
		currentPlayerStatus = PlayerStatusChanges.normal;
		nextPlayerStatusUpdateTime = -1;
	}
	
	private static GameplaysManager _instance = null;
	/// <summary>
	/// Found lazily through the object tagged GameManagers if Awake has not run yet; Awake sets it
	/// directly.
	/// </summary>
	public static GameplaysManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<GameplaysManager>();
			}

			return _instance;
		}
		
		set { _instance = value; }
	}

	/// <summary>
	/// cameraManager ends up as the first camera that carries a CameraManager, or null if none
	/// does. The cost array starts at zero, so CostOfStatUpgrade loads entries on demand if it is
	/// called before Start.
	/// </summary>
	void Awake()
	{
		Instance = this;		
		
		gameplayList = (Gameplay[])gameObject.GetComponents<Gameplay>();
		gameManager = gameObject.GetComponent<GameManager>();
		
		cameraManager = null;
		Camera[] cams = Camera.allCameras;
		foreach (Camera cam in cams)
		{
			cameraManager = cam.GetComponent<CameraManager>();
			if (cameraManager != null)
			{
				break;
			}
		}		
		habitatsManager = GameObject.FindGameObjectWithTag("Habitats").GetComponent<HabitatsManager>();
				
		playerGO = GameManager.Instance.playerGO;
		playerChar = playerGO.GetComponent<Character>();
		maxPotions = GameData.Potions;
		
		SkillUpgradeCosts = new int[18];
		
		lastGemTime = -1;
	}
	
	/// <summary>
	/// Loads the respawn and item-finding values, replaces the revive costs and fills all 18
	/// upgrade costs with the Sepron 1.25 scale. InitPlayer runs last.
	/// </summary>
	void Start () {
		RespawnTime_Min_Healing_Items = (int)BeastQuestDataLoader.Instance.GetConfigValue("Healing_Item_Respawn_Time_Min"); 
		RespawnTime_Max_Healing_Items = (int)BeastQuestDataLoader.Instance.GetConfigValue("Healing_Item_Respawn_Time_Max");
		RespawnTime_Min_Tapping_Items = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tapping_Item_Respawn_Time_Min");
		RespawnTime_Max_Tapping_Items = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tapping_Item_Respawn_Time_Max");
		itemFindingProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Item_Finding_Probability_Tapping");
		itemFindingProbMC = (int)BeastQuestDataLoader.Instance.GetConfigValue("Item_Finding_Probability_TappingMC");
		
		reviveGemCosts = new int[]{(int)BeastQuestDataLoader.Instance.GetConfigValue("First_Revive_Cost"), (int)BeastQuestDataLoader.Instance.GetConfigValue("Second_Revive_Cost"), (int)BeastQuestDataLoader.Instance.GetConfigValue("Third_Revive_Cost")};
		float multSepron = 1;
		if(Application.loadedLevelName == "Sepron")			
			{
				multSepron = 1.25f;		
			}

		for(int i = 0; i < SkillUpgradeCosts.Length; i++)
		{			
			SkillUpgradeCosts[i] = (int)BeastQuestDataLoader.Instance.GetConfigValue("CoinsNeedSkillLevelUp" + (i+1));
			SkillUpgradeCosts[i] = (int)(SkillUpgradeCosts[i] * multSepron);		
		}
		
		InitPlayer();
	}
	
	void OnRestart()
	{
		
	}
	
	void Update ()
	{
		// Nothing here runs during a tutorial, including status ticks and the revive popup.
		if (TutorialsManager.Instance.InTutorial)
		{
			return;
		}
		
		float time = TimeManager.Instance.MasterSource.TotalTime;
		
		// Shows the HUD on the first Update after a switch from KillQTE.
		if (showDelayedHud)
		{
			showDelayedHud = false;
			if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
			{
				Manager<UIManager>.Get().ActivePage.SendMessage("SetHUDVisibility", true);		
			}			
		}
		
		if (showSaveMePopupTime > 0 && time > showSaveMePopupTime)
		{
			showSaveMePopupTime = -1; 
			Manager<UIManager>.Get().PushPopup("SaveMePopup");
		}
		
		if (comboExpireTime > 0)
		{
			UpdateComboTimer();
		}
				
		// Ticks only in Fight with a living player. Each tick schedules the next one after
		// statusChangeFrequency seconds; poison and curse also deal statusChangeValue health
		// damage, while any other status only reschedules.
		if (nextPlayerStatusUpdateTime >= 0 && time >= nextPlayerStatusUpdateTime && currentGameplayType == GameplayTypes.Fight && !playerChar.IsDead)
		{
			nextPlayerStatusUpdateTime = time + currentBattleData.statusChangeFrequency;
			switch(currentPlayerStatus)
			{
				case PlayerStatusChanges.poisoned:
					playerGO.SendMessage("OnHealthDamage", currentBattleData.statusChangeValue);	
					// Death caused by a tick is reported separately with OnStatusKillPlayer.
					if (playerChar.IsDead)	
					{
						playerGO.SendMessage("OnStatusKillPlayer");
					}
					break;
				case PlayerStatusChanges.cursed:
					playerGO.SendMessage("OnHealthDamage", currentBattleData.statusChangeValue);
					if (playerChar.IsDead)	
					{
						playerGO.SendMessage("OnStatusKillPlayer");
					}
					break;
			}					
		}
	}
}
