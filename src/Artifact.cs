/*
 * Models one collectible charm: its fixed definition (category, rarity, per-level values) comes
 * from BeastQuestDataLoader via FillFromXML, while its changing progress lives in the ArtifactData
 * record that is saved remotely. The level stored in Data drives every lookup into LevelValues.
 * That dictionary is keyed from 1, so at level 0 (not yet unlocked) the value getters return 0 or
 * empty. Descriptions are localized templates whose $ tokens are filled from the current level's
 * values, falling back to level 1. Toggling ArtifactEnabled forwards to the attached
 * ArtifactBehaviour and saves only real changes, so ArtifactBehave must be assigned before
 * enabling.
 */
using System;
using System.Collections.Generic;

public class Artifact 
{
	public enum ArtifactRarities
	{
		Common = 0,
		Rare = 1,
		Epic = 2
	}
	
	public enum ArtifactCategories
	{
		Amulet   = 0,
		Rune     = 1,
		Emblem   = 2,
	}
	
	public enum ArtifactTypes
	{
		None				   = 0,
		AmuletOfWisdom         = 1,
		AmuletOfGold		   = 2,
		AmuletOfLife		   = 3,
		AmuletOfTheHealer      = 4,
		AmuletOfRestoration	   = 5,
		AmuletOfIron		   = 6,
		RuneOfTheFighter       = 7,
		RuneOfFire             = 8,
		RuneOfIce              = 9,
		RuneOfLeech            = 10,
		DeadlyRune             = 11,
		RuneOfRiches           = 12,
		EmblemOfTheWall        = 13,
		EmblemOfHealing        = 14,
		EmblemOfNanook         = 15,
		EmblemOfTheWolf        = 16,
		EmblemOfTheMarauder    = 17,
		EmblemOfSepron         = 18,
		EmblemOfTheFish        = 19,
		EmblemOfTheCrab        = 20,
		EmblemOfTheOak         = 21,
		EmblemOfTheCastle      = 22,
		RuneOfTheFencer 	   = 23,
		AmuletOfTheExplorer    = 24,
	};
	
	public string 		       	   ArtifactName;
	public string			   	   ArtifactDescription;
	public ArtifactCategories      ArtifactCategory;
	public ArtifactRarities		   ArtifactRarity;
	public int			   		   ArtifactIndex;
	public bool			   		   UnlockedByCode;
	public bool			   		   UnlockedInOpenWorld;
	public bool			   		   Disabled;
	public ArtifactBehaviour       ArtifactBehave;
	public int					   ArtifactMaxLevel;
	public ArtifactData			   Data;
	public static int			   REVEAL_MAX_STEP;
	
	/// <summary>
	/// Keyed by level starting at 1. FillFromXML replaces this with the loader's own dictionary
	/// instance, so every artifact of one type shares the same object.
	/// </summary>
	public Dictionary<int, ArtifactLevelValues> LevelValues = new Dictionary<int, ArtifactLevelValues>();
	
	/// <summary>
	/// The raw localized template is kept so RefreshBehaviour can rebuild the description without a
	/// new locale lookup.
	/// </summary>
	private string m_strDescWithTokens = string.Empty;
    public static readonly int ARTIFACT_START_PIECES = 4;
    private bool m_bOldEnabled = false;
    private bool m_bEnabled = false;

    /// <summary>
    /// Starts a fresh record at level 0, needing ARTIFACT_START_PIECES (4) pieces for the first
    /// level. The category set here is overwritten by FillFromXML when loader data exists.
    /// </summary>
    public Artifact( ArtifactTypes eType, ArtifactCategories eCategory )
	{
		Data = new ArtifactData();
		Data.ArtifactType      = eType;
		Data.ArtifactID        = eType.ToString();
		Data.ArtifactLevel     = 0;
		Data.ArtifactExpNext   = ARTIFACT_START_PIECES;
		Data.ArtifactTotalExp  = 0;

        ArtifactCategory = eCategory;
	}

	/// <summary>
	/// When the loader has no entries, the definition fields keep their defaults but the name and
	/// description are still looked up. If it has entries but lacks this type, the dictionary
	/// indexer throws.
	/// </summary>
	public static void FillFromXML(ref Artifact kArtifact)
	{
        BeastQuestDataLoader Loader = BeastQuestDataLoader.Instance;

        if (Loader.ArtifactsDictionary.Count > 0)
        {
            kArtifact.ArtifactCategory = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].ArtifactCategory;
            kArtifact.ArtifactMaxLevel = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].ArtifactMaxLevel;
            kArtifact.ArtifactRarity = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].ArtifactRarity;
            kArtifact.LevelValues = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].LevelValues;
            kArtifact.UnlockedByCode = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].UnlockedByCode;
            kArtifact.UnlockedInOpenWorld = Loader.ArtifactsDictionary[kArtifact.Data.ArtifactType].UnlockedInOpenWorld;
        }
	
		// Locale keys are the lowercased enum name plus a suffix, e.g. AmuletOfGold gives
		// amuletofgold_name.
		kArtifact.ArtifactName = LocalizationsManager.GetLocaleString(kArtifact.Data.ArtifactType.ToString().ToLower() + "_name");
        kArtifact.SetArtifactDescription(LocalizationsManager.GetLocaleString(kArtifact.Data.ArtifactType.ToString().ToLower() + "_desc"));
	}

    #region Cost Calculations
    /// <summary>
    /// Picks which level's CostPerPiece to use. Above the max level it reads the previous level's
    /// entry, and strictly between 0 and max it reads the next level's entry. At level 0 or exactly
    /// at max it reads level 1.
    /// </summary>
    public int ArtifactUpgradeCost
    {
        get
        {
            if (LevelValues.Count == 0)
            {
                UnityEngine.Debug.LogError("ArtifactUpgradeCost -> LevelValues is not filled yet");
                return 0;
            }

            if (ArtifactLevel > 0 && ArtifactLevel > ArtifactMaxLevel)
                return CalculateCost(LevelValues[ArtifactLevel - 1].CostPerPiece);
            else if (ArtifactLevel > 0 && ArtifactLevel < ArtifactMaxLevel)
                return CalculateCost(LevelValues[ArtifactLevel +1].CostPerPiece);
            else
                return CalculateCost(LevelValues[1].CostPerPiece);
        }
    }
    
    private int CalculateCost(int iSingleCost)
    {
        UnityEngine.Debug.Log("level"+ArtifactLevel+ "single cost"+iSingleCost+"max level"+ArtifactMaxLevel);
        // Worked example: CostPerPiece 10, ArtifactExpNext 4, Rare rarity (multiplier 3) and
        // ArtifactExp 2 give 40 - 6 = 34, so each owned partial piece lowers the price by the
        // rarity multiplier.
        int iBase = iSingleCost * Data.ArtifactExpNext;          // Base cost for runes needed to level up
        int multiplier = 2 + (int)ArtifactRarity;                // Artifact rarity multiplier for partial pieces owned [Effectable]
        int iGhostRunes = Data.ArtifactExp * multiplier;         // Amount of partial runes owned [0-(ArtifactExpToNext - 1)]
        int returnVal = iBase - iGhostRunes;             // cost = base - (owned * artifactMultiplier)
        
        return returnVal;
    }
    #endregion

    #region Artifact Getters / Setters
    
    /// <summary>
    /// This is a read-only view of Data.ArtifactLevel. Level changes happen on the record itself,
    /// after which RefreshDescription rebuilds the text.
    /// </summary>
    public int ArtifactLevel
    {
        get
        {
            return Data.ArtifactLevel;
        }
    }

    /// <summary>
    /// Process a string with tags into a description populated with data.  Call this method to refresh the description
    /// when the artifact level changes.
    /// </summary>
    /// <param name="strDescWithToken">Unprocessed description with custom tags such as the following:
    /// $1 = Value1, $2 = Value2, $3 = Value3, $$ = StringValue
    /// </param>
    public void SetArtifactDescription(string strDescWithToken)
    {
        m_strDescWithTokens = strDescWithToken;

        // GetStringValue yields a locale key, not display text. An empty lookup result triggers
        // the level 1 fallback below.
        string stringValue = LocalizationsManager.GetLocaleString(GetStringValue()); ;

        string value1 = GetValue1().ToString();
        string value2 = GetValue2().ToString();
        string value3 = GetValue3().ToString();
        
        // Artifact levels are 1 indexed; 0 means not yet unlocked
        ArtifactLevelValues levelValues = null;
        // Any value that is 0 at the current level, including everything at level 0, is replaced
        // by the level 1 value. A locked artifact therefore shows its first-level numbers.
        LevelValues.TryGetValue(1, out levelValues);
        if (levelValues != null)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                stringValue = LocalizationsManager.GetLocaleString(levelValues.StringValue);
            }

            if (value1 == "0")
            {
                value1 = levelValues.Value1.ToString();
            }
            if (value2 == "0")
            {
                value2 = levelValues.Value2.ToString();
            }
            if (value3 == "0")
            {
                value3 = levelValues.Value3.ToString();
            }
        }

        // The digit tokens are replaced before $$.
        ArtifactDescription = strDescWithToken.Replace("$1", value1);
        ArtifactDescription = ArtifactDescription.Replace("$2", value2);
        ArtifactDescription = ArtifactDescription.Replace("$3", value3);
        ArtifactDescription = ArtifactDescription.Replace("$$", stringValue);
    }
    
    /// <summary>
    /// Refreshes the artifact description based on current state (this is cheap but may be invasive to load new locale data.
    /// </summary>
    public void RefreshDescription()
    {
        SetArtifactDescription(LocalizationsManager.GetLocaleString(Data.ArtifactType.ToString().ToLower() + "_desc"));
    }

    public string GetStringValue()
    {
        if (LevelValues.Count == 0)
        {
            return string.Empty;
        }
        if (ArtifactLevel == 0) // 1 indexed
        {
            return string.Empty;
        }

        // An unlocked level with no LevelValues entry, such as one beyond the loaded levels, makes
        // the indexer throw.
        return LevelValues[ArtifactLevel].StringValue;
    }

    public int GetValue1()
    {
        if (LevelValues.Count == 0)
        {
            return 0;
        }
        if (ArtifactLevel == 0) // 1 indexed
        {
            return 0;
        }
        
        // The stored value is cast to int before display and use by behaviours.
        return (int)LevelValues[ArtifactLevel].Value1;
    }

    public int GetValue2()
    {
        if (LevelValues.Count == 0)
        {
            return 0;
        }
        if (ArtifactLevel == 0) // 1 indexed
        {
            return 0;
        }

        return (int)LevelValues[ArtifactLevel].Value2;
    }

    public int GetValue3()
    {
        if (LevelValues.Count == 0)
        {
            return 0;
        }
        if (ArtifactLevel == 0) // 1 indexed
        {
            return 0;
        }

        return (int)LevelValues[ArtifactLevel].Value3;
    }
	
	public bool ArtifactEnabled
	{
		get { return m_bEnabled; }
		// Always re-runs the behaviour's enable or disable, even when the value is unchanged,
		// which RefreshBehaviour relies on. Only a change relative to Data.ArtifactWasEnabled
		// triggers a save.
		set 
		{ 
			m_bEnabled = value;

			if (m_bEnabled)
			{
                UnityEngine.Debug.LogWarning("Enable ["+ ArtifactName +"]");
                UnityEngine.Debug.LogWarning(ArtifactDescription);
                ArtifactBehave.EnableArtifactBehaviour();
			}
			else
			{
                ArtifactBehave.DisableArtifactBehaviour();
			}

            if (Data.ArtifactWasEnabled != m_bEnabled)
            {
                Data.ArtifactWasEnabled = m_bEnabled;
                Save();
            }
		}		
	}
	
	public void RefreshBehaviour()
	{
        // Update the description with newly assigned behavior (which may potentially have new values)
        SetArtifactDescription(m_strDescWithTokens);

		// With nothing of this category equipped, the artifact is forced on. Otherwise the
		// self-assignment re-applies the current state to the possibly new behaviour.
		if (!ArtifactsManager.Instance.HasArtifactEquipped(ArtifactCategory))
		{
            UnityEngine.Debug.LogWarning("Enabling artifact by default");
			// Force it to enable
			ArtifactEnabled = true;
		}
		else
		{
			// Reset the artifact to previous state
			ArtifactEnabled = ArtifactEnabled;
		}
	}

	public void Save() 
	{
        if (Data == null)
        {
            UnityEngine.Debug.LogError("Artifact data not yet loaded!");
            return;
        }

        if (WorldGame.Instance == null)
        {
            return;
        }
        if (WorldGame.Instance.BeastQuestDB == null)
        {
            return;
        }

        // The remote write is handed to DelayedCallsManager rather than done inline. The checks
        // above skip saving entirely when no game or database instance exists.
        DelayedCallsManager.Call(SaveInternal);
    }

    private void SaveInternal() 
    {
        // Trigger database to update the remote player artifact data
        WorldGame.Instance.BeastQuestDB.SetArtifactData(Data);
    } 
	#endregion
}
