/*
 * Coordinates a scene's battles, cutscene endings and end-of-stage flow. Awake stores a static
 * Instance and caches the player, camera, UI and habitat objects by tag, and the message handlers
 * below depend on that cache. A battle starts in OnSetupNewBattle, which records the battle
 * object, its spawner parent and its BattleData, then sends OnInitBattle to every listener. Later
 * messages read that shared state to choose the next gameplay, a reward popup or a follow-up
 * cutscene: cutscene end, booster skip, success, surrender and reward collected. Coroutines run
 * quitting, stage completion and the web demo ending as timed fade sequences, and Update and
 * OnApplicationPause raise the pause popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so whichever GameManager wakes last is the one stored here.
    /// </summary>
    public static GameManager Instance = null;

    [HideInInspector]
    public GameObject playerGO;

    [HideInInspector]
    public GameObject cameraGO;

    [HideInInspector]
    public GameObject uiGO;

    /// <summary>
    /// Parent of the current battle object, found in OnSetupNewBattle; battle success is relayed to
    /// it.
    /// </summary>
    public GameObject currentMonsterSpawnerGO;
    protected CutscenesManager cutscenesManager;

    protected GameplaysManager gameplayManager;
    protected MonsterSpawner currentMonsterSpawner;
    protected BattleData currentBattleData;
    protected HabitatsManager habitatsManager;

    protected bool cheated = false;

    /// <summary>
    /// Gameplay held back until OnBoosterSkip arrives. It stays None when the ending cutscene has
    /// no boosters, and OnBoosterSkip then does nothing.
    /// </summary>
    protected GameplaysManager.GameplayTypes afterBoostersGameplay = GameplaysManager.GameplayTypes.None;

    [HideInInspector]
    public List<MasterCartographerIcon> MasterCartIcons = new List<MasterCartographerIcon>();

    [HideInInspector]
    public List<AudioSequence> AudioSequences = new List<AudioSequence>();

    /// <summary>
    /// Non-null only while a battle is live. It is cleared after the fight reward popup opens or on
    /// surrender, so a later cutscene ending cannot push the same fight reward again.
    /// </summary>
    public GameObject currentBattleGO;
    public BattleTrigger cheatTrigger;
    public GameObject dataLoaderPrefab;

    public TextAsset dbFile;

    /// <summary>
    /// Runs when a cutscene finishes and settles, in order, the next gameplay, an optional slice
    /// change, a quest unlock, a closing dialog and the fight reward.
    /// </summary>
    void OnCutSceneEnded(Cutscene cutscene)
    {
        // Refreshes gameplayManager from the GameManagers-tagged object; TouchInput and
        // OnBoosterSkip then use this instance.
        gameplayManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<GameplaysManager>();

        if (cutscene.nextGameplay != GameplaysManager.GameplayTypes.None)
        {
            // With boosters the gameplay switch waits for OnBoosterSkip. Without them it happens
            // at once, and any earlier deferred choice is cleared.
            if (cutscene.hasBoosters)
            {
                afterBoostersGameplay = cutscene.nextGameplay;
            }
            else
            {
                afterBoostersGameplay = GameplaysManager.GameplayTypes.None;
                gameplayManager.SendMessage("OnChangeGameplay", cutscene.nextGameplay);
            }
        }

        if (cutscene.mustChangeSlice)
        {
            currentBattleGO.SendMessage("OnChangeSlice");
        }

        if (cutscene.activateQuestAtEnd != null)
        {
            cutscene.activateQuestAtEnd.IsLocked = false;
            QuestManager.Instance.StartAvailableQuests();
        }

        // The reward popup waits 0.5 s, or 2 s when an end dialog is opened first.
        float delayReward = 0.5f;
        if (cutscene.endDialog != null)
        {
            WorldGame.Instance.LockInput();
            DialogsManager.Instance.ShowDialog(cutscene.endDialog, gameObject);
            delayReward = 2f;
        }

        // The fight reward is granted only when the cutscene returns to the open world from a live
        // battle worth XP. For example, basicXP 0 skips the popup and leaves currentBattleGO set.
        if (cutscene.nextGameplay == GameplaysManager.GameplayTypes.OpenWorld && null != currentBattleGO && currentBattleData.basicXP > 0)
        {
            WorldGame.Instance.RewardPopup.PushRewardDatas(gameplayManager.SuccessArtifact, gameplayManager.SuccessBattleCoins, gameplayManager.SuccessBattleGems, gameplayManager.SuccessBattlePotions, gameplayManager.SuccessBattleXP, UIRewardPage.RewardTypes.Fight, string.Empty, false);
            WorldGame.Instance.RewardPopup.gameObject.GetComponent<UIAnimatedPopup>().Delay = delayReward;
            UIRoot.Instance.OpenPopup("RewardPage");
            currentBattleGO = null;
        }
    }

    /// <summary>
    /// Forwards a touch to the current battle only during Pump or Resist gameplay. Touches are
    /// ignored while gameplayManager is still null.
    /// </summary>
    public void TouchInput()
    {
        if (gameplayManager == null)
        {
            return;
        }

        if (gameplayManager.currentGameplayType == GameplaysManager.GameplayTypes.Pump || gameplayManager.currentGameplayType == GameplaysManager.GameplayTypes.Resist)
        {
            gameplayManager.CurrentBattleData.gameObject.SendMessage("TouchInput");
        }
    }

    void OnBoosterSkip()
    {
        if (afterBoostersGameplay != GameplaysManager.GameplayTypes.None)
        {
            gameplayManager.SendMessage("OnChangeGameplay", afterBoostersGameplay);
            afterBoostersGameplay = GameplaysManager.GameplayTypes.None;
        }
    }

    /// <summary>
    /// The battle object must be a child of an object carrying MonsterSpawner and must carry
    /// BattleData with a mainBeastGO. Otherwise the lookups below throw before any listener is
    /// told.
    /// </summary>
    void OnSetupNewBattle(GameObject newBattle)
    {
        Debug.Log("setup new battle!");

        currentBattleGO = newBattle;
        currentMonsterSpawnerGO = currentBattleGO.transform.parent.gameObject;
        currentMonsterSpawner = currentMonsterSpawnerGO.GetComponent<MonsterSpawner>();
        currentBattleData = newBattle.GetComponent<BattleData>();

        currentBattleData.mainBeastGO.SetActive(true);

        //start the battle.
        //send message to battle to reinit all values
        currentBattleGO.SendMessage("OnInitBattle", currentBattleData, SendMessageOptions.DontRequireReceiver);

        // Only battles flagged relativizePositions have their positions recomputed, and only after
        // the battle itself has handled OnInitBattle.
        if (currentBattleData.relativizePositions)
        {//using relativeSpawnPosition
            currentBattleData.RelativizePositions();
        }

        UIRoot.Instance.OpenPage("IngamePage");

        //message UI
        playerGO.SendMessage("OnInitBattle", currentBattleData);
        currentBattleData.mainBeastGO.SendMessage("OnInitBattle", currentBattleData);
        cameraGO.SendMessage("OnInitBattle", currentBattleData);
        // Sent to this object as well, so OnInitBattle handlers on components beside GameManager
        // run too.
        gameObject.SendMessage("OnInitBattle", currentBattleData);
        EffectsManager.Instance.SendMessage("OnInitBattle", currentBattleData);
        // Broadcast through the whole UI hierarchy and tolerant of objects with no handler. The
        // plain SendMessage calls above log an error when no receiver exists.
        uiGO.BroadcastMessage("OnInitBattle", currentBattleData, SendMessageOptions.DontRequireReceiver);
        habitatsManager.SendMessage("OnInitBattle", currentBattleData);

        // The slice change and the cutscene start come last, once every listener has the new
        // BattleData.
        currentBattleData.SendMessage("OnChangeSlice");
        currentBattleData.SendMessage("OnStartCutscene");
    }

    void OnBattleSuccess()
    {
        currentMonsterSpawnerGO.SendMessage("OnBattleSuccess");
    }

    void OnSurrenderPlayer()
    {
        Debug.Log("surrender game" + currentMonsterSpawnerGO.name);
        Debug.Log("surrender game hier" + currentMonsterSpawnerGO.activeInHierarchy);
        Debug.Log("surrender game self" + currentMonsterSpawnerGO.activeSelf);
        currentBattleGO = null;
    }

    /// <summary>
    /// Plays the spawner's follow-up cutscene, if it has one. This relies on currentMonsterSpawner
    /// from the most recent OnSetupNewBattle.
    /// </summary>
    void OnRewardCollected()
    {
        if(null != currentMonsterSpawner.cutsceneAfterReward){
            cutscenesManager.SendMessage("OnPlayCutscene", currentMonsterSpawner.cutsceneAfterReward);
        }
    }

    public void QuitGame()
    {
        StartCoroutine(QuitGameTask());
    }
    
    /// <summary>
    /// Saves quests, hides the UI and fades to black over 1 s, then waits 1.5 s so the fade
    /// completes. It then opens the loading scene with the current level queued, so this same level
    /// is reloaded.
    /// </summary>
    IEnumerator QuitGameTask()
    {
        QuestManager.Instance.SaveActiveQuests();
        UIManager.Instance.ActivePage.gameObject.SetActive(false);
        UIManager.Instance.ClearPopups();
        UIRoot.Instance.FadeToBlack(1);
        yield return new WaitForSeconds(1.5f);
        LoadingScreen.LevelToLoad = Application.loadedLevelName;
        UIStartPage.ChangedScene = false;
        Application.LoadLevel("loading");
    }

    public void StageCompleted()
    {
        StartCoroutine(CompletedGameTask());
    }

    /// <summary>
    /// Returns the player to base camp after a stage. It fades out, ends dialogs and cutscenes,
    /// forces open-world gameplay, teleports and restores the HUD. After that it shows the
    /// congratulations popup, runs level events and finally reopens the quest menu.
    /// </summary>
    IEnumerator CompletedGameTask()
    {
        QuestManager.DontOpenQuestMenu = true;

        UIManager.Instance.ActivePage.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        UIRoot.Instance.FadeToBlack(1);

        // The 1.8 s wait outlasts the 1 s fade, so the world is rearranged behind a black screen.
        yield return new WaitForSeconds(1.8f);

        DialogsManager.Instance.EndAllDialog();
        DialogsManager.Instance.IsInDialog = false;
        
        cutscenesManager.EndCutscene();
        GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);

        WorldGame.Instance.Cam.InputEnabled = true;
        Teleporter.Instance.Teleport("TP_BaseCamp", 0, 0, 0);

        UIManager.Instance.GoToPage("WorldHUD");
        WorldGame.Instance.Player.GoIdle();

        UIRoot.Instance.CloseActivePopupOnPause();
        UIRoot.Instance.PopupClosedForced(WorldGame.Instance.QuestMenu.GetComponent<UIAnimatedPopup>());

        yield return new WaitForSeconds(1);

        UIRoot.Instance.OpenPopup("CongratulationsPopup");
        UIRoot.Instance.FadeToTransparent(1);

        yield return new WaitForSeconds(1);

        // Level events run for any level whose name starts with Nanook, or for exactly Sepron;
        // other levels run none.
        if (Application.loadedLevelName.StartsWith("Nanook"))
        {
            NanookCompletedEvents.ExecuteEvent();
        }
        else if (Application.loadedLevelName == "Sepron")
        {
            SepronCompletedEvents.ExecuteEvent();
        }

        QuestManager.QuestMenuDelay = 4;
        UIRoot.Instance.OpenPopup("QuestMenu");
    }

    public enum StoreVersion
    {
        GOOGLE_STORE,
        APPLE_STORE,
        WINDOWS_STORE,
        AMAZON_STORE
    }

    /// <summary>
    /// Opens the store page for the chosen platform in a new browser window by evaluating
    /// JavaScript in the hosting page. The Google and Apple cases also call the page's statTracker
    /// function. It returns silently when no object carries the API manager tag.
    /// </summary>
    public void OnDownloadVersionRelease(StoreVersion storeVersion)
    {
        Debug.Log("LINK BUTTON: " + storeVersion);
        GameObject gameObject = GameObject.FindGameObjectWithTag("NorronorAPI");
        if (gameObject == null)
        {
            return;
        }


        NorronorAPIManager _managerNorronorAPI = gameObject.GetComponent<NorronorAPIManager>();

        switch (storeVersion)
        { 
            case StoreVersion.AMAZON_STORE :
                Application.ExternalEval("window.open('" + _managerNorronorAPI.Url_store_Amazon+"','_blank')");
                break;
            case StoreVersion.GOOGLE_STORE :
                Application.ExternalEval("window.open('" + _managerNorronorAPI.Url_store_Google + "','_blank')");
                Application.ExternalCall("statTracker", "http://www.gameportal.example/iphone/appstore.php?id=com.gameportal.beastquest&platform=android&src=web-desc&app_name=beast-quest&store_type=G");
                break;
            case StoreVersion.WINDOWS_STORE :
                Application.ExternalEval("window.open('" + _managerNorronorAPI.Url_store_Windows + "','_blank')");
                break;
            case StoreVersion.APPLE_STORE :
                Application.ExternalEval("window.open('" + _managerNorronorAPI.Url_store_IOS + "','_blank')");
                Application.ExternalCall("statTracker", "http://www.gameportal.example/iphone/appstore.php?id=APP_STORE_ID&src=web-desc&app_name=beast-quest&store_type=G");
                break;
        }
    }

    public void EndWebDemo()
    {
        StartCoroutine(GoToFinalReweardCoroutine());
    }

    /// <summary>
    /// Repeats the CompletedGameTask teardown up to the base camp teleport. It then disables the
    /// player component and shows the final web reward page with off-game music instead of the
    /// congratulations popup.
    /// </summary>
    IEnumerator GoToFinalReweardCoroutine()
    {
        UIManager.Instance.ActivePage.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        UIRoot.Instance.FadeToBlack(1);

        yield return new WaitForSeconds(1.8f);

        DialogsManager.Instance.EndAllDialog();
        DialogsManager.Instance.IsInDialog = false;

        cutscenesManager.EndCutscene();
        GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);

        WorldGame.Instance.Cam.InputEnabled = true;
        Teleporter.Instance.Teleport("TP_BaseCamp", 0, 0, 0);

        UIManager.Instance.GoToPage("WorldHUD");
        WorldGame.Instance.Player.GoIdle();

        UIRoot.Instance.CloseActivePopupOnPause();
        UIRoot.Instance.PopupClosedForced(WorldGame.Instance.QuestMenu.GetComponent<UIAnimatedPopup>());

        yield return new WaitForSeconds(1);

        WorldGame.Instance.Player.enabled = false;
        UIManager.Instance.GoToPage("FinalRewardWebPage");
        GameAudioManager.Instance.PlayOffgameMusic();
        UIRoot.Instance.FadeToTransparent(1);

        yield return new WaitForSeconds(1);
    }
    /// <summary>
    /// Every looked-up tag must exist when the scene loads. A missing Habitats object throws here,
    /// and a null player, camera or UI object makes OnSetupNewBattle fail later.
    /// </summary>
    void Awake()
    {
        Instance = this;
        //find player+cameraGO
        playerGO = GameObject.FindGameObjectWithTag("Player");
        cameraGO = GameObject.FindGameObjectWithTag("MainCamera");
        cutscenesManager = gameObject.GetComponent<CutscenesManager>();
        // Can be null if GameplaysManager has not set its Instance yet. TouchInput then ignores
        // touches until OnCutSceneEnded assigns the manager.
        gameplayManager = GameplaysManager.Instance;
        habitatsManager = GameObject.FindGameObjectWithTag("Habitats").GetComponent<HabitatsManager>();
        uiGO = GameObject.FindGameObjectWithTag("UI");
        RenderSettings.fog = true;
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// P opens the pause popup only on WorldHUD or IngamePage and only while the master time source
    /// is running. A pause popup already in the stack is brought to the front rather than pushed
    /// again.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            var ui = Manager<UIManager>.Get();
            if (ui.ActivePageName.Equals("WorldHUD") || ui.ActivePageName.Equals("IngamePage"))
            {
                if (!TimeManager.Instance.MasterSource.IsPaused)
                {
                    if (ui.IsPopupInStack("PausePopup"))
                    {
                        if ("PausePopup" != ui.FrontPopup.name)
                            ui.BringPopupToFront("PausePopup");
                    }
                    else
                        ui.PushPopup("PausePopup");
                }
            }
        }
    }

    /// <summary>
    /// Acts only on WorldHUD and never stacks a second pause popup.
    /// </summary>
    void OnApplicationPause()
    {
        UIManager ui = Manager<UIManager>.Get();
        if (ui.ActivePageName.Equals("WorldHUD") && !ui.IsPopupInStack("PausePopup"))
            ui.PushPopup("PausePopup");
    }
}
