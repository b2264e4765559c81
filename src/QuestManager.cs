/*
 * Runs the quest flow for a world scene: it picks which quests are active, keeps their step titles
 * and texts localized, shows them on the HUD and in the quest menu, and once all normal quests are
 * completed it switches to a daily set of three quests drawn from three pools. StartQuests is the
 * central rebuild: it turns the Quests list into ActiveQuests, and reward collection, daily
 * generation and daily resets all end by calling it. Daily state (the last start time, the three
 * chosen quest names, the reward flag) is stored through DataManager under keys prefixed by the
 * level name, with every level starting with "Nanook" sharing one prefix. Update is the only shown
 * path that moves the manager into daily mode and runs the 24-hour timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#region QuestManager
public class QuestManager : MonoBehaviour
{
  #region QuestManagerDefines
  /// <summary>
  /// Set in Awake, so it refers to the most recently woken manager.
  /// </summary>
  public static QuestManager Instance = null;

  public static bool SaveAndLoad     = true;

  public static float QuestMenuDelay = 2.0f;

  public static bool DontOpenQuestMenu = false; // initial tuts

  /// <summary>
  /// Times are kept in milliseconds, matching DateTime.Ticks / 10000 used below (a tick is 100 ns).
  /// </summary>
  static long ONE_SECOND  = 1000L;
  static long ONE_MINUTE  = ONE_SECOND * 60L;
  static long ONE_HOUR    = ONE_MINUTE * 60L;

  static long DAILY_QUEST_TIMEOUT = ONE_HOUR * 24L;

  /// <summary>
  /// Static, so it holds whatever the last LoadDailyQuests, GenerateDailyQuests or timer reset in
  /// any scene wrote; LoadDailyQuests reloads it before the timer reads it.
  /// </summary>
  static long m_LastDailyStartTime = 0L;
  #endregion

  #region QuestManagerDatatypes
  [HideInInspector] public List<WorldEntity> QuestEntities;

  [HideInInspector] public List<Quest> Quests;
  /// <summary>
  /// NormalQuests keeps the normal quests for completion checks and percentages, while Quests is
  /// the working list StartQuests reads and that daily mode clears and refills.
  /// </summary>
  [HideInInspector] public List<Quest> NormalQuests;

  [HideInInspector] public List<Quest> DailyQuests        = new List<Quest>();
  /// <summary>
  /// Holds the three dailies in play; HasActiveDailyQuests treats the manager as being in daily
  /// mode only when exactly three are here.
  /// </summary>
  [HideInInspector] public List<Quest> CurrentDailyQuests = new List<Quest>();

  /// <summary>
  /// Pools are filled from the Pool_1..Pool_3 children of the DailyQuests object; each
  /// GenerateDailyQuests call draws one quest from each pool.
  /// </summary>
  List<Quest> m_kDailyQuestsPool_1 = new List<Quest>();
  List<Quest> m_kDailyQuestsPool_2 = new List<Quest>();
  List<Quest> m_kDailyQuestsPool_3 = new List<Quest>();

  /// <summary>
  /// Quests excluded from the next draw; GetDailyFromPool removes pool entries from it only when a
  /// pool runs out of candidates.
  /// </summary>
  List<Quest> m_kRecentDailyQuests = new List<Quest>();

  [HideInInspector] public List<Quest> ActiveQuests;
  /// <summary>
  /// Index into ActiveQuests of the quest shown on the HUD; StartQuests resets it to 0.
  /// </summary>
  [HideInInspector] public int SelectedQuestIndex;

  /// <summary>
  /// TimeManager.time of the last HUD countdown refresh, used to refresh about once per second.
  /// </summary>
  float         m_fTimer;
  /// <summary>
  /// Completed-daily count seen by the previous StartDailyQuests call; a change forces the quest
  /// menu open.
  /// </summary>
  int           m_iOldCompleted;

  /// <summary>
  /// Stays null until InitializeDailyQuests runs, which is what Update, HasActiveDailyQuests and
  /// ExistsAnyDailyQuest test to tell daily mode is set up.
  /// </summary>
  Transform     DailyQuestsObject;

  static Dictionary<string, int> ik;
  #endregion

  #region QuestManagerConstructors
  public QuestManager() { }
  #endregion

  #region QuestManagerMethods
  void Awake()
  {
    Instance = this;

    // The DailyQuests object is a sibling of this manager, so its quests are not among the
    // children collected below.
    transform.parent.FindChild("DailyQuests").gameObject.SetActive(false);

    NormalQuests   = gameObject.GetComponentsInChildren<Quest>().ToDynList(); 
    // Built by a second call, so clearing Quests later leaves NormalQuests intact.
    Quests         = gameObject.GetComponentsInChildren<Quest>().ToDynList();
    ActiveQuests   = new List<Quest>();
    QuestEntities  = FindObjectsOfType<WorldEntity>().ToDynList();
  }

  // Once every normal quest is done the daily quests start, and their timer runs (nothing started them)
  void Update()
  {
    // DailyQuestsObject being null limits this block to the first frame on which every normal
    // quest is done; after InitializeDailyQuests it is set and the block is skipped.
    if (DailyQuestsObject == null && NormalQuests.Count > 0 && HasCompletedAllNormalQuests())
    {
      InitializeDailyQuests();
      if (ExistsAnyDailyQuest())
      {
        StartDailyQuests();
      }
    }
    if (ExistsAnyDailyQuest())
    {
      // Runs every frame once pools exist, but UpdateDailyTimer returns early while no current
      // dailies are loaded.
      UpdateDailyTimer();
    }
  }

  // Checks if the specified quest is the active one
  public bool IsActive(Quest pQuest)
  {
    if (ActiveQuests == null)
    {
      return(false);
    }

    // Compares by reference; a quest that is not in ActiveQuests, or a null list, gives false.
    for (int i = ActiveQuests.Count, j = 0; j < i; ++j)
    {
      if (ActiveQuests[j] == pQuest)
      {
        return(true);
      }
    }

    return(false);
  }

  /// <summary>
  /// Clears the "new" mark on every active quest's current step and saves step and quest data, so
  /// the mark is not shown again after a reload.
  /// </summary>
  public void DisableNewStatus()
  {
    if (ActiveQuests == null)
    {
      return;
    }

    for (int i = 0; i < ActiveQuests.Count; ++i)
    {
      // A quest with no current step is dropped from the active list instead of being saved.
      if (ActiveQuests[i].GetCurrentStep() == null)
      {
        ActiveQuests.Remove(ActiveQuests[i]);
      }
      else  // OTHERWISE THESE CAN BE CAUSES OF EXCEPTIONS!!
      {
        ActiveQuests[i].GetCurrentStep().IsNew = false;
        ActiveQuests[i].GetCurrentStep().SaveStepData();
        ActiveQuests[i].SaveQuestData();
      }
    }
  }

  // External access to the quest initialization
  public void StartAvailableQuests()
  {
    StartQuests();
  }

  // Here is this manager where the active quests are being stored for all scenes
  // 1) The quests are being checked for availability taking into account possibly finished replacing quests
  // 2) All new available quests are set as the currently active ones & are started
  void StartQuests(bool bNewQ = false)
  {
    // Snapshot of the previous active set, used to tell which quests are newly available and
    // whether this is the first fill.
    List<Quest> kPrevious = ActiveQuests.ToArray().ToDynList();

    ActiveQuests.Clear();

    int   iQuestCount    = Quests.Count;
    bool  bHaveNewQuests = false;

    for (int i = 0; i < iQuestCount; i++)
    {
      Quest kNextQ = Quests[i];

      // Quests are taken in the order of the Quests list, so that order is also the HUD order and
      // index 0 is shown first.
      if (!kNextQ.IsAvailable())
      {
        continue;
      }

      if (kNextQ.Steps.Count == 0)
      {
        continue;
      }

      if (kNextQ.IsDailyQuest)
      {
        // Daily quest titles and texts are refreshed before the duplicate check, since the same
        // daily can appear in Quests more than once.
        kNextQ.Steps[0].StepName        = GetQuestTitle(kNextQ, true);
        kNextQ.Steps[0].StepDescription = GetQuestDecription(kNextQ, 0, true);

        // StartDailyQuests appends the current dailies to Quests without clearing it when they
        // were loaded from save, so a daily may be listed twice; this keeps it in ActiveQuests
        // once.
        if (ActiveQuests.Contains(kNextQ))
        {
          continue;
        }

        Debug.LogWarning("daily quest --> " + kNextQ.name);
      }

      // Only a quest absent from the previous snapshot whose current step is still marked new
      // counts as new; a chain quest that already has completed steps is treated as a continuation
      // and does not trigger the popup.
      if (!kPrevious.Contains(kNextQ))  // A new quest is here !!
      {
        if (kNextQ.GetCurrentStep().IsNew)
        {
          if (kNextQ.IsChain() && kNextQ.StepsCompleted > 0)
          {
            // Don't notify
          }
          else
          {
            bHaveNewQuests = true;
          }
        }
      }

      string strBaseName = GetQuestTitle(kNextQ, kNextQ.IsDailyQuest);

      // Every step gets the quest title and its own localized text, all are deactivated, and only
      // the current step is switched on again below.
      for (int j = kNextQ.Steps.Count, k = 0; k < j; ++k)
      {
        kNextQ.Steps[k].Deactivate();
        kNextQ.Steps[k].StepName        = strBaseName;
        kNextQ.Steps[k].StepDescription = GetQuestDecription(kNextQ, k, kNextQ.IsDailyQuest);
      }

      kNextQ.GetCurrentStep().Activate();

      ActiveQuests.Add(kNextQ);
    }

    // ADDED TO STOP ALL NULLABLE QUESTS WHEN T1
    if (kPrevious.Count <= 0 && CheckNullableQuests())
    {
      StartQuests(false);
      return;
    }

    SelectedQuestIndex = 0;
    UpdateQuestEntities();

    if (bHaveNewQuests)
    {
      Debug.LogWarning("new quests available !");
    }

    // The quest menu opens when something is new, when the caller forces it, or on a first fill
    // while the daily set is not finished (also true when there are no dailies).
    if (bHaveNewQuests || bNewQ || (!HasCompletedAllDailyQuests() && kPrevious.Count <= 0))
    {
      // HACER VISIBLE EL MENU DE QUESTS Y QUE DESAPAREZCA AUTOMATICAMENTE
      StartCoroutine(NewQuests());
    }

    // If no Quests Are Available
    if (ActiveQuests.Count == 0)
    {
      // If no Quests Are Available
      WorldGame.Instance.HUD.ShowQuestInfo(null, string.Empty, true);

      return;
    }

    PrintQuests(ref ActiveQuests);

    // HUD shows the first active quest with its position, e.g. "1/3" for three active quests.
    WorldGame.Instance.HUD.ShowQuestInfo(ActiveQuests[SelectedQuestIndex].GetCurrentStep(), (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count, true);

    // Update Master Cartographer Icons
    MasterCartographerIcon.RefreshMasterCartographerIcons();
  }

  /// <summary>
  /// Builds the key from the GameObject name: for a normal quest the text up to the first
  /// underscore is dropped, so "Q1_Dragon" gives "Dragon_title"; a name with no underscore is used
  /// whole, since IndexOf returns -1 and the substring starts at 0. Daily quests use the full name.
  /// </summary>
  string GetQuestTitle(Quest currQuest, bool isDaily = false)
  {
    string strQuestName = currQuest.gameObject.name;

    if (!isDaily)
    {
      strQuestName =  currQuest.gameObject.name.Substring(currQuest.gameObject.name.IndexOf('_', 0) + 1);
    }

    string strKey = strQuestName + "_title";

    string curTitle = LocalizationsManager.GetLocaleString(strKey);

    // A lookup that returns text starting with the key is taken as missing, and the step's own
    // stored name is used instead.
    if (curTitle.StartsWith(strKey))
    {
      // a daily quest keeps its steps in the backup once done (as after a reload)
      curTitle = (isDaily ? currQuest.StepsBackup : currQuest.Steps)[0].StepName;
    }

    return(curTitle);
  }

  /// <summary>
  /// Same key rules as GetQuestTitle with "_step" plus a 1-based index, so step 0 of "Q1_Dragon"
  /// looks up "Dragon_step1".
  /// </summary>
  string GetQuestDecription(Quest currQuest, int stepIndex, bool isDaily = false)
  {
    string strQuestName = currQuest.gameObject.name;

    if (!isDaily)
    {
      strQuestName =  currQuest.gameObject.name.Substring(currQuest.gameObject.name.IndexOf('_', 0) + 1);
    }

    string strKey = strQuestName + "_step" + (stepIndex + 1);

    string curTitle = LocalizationsManager.GetLocaleString(strKey);

    if (curTitle.StartsWith(strKey))
    {
      curTitle = (isDaily ? currQuest.StepsBackup : currQuest.Steps)[stepIndex].StepDescription;
    }

    return(curTitle);
  }

  /// <summary>
  /// Waits until the world map has stopped fading and until no tutorial is running other than the
  /// collectables one, then opens the quest menu flagged as showing new quests.
  /// </summary>
  IEnumerator NewQuests()
  {
    while (UIWorldMapPage.IsFading)
    {
      yield return new WaitForEndOfFrame();
    }

    while(TutorialsManager.Instance.InTutorial && TutorialsManager.Instance.ActiveTutorialName != "Collectables_Tutorial")
    {
      yield return new WaitForEndOfFrame();
    }

    // The first opening uses the 2-second delay; the value is then lowered to 0.3 s, so every
    // later opening appears faster.
    WorldGame.Instance.QuestMenu.gameObject.GetComponent<UIAnimatedPopup>().Delay = QuestMenuDelay;
    UIQuestMenu pMenu = UIRoot.Instance.OpenPopup("QuestMenu").GetComponent<UIQuestMenu>();
    pMenu.NewQuests                                                                = true;

    QuestMenuDelay                                                                 = 0.3f;
  }

  /// <summary>
  /// Selects the first active quest whose current step is completed and shows it on the HUD; if
  /// none is completed, the selection is left as it was.
  /// </summary>
  public void SwitchToCompleted()
  {
    for (int i = ActiveQuests.Count, j = 0; j < i; ++j)
    {
      QuestStep pActiveStep = ActiveQuests[j].GetCurrentStep();
      if (pActiveStep.IsCompleted)
      {
        SelectedQuestIndex = j;

        WorldGame.Instance.HUD.ShowQuestInfo(pActiveStep, (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count, false);

        return;
      }
    }
  }

  public void UpdateHUDQuestInfo()
  {
    // Expects ActiveQuests to be non-empty and SelectedQuestIndex within range.
    WorldGame.Instance.HUD.ShowQuestInfo(ActiveQuests[SelectedQuestIndex].GetCurrentStep(), (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count, false);
  }

  // From the UI Quest Menu, collect the reward
  // Then repeat the intiialization of the active quests
  public void CollectReward()
  {
    Debug.Log("CollectReward " + ActiveQuests[SelectedQuestIndex].GetQuestId() + " - GetCurrentStep= " +  ActiveQuests[SelectedQuestIndex].GetCurrentStep().StepID);
    // The reward comes from the selected quest's current step; StartAvailableQuests then rebuilds
    // the active list so the next step or quest appears.
    ActiveQuests[SelectedQuestIndex].GetCurrentStep().GiveReward();

    StartAvailableQuests();
  }

  // External access to the currently active Step
  public QuestStep GetCurrentActiveStep()
  {
    return(ActiveQuests[SelectedQuestIndex].GetCurrentStep());
  }

  /// <summary>
  /// For each nullable active quest, annuls the quests it requires and deactivates its current
  /// step; returns whether any nullable quest was found.
  /// </summary>
  public bool CheckNullableQuests()
  {
    bool bCharacterChanged = false;

    foreach (Quest iQuest in ActiveQuests)
    {
      if (iQuest.IsNullable)
      {
        foreach (Quest iQuestRequirement in iQuest.QuestRequirements)
        {
          iQuestRequirement.AnnulQuest();
        }

        iQuest.GetCurrentStep().Deactivate();

        bCharacterChanged = true;
      }
    }

    return(bCharacterChanged);
  }

  public void CheckIfCompleted()
  {
    StartCoroutine(CheckCompleted());
  }

  IEnumerator CheckCompleted()
  {
    // The 0.6-second wait comes first, and the quest count is read after it, so quests added
    // during the wait are included.
    yield return new WaitForSeconds(0.6f);

    int iLen = ActiveQuests.Count;
    int i    = 0;

    while(i < iLen)
    {
      ActiveQuests[i].CheckIfCompleted();
      i++;
    }
  }

  /// <summary>
  /// Returns false only when the required quest is in the given list and not completed; a null
  /// requirement or a quest missing from the list counts as completed.
  /// </summary>
  bool HasCompletedQuestInternal(Quest pQuestRequired, ref List<Quest> aQuests)
  {
    if (pQuestRequired == null)
    {
      return(true);
    }

    int iLen = aQuests.Count;

    for (int i = 0; i < iLen; i++) 
    {
      Quest pQuest = aQuests[i];

      if (!pQuest.IsCompleted && pQuest == pQuestRequired)
      {
        return(false);
      }
    }

    return(true);
  }

  /// <summary>
  /// Daily quests are skipped; an empty list gives true, which is why Update also checks that
  /// NormalQuests has entries.
  /// </summary>
  public bool HasCompletedAllNormalQuests()
  {
    bool bHasCompletedAll = true;

    int iLen = NormalQuests.Count;

    for (int i = 0; i < iLen; i++) 
    {
      Quest pQuest = NormalQuests[i];

      if (pQuest.IsDailyQuest)
      {
        continue;
      }

      if (!pQuest.IsCompleted)
      {
        bHasCompletedAll = false;
      }
    }

    return(bHasCompletedAll);
  }

  bool HasCompletedNormalQuest(Quest pQuest)
  {
    return(HasCompletedQuestInternal(pQuest, ref NormalQuests));
  }

  bool HasCompletedDailyQuest(Quest pQuest)
  {
    // Daily completion is looked up in Quests, the list the current dailies are added to, since
    // NormalQuests never holds them.
    return(HasCompletedQuestInternal(pQuest, ref Quests));
  }

  public bool HasCompleted(Quest pQuest)
  {
    if (pQuest.IsDailyQuest)
    {
      return(HasCompletedDailyQuest(pQuest));
    }
    else
    {
      return(HasCompletedNormalQuest(pQuest));
    }
  }

  // Prints the names of the given quests to the log
  public void PrintQuests(ref List<Quest> aQuests)
  {
    int    Q = aQuests.Count;

    string strLog = "======== Available Quests ========= \n";

    for (int i = 0; i < Q; i++)
    {
      strLog += aQuests[i].name + ",";
    }

    Debug.Log(strLog);
  }

  // Updates the list of Quest Entities
  public void AddQuestEntity(WorldEntity pEntity)
  {
    // Ignores duplicates, so each entity gets CheckActivation once per rebuild.
    if (QuestEntities.Contains(pEntity))
    {
      return;
    }

    QuestEntities.Add(pEntity);
  }

  void UpdateQuestEntities()
  {
    int iEntityCount = QuestEntities.Count;

    for (int j = 0; j < iEntityCount; ++j)
    {
      // Entities destroyed since they were collected compare equal to null and are skipped.
      if(QuestEntities[j] != null)
      {
        QuestEntities[j].CheckActivation(true);
      }
    }
  }

  /// <summary>
  /// Button handlers for the three menu slots, mapping to active quest indices 0, 1 and 2.
  /// </summary>
  void SkipFirst(UIButton pButton)
  {
    SkipQuest(0);
  }
  void SkipSecond(UIButton pButton)
  {
    SkipQuest(1);
  }
  void SkipThird(UIButton pButton)
  {
    SkipQuest(2);
  }

  void SkipQuest(int iIndex)
  {
    Quest pSelectedQuest = ActiveQuests[iIndex];
    
    if (pSelectedQuest == null)
    {
      return;
    }

    // the gems are checked before the steps are completed (the steps were completed first, free)
    if (GameData.Gems >= pSelectedQuest.SkipCost)
    {
      // Every step is completed with its rewards switched off, so a skipped quest pays no rewards;
      // only then are the gems taken and the purchase tracked.
      for (int k = 0; k < pSelectedQuest.Steps.Count; ++k)
      {
        QuestStep pStep = pSelectedQuest.Steps[k];
        pStep.HasRewards = false;
        pStep.Complete();
      }

      GameData.RemoveGems(pSelectedQuest.SkipCost, true);
      
      if (BeastQuest_OmniataManager.Instance != null)
      {
        BeastQuest_OmniataManager.Instance.TrackSoftPurchase(
          "skipQuest",
          0,
          "gems",
          pSelectedQuest.SkipCost);
      }

      UIRoot.Instance.ClosePopup("QuestMenu");
    }
    else
    {
      // When gems are short, the store popup is pushed and set to its gems page.
      Manager<UIManager>.Get().PushPopup("StorePopup");
      Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
    }
  }

  public int GetTotalQuests(WorldGame.WorldType eType)
  {
    // Fixed quest totals per world; any other world gives -1.
    switch(eType)
    {
      case WorldGame.WorldType.NANOOK:
        return(33);
      case WorldGame.WorldType.SEPRON:
        return(32);
      case WorldGame.WorldType.EPOS:
        return(0);
      default:
        return(-1);
    }
  }

  public int GetTotalQuests(string strName)
  {
    switch(strName)
    {
      case "Nanook":
        return(GetTotalQuests(WorldGame.WorldType.NANOOK));
      case "Sepron":
        return(GetTotalQuests(WorldGame.WorldType.SEPRON));
      case "Epos":
        return(GetTotalQuests(WorldGame.WorldType.EPOS));
      default:
        return(-1);
    }
  }

  // returns the intiger percentage of the complete quests made in this particular world
  public int GetCompletedQuestsPercent(string strName)
  {
    // Only the world currently loaded is recomputed and saved; for any other world the last saved
    // percentage is returned.
    if (Application.loadedLevelName == strName)
    {
      int iPercent = int.Parse(DataManager.GetGenericData(strName + "Percent", 0.0f));
      int iCount = 0;

      int iCompleted = 0;
      int iCurrentQuests = NormalQuests.Count;

      for (int i = 0; i < iCurrentQuests; ++i)
      {
        if (NormalQuests[i].IsCompleted)
        {
          ++iCompleted;
        }
      }

      if (NormalQuests.Count == 0)
      {
        iCompleted = 100;
      }

      Debug.LogWarning(iCompleted + "/" + iCurrentQuests);
      // Integer percentage truncated toward zero: 5 of 20 completed gives 25, 2 of 3 gives 66;
      // with no normal quests iCompleted is set to 100, which is returned as is.
      iCount   = (iCurrentQuests == 0) ? iCompleted : (int)(((float)iCompleted/(float)iCurrentQuests)*100f);
      iPercent = iCount;
      
      string strLevel = Application.loadedLevelName;
      if (strLevel.StartsWith("Nanook"))
      {
        strLevel = "Nanook";
      }

      // Saved under the shared "Nanook" prefix for every level starting with that name, so all
      // such levels write one value.
      DataManager.SetGenericData(strLevel + "Percent", iPercent);

      return(iPercent);
    }
    else
    {
      return(int.Parse(DataManager.GetGenericData(strName + "Percent", 0.0f)));
    }
  }

  public void SaveActiveQuests()
  {
    // Waits for any pending database commit before writing; quest data and every backup step are
    // saved, then committed together.
    WorldGame.Instance.BeastQuestDB.WaitForCommit();

    int iLen = ActiveQuests.Count;

    for (int i = 0; i < iLen; ++i)
    {
      ActiveQuests[i].SaveQuestData();
      List<QuestStep> pStepBackups = ActiveQuests[i].StepsBackup;

      int iLenSteps = pStepBackups.Count;

      for (int j = 0; j < iLenSteps; ++j)
      {
        pStepBackups[j].SaveStepData();
      }
    }

    WorldGame.Instance.BeastQuestDB.Commit();
  }

  // CALL THIS FUNCTIONS ANY TIME IN WHICH ANY ENTITY NEEDES PER QUEST ENTITY SYNC
  public void Notify(string strFunction, object kData, bool bAll = false)
  {
    // In daily mode messages go only to dailies, otherwise only to normal quests; bAll selects the
    // whole set instead of just the active or current ones.
    if (HasActiveDailyQuests())
    {
      NotifyDailyQuests(strFunction, kData, bAll);
    }
    else
    {
      NotifyQuests(strFunction, kData, bAll);
    }
  }

  void NotifyQuests(string strFunction, object kData, bool bAll)
  {
    if (bAll)
    {
      for (int i = 0; i < NormalQuests.Count; ++i)
      {
        // DontRequireReceiver lets quests without a method of that name ignore the message.
        NormalQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
      }
    }
    else
    {
      for (int i = 0; i < ActiveQuests.Count; ++i)
      {
        ActiveQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  void NotifyDailyQuests(string strFunction, object kData, bool bAll)
  {
    if (bAll)
    {
      for (int i = 0; i < DailyQuests.Count; ++i)
      {
        DailyQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
      }
    }
    else
    {
      for (int i = 0; i < CurrentDailyQuests.Count; ++i)
      {
        CurrentDailyQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  // Used to quickly test the entire quest manager
  public void DebugCompleteQuest()
  {
    // Completes the current step of the first unfinished daily, or in normal mode the current step
    // of the first active quest.
    if (HasActiveDailyQuests())
    {
      for (int i = 0; i < CurrentDailyQuests.Count; ++i)
      {
        if (!CurrentDailyQuests[i].IsCompleted)
        {
          CurrentDailyQuests[i].GetCurrentStep().Complete();
          return;
        }
      }
    }
    else
    {
      ActiveQuests[0].GetCurrentStep().Complete();// Enough to test UI ... THERE IS ALWAYS AT LEAST ONE
    }
  }

  public int GetDailyQuestRemainingSeconds()
  {
    // Milliseconds from DateTime.Ticks, the same unit as the stored start time.
    long now       = System.DateTime.Now.Ticks / 10000;
    long millis    = m_LastDailyStartTime + DAILY_QUEST_TIMEOUT - now;

    // The division is on longs, so it truncates before CeilToInt sees it: 90,500 ms left gives 90.
    return(Mathf.CeilToInt(millis / ONE_SECOND));
  }

  /// <summary>
  /// Sets up daily mode: wakes the DailyQuests object, fills the three pools and the combined
  /// DailyQuests list, then loads saved state.
  /// </summary>
  void InitializeDailyQuests()
  {
    m_kDailyQuestsPool_1.Clear();
    m_kDailyQuestsPool_2.Clear();
    m_kDailyQuestsPool_3.Clear();

    // Awake switched the daily quests off, so Find could not see them: they are woken here
    GameObject DailyQuestsGO = transform.parent.FindChild("DailyQuests").gameObject;

    if (DailyQuestsGO == null)
    {
      return;
    }

    DailyQuestsGO.SetActive(true);

    // From here DailyQuestsObject is non-null, which ends Update's setup block and enables the
    // daily checks.
    DailyQuestsObject = DailyQuestsGO.transform;

    if (DailyQuestsObject == null)
    {
      return;
    }

    // Expects children named Pool_1, Pool_2 and Pool_3 under the DailyQuests object.
    m_kDailyQuestsPool_1 = DailyQuestsObject.FindChild("Pool_1").GetComponentsInChildren<Quest>().ToDynList();
    m_kDailyQuestsPool_2 = DailyQuestsObject.FindChild("Pool_2").GetComponentsInChildren<Quest>().ToDynList();
    m_kDailyQuestsPool_3 = DailyQuestsObject.FindChild("Pool_3").GetComponentsInChildren<Quest>().ToDynList();

    foreach(Quest iQ in m_kDailyQuestsPool_1)
    {
      DailyQuests.Add(iQ);
    }

    foreach(Quest iQ in m_kDailyQuestsPool_2)
    {
      DailyQuests.Add(iQ);
    }

    foreach(Quest iQ in m_kDailyQuestsPool_3)
    {
      DailyQuests.Add(iQ);
    }

    // DailyQuests must be filled first, since loading resolves saved quest names against it.
    LoadDailyQuests();
  }

  void LoadDailyQuests()
  {
    string strMode = Application.loadedLevelName;
    if (strMode.StartsWith("Nanook"))
    {
      strMode = "Nanook";
    }

    // With no saved value the start is one day plus 1 ms after now; when no dailies are saved this
    // is overwritten by GenerateDailyQuests, which StartDailyQuests runs.
    m_LastDailyStartTime = long.Parse(DataManager.GetGenericData(strMode + "m_LastDailyStartTime", DAILY_QUEST_TIMEOUT + (System.DateTime.Now.Ticks / 10000) + 1L));

    CurrentDailyQuests.Clear();

    m_kRecentDailyQuests.Clear();

    string strDq1 = DataManager.GetGenericData(strMode + "DailyQuest_1", "none");
    string strDq2 = DataManager.GetGenericData(strMode + "DailyQuest_2", "none");
    string strDq3 = DataManager.GetGenericData(strMode + "DailyQuest_3", "none");

    // First Time -> Enforce a smooth introduction
    bool bFirstTuto = (strDq1 == "none" && strDq2 == "none" && strDq3 == "none");

    // On a first run two named quests are put on the recent list, so the first draw cannot pick
    // them.
    if (bFirstTuto && Application.loadedLevelName.StartsWith("Nanook"))
    {
      m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_Nanook"));
      m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_DarkFang"));
    }

    if (bFirstTuto && Application.loadedLevelName == "Sepron")
    {
      m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_Sepron"));
      m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_SharkEye"));
    }

    // Each saved name becomes a current and a recent daily; a name not found in DailyQuests is
    // added as null.
    if (strDq1 != "none")
    {
      Quest pQuest = GetDailyQuestFromID(strDq1);
      CurrentDailyQuests.Add(pQuest);
      m_kRecentDailyQuests.Add(pQuest);
    }

    if (strDq2 != "none")
    {
      Quest pQuest = GetDailyQuestFromID(strDq2);
      CurrentDailyQuests.Add(pQuest);
      m_kRecentDailyQuests.Add(pQuest);
    }

    if (strDq3 != "none")
    {
      Quest pQuest = GetDailyQuestFromID(strDq3);
      CurrentDailyQuests.Add(pQuest);
      m_kRecentDailyQuests.Add(pQuest);
    }
  }

  /// <summary>
  /// Refreshes the HUD countdown about once per second and, when more than 24 hours have passed
  /// since the start time, draws a fresh daily set.
  /// </summary>
  void UpdateDailyTimer()
  {
    if (CurrentDailyQuests.Count <= 0)
    {
      return;
    }

    if (m_LastDailyStartTime <= 0)
    {
      return;
    }

    long now = System.DateTime.Now.Ticks / 10000;

    if (TimeManager.time - m_fTimer > 1.0f)
    {
      m_fTimer = TimeManager.time;

      long millis = m_LastDailyStartTime + DAILY_QUEST_TIMEOUT - now;

      // update time
      WorldGame.Instance.HUD.UpdateDailyQuestsTime(GetSystemTimeString(millis));
    }

    // For example, with a start at time T the reset happens on the first frame after T plus
    // 86,400,000 ms.
    if (m_LastDailyStartTime > 0 && now - m_LastDailyStartTime > DAILY_QUEST_TIMEOUT)
    {
      m_LastDailyStartTime = now;

      Debug.LogWarning("Daily Quests RESET! Time ran out!");

      NewDailyQuests();
    }
  }

  /// <summary>
  /// Clearing Quests leaves only the newly drawn dailies for StartQuests to consider, so normal
  /// quests drop out of the active list.
  /// </summary>
  void NewDailyQuests()
  {
    if (WorldGame.Instance != null && WorldGame.Instance.QuestMenu.gameObject.activeSelf)
    {
      UIRoot.Instance.ClosePopup("QuestMenu");
    }

    Quests.Clear();
    GenerateDailyQuests();
    StartDailyQuests();
  }


  /// <summary>
  /// Splits a millisecond span into hours, minutes and seconds with two-digit padding; 3,723,000 ms
  /// gives "01:02:03", and hours wrap at 24.
  /// </summary>
  string GetSystemTimeString(long now)
  {
    int secondsLeft = (int)(now / ONE_SECOND) % 60;
    int minutesLeft = (int)(now / ONE_MINUTE) % 60;
    int hoursLeft   = (int)(now / ONE_HOUR )  % 24;

    string sSeconds = (secondsLeft < 10) ? ("0" + secondsLeft) : ("" + secondsLeft);
    string sMinutes = (minutesLeft < 10) ? ("0" + minutesLeft) : ("" + minutesLeft);
    string sHours   = (hoursLeft   < 10) ? ("0" + hoursLeft)   : ("" + hoursLeft);

    string sSystemTime = sHours + ":" + sMinutes + ":" + sSeconds;

    return(sSystemTime);
  }

  /// <summary>
  /// Matches by GameObject name; returns null when no daily has that name.
  /// </summary>
  Quest GetDailyQuestFromID(string strID)
  {
    for (int i = 0; i < DailyQuests.Count; ++i)
    {
      if (strID == DailyQuests[i].name)
      {
        return(DailyQuests[i]); 
      }
    }

    return(null);
  }

  int GetDailyQuestsCompletedCount()
  {
    int iCount = CurrentDailyQuests.Count;
    int iCompletedCount = 0;

    for (int i = 0; i < iCount; ++i)
    {
      if (CurrentDailyQuests[i].IsCompleted)
      {
        ++iCompletedCount;
      }
    }

    return(iCompletedCount);
  }

  public void CompletedDailyQuests()
  {
    string strMode = Application.loadedLevelName;
    if (strMode.StartsWith("Nanook"))
    {
      strMode = "Nanook";
    }

    DataManager.SetGenericData(strMode + "DailyRewardCollected", true);

    GameData.AddGems((int)BeastQuestDataLoader.Instance.GetConfigValue("Daily_Gems_Prize"), true);

    GameAudioManager.Instance.PlaySound("open_chest");
    GameAudioManager.Instance.PlaySound("boost_equip");
  }

  void DebugNewDailyQuests()
  {
    GameManager.Instance.StartCoroutine(DebugNewDailyQuestsTask());
  }

  IEnumerator DebugNewDailyQuestsTask()
  {
    // Call new daily
    string strMode = Application.loadedLevelName;

    if (strMode.StartsWith("Nanook"))
    {
      strMode = "Nanook";
    }

    DataManager.SetGenericData(strMode + "DailyRewardCollected", false);

    WorldGame.Instance.HUD.questButton.State = UIButton.StateType.Selected;

    yield return new WaitForSeconds(2.0f);

    // Hide the menu in case it is visible
    if (WorldGame.Instance.QuestMenu.gameObject.activeSelf)
    {
      UIRoot.Instance.ClosePopup("QuestMenu");
    }

    yield return new WaitForSeconds(5.0f);

    NewDailyQuests();

    WorldGame.Instance.HUD.questButton.State = UIButton.StateType.Normal;
  }

  /// <summary>
  /// Draws a new set only when no dailies are current (first run or nothing saved); loaded dailies
  /// are reused and appended to Quests, then StartQuests rebuilds the active list.
  /// </summary>
  void StartDailyQuests()
  {
    int iNewCompleted = GetDailyQuestsCompletedCount();
    bool bNewQuest    = false;

    // m_iOldCompleted starts at 0, so a loaded set with completed quests also opens the menu on
    // the first call.
    if (iNewCompleted != m_iOldCompleted)
    {
      bNewQuest = true;
    }

    m_iOldCompleted = iNewCompleted;

    if (CurrentDailyQuests.Count == 0)
    {
      Quests.Clear();
      GenerateDailyQuests();
    }

    for (int i = 0; i < CurrentDailyQuests.Count; ++i)
    {
      Quest pDailyQ = CurrentDailyQuests[i];

      Quests.Add(pDailyQ);

      pDailyQ.GetBackupStep().StepName = GetQuestTitle(pDailyQ, true);

      pDailyQ.GetBackupStep().StepDescription = GetQuestDecription(pDailyQ, 0, true);
    }

    StartQuests(bNewQuest);
  }

  // Generates one Easy, Medium, and Hard Daily Quest from the pool collection
  // Not previously completed
  // Not already being used
  void GenerateDailyQuests()
  {
    string strMode = Application.loadedLevelName;
    if (strMode.StartsWith("Nanook"))
    {
      strMode = "Nanook";
    }

    // Starts a new 24-hour period at the current time and saves it, along with clearing the
    // collected-reward flag.
    m_LastDailyStartTime = (System.DateTime.Now.Ticks / 10000);

    DataManager.SetGenericData(strMode + "m_LastDailyStartTime", m_LastDailyStartTime);

    // reset reward collected
    DataManager.SetGenericData(strMode + "DailyRewardCollected", false);

    // Cleared before drawing, so the Contains check in GetDailyFromPool only excludes recent
    // quests during this draw.
    CurrentDailyQuests.Clear();

    Quest pEasyQ   = null;
    Quest pMediumQ = null;
    Quest pHardQ   = null;

    // Range(0, 7) gives 0..6: values 1 to 5 each pick a different pool order, while 0 and 6 both
    // use the default order, so it comes up twice as often as each of the others.
    int iRand = UnityEngine.Random.Range(0, 7);

    if (iRand == 1)
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_1);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_3);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_2);
    }
    else if (iRand == 2)
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_2);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_1);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_3);
    }
    else if (iRand == 3)
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_2);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_3);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_1);
    }
    else if (iRand == 4)
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_3);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_1);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_2);
    }
    else if (iRand == 5)
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_3);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_2);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_1);
    }
    else
    {
      pEasyQ   = GetDailyFromPool(ref m_kDailyQuestsPool_1);
      pHardQ   = GetDailyFromPool(ref m_kDailyQuestsPool_2);
      pMediumQ = GetDailyFromPool(ref m_kDailyQuestsPool_3);
    }

    pEasyQ.RandomizeCounts();
    pHardQ.RandomizeCounts();
    pMediumQ.RandomizeCounts();

    // Slot 1 holds the "easy" pick, slot 2 the "hard" pick and slot 3 the "medium" pick; the same
    // slot numbers are used for the saved names and the order in CurrentDailyQuests.
    pEasyQ.DailySlot   = strMode + "DailyQuest_1";
    pHardQ.DailySlot   = strMode + "DailyQuest_2";
    pMediumQ.DailySlot = strMode + "DailyQuest_3";

    DataManager.SetGenericData(strMode + "DailyQuest_1", pEasyQ.name);
    DataManager.SetGenericData(strMode + "DailyQuest_2", pHardQ.name);
    DataManager.SetGenericData(strMode + "DailyQuest_3", pMediumQ.name);

    CurrentDailyQuests.Add(pEasyQ);
    CurrentDailyQuests.Add(pHardQ);
    CurrentDailyQuests.Add(pMediumQ);

    // The previous set is replaced as the recent list, so the next draw excludes exactly these
    // three.
    m_kRecentDailyQuests.Clear();
    DataManager.SetGenericData(strMode + "RecentDailyQuest_1", pEasyQ.name);
    DataManager.SetGenericData(strMode + "RecentDailyQuest_2", pHardQ.name);
    DataManager.SetGenericData(strMode + "RecentDailyQuest_3", pMediumQ.name);
    m_kRecentDailyQuests.Add(pEasyQ);
    m_kRecentDailyQuests.Add(pHardQ);
    m_kRecentDailyQuests.Add(pMediumQ);
  }

  bool IsRecentDaily(Quest pQuest)
  {
    return(m_kRecentDailyQuests.Contains(pQuest));
  }

  public bool HasCollectedDailyReward()
  {
    string strMode = Application.loadedLevelName;

    if (strMode.StartsWith("Nanook"))
    {
      strMode = "Nanook";
    }

    return(bool.Parse(DataManager.GetGenericData(strMode + "DailyRewardCollected", false)));
  }

  /// <summary>
  /// Picks at random among pool quests that are not completed, not current and not recent; when
  /// none qualify, the whole pool is reset and taken off the recent list, and the pick is retried.
  /// </summary>
  Quest GetDailyFromPool(ref List<Quest> aPool)
  {
    int iCount = aPool.Count;

    List<Quest> kCanditates = new List<Quest>();

    for (int i = 0; i < iCount; ++i)
    {
      Quest pQuest = aPool[i];

      if (!pQuest.IsCompleted && !CurrentDailyQuests.Contains(pQuest) && !IsRecentDaily(pQuest))
      {
        kCanditates.Add(pQuest);
      }
    }

    // Callers reach this only after ExistsAnyDailyQuest has confirmed that all three pools are
    // non-empty.
    if (kCanditates.Count <= 0)
    {
      Debug.LogWarning("=====  GLOBAL RESET OF DAILY QUESTS =====");
      RefreshDailyQuests(ref aPool);
      return(GetDailyFromPool(ref aPool));
    }

    Quest pSelected = kCanditates[UnityEngine.Random.Range(0, kCanditates.Count)];

    return(pSelected);
  }

  void RefreshDailyQuests(ref List<Quest> aPool)
  {
    foreach(Quest iQ in aPool)
    {
      // Resets each quest in this pool only; the other pools and their recent entries are left as
      // they were.
      iQ.ResetQuest();
      m_kRecentDailyQuests.Remove(iQ);
    }
  }

  public bool HasActiveDailyQuests()
  {
    if (DailyQuestsObject == null)
    {
      return(false);//There are not set up
    }

    // Exactly three current dailies is what counts as daily mode for Notify and
    // DebugCompleteQuest.
    return(CurrentDailyQuests.Count == 3);
  }

  public bool HasCompletedAllDailyQuests()
  {
    // An empty or null list gives false, so outside daily mode the dailies never count as
    // finished.
    if (CurrentDailyQuests == null || CurrentDailyQuests.Count <= 0)
    {
      return(false);
    }

    for (int i = CurrentDailyQuests.Count, j = 0; j < i; ++j)
    {
      if (!CurrentDailyQuests[j].IsCompleted)
      {
        return(false);
      }
    }

    // ALL QUESTS ARE DONE !!
    return(true);
  }

  bool ExistsAnyDailyQuest()
  {
    if (DailyQuestsObject == null)
    {
      return(false);//There are not set up
    }

    // All three pools need at least one quest, since GenerateDailyQuests draws one from each.
    return(m_kDailyQuestsPool_1.Count > 0 && m_kDailyQuestsPool_2.Count > 0 && m_kDailyQuestsPool_3.Count > 0);
  }
  #endregion
}
#endregion
