/*
 * Gold and gems are held in AntiCheatInt objects (Crypto01 and Crypto02), which split each value
 * across fifteen ints. Everything else is plain static fields. Load must run before anything reads
 * Gold or Gems, because it builds both AntiCheatInt objects from DataManager generic data.
 * SavePlayerDataInternal and SaveGlobalDataInternal copy the statics back into the database
 * objects, and write gold and gems only when their dirty flags are set. The Add and Remove methods
 * change a value, refresh the first active display in a fixed priority order, then ask DataManager
 * to save, while LevelUp changes experience at once but defers its popup to a coroutine that waits
 * for other UI to close.
 */
using UnityEngine;
using System.Collections;
using System;
using BlowFishCS;
using System.Security.Cryptography;

public class GameData  
{
	/// <summary>
	/// Stores an int as fifteen parts whose sum is the value shifted 100 further from zero, so no
	/// single field ever holds the value itself.
	/// </summary>
	public class AntiCheatInt
	{
		private int[] m_aParts;

		/// <summary>
		/// Decodes both operands, adds them and round-trips the sum through a new instance, so the
		/// result is a plain int equal to the ordinary sum, not an AntiCheatInt.
		/// </summary>
		public static int operator + ( AntiCheatInt iValue1, AntiCheatInt iValue2 ) 
		{
			int iPreValue = iValue1.Retrieve() + iValue2.Retrieve();
			AntiCheatInt iNewValue = new AntiCheatInt( iPreValue );
			return iNewValue.Retrieve();
		}

		/// <summary>
		/// Same as operator + but subtracts the second decoded value from the first.
		/// </summary>
		public static int operator - ( AntiCheatInt iValue1, AntiCheatInt iValue2 ) 
		{
			int iPreValue = iValue1.Retrieve() - iValue2.Retrieve();
			AntiCheatInt iNewValue = new AntiCheatInt( iPreValue );
			return iNewValue.Retrieve();
		}

		public AntiCheatInt( int iValue )
		{
			Compose( iValue );
		}

		/// <summary>
		/// The text is plain decimal, as SaveGlobalDataInternal writes it; int.Parse throws on
		/// anything else, including null or empty text.
		/// </summary>
		public AntiCheatInt( string strEncrypted )
		{
			Compose( int.Parse( strEncrypted ) );
		}

		public int GetValue()
		{
			return Retrieve();
		}

		/// <summary>
		/// Zero is stored as all-zero parts. Any other value is shifted and split into equal thirds
		/// while a running budget lasts, and the last slot takes whatever is left. Example 50: the
		/// remainder is 150, the parts are 50 and 50, the budget then reaches 0 so later slots get
		/// 0, and the last slot becomes 150 - 100 = 50, for a sum of 150.
		/// </summary>
		private void Compose( int iValue )
		{
			m_aParts = new int[15];
			if( iValue == 0 )
			{
				for( int iII = 0; iII < m_aParts.Length; ++iII )
				{
					m_aParts[iII] = 0;
				}

				return;
			}
			
			// For a negative value the budget starts negative, so all parts become 0 at once.
			// Example -50: the remainder is -150, the first third is -50, the budget drops to
			// -100, and the last slot alone holds -150.
			int iSubtraction = iValue > 0 ? 100 : -100;
			int iRemainder = iValue + iSubtraction;
			int iRuler = iValue + iSubtraction;

			int iTotalSum = 0;

			for( int iII = 0; iII < m_aParts.Length; ++iII )
			{
				int iPart = iRemainder / 3;

				iRuler -= iPart;
				// Once the budget is at or below zero every remaining slot gets 0, so at most
				// three slots carry a third.
				if( iRuler <= 0 )
					iPart = 0;
				
				iTotalSum += iPart;
				m_aParts[iII] = iPart;
			}

			// Slot 14 is always 0 after the loop, so this makes the parts sum exactly to the
			// shifted value and absorbs the integer-division remainder. Example 1: the remainder
			// is 101, the parts are 33, 33 and 33, and the last slot is 2.
			m_aParts[ m_aParts.Length - 1 ] = iRemainder - iTotalSum;
		}

		/// <summary>
		/// Sums the parts and removes the ±100 shift, so a sum of 150 gives 50 and -150 gives -50.
		/// A zero sum comes only from the all-zero encoding of 0, because any other value shifts to
		/// a magnitude of at least 101.
		/// </summary>
		private int Retrieve()
		{
			int iTotalSum = 0;
		
			for( int iII = 0; iII < m_aParts.Length; ++iII )
			{
				iTotalSum += m_aParts[iII];
			}


			if( iTotalSum == 0 )
				return 0;
			
			int iSubtraction = iTotalSum > 0 ? 100 : -100; 
			iTotalSum -= iSubtraction;
			
			return iTotalSum;
		}
	}

	#region Basic Player Data
	
	/// <summary>
	/// Plain player values that SavePlayerDataInternal and Load copy to and from PlayerData.
	/// </summary>
	public static int 

		PlayerLevel, 
		PlayerExp, 
		PlayerExpNext,

		ArmorLevel, 
		SwordLevel, 
		ShieldLevel,

		CurrentHP,
		CurrentShieldEnergy;
	
	#endregion
	#region Stage Data
	
	/// <summary>
	/// Copied to and from GlobalData with the tutorial flags, potions and upgrade flags.
	/// </summary>
	public static bool UnlockedStageNanook, UnlockedStageSepron;
	
	/// <summary>
	/// Gate the player last used; saving turns an empty value into "TP_BaseCamp".
	/// </summary>
	public static string LastGateName;
	
	#endregion
	#region Tutorial Data
	public static bool NanookStarted, SepronStarted, EposStarted;
	#endregion
	#region Bag / Inventory
	public static int Potions;
	#endregion
	#region Stats
	/// <summary>
	/// Counters for the current world, loaded from generic data under gemsFoundedId or gemsSpentId
	/// plus the world type name, and increased by AddGems and RemoveGems.
	/// </summary>
	public static int CurrentWorldGemsFounded;
	public static int CurrentWorldGemsSpent;
	public static readonly string gemsFoundedId = "gems_found_";
	public static readonly string gemsSpentId = "gems_spent_";
	#endregion
	#region Aduro Minigame
	public static int AduroAttempts;
	public static int AduroNoWins;
    
    /// <summary>
    /// Returns the stored counter as text for any world; callers parse it, as Load does for the
    /// current world.
    /// </summary>
    public static string GetGemsFoundedByWorld(WorldGame.WorldType type)
    {
		return DataManager.GetGenericData(gemsFoundedId + type.ToString(), 0);
	}

	public static string GetGemsSpentByWorld(WorldGame.WorldType type)
    {
		return DataManager.GetGenericData(gemsSpentId + type.ToString(), 0);
	}		
	#endregion
	#region Temp Player Data (reset stuff)

	public static int TempCollectedTreasures;

	#endregion
	#region Achievement Data

	static BlowFish bfForKey = new BlowFish( "0000000000000000" );

	/// <summary>
	/// Running total of every AddGold amount, negatives included; reaching GOLD_HELP_VALUE_TRIGGER
	/// resets it and may show the more-gold help notice.
	/// </summary>
	public static int GoldHelp;
	public static bool HasCoinsDoubler, HasCoinsProtection, HasCartographer, HasCollector;
	/// <summary>
	/// Not among the saved fields, so the notice shows at most once per run.
	/// </summary>
	public static bool GoldHelpShown = false;
	public static readonly int GOLD_HELP_VALUE_TRIGGER = 250;
	/// <summary>
	/// Filled on first use by ApplyCoinsMultiplier; 0 or below means it has not been read yet.
	/// </summary>
	protected static float doublerMultiplier = 0.0f;
	/// <summary>
	/// Cached "LevelCap" config value shared by GetLevelMax, HasHitLevelCap and LevelUp; 0 or below
	/// triggers a reload.
	/// </summary>
	protected static int levelCap = 0;
	#endregion
	#region Obfuscated Data

	/// <summary>
	/// Set by Load after the player and global fields are copied, before gold and gems are built.
	/// </summary>
	public static bool Loaded = false;
	/// <summary>
	/// Game time of the last true result of CheckCanWinBigMold; negative until the first one.
	/// </summary>
	protected static float lastBigMoldWinTime = -1.0f;

	/// <summary>
	/// Gold and gems, null until Load runs, so Gold, Gems and every Add or Remove method require
	/// Load first. Each change replaces the object rather than editing it.
	/// </summary>
	public static AntiCheatInt Crypto01 = null;
	public static AntiCheatInt Crypto02 = null;

	/// <summary>
	/// Upper bound for gold and gems, both in memory and when saved.
	/// </summary>
	public static readonly int MAX_VAL = 99999;
	/// <summary>
	/// Dirty flags start true so the first save writes both values. Add and Remove set them to
	/// whether the value actually changed, and SaveGlobalDataInternal clears them after writing.
	/// </summary>
	private static bool m_bGoldChanged = true;
	private static bool m_bGemsChanged = true;
	
	#endregion

	#region Save / Load

	public static int Gold
	{
		get  { return Crypto01.GetValue(); }
	}

	public static int Gems
	{
		get  { return Crypto02.GetValue(); }
	}

	public static void SavePlayerDataInternal()
	{
        string currentWorld = WorldGame.Instance.CurrentWorld.ToString();
        
        // Player data
        PlayerData p = WorldGame.Instance.BeastQuestDB.GetPlayerData();
        p.PlayerLevel = PlayerLevel;
        p.PlayerExp = PlayerExp;
        p.PlayerExpNext = PlayerExpNext;
        p.ArmorLevel = ArmorLevel;
        p.SwordLevel = SwordLevel;
        p.ShieldLevel = ShieldLevel;
        p.CurrentHP = CurrentHP;
        p.CurrentShieldEnergy = CurrentShieldEnergy;
		p.TempCollectedTreasures = TempCollectedTreasures;
		// The default is stored back into the static too, so later reads see "TP_BaseCamp" instead
		// of an empty name.
		if( string.IsNullOrEmpty( LastGateName ) )
			LastGateName = "TP_BaseCamp";
		p.LastGateName = LastGateName;
	}

	/// <summary>
	/// Copies global flags and counters into GlobalData. Gold and gems are not written into
	/// GlobalData here; they go to DataManager generic data as decimal text under KEY_01 and
	/// KEY_02.
	/// </summary>
	public static void SaveGlobalDataInternal()
	{
        GlobalData g = WorldGame.Instance.BeastQuestDB.GetGlobalData();
        // Global data
        g.UnlockedStageNanook = UnlockedStageNanook;
        g.UnlockedStageSepron = UnlockedStageSepron;
        g.NanookStarted = NanookStarted;
        g.SepronStarted = SepronStarted;
        g.EposStarted = EposStarted;
        g.Potions = Potions;
		g.AduroAttempts = AduroAttempts;
		g.AduroNoWins = AduroNoWins;
		
		g.HasCoinsDoubler = HasCoinsDoubler;
		g.HasCoinsProtection = HasCoinsProtection;
		g.HasCartographer = HasCartographer; 
		g.HasCollector = HasCollector;
		
		if( m_bGoldChanged )
		{
			// Clamped to 0..MAX_VAL before writing, so the stored text stays in the range the rest
			// of the class keeps.
			int iClampedValue = Mathf.Clamp( Crypto01.GetValue(), 0, MAX_VAL );
			
			string strStringValue = iClampedValue.ToString();
			
			DataManager.SetGenericData( KEY_01, strStringValue );
			
			m_bGoldChanged = false;
		}
		
		if( m_bGemsChanged )
		{
			int iClampedValue = Mathf.Clamp( Crypto02.GetValue(), 0, MAX_VAL );
			
			string strStringValue = iClampedValue.ToString();
			
			DataManager.SetGenericData( KEY_02, strStringValue );
			
			m_bGemsChanged = false;
		}
	}
	
	/// <summary>
	/// Copies PlayerData and GlobalData into the statics, then builds Crypto01 and Crypto02.
	/// GlobalData's Gold and Gems are clamped, passed as the second argument of GetGenericData and
	/// then set to -1.
	/// </summary>
	public static void Load()
	{
        string currentWorld = WorldGame.Instance.CurrentWorld.ToString();

        PlayerData p = WorldGame.Instance.BeastQuestDB.GetPlayerData();
        PlayerLevel = p.PlayerLevel;
        PlayerExp = p.PlayerExp;
        PlayerExpNext = p.PlayerExpNext;
        ArmorLevel = p.ArmorLevel;
        SwordLevel = p.SwordLevel;
        ShieldLevel = p.ShieldLevel;
        CurrentHP = p.CurrentHP;
        CurrentShieldEnergy = p.CurrentShieldEnergy;
		TempCollectedTreasures = p.TempCollectedTreasures;
		LastGateName = p.LastGateName;
		Debug.LogWarning( "LastGateName LOAD ...:> " + LastGateName );
		GlobalData gg = WorldGame.Instance.BeastQuestDB.GetGlobalData();        // Global data
        UnlockedStageNanook = gg.UnlockedStageNanook;
        UnlockedStageSepron = gg.UnlockedStageSepron;
        NanookStarted = gg.NanookStarted;
        SepronStarted = gg.SepronStarted;
        EposStarted = gg.EposStarted;
        Potions = gg.Potions;
		AduroAttempts = gg.AduroAttempts;
		AduroNoWins = gg.AduroNoWins;
		HasCoinsDoubler = gg.HasCoinsDoubler;
		HasCoinsProtection = gg.HasCoinsProtection;
		HasCartographer = gg.HasCartographer;
		HasCollector = gg.HasCollector;
		
		Loaded = true;
		
		//crypto gold value - get 		
		gg.Gold = Mathf.Clamp( gg.Gold, 0, MAX_VAL );
		
		
		

		// The returned text is parsed directly, so a non-numeric stored value makes the
		// AntiCheatInt constructor throw.
		string strCrypto01Data = DataManager.GetGenericData( KEY_01, gg.Gold.ToString() );
		
		//make sure it uses the strEncrypted value
		gg.Gold = -1;
		
		Crypto01 = new AntiCheatInt( strCrypto01Data );
		
		//crypto gems value	- get	
		gg.Gems = Mathf.Clamp( gg.Gems, 0, MAX_VAL );

		
		

		string strCrypto02Data = DataManager.GetGenericData( KEY_02, gg.Gems.ToString() );
		
		//make sure it uses the strEncrypted value
		gg.Gems = -1;
		
		Crypto02 = new AntiCheatInt( strCrypto02Data);

		// The keys use the current world's name, and int.Parse throws if the stored text is not a
		// number.
		CurrentWorldGemsFounded = int.Parse(DataManager.GetGenericData(gemsFoundedId + WorldGame.Instance.CurrentWorld.ToString(), 0));
		CurrentWorldGemsSpent = int.Parse(DataManager.GetGenericData(gemsSpentId + WorldGame.Instance.CurrentWorld.ToString(), 0));
        
	}
	/// <summary>
	/// Generic-data keys for gold and gems; changing them leaves previously saved values unread.
	/// </summary>
	private static readonly string KEY_01 = "sfgjudf7623g279y2484";
	private static readonly string KEY_02 = "ofibnc69454n5cmntm28";

	#endregion

	#region Gems Related

	/// <summary>
	/// Without the doubler the value comes back unchanged. With it, the multiplier is 1 plus the
	/// "Coins_Doubler_Perc" config value, and the product is rounded up: at 0.5, 7 coins become
	/// ceil(10.5) = 11.
	/// </summary>
	public static int ApplyCoinsMultiplier( int coinsValue )
	{
		if( HasCoinsDoubler )
		{
			if( doublerMultiplier <= 0.0f )
				doublerMultiplier = 1.0f + BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc" );

			int newCoinsValue = Mathf.CeilToInt( coinsValue * doublerMultiplier );
			Debug.Log("original " + coinsValue + "new " + newCoinsValue);
			return newCoinsValue;
		}
		else
			return coinsValue;
	}
	
	/// <summary>
	/// True on the first call, or when the time since the last win exceeds a fresh random draw
	/// between 60 and 180 seconds; a true result records the current time. Example: last win at 100
	/// and now 200 gives true only if the draw is below 100.
	/// </summary>
	public static bool CheckCanWinBigMold()
	{
		float time = TimeManager.Instance.MasterSource.TotalTime;
		bool retVal = ( time - lastBigMoldWinTime ) > UnityEngine.Random.Range( 60.0f, 180.0f ) || lastBigMoldWinTime < 0.0f;
		
		if( retVal )
			lastBigMoldWinTime = time;
		
		return retVal;
	}
	
	#endregion
	#region Cart and Collect
	public static bool PlayerDied = false;
	
	/// <summary>
	/// Each Activate method sets its flag and saves global data at once so the unlock persists;
	/// ActivateCartographer also refreshes the cartographer icons.
	/// </summary>
	public static void ActivateCoinsDoubler()
	{
		HasCoinsDoubler = true;
		DataManager.SaveGlobalData();
	}
	
	public static void ActivateCoinsProtection()
	{
		HasCoinsProtection = true;
		DataManager.SaveGlobalData();
	}
	
	public static void ActivateCartographer()
	{
		HasCartographer = true;
		DataManager.SaveGlobalData();
		MasterCartographerIcon.RefreshMasterCartographerIcons();
	}
	
	public static void ActivateCollector()
	{
		HasCollector = true;
		DataManager.SaveGlobalData();
	}
	#endregion
	#region Misc

	/// <summary>
	/// Reads "LevelCap" once and caches it; a config value of 0 or less is re-read on every call.
	/// </summary>
	public static int GetLevelMax()
	{
		if( levelCap <= 0 )
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue( "LevelCap" );
		return levelCap;
	}

	/// <summary>
	/// Rebuilds the enum name in lower case with an upper-case first letter and loads that world's
	/// PlayerData. It returns the three equipment levels' sum as a percentage of 48, rounded up: 4
	/// + 4 + 4 = 12 gives 25, and 3 + 3 + 4 = 10 gives ceil(20.83) = 21. A sum of 3 or less returns
	/// 0.
	/// </summary>
	public static int GetCompletedEquipPercent( WorldGame.WorldType eType )
	{
		string strWorldType = eType.ToString().ToLower();

		string strFirstLetterCaps = strWorldType[0].ToString().ToUpper();
		
		string strRemainingLetters = strWorldType.Substring( 1, strWorldType.Length - 1 );
		
		strWorldType = strFirstLetterCaps + strRemainingLetters;

		Debug.LogWarning( "GetCompletedEquipPercent of world " + strWorldType );

		PlayerData p = WorldGame.Instance.BeastQuestDB.GetPlayerDataOfWorld( strWorldType );
	
		int iMaxEquipLevel = 48;

		int iCurrentEquipLevel = p.ArmorLevel + p.SwordLevel + p.ShieldLevel;
		
		if( iCurrentEquipLevel <= 3 )
			return 0;
		else
			return Mathf.CeilToInt( (float)iCurrentEquipLevel / (float)iMaxEquipLevel * 100.0f  );
	}
	
	public static bool HasHitLevelCap()
	{
		if( levelCap <= 0 )
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue( "LevelCap" );
		return PlayerLevel >= levelCap;
	}
	
	/// <summary>
	/// Each Upgrade method raises one level, adds an achievement step and saves player data; no
	/// upper bound is checked here.
	/// </summary>
	public static void UpgradeAmor()
	{
		AchievementsManager.Instance.AddStep("ArmorMax", 1);
		ArmorLevel++;
		DataManager.SavePlayerData();
	}
	
	public static void UpgradeSword()
	{
		SwordLevel++;
		AchievementsManager.Instance.AddStep("SwordMax", 1);
		DataManager.SavePlayerData();
	}
	
	public static void UpgradeShield()
	{
		ShieldLevel++;
		AchievementsManager.Instance.AddStep("ShieldMaster", 1);
		DataManager.SavePlayerData();
	}
	
	  /// <summary>
	  /// Handles one level per call. The threshold is subtracted so the surplus carries over, so
	  /// 130 exp against 100 needed leaves 30, and at the cap exp is zeroed. The next threshold
	  /// comes from "XPNeedToLevelUp" plus the level after the new one, so reaching level 5 reads
	  /// "XPNeedToLevelUp6".
	  /// </summary>
	  public static void LevelUp()
    {
        PlayerLevel++;
		// An equality check, so the step is added only on the call that reaches exactly level 12.
		if( PlayerLevel == 12 )
			AchievementsManager.Instance.AddStep("ReachLv12", 1);
        PlayerExp -= PlayerExpNext;

		if( levelCap <= 0 )
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue( "LevelCap" );
		if( PlayerLevel >= levelCap )
			PlayerExp = 0;

        PlayerExpNext = (int)BeastQuestDataLoader.Instance.GetConfigValue("XPNeedToLevelUp" + (PlayerLevel + 1));

		// Runs on GameManager's instance, because a static class cannot host a coroutine itself.
		GameManager.Instance.StartCoroutine( TryToLevelUp() );
    }

	/// <summary>
	/// Waits frame by frame until any fishing spot is disabled and the reward popup is closed, then
	/// sends OnLevelUp to the player and opens the level-up popup.
	/// </summary>
	private static IEnumerator TryToLevelUp()
	{
		if( WorldGame.Instance.CurrentFishingSpot != null )
        {
			while( WorldGame.Instance.CurrentFishingSpot.Enabled )
				yield return new WaitForEndOfFrame();
		}

        yield return new WaitForEndOfFrame();
        while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();
        UIArtifactCollectedMenu pMenu = GameObject.FindObjectOfType(typeof(UIArtifactCollectedMenu)) as UIArtifactCollectedMenu;
        yield return new WaitForEndOfFrame();
		while( pMenu != null )
			yield return new WaitForEndOfFrame();

        WorldGame.Instance.Player.SendMessage("OnLevelUp");

		UILevelUpPopup.ShowAnim = true;
		UILevelUpPopup.CanShowPausePopup = false;
		UIRoot.Instance.OpenPopup("LevelUpPopup");
	}
    
	/// <summary>
	/// Returns its input unchanged.
	/// </summary>
	public static int CalculateExp(int iValue)
    {
		int iResult = iValue;

        return iResult;
    }

    /// <summary>
    /// Non-positive amounts, and any amount at the level cap, are ignored without saving. Otherwise
    /// exp is added, one LevelUp runs if the threshold is reached, the first active HUD among main,
    /// magic chest and artifact chest is refreshed, and player data is saved.
    /// </summary>
    public static void AddExp(int iExpValue)
    {
		if( iExpValue <= 0 )
			return;
		int iFixedExpValue = iExpValue;


		if( HasHitLevelCap() )
			return;
        PlayerExp += iFixedExpValue;
        if (PlayerExp >= PlayerExpNext)
        {
            LevelUp();
            // Resets the bar's range after LevelUp has replaced PlayerExpNext.
            WorldGame.Instance.HUD.TopStatusBar.ExpBar.Init(0, PlayerExpNext);
        }

        if (WorldGame.Instance.HUD.gameObject.activeSelf)
        {
            // Floating "+N xp" text appears only when the main HUD is active.
            EffectsManager.Instance.AddExperienceText(WorldGame.Instance.Player.transform.position, "+" + iFixedExpValue + " " + LocalizationsManager.GetLocaleString("xp_short"));
            WorldGame.Instance.HUD.TopStatusBar.RefreshData();
        }
        else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
        }
        else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
        }

		DataManager.SavePlayerData();
    }

    /// <summary>
    /// Gold is clamped to 0..MAX_VAL: 99990 + 20 gives 99999, and 0 - 5 gives 0, which leaves the
    /// dirty flag false. Displays are checked in a fixed order, and only the first active one is
    /// updated.
    /// </summary>
    public static void AddGold(int iValue, bool bCountForAchievement = true, bool bCountForQuest = true)
    {
		GoldHelp += iValue;
		// Snapshot taken so the dirty flag reflects whether the clamped result differs from
		// before.
		AntiCheatInt iOldValue = new AntiCheatInt( Crypto01.GetValue() );
		Crypto01 = new AntiCheatInt( Mathf.Clamp( (int)Crypto01.GetValue() + iValue, 0, MAX_VAL ) );
		m_bGoldChanged = iOldValue.GetValue() == Crypto01.GetValue() ? false : true;

		// Needs an achievement-counted amount, 250 accumulated and no doubler. GoldHelp resets
		// even when the main HUD is hidden, but the notice is shown and marked as shown only when
		// that HUD is active.
		if( GoldHelpShown == false && bCountForAchievement == true && GoldHelp >= GOLD_HELP_VALUE_TRIGGER && HasCoinsDoubler == false )
		{
			GoldHelp = 0;
			if( WorldGame.Instance.HUD.gameObject.activeSelf )
			{
				GoldHelpShown = true;
				WorldGame.Instance.GenericHUD.ShowHelpNotice( HelpNotice.HelpNoticeTypes.MoreGold );
			}
		}
		
		// Achievements and display feedback take positive amounts only, while the quest
		// notification receives the raw value.
		if( bCountForAchievement == true && iValue > 0)
			AchievementsManager.Instance.AddStep("CollectGold", iValue);
		
        if (WorldGame.Instance.HUD.gameObject.activeSelf && iValue > 0)
        {
            WorldGame.Instance.HUD.TopStatusBar.ShowGoldFeedback(iValue);
            WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.FxAddGold.Play();
			WorldGame.Instance.HUD.CheckForEquipmentReminder();
        }
        else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf && iValue > 0)
        {
			WorldGame.Instance.MagicChestHUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.FxAddGold.Play();
		}
		else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf && iValue > 0)
        {
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.FxAddGold.Play();
		}
		else if ( WorldGame.Instance.BowHUD != null && WorldGame.Instance.BowHUD.gameObject.activeSelf && iValue > 0 )
		{
			WorldGame.Instance.BowHUD.TopStatusBar.ShowGoldFeedback( iValue );
			WorldGame.Instance.BowHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.BowHUD.TopStatusBar.FxAddGold.Play();
		}
		else if( WorldGame.Instance.WorldMap.gameObject.activeSelf && iValue > 0 )
        {
			WorldGame.Instance.WorldMap.RefreshMap();
			WorldGame.Instance.WorldMap.FxAddGold.Play();
        }
		else if( WorldGame.Instance.BattleHUD.gameObject.activeSelf )
		{
			WorldGame.Instance.BattleHUD.UpdateGold();
			if( iValue > 0 )
				WorldGame.Instance.BattleHUD.FxAddGold.Play();
		}

		if(bCountForQuest)
		{
			QuestManager.Instance.Notify( "CollectGold", iValue );
		}
		
		DataManager.SaveGlobalData();

		// When the map is the active display, this second call means it refreshes twice.
		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
    }
	
	/// <summary>
	/// Mirrors AddGold for gems, but counted positive amounts also raise CurrentWorldGemsFounded,
	/// and there is no help notice or quest notification.
	/// </summary>
	public static void AddGems(int iValue, bool bCountForAchievement = true)
	{
		if(bCountForAchievement && iValue > 0)
		{
			CurrentWorldGemsFounded += iValue;
		}
		
		AntiCheatInt iOldValue = new AntiCheatInt( Crypto02.GetValue() );
		Crypto02 = new AntiCheatInt( Mathf.Clamp( (int)Crypto02.GetValue() + iValue, 0, MAX_VAL ) );
		m_bGemsChanged = iOldValue.GetValue() == Crypto02.GetValue() ? false : true;
		
		if( bCountForAchievement == true && iValue > 0)
			AchievementsManager.Instance.AddStep("CollectGems", iValue);

		if (WorldGame.Instance.HUD.gameObject.activeSelf && iValue > 0)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.FxAddGems.Play();
		}
		else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf && iValue > 0)
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.FxAddGems.Play();
		}
		else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf && iValue > 0)
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.FxAddGems.Play();
		}
		else if ( WorldGame.Instance.BowHUD != null && WorldGame.Instance.BowHUD.gameObject.activeSelf && iValue > 0 )
		{
			WorldGame.Instance.BowHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.BowHUD.TopStatusBar.FxAddGems.Play();
		}
		else if( WorldGame.Instance.WorldMap.gameObject.activeSelf && iValue > 0 )
		{
			WorldGame.Instance.WorldMap.RefreshMap();
			WorldGame.Instance.WorldMap.FxAddGems.Play();
		}
		else if( WorldGame.Instance.BattleHUD.gameObject.activeSelf && iValue > 0 )
		{
			// In battle the potions widget is refreshed along with the gem count.
			WorldGame.Instance.BattleHUD.gameObject.GetComponentInChildren<UIPotions>().UpdatePotions();
			WorldGame.Instance.BattleHUD.UpdateGems();
			WorldGame.Instance.BattleHUD.FxAddGems.Play();
		}

		DataManager.SaveGlobalData();

		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
	}

    /// <summary>
    /// bHadSome is read before the change, so loss feedback appears only if the player had gold.
    /// When no HUD in the chain is active, the map is refreshed even if it is hidden.
    /// </summary>
    public static void RemoveGold(int iValue)
    {
		bool bHadSome = Gold > 0;
		AntiCheatInt iOldValue = new AntiCheatInt( Crypto01.GetValue() );
		Crypto01 = new AntiCheatInt( Mathf.Clamp( (int)Crypto01.GetValue() - iValue, 0, MAX_VAL ) );
		m_bGoldChanged = iOldValue.GetValue() == Crypto01.GetValue() ? false : true;

		if (WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			
			WorldGame.Instance.HUD.CheckForEquipmentReminder();
			
			if( iValue > 0 && bHadSome )
				WorldGame.Instance.HUD.TopStatusBar.ShowGoldLoss(iValue, false);
		}
        else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
        }
        else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
        }
		else
		{
			WorldGame.Instance.WorldMap.RefreshMap();
		}

        // Checked outside the chain above, so the battle HUD updates alongside whichever display
        // was refreshed.
        if ( WorldGame.Instance.BattleHUD != null && WorldGame.Instance.BattleHUD.gameObject.activeSelf )
		{
			WorldGame.Instance.BattleHUD.UpdateGold();
		}
		
		DataManager.SaveGlobalData();

		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
    }
	
	/// <summary>
	/// CurrentWorldGemsSpent grows by the requested amount whenever it is positive and counting is
	/// enabled.
	/// </summary>
	public static void RemoveGems(int iValue, bool updateGemsSpentCounter = true)
	{		
		if(iValue > 0 && updateGemsSpentCounter)
		{
			CurrentWorldGemsSpent += iValue;
		}
		
		AntiCheatInt iOldValue = new AntiCheatInt( Crypto02.GetValue() );
		Crypto02 = new AntiCheatInt( Mathf.Clamp( (int)Crypto02.GetValue() - iValue, 0, MAX_VAL ) );
		m_bGemsChanged = iOldValue.GetValue() == Crypto02.GetValue() ? false : true;
		
		if (WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
        else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
        }
        else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf)
        {
            WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
        }
		else
		{
			WorldGame.Instance.WorldMap.RefreshMap();
		}

        if ( WorldGame.Instance.BattleHUD.gameObject.activeSelf )
		{
			WorldGame.Instance.BattleHUD.UpdateGems();
		}
		
		DataManager.SaveGlobalData();

		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
	}

    /// <summary>
    /// Potions has no bounds here, and the collect sound plays whichever display is active.
    /// </summary>
    public static void AddPotions(int iValue)
    {
		Potions += iValue;
		if (WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.Potions.PlayCollectFX();
		}
		else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf)
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.Potions.PlayCollectFX();
		}
		else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf)
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.Potions.PlayCollectFX();
        }

		DataManager.SaveGlobalData();

  		GameAudioManager.Instance.PlaySound( "Interface/potion_collect", false );
        
		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
    }

    /// <summary>
    /// Uses the same display chain as AddPotions, without effects or sound.
    /// </summary>
    public static void RemovePotions(int iValue)
    {
		Potions -= iValue;
		if (WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
		else if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf)
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
		}
		else if (WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf)
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
		}

		DataManager.SaveGlobalData();

		if( WorldGame.Instance.WorldMap.gameObject.activeSelf )
			WorldGame.Instance.WorldMap.RefreshMap();
    }
    #endregion
}
