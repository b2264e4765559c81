/*
 * Keeps game progress for a Unity game, mostly in PlayerPrefs, under keys made of an ID prefix
 * plus a field suffix such as "_Gold". Awake runs once; SafeInit runs it on demand if a public
 * method is called first. It sets file paths, initializes the base database and the artifacts,
 * then caches one PlayerData for the world named by the scene and one GlobalData. Public Get and
 * Set methods pair with private Load and Save helpers for each data type, and every save helper
 * flushes with PlayerPrefs.Save. Achievement lookup and generic-data deletion also use the
 * database held by the base class, and ClearData wipes all PlayerPrefs before going through the
 * loading scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Ionic.Zip;

public class BeastQuestDBManager : DBManager
{
    #region InspectorProperties

    /// <summary>
    /// Must be assigned before Awake runs, because Awake calls Initialize and LoadArtifacts on it
    /// with no null check.
    /// </summary>
    public ArtifactsManager ArtifactsManagerInstance;

    #endregion

    #region Members

    private PlayerData m_kPlayerData;
    private GlobalData m_kGlobalData;
    /// <summary>
    /// Set at the start of the first Awake. Every public method reads it through SafeInit, so
    /// initialization happens at most once per instance.
    /// </summary>
    private bool m_bInitialized;
    private float m_fCommitTimer;

    #endregion

    #region AndroidSettings

    /// <summary>
    /// Static paths under Application.persistentDataPath. Every Awake call reassigns them, even one
    /// that returns early because the instance is already initialized.
    /// </summary>
    public static string DB_FILE;
    private static string TEMP_FILE;

    #endregion


    #region HelperMethods

    private void Awake()
    {
        DB_FILE = Application.persistentDataPath + "/BeastQuestDB.bytes";
        TEMP_FILE = Application.persistentDataPath + "/tempDB.bytes";
        // A second call, whether from Unity or from SafeInit, stops here after refreshing the
        // paths, so the loads below never repeat.
        if (m_bInitialized)
        {
            return;
        }
        // The flag is set before any loading. A SafeInit call made back into this object while the
        // steps below are running returns at once, so m_kPlayerData and m_kGlobalData are not yet
        // assigned until their two lines further down have run.
        m_bInitialized = true;

        base.Awake();
        
        // The part of the scene name before the first underscore is the world ID. For example,
        // "Nanook_WEB" gives "Nanook", and a name with no underscore is used whole.
        string[] localizationName = Application.loadedLevelName.Split('_');

        ArtifactsManagerInstance.Initialize();
        
        // Player data is keyed per world, so each world prefix keeps its own level, HP and gate.
        // Global data shares the single fixed prefix "BeastQuestGlobalData".
        m_kPlayerData = LoadPlayerDataPlayerPrefs(localizationName[0]);
        m_kGlobalData = LoadGlobalDataPlayerPrefs("BeastQuestGlobalData");

        AchievementsManager.Instance.LoadAllAchievements();
        ArtifactsManagerInstance.LoadArtifacts();
    }

    /// <summary>
    /// Reads every field with a default for keys never saved. Level and equipment levels start at
    /// 1, HP at 100, and the gate at "TP_BaseCamp". Next-level XP and shield energy fall back to
    /// config values, so BeastQuestDataLoader.Instance must already be loaded when this runs.
    /// </summary>
    private PlayerData LoadPlayerDataPlayerPrefs(string id)
    {
        PlayerData playerData = new PlayerData();
        playerData.PlayerWorldID = id;

        playerData.PlayerLevel = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_PlayerLevel", 1);
        playerData.PlayerExp = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_PlayerExp", 0);
        playerData.PlayerExpNext = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_PlayerExpNext", (int)BeastQuestDataLoader.Instance.GetConfigValue("XPNeedToLevelUp2"));
        playerData.ArmorLevel = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_ArmorLevel", 1);
        playerData.SwordLevel = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_SwordLevel", 1);
        playerData.ShieldLevel = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_ShieldLevel", 1);
        playerData.CurrentHP = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_CurrentHP", 100);
        playerData.CurrentShieldEnergy = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_CurrentShieldEnergy", (int)BeastQuestDataLoader.Instance.GetConfigValue("Start_Shield_Energy"));
        playerData.LastGateName = PlayerPrefs.GetString(playerData.PlayerWorldID + "_LastGateName", "TP_BaseCamp");
        playerData.TempCollectedTreasures = PlayerPrefs.GetInt(playerData.PlayerWorldID + "_TempCollectedTreasures", 0);

        return playerData;
    }

    private GlobalData LoadGlobalDataPlayerPrefs(string id)
    {
        GlobalData globalData = new GlobalData();
        globalData.GlobalDataID = id;

        // Booleans are stored as ints and read as true only when the value is exactly 1. A missing
        // key reads as 0, so it is false.
        globalData.UnlockedStageNanook = PlayerPrefs.GetInt(globalData.GlobalDataID + "_UnlockedStageNanook", 0) == 1;
        globalData.UnlockedStageSepron = PlayerPrefs.GetInt(globalData.GlobalDataID + "_UnlockedStageSepron", 0) == 1;
        globalData.NanookStarted = PlayerPrefs.GetInt(globalData.GlobalDataID + "_NanookStarted", 0) == 1;
        globalData.SepronStarted = PlayerPrefs.GetInt(globalData.GlobalDataID + "_SepronStarted", 0) == 1;
        globalData.EposStarted = PlayerPrefs.GetInt(globalData.GlobalDataID + "_EposStarted", 0) == 1;
        // A new save starts with one potion. Every other counter here starts at 0.
        globalData.Potions = PlayerPrefs.GetInt(globalData.GlobalDataID + "_Potions", 1);
        globalData.Gold = PlayerPrefs.GetInt(globalData.GlobalDataID + "_Gold", 0);
        globalData.Gems = PlayerPrefs.GetInt(globalData.GlobalDataID + "_Gems", 0);
        globalData.AduroAttempts = PlayerPrefs.GetInt(globalData.GlobalDataID + "_AduroAttempts", 0);
        globalData.AduroNoWins = PlayerPrefs.GetInt(globalData.GlobalDataID + "_AduroNoWins", 0);
        globalData.HasCoinsDoubler = PlayerPrefs.GetInt(globalData.GlobalDataID + "_HasCoinsDoubler", 0) == 1;
        globalData.HasCoinsProtection = PlayerPrefs.GetInt(globalData.GlobalDataID + "_HasCoinsProtection", 0) == 1;
        globalData.HasCartographer = PlayerPrefs.GetInt(globalData.GlobalDataID + "_HasCartographer", 0) == 1;
        globalData.HasCollector = PlayerPrefs.GetInt(globalData.GlobalDataID + "_HasCollector", 0) == 1;

        return globalData;
    }

    // ARTIFACTS

    public ArtifactData LoadArtifactsPlayerPrefs(ArtifactData artifactData)
    {
        artifactData.ArtifactLevel = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactLevel", 0);
        artifactData.ArtifactExp = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactExp", 0);
        artifactData.ArtifactExpNext = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactExpNext", artifactData.ArtifactExpNext);
        artifactData.ArtifactTotalExp = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactTotalExp", 0);
        artifactData.ArtifactWasEnabled = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactWasEnabled", 0) == 1;
        artifactData.ArtifactWasRevealed = PlayerPrefs.GetInt(artifactData.ArtifactID + "_ArtifactWasRevealed", 0) == 1;
        return artifactData;
    }

    // QUESTS

    private QuestData LoadQuestDataPlayerPrefs(QuestData questData)
    {
        questData.IsCompleted = PlayerPrefs.GetInt(questData.QuestID + "_IsCompleted", 0) == 1;
        questData.StepsCompleted = PlayerPrefs.GetInt(questData.QuestID + "_StepsCompleted", 0);
        return questData;
    }

    /// <summary>
    /// Builds a new object rather than filling one. IsNew defaults to 1, so a step that was never
    /// saved reads as new.
    /// </summary>
    private QuestStepData LoadQuestStepDataPlayerPrefs(string id)
    {
        QuestStepData questStepData = new QuestStepData();
        questStepData.StepID = id;
        questStepData.IsCompleted = PlayerPrefs.GetInt(id + "_IsCompleted", 0) == 1;
        questStepData.ItemsCollected = PlayerPrefs.GetInt(id + "_ItemsCollected", 0);
        questStepData.CurrentKills = PlayerPrefs.GetInt(id + "_CurrentKills", 0);
        questStepData.InteractedCount = PlayerPrefs.GetInt(id + "_InteractedCount", 0);
        questStepData.FishesCatched = PlayerPrefs.GetInt(id + "_FishesCatched", 0);
        questStepData.RandomValue = PlayerPrefs.GetInt(id + "_RandomValue", 0);
        questStepData.IsNew = PlayerPrefs.GetInt(id + "_IsNew", 1) == 1;
        return questStepData;
    }

    /// <summary>
    /// Each save helper mirrors its loader's key names, so a suffix renamed on one side must change
    /// on the other. Otherwise the loader silently returns defaults.
    /// </summary>
    private void SavePlayerDataPlayerPrefs(PlayerData playerData)
    {
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_PlayerLevel", playerData.PlayerLevel);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_PlayerExp", playerData.PlayerExp);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_PlayerExpNext", playerData.PlayerExpNext);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_ArmorLevel", playerData.ArmorLevel);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_SwordLevel", playerData.SwordLevel);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_ShieldLevel", playerData.ShieldLevel);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_CurrentHP", playerData.CurrentHP);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_CurrentShieldEnergy", playerData.CurrentShieldEnergy);
        PlayerPrefs.SetString(playerData.PlayerWorldID + "_LastGateName", playerData.LastGateName);
        PlayerPrefs.SetInt(playerData.PlayerWorldID + "_TempCollectedTreasures", playerData.TempCollectedTreasures);
        PlayerPrefs.Save();
    }

    private void SaveGlobalDataPlayerPrefs(GlobalData globalData)
    {
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_UnlockedStageNanook", globalData.UnlockedStageNanook ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_UnlockedStageSepron", globalData.UnlockedStageSepron ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_NanookStarted", globalData.NanookStarted ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_SepronStarted", globalData.SepronStarted ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_EposStarted", globalData.EposStarted ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_Potions", globalData.Potions);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_Gold", globalData.Gold);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_Gems", globalData.Gems);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_AduroAttempts", globalData.AduroAttempts);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_AduroNoWins", globalData.AduroNoWins);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_HasCoinsDoubler", globalData.HasCoinsDoubler ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_HasCoinsProtection", globalData.HasCoinsProtection ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_HasCartographer", globalData.HasCartographer ? 1 : 0);
        PlayerPrefs.SetInt(globalData.GlobalDataID + "_HasCollector", globalData.HasCollector ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void SaveArtifactDataPlayerPrefs(ArtifactData artifactData)
    {
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactLevel", artifactData.ArtifactLevel);
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactExp", artifactData.ArtifactExp);
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactExpNext", artifactData.ArtifactExpNext);
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactTotalExp", artifactData.ArtifactTotalExp);
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactWasEnabled", artifactData.ArtifactWasEnabled ? 1 : 0);
        PlayerPrefs.SetInt(artifactData.ArtifactID + "_ArtifactWasRevealed", artifactData.ArtifactWasRevealed ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void SaveQuestDataPlayerPrefs(QuestData questData)
    {
        PlayerPrefs.SetInt(questData.QuestID + "_IsCompleted", questData.IsCompleted ? 1 : 0);
        PlayerPrefs.SetInt(questData.QuestID + "_StepsCompleted", questData.StepsCompleted);
        PlayerPrefs.Save();
    }

    private void SaveQuestStepDataPlayerPrefs(QuestStepData questStepData)
    {
        PlayerPrefs.SetInt(questStepData.StepID + "_IsCompleted", questStepData.IsCompleted ? 1 : 0);
        PlayerPrefs.SetInt(questStepData.StepID + "_ItemsCollected", questStepData.ItemsCollected);
        PlayerPrefs.SetInt(questStepData.StepID + "_CurrentKills", questStepData.CurrentKills);
        PlayerPrefs.SetInt(questStepData.StepID + "_InteractedCount", questStepData.InteractedCount);
        PlayerPrefs.SetInt(questStepData.StepID + "_FishesCatched", questStepData.FishesCatched);
        PlayerPrefs.SetInt(questStepData.StepID + "_RandomValue", questStepData.RandomValue);
        PlayerPrefs.SetInt(questStepData.StepID + "_IsNew", questStepData.IsNew ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void SaveToCloud()
    {
    }

    /// <summary>
    /// Reference equality covers both arrays being null or the same array. After that, a single
    /// null, a length mismatch or the first differing byte returns false. For example, {1,2} vs
    /// {1,3} fails at index 1.
    /// </summary>
    public bool ByteArraysEqual(byte[] b1, byte[] b2)
    {
        if (b1 == b2) return true;
        if (b1 == null || b2 == null) return false;
        if (b1.Length != b2.Length) return false;
        for (int i = 0; i < b1.Length; i++)
        {
            if (b1[i] != b2[i]) return false;
        }
        return true;
    }

    public int LoadFromCloudTime()
    {
        return 0;
    }

    public void LoadFromCloud()
    {
    }

    #endregion

    #region PublicMethods

    // ARTIFACTS

    public void SetArtifactData(ArtifactData kData)
    {
        SafeInit();
        SaveArtifactDataPlayerPrefs(kData);
    }

    // QUESTS

    public void SetQuestData(QuestData kData)
    {
        SafeInit();
        SaveQuestDataPlayerPrefs(kData);
    }

    /// <summary>
    /// Keys are read from kDefault.QuestID, and the same object passed in is filled and returned.
    /// </summary>
    public QuestData GetQuestData(string strID, QuestData kDefault)
    {
        SafeInit();
        QuestData kData = LoadQuestDataPlayerPrefs(kDefault);
        return kData;
    }

    /// <summary>
    /// Returns a fresh object read from PlayerPrefs keys under strID.
    /// </summary>
    public QuestStepData GetQuestStepData(string strID, QuestStepData kDefault, ref bool bFirst)
    {
        SafeInit();
        QuestStepData kData = LoadQuestStepDataPlayerPrefs(strID);
        return kData;
    }

    public void SetQuestStepData(QuestStepData kData)
    {
        SafeInit();
        SaveQuestStepDataPlayerPrefs(kData);
    }

    // GENERIC

    public void SetGenericData(string strKey, string strValue)
    {
        SafeInit();
        PlayerPrefs.SetString(strKey, strValue);
        PlayerPrefs.Save();
    }

    public bool HasGenericData(string strKey)
    {
        SafeInit();
        return PlayerPrefs.HasKey(strKey);
    }

    /// <summary>
    /// kDefaultValue must not be null, because ToString is called on it before the lookup. The
    /// value is always returned as a string.
    /// </summary>
    public string GetGenericData(string strKey, object kDefaultValue)
    {
        SafeInit();
        return PlayerPrefs.GetString(strKey, kDefaultValue.ToString());
    }

    // ACHIEVEMENTS

    public AchievementData GetAchievementDataPlayerPrefs(AchievementData achievementData)
    {
        SafeInit();
        achievementData.CanCollect = PlayerPrefs.GetInt(achievementData.ID + "_CanCollect", 0) == 1;
        achievementData.IsCompleted = PlayerPrefs.GetInt(achievementData.ID + "_IsCompleted", 0) == 1;
        achievementData.CurrentStep = PlayerPrefs.GetInt(achievementData.ID + "_CurrentStep", 0);
        achievementData.CarryOver = PlayerPrefs.GetInt(achievementData.ID + "_CarryOver", 0);
        return achievementData;
    }

    private void SaveAchievementDataPlayerPrefs(AchievementData achievementData)
    {
        PlayerPrefs.SetInt(achievementData.ID + "_CanCollect", achievementData.CanCollect ? 1 : 0);
        PlayerPrefs.SetInt(achievementData.ID + "_IsCompleted", achievementData.IsCompleted ? 1 : 0);
        PlayerPrefs.SetInt(achievementData.ID + "_CurrentStep", achievementData.CurrentStep);
        PlayerPrefs.SetInt(achievementData.ID + "_CarryOver", achievementData.CarryOver);
        PlayerPrefs.Save();
    }

    public AchievementData GetAchievementData(string strKey)
    {
        SafeInit();
        // Unlike the other getters, this reads from the base-class database rather than from
        // PlayerPrefs. It matches the column "ID" against strKey.
        AchievementData kData = base.Load<AchievementData>("ID", strKey, "*");
        return kData;
    }

    public void SaveAchievementData(AchievementData kData)
    {
        SafeInit();
        SaveAchievementDataPlayerPrefs(kData);
    }

    // PLAYER AND GLOBAL

    public void SavePlayerData()
    {
        SafeInit();
        GameData.CurrentHP = WorldGame.Instance.PlayerChar.Hp;
        GameData.CurrentShieldEnergy = WorldGame.Instance.PlayerChar.ShieldEnergy;
        GameData.SavePlayerDataInternal();
        SavePlayerDataPlayerPrefs(m_kPlayerData);
    }

    public void SaveGlobalData()
    {
        SafeInit();
        GameData.SaveGlobalDataInternal();
        SaveGlobalDataPlayerPrefs(m_kGlobalData);
    }

    /// <summary>
    /// Returns the cached object loaded in Awake for the current scene's world.
    /// </summary>
    public PlayerData GetPlayerData()
    {
        SafeInit();
        return m_kPlayerData;
    }

    /// <summary>
    /// Reads PlayerPrefs directly, so it reflects only what has been saved, not any unsaved changes
    /// to the cached data.
    /// </summary>
    public PlayerData GetPlayerDataOfWorld(string strWorld)
    {
        SafeInit();
        PlayerData kData = LoadPlayerDataPlayerPrefs(strWorld);
        return kData;
    }

    public GlobalData GetGlobalData()
    {
        SafeInit();
        return m_kGlobalData;
    }

    /// <summary>
    /// Lets public methods be called before Unity has run Awake on this component.
    /// </summary>
    private void SafeInit()
    {
        if (!m_bInitialized)
        {
            Awake();
        }
    }

    /// <summary>
    /// The PlayerPrefs key is removed and flushed first. The database delete that follows ignores
    /// any exception it throws, so a failed SQL delete never stops the call.
    /// </summary>
    public void DeleteGenericData(string strKey)
    {
        SafeInit();
        PlayerPrefs.DeleteKey(strKey);
        PlayerPrefs.Save();
        try
        {
            m_pDatabase.Execute("DELETE FROM GenericData WHERE GenericDataID = ?", strKey);
        }
        catch
        {
        }
    }

    public void ClearData()
    {
        SafeInit();
        // Removes every PlayerPrefs key: player, global, artifact, quest, achievement and generic
        // data alike. The next loads then return their defaults.
        PlayerPrefs.DeleteAll();

        // The loading scene reads LevelToLoad to choose its target, so it must be set before
        // LoadLevel.
        LoadingScreen.LevelToLoad = "Nanook_WEB";
        UIStartPage.ChangedScene = false;
        Application.LoadLevel("loading");
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. It waits frame by frame until no
    /// database transaction is open, then disposes the database. That order keeps an open
    /// transaction from being cut off.
    /// </summary>
    private IEnumerator ReloadGameAfter()
    {
        yield return new WaitForEndOfFrame();
        while (m_pDatabase.IsInTransaction)
        {
            yield return new WaitForEndOfFrame();
        }
        m_pDatabase.Dispose();
        // A short pause after disposing, before the scene change, routed through the loading scene
        // to "Nanook".
        yield return new WaitForSeconds(0.1f);
        LoadingScreen.LevelToLoad = "Nanook";
        UIStartPage.ChangedScene = false;
        Application.LoadLevel("loading");
    }

    #endregion
}
