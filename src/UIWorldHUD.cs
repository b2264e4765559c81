/*
 * Runs the open-world HUD. Awake wires the run button and hides the map and quest extras, and each
 * OnEnable refreshes the Elenna icons, music, quest book, shield and equipment reminder. Button
 * signals open or toggle popups, send run input to the player or the Elenna NPC, or call debug
 * actions. ToggleBigMap switches the map between minimap and fullscreen, hiding HUD buttons and
 * camera input while it is open. Update keeps camera input off while the big map is shown,
 * estimates FPS, advances the big map timer and applies the static Cheats flag through
 * UpdateCheats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWorldHUD : MonoBehaviour
{
    /// <summary>
    /// Static, so a change made from anywhere shows or hides CheatsStuff on the next Update of an
    /// enabled, active HUD.
    /// </summary>
    public static bool Cheats = false;

    /// <summary>
    /// Returns early while the component or its object is inactive, so a change made then is
    /// applied later. Work happens only when the static flag differs from the private copy, so
    /// PlayerPrefs is written once per change and not every frame.
    /// </summary>
    private void UpdateCheats()
    {
        if (!this.enabled || !this.gameObject.activeSelf)
            return;

        if (cheats != Cheats)
        {
            cheats = Cheats;
            // Null entries are skipped, so empty slots in the CheatsStuff array are allowed.
            for (int i = 0, e = CheatsStuff.Length; i < e; i++)
            {
                if (CheatsStuff[i] != null)
                {
                    CheatsStuff[i].SetActive(cheats);
                }
            }

            PlayerPrefs.SetInt("Cheats", cheats ? 1 : 0);
            PlayerPrefs.Save();
        }
    }


    public GameObject			PotionsObject			= null;
    public GameObject			PlayerStatusObject		= null;
    public GameObject           DailyQuestsStuff        = null;
    public UITextField          DailyQuestsTimeText     = null;
    public UIStatusBar          TopStatusBar            = null;
    public GameObject			ClosedQuestBook         = null;
    public GameObject			OpenedQuestBook         = null;
    public ParticleSystem       FxBookClosed            = null;
    public UIShieldStateButton  shieldButton            = null;
    public UIButton             RunButton               = null;

    public UIButton CloseMinimapButton  = null;
    public UIButton EquipmentButton     = null;

    public GameObject Minimap   = null;

    public GameObject CollectAchiFeedback   = null;

    public GameObject BigMapPanel   = null;

    public GameObject EquipmentReminder = null;

    private Vector3     m_kGoldPos              = Vector3.zero;
    private Vector3     m_kGemsPos              = Vector3.zero;

    private UIButton MinimapButton   = null;
    private GameObject MinimapBgIcon = null;
    private GameObject DisabledMapIcon= null;

    public GameObject ButtonsAnchor = null;

    public UIButton questButton = null;
    public UIButton achievementButton = null;

    public GameObject ElennaIcon = null;

    public GameObject ElennaStuffWhenControlled = null;

    /// <summary>
    /// Last value applied to CheatsStuff; UpdateCheats compares it with the static Cheats to detect
    /// a change.
    /// </summary>
    private bool cheats = false;
    public GameObject[] CheatsStuff;

    public GameObject[] StuffToDisableWhenBigMap;

    private void Awake()
    {
        // Cheats is restored from PlayerPrefs, where UpdateCheats stores 1 or 0. cheats is then
        // set to the opposite, so the first UpdateCheats call applies the saved state to
        // CheatsStuff and rewrites the preference.
        Cheats = PlayerPrefs.GetInt("Cheats", 0) > 0;
        cheats = !Cheats;

        // Existing targets are cleared before adding, so the run button reports only to this HUD.
        // A release outside the button also calls OnRunRelease, so running stops when the finger
        // slides off.
        UIButton runButton = (transform.FindChild("BottomLeftAnchor/RunButton") as Transform).GetComponent<UIButton>();
        runButton.onPressedEvent.RemoveAllTargets();
        runButton.onReleaseEvent.RemoveAllTargets();
        runButton.onReleaseOutsideEvent.RemoveAllTargets();
        runButton.onPressedEvent.AddTarget(gameObject, "OnRunPress");
        runButton.onReleaseEvent.AddTarget(gameObject, "OnRunRelease");
        runButton.onReleaseOutsideEvent.AddTarget(gameObject, "OnRunRelease");

        DisabledMapIcon= (transform.FindChild("TopRightAnchor/DisabledMapIcon") as Transform).gameObject;
        MinimapButton   = (transform.FindChild("TopRightAnchor/Buttons/MinimapButton") as Transform).gameObject.GetComponent<UIButton>();

        achievementButton.gameObject.SetActive( false );

        DisabledMapIcon.SetActive(false);
        DailyQuestsStuff.SetActive(false);
        BigMapPanel.SetActive(false);
        CloseMinimapButton.gameObject.SetActive(false);

        RunButton.shouldDisablePressSignal = false;
        RunButton.shouldDisableReleaseSignal = false;
    }

    /// <summary>
    /// True only until the end of the first OnEnable, so open-world music is not restarted on that
    /// first enable.
    /// </summary>
    protected bool firstTime = true;

    protected float bigMapTimer = -1;

    void OnEnable()
    {
        // The Elenna icon appears only in the Epos scene and only after the bow has been
        // discovered.
        ElennaIcon.SetActive(Application.loadedLevelName == "Epos" && Elenna.BowDiscovered);
        // When ElennaNPC is null, ElennaStuffWhenControlled keeps whatever state it already had.
        if (WorldGame.Instance.ElennaNPC != null)
        {
            ElennaStuffWhenControlled.SetActive( WorldGame.Instance.ElennaNPC.IsControlledByPlayer() );
        }

        //If I'm not in the first time I activate it, gameplay music has to be activated.
        if (!firstTime) GameAudioManager.Instance.PlayOpenWorldMusic();
        firstTime = false;

        RunButton.gameObject.SetActive(false);
        ClosedQuestBook.SetActive(true);
        OpenedQuestBook.SetActive(false);

        shieldButton.UpdateShieldUI();

        UpdateFeedback();
        if (!firstTime)
        {
            CheckForEquipmentReminder();
        }

        SetHUDButtonsVisibility(true);

        if (UIManager.Instance.ActivePageName != "WorldHUD")
        {
            UIManager.Instance.GoToPage("WorldHUD");
        }        
    }

    void OnBowIconClick(UIButton pButton)
    {
        WorldGame.Instance.OpenBowSession();
    }

    void OnElennaIconClick(UIButton pButton)
    {
        WorldGame.Instance.ElennaNPC.SetControlledByPlayer(true, true);
    }

    void OnTomLittleIconClick(UIButton pButton)
    {
        WorldGame.Instance.ElennaNPC.SetControlledByPlayer(false, true);
    }

    /// <summary>
    /// true switches to the Elenna layout: it hides the player status, equipment button,
    /// bottom-center anchor, potions and the Elenna icon, and shows the controls for Elenna. false
    /// reverses all of these.
    /// </summary>
    public void SetAsElennaHUD(bool bValue)
    {
        PlayerStatusObject.SetActive(!bValue);
        EquipmentButton.gameObject.SetActive(!bValue);
        (transform.FindChild("BottomCenterAnchor") as Transform).gameObject.SetActive(!bValue);
        PotionsObject.SetActive(!bValue);

        ElennaStuffWhenControlled.SetActive(bValue);
        ElennaIcon.SetActive(!bValue);
    }

    /// <summary>
    /// Press goes to whichever character is player-controlled at that moment. OnRunRelease checks
    /// again on release, so if control switches while the button is held, the stop goes to the
    /// newly controlled character.
    /// </summary>
    void OnRunPress(UIButton pButton)
    {
        if(WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
        {
            WorldGame.Instance.ElennaNPC.ElennaRun();
        }
        else
        {
            WorldGame.Instance.Player.Run(false);
        }
    }

    void OnRunRelease(UIButton pButton)
    {
        if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
        {
            WorldGame.Instance.ElennaNPC.ElennaStop();
        }
        else
        {
            WorldGame.Instance.Player.Stop();
        }
    }

    /// <summary>
    /// Shows the reminder when at least one of armor, sword or shield is below the level cap and
    /// affordable with current gold. Example: gold 500, sword level 3 costing 400, cap 5 gives
    /// updateSword true, so the reminder shows even if armor and shield are maxed.
    /// </summary>
    public void CheckForEquipmentReminder()
    {
        // Needs an object tagged GameManagers that carries a GameplaysManager; the lookup runs on
        // every call.
        GameplaysManager oGameplaysManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<GameplaysManager>();
        int lArmorCost = oGameplaysManager.CostOfStatUpgrade(GameData.ArmorLevel);
        int lSwordCost = oGameplaysManager.CostOfStatUpgrade(GameData.SwordLevel);
		int lShieldCost = oGameplaysManager.CostOfStatUpgrade(GameData.ShieldLevel);
        int lmaxEquipment = oGameplaysManager.MaxEquipmentForLevel();
        bool hasArmorLeft   = GameData.ArmorLevel   < lmaxEquipment;
        bool hasSwordLeft   = GameData.SwordLevel   < lmaxEquipment;
        bool hasShieldLeft  = GameData.ShieldLevel  < lmaxEquipment;

        bool updateArmor    = GameData.Gold >= lArmorCost && hasArmorLeft;
        bool updateSword    = GameData.Gold >= lSwordCost && hasSwordLeft;
        bool updateShield   = GameData.Gold >= lShieldCost && hasShieldLeft;

        EquipmentReminder.SetActive(updateArmor || updateSword || updateShield);
    }

    public void UpdateFeedback()
    {
        if (AchievementsManager.Instance != null && WorldGame.Instance != null)
        {
            CollectAchiFeedback.SetActive(AchievementsManager.Instance.HasSomethingToCollect(WorldGame.Instance.CurrentWorld));
        }
    }

    private bool closeButtonPositionUpdated = false;

    private void ToggleMinimap(UIButton pButton)
    {
        Minimap.SetActive(!Minimap.activeSelf);
    }

    /// <summary>
    /// The new state is the opposite of the map system's fullscreen flag, so this both opens and
    /// closes the big map. Opening sets bigMapTimer to 0 so Update starts counting. Closing rounds
    /// the timer to one decimal for tracking, so 12.37 becomes 12.4, then sets it to -1, which
    /// stops the counting.
    /// </summary>
    private void ToggleBigMap(UIButton pButton)
    {
        KGFMapSystem oMapSystem = WorldGame.Instance.Minimap;
        bool bDoFullscreen = !oMapSystem.GetFullscreen();
        if (bDoFullscreen)
        {
            //just opened
            bigMapTimer = 0;
        }
        else
        {
            float timeOpened = (float)System.Math.Round( bigMapTimer, 1 );

            // Tracking is skipped when that manager has no instance, but the timer is still reset
            // below.
            if (BeastQuest_OmniataManager.Instance != null)
            {
                BeastQuest_OmniataManager.Instance.TrackMapClosed( timeOpened );
            }

            bigMapTimer = -1;            
        }
        
        oMapSystem.SetFullscreen(bDoFullscreen);
        BigMapPanel.SetActive(bDoFullscreen);
        CloseMinimapButton.gameObject.SetActive(bDoFullscreen);

        UpdateCloseMapButtonPositionIfNecessary();

        DisabledMapIcon.SetActive(bDoFullscreen);

        if (bDoFullscreen)
        {
            GameAudioManager.Instance.PlaySound("Interface/open_quest_popup");
            SetHUDButtonsVisibility(false);
            //Panning, to avoid yelling at the designer while dragging around the Mini-map.
            oMapSystem.itsDataModuleMinimap.itsPanning.itsActive = true;
            oMapSystem.itsDataModuleMinimap.itsPanning.itsUseBounds = true;
            // Update also forces camera input off every frame while BigMapPanel is active, so
            // other code cannot turn camera drag back on under the open map.
            WorldGame.Instance.Cam.InputEnabled = false;

            for (int i = 0; i < StuffToDisableWhenBigMap.Length;i++ )
            {
                GameObject go = StuffToDisableWhenBigMap[i];
                if (go != null) 
                {
                    go.SetActive(false);
                }
            }
        }
        else
        {
            GameAudioManager.Instance.PlaySound("Interface/click");
            SetHUDButtonsVisibility(true);
            //Panning, to avoid yelling at the designer while dragging around the Mini-map.
            oMapSystem.itsDataModuleMinimap.itsPanning.itsActive = false;
            oMapSystem.itsDataModuleMinimap.itsPanning.itsUseBounds = false;
            oMapSystem.ForceUpdateIconScale();
            WorldGame.Instance.Cam.InputEnabled = true;

            for (int i = 0; i < StuffToDisableWhenBigMap.Length; i++)
            {
                GameObject go = StuffToDisableWhenBigMap[i];
                if (go != null)
                {
                    go.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame so that popups and the big map opened or closed during this
    /// frame are counted. Input is turned on only when the big map panel is inactive and no popup
    /// is active.
    /// </summary>
    public void RefreshInput()
    {
        StartCoroutine(RefreshAfter());
    }

    private System.Collections.IEnumerator RefreshAfter()
    {
        yield return new WaitForEndOfFrame();
        Debug.LogWarning("RefreshInput ");
        WorldGame.Instance.Cam.InputEnabled = !BigMapPanel.activeSelf && !UIRoot.Instance.ThereAreActivePopups();
    }


    /// <summary>
    /// Places the close button 49% of the frame's width and height away from the frame's local
    /// position, scales that by the World scaling, then shifts it by -0.1 on x and y. Example:
    /// frame at (0,0), width 200, height 100, scaling 0.01 gives (0.98-0.1, 0.49-0.1) = (0.88,
    /// 0.39).
    /// </summary>
    private void UpdateCloseMapButtonPositionIfNecessary()
    {
        if (!closeButtonPositionUpdated)
        {
            closeButtonPositionUpdated = true;

            Vector3 positionReference = new Vector3(-0.1f,-0.1f,0);
            UINineSlice mapframBg = BigMapPanel.transform.FindChild("mapFrame").GetComponent<UINineSlice>();
            CloseMinimapButton.transform.localPosition = new Vector3((mapframBg.transform.localPosition.x + mapframBg.width * .49f) * UIManager.Instance.GetScaling(UILayoutAndScaling.ScalingType.World).x, (mapframBg.transform.localPosition.y + mapframBg.height * .49f) * UIManager.Instance.GetScaling(UILayoutAndScaling.ScalingType.World).y, 0) + positionReference;
        }
    }

    /// <summary>
    /// Only completed steps lead to a reward. A step without rewards is collected at once with no
    /// popup. A step with rewards fills the reward popup and opens RewardPage before collecting. A
    /// null step returns early.
    /// </summary>
    public void ShowQuestInfo(QuestStep pStep, string strQuestsNum, bool bAnim = true)
    {
        if (pStep != null && !pStep.HasRewards && pStep.IsCompleted)
        {
            print("quest has no rewards");
            QuestManager.Instance.CollectReward();
            return;
        }
        if(pStep == null) return;

        string sTempQuestInfo = string.Empty;
        if(pStep.GetQuest().Steps.Count > 1)
        {
            // For a quest with more than one step, this builds a progress label such as "<2/3>"
            // when one of three steps is done.
            sTempQuestInfo = "<" + (pStep.GetQuest().StepsCompleted + 1) + "/"+ pStep.GetQuest().TotalSteps +">\n";
        }
        if (pStep.IsCompleted)
        {
            int localizedGoldReward = pStep.GoldReward;

            //Apply coins multiplier
			localizedGoldReward = GameData.ApplyCoinsMultiplier(localizedGoldReward);

            // Gold is passed after the coins multiplier, while gems, potions and XP are passed as
            // stored on the step. No artifact is included.
            WorldGame.Instance.RewardPopup.PushRewardDatas(Artifact.ArtifactTypes.None, localizedGoldReward, pStep.GemsReward, pStep.PotionsReward, pStep.ExpReward, UIRewardPage.RewardTypes.Quest, pStep.StepName, false);

            UIRoot.Instance.OpenPopup("RewardPage");
            QuestManager.Instance.CollectReward();
        }
    }

    public void UpdateDailyQuestsTime(string strText)
    {
        if (WorldGame.Instance.QuestMenu.gameObject.activeSelf)
        {
            WorldGame.Instance.QuestMenu.DailyQuestTimeText.text = strText;
        }
    }

    private void CompleteQuest(UIButton pButton)
    {
        QuestManager.Instance.CollectReward();
        WorldGame.Instance.Cam.InputEnabled = true;
    }

    /// <summary>
    /// Does nothing while the level-up popup is active or open. Otherwise it toggles the quest menu
    /// based on whether its object is active, after setting the popup's Delay to 0.
    /// </summary>
    private void OpenQuestMenu(UIButton pButton)
    {
        if (UIRoot.Instance.IsActive("LevelUpPopup") || UIRoot.Instance.IsOpen("LevelUpPopup")) return;

        WorldGame.Instance.QuestMenu.gameObject.GetComponent<UIAnimatedPopup>().Delay = 0;

        bool bOpened = WorldGame.Instance.QuestMenu.gameObject.activeSelf;
        if (!bOpened)
        {
            UIRoot.Instance.OpenPopup("QuestMenu");
        }
        else
        {
            UIRoot.Instance.ClosePopup("QuestMenu");
        }
    }

    private void OpenEquipmentMenu(UIButton button)
    {
        bool bOpened = UIRoot.Instance.IsOpen("EquipmentPopup");
        if (!bOpened)
        {            
            UIRoot.Instance.OpenPopup("EquipmentPopup");            
        }
        else
        {
            UIRoot.Instance.ClosePopup("EquipmentPopup");        
        }
    }

    private void OnOpenAchievementsMenu(UIButton pButton)
    {
        if (UIManager.Instance.ActivePageName != "WorldHUD")
        {
            UIManager.Instance.GoToPage("WorldHUD");
        }
        
        UIRoot.Instance.OpenPopup("AchievementsMenu");
    }

    public void SetQuestIconOpened(bool opened)
    {
        ClosedQuestBook.SetActive(!opened);
        OpenedQuestBook.SetActive(opened);
        FxBookClosed.Play();
    }

    /// <summary>
    /// Ignored while the equipment, achievement or quest button is held, or while any popup is in
    /// front or active. The pause popup is pushed only when the fader object is inactive, but
    /// PlaySound is set in either case.
    /// </summary>
    void Signal_OnPauseButtonRelease(UIButton button)
    {
		if(EquipmentButton.State == UIButton.StateType.Pressed || achievementButton.State == UIButton.StateType.Pressed || questButton.State == UIButton.StateType.Pressed)
		{
			return;
		}

        if (Manager<UIManager>.Get().FrontPopup != null || Manager<UIRoot>.Get().ThereAreActivePopups()) return;

        UIPausePopup.PlaySound = true;
        if (!UIRoot.Instance.fader.fadeGo.activeSelf)
        {
            Manager<UIManager>.Get().PushPopup("PausePopup");
        }
    }

    /* CHEATS*/
    private int frameCount = 0;
    private UITextField tfFPS;
    private void Debug_Tutorial(UIButton pButton)
    {
        // Tutorials are switched on first, so the camera tutorial shows even after they have been
        // disabled.
        TutorialsManager.TutorialsEnabled = true;
        TutorialsManager.Instance.ShowTutorial("MoveCamera_Tutorial");
    }

    private void Debug_Bow(UIButton pButton)
    {
        LoadingScreen.LevelToLoad = "Epos";
        UIStartPage.ChangedScene = false;
        Application.LoadLevel("loading");
    }

    private void Debug_XP(UIButton pButton)
    {
        // Grants 35% of the XP needed for the next level, truncated: 1000 needed gives 350.
        GameData.AddExp((int)(GameData.PlayerExpNext * .35f));
    }

    private void Debug_SkipQuest(UIButton pButton)
    {
        QuestManager.Instance.DebugCompleteQuest();
    }

    private void Debug_Teleport(UIButton pButton)
    {
        CheatsManager.ShowTeleports = !CheatsManager.ShowTeleports;
    }

    #region update

    private float totalTime = -1f, fps = -1f;

    public void SetHUDButtonsVisibility(bool v)
    {
        ButtonsAnchor.SetActive(v);
    }

    void Update()
    {
        if (BigMapPanel.activeSelf)
        {
            WorldGame.Instance.Cam.InputEnabled = false;
        }

        frameCount++;
        
        // Uses the TimeManager master source instead of Unity's Time.deltaTime, so the FPS
        // estimate and the big map timer both follow that clock.
        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

        totalTime += deltaTime;
        // Once more than a second has built up, fps becomes frames divided by elapsed seconds,
        // rounded: 61 frames in 1.02 s gives 60. Both counters then restart. fps stays -1 until
        // the first sample.
        if (totalTime > 1f)
        {
            fps = Mathf.Round(((float)frameCount) / totalTime);
            frameCount = 0;
            totalTime = 0f;
        }

        UpdateCheats();

        if (bigMapTimer >= 0)
        {
            bigMapTimer += deltaTime;
        }
    }
    #endregion

    private void OnApplicationPause(bool paused)
    {

    }

    /// <summary>
    /// Sets the run button back to Normal when it is just pressed or held. Does nothing when
    /// RunButton is unassigned.
    /// </summary>
    private void ForceRunButtonReleaseIfPressed()
    {
        if (RunButton != null)
        {
            if (RunButton.State == UIButton.StateType.JustPressed || RunButton.State == UIButton.StateType.Pressed)
            {
                RunButton.State = UIButton.StateType.Normal;
            }
        }
    }

    /// <summary>
    /// Checks the pause button first, then the big map close button, and takes the first one that
    /// is active in the hierarchy and in the Normal state. If neither qualifies, WorldGame pushes
    /// the in-game pause popup.
    /// </summary>
    private void OnBackButtonAction()
    {
        UIButton pauseBT = (transform.FindChild("TopRightAnchor/Buttons/PauseButton") as Transform).GetComponent<UIButton>();
        UIButton mapBT = (transform.FindChild("CenterAnchor/BigMapPanel/closeButton") as Transform).GetComponent<UIButton>();
       
        if(pauseBT != null && pauseBT.gameObject.activeInHierarchy && pauseBT.State == UIButton.StateType.Normal)
        {
            Signal_OnPauseButtonRelease(pauseBT);
        }
        else if(mapBT != null && mapBT.gameObject.activeInHierarchy && mapBT.State == UIButton.StateType.Normal)
        {
            ToggleBigMap(mapBT);
        }
        else
        {
            WorldGame.Instance.PushPausePopupIngame();
        }
    }
}
