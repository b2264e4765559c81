/*
 * Runs the in-game pause menu. OnEnable localizes the labels, hides the world HUD buttons, plays
 * the pause click once if the static PlaySound flag is set, and sets each navigation button's
 * state from the gameplay type, fishing, panorama and chest availability. Start fixes the layout
 * once and hides most buttons. While the popup is active, Update keeps the master time source
 * paused and can only disable buttons, then syncs the particle effects to the button states. The
 * Signal_ handlers mostly pop this popup before acting, and OnDisable undoes the HUD changes made
 * in OnEnable.
 */
using UnityEngine;

public class UIPausePopup:MonoBehaviour { 
    public UITextField tfTitle;
    public UITextField tfMagicStore;
    public UITextField tfWorldMap;
    public UITextField tfOptions;
    public UITextField tfAduroChest;
    public UITextField tfAncientChest;
    public UITextField tfQuitGame;
	
	public UITextField tfFreeGems;

    public GameObject mapParticles;
    public GameObject magicParticles;
    public GameObject aduroParticles;
    public GameObject ancientParticles;
    /** BUTTONS **/
    public UIButton worldMapButton;
    public UIButton magicStoreButton;
    public UIButton aduroChestButton;
    public UIButton ancientChestButton;
    public UIButton quitGameButton;
    public UIButton freeGemsButton;

    protected bool pressedTempButton;
   

    protected bool isAndroidPopup;

    public AduroMagicChest AduroChest;
    public ArtifactsChest AncientChest;

    public bool isFirstTime = true;

    /// <summary>
    /// Static flag consumed by the next OnEnable: that enable plays the pause click once and clears
    /// the flag, so later enables stay silent until something sets it again.
    /// </summary>
    public static bool PlaySound = false;    

    void OnEnable() {
        isAndroidPopup = (Application.platform == RuntimePlatform.Android);        

		// Labels are localized on every enable, so a language change made while the popup was
		// closed shows the next time it opens.
		tfTitle.text = LocalizationsManager.GetLocaleString("game_paused");
		tfMagicStore.text = LocalizationsManager.GetLocaleString("magic_store");
		tfWorldMap.text = LocalizationsManager.GetLocaleString("world_map");
		tfOptions.text = LocalizationsManager.GetLocaleString("game_options");		
		tfAduroChest.text = LocalizationsManager.GetLocaleString("aduro_chest");
		tfAncientChest.text = LocalizationsManager.GetLocaleString("ancient_chest");
		tfQuitGame.text = LocalizationsManager.GetLocaleString("quit_game");
        tfFreeGems.text = LocalizationsManager.GetLocaleString("free_gems");

		bool isStoreActive = false;


        isFirstTime = false;        

        // HUD buttons are hidden only when the world HUD object is active; OnDisable repeats this
        // check to show them again and refresh HUD input.
        if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf){
            WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
        }
        
        if(PlaySound){
            if(!isStoreActive){
                GameAudioManager.Instance.PlaySound("Interface/click_pause", true);
            }
            PlaySound = false;
        }

        // Pairs with UIRoot.PausePopupClosed in OnDisable.
        UIRoot.Instance.CloseActivePopupOnPause();
        
        // States are computed only when a world game exists; otherwise the buttons keep their last
        // state. Later checks override earlier ones: fight gameplay disables map and store, an
        // active fishing HUD disables all four, panorama disables map and store, then chest
        // availability is applied, and fight gameplay finally disables both chests whatever the
        // chest checks set.
        if(WorldGame.Instance != null){
            worldMapButton.State = GameplaysManager.Instance.IsFightGameplay() ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            magicStoreButton.State = GameplaysManager.Instance.IsFightGameplay() ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            if(WorldGame.Instance.FishingHUD != null && WorldGame.Instance.FishingHUD.gameObject.activeSelf){
			    worldMapButton.State = UIButton.StateType.Disabled;
			    magicStoreButton.State = UIButton.StateType.Disabled;
			    aduroChestButton.State = UIButton.StateType.Disabled;
			    ancientChestButton.State = UIButton.StateType.Disabled;
            }

            if(Panorama.IsInPanorama){
                worldMapButton.State = UIButton.StateType.Disabled;
                magicStoreButton.State = UIButton.StateType.Disabled;
            }

            // The button is enabled when the linked chest's parent is active in the hierarchy.
            // Otherwise the else branch is reached only with MagicChestEnabled true, so its
            // ternary yields Disabled. If neither holds, the state from the earlier checks stands.
            if (AduroChest != null && AduroChest.transform.parent.gameObject.activeInHierarchy) {
                aduroChestButton.State = UIButton.StateType.Normal;
             }else if (WorldGame.Instance.CurrentMagicChest != null && WorldGame.Instance.CurrentMagicChest.MagicChestEnabled) {
                aduroChestButton.State = WorldGame.Instance.CurrentMagicChest.MagicChestEnabled ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            }

            // Same pattern as the Aduro chest, but the direct link enables the button only in
            // open-world gameplay; in other gameplay types the world's current artifacts chest
            // decides.
            if (AncientChest != null && AncientChest.transform.parent.gameObject.activeInHierarchy 
                 && GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld) {
                ancientChestButton.State = UIButton.StateType.Normal;
            } else if (WorldGame.Instance.CurrentArtifactsChest != null && WorldGame.Instance.CurrentArtifactsChest.ChestEnabled) {
                ancientChestButton.State = WorldGame.Instance.CurrentArtifactsChest.ChestEnabled ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            }

            if (GameplaysManager.Instance.IsFightGameplay()) {
                aduroChestButton.State = UIButton.StateType.Disabled;
                ancientChestButton.State = UIButton.StateType.Disabled;
            }
        }             
    }

    /// <summary>
    /// FindChild returns null for a missing path, so a renamed child makes the following
    /// .gameObject access throw. Quit is placed at x = 1 and options at x = -1, both at y = 0 and
    /// each keeping its own z.
    /// </summary>
    void Start() {
        GameObject options = transform.FindChild("animation/Stuff/OptionsButton").gameObject;
        quitGameButton.gameObject.SetActive(true);
        quitGameButton.transform.localPosition = new Vector3(1, 0, quitGameButton.transform.localPosition.z);
        options.transform.localPosition = new Vector3(-1, 0, options.transform.localPosition.z);        


        // The store, chest, map and free gems buttons are hidden here, but OnEnable and Update
        // still set their states.
        magicStoreButton.gameObject.SetActive(false);
        ancientChestButton.gameObject.SetActive(false);
        aduroChestButton.gameObject.SetActive(false);
        worldMapButton.gameObject.SetActive(false);
        magicStoreButton.gameObject.SetActive(false);
        freeGemsButton.gameObject.SetActive(false);

        // The badges group is forced on, and the coming-soon label under its windowsPhone disabled
        // entry is localized.
        transform.FindChild("animation/Stuff/Badges").gameObject.SetActive(true);
        transform.FindChild("animation/Stuff/Badges/windowsPhone/disabled/comingsoon").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("coming_soon");

		// The cheats child may be absent; it is hidden only when it is found.
		Transform cheatsButton = transform.FindChild("animation/Stuff/CheatsButton");
		if(cheatsButton != null){
			cheatsButton.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Re-pausing the master time source every frame keeps game time frozen even if something
    /// resumes it while the popup is open.
    /// </summary>
    void Update() {
        if (!TimeManager.Instance.MasterSource.IsPaused) {
            TimeManager.Instance.MasterSource.Pause();
        }

        // Every check in Update only disables buttons and never re-enables them, so a button
        // disabled here stays disabled until the next OnEnable recomputes the states.
        if (DialogsManager.Instance.IsInDialog) {
            worldMapButton.State = UIButton.StateType.Disabled;
            magicStoreButton.State = UIButton.StateType.Disabled;
            aduroChestButton.State = UIButton.StateType.Disabled;
            ancientChestButton.State = UIButton.StateType.Disabled;
        }

        if (TutorialsManager.Instance.InTutorial) {
            worldMapButton.State = UIButton.StateType.Disabled;
            magicStoreButton.State = UIButton.StateType.Disabled;
            aduroChestButton.State = UIButton.StateType.Disabled;
            ancientChestButton.State = UIButton.StateType.Disabled;
        }
        
        if(Panorama.IsInPanorama){
            worldMapButton.State = UIButton.StateType.Disabled;
            magicStoreButton.State = UIButton.StateType.Disabled;
            aduroChestButton.State = UIButton.StateType.Disabled;
            ancientChestButton.State = UIButton.StateType.Disabled;
        }

        if (CutscenesManager.Instance.InCutscene()) {
            worldMapButton.State = UIButton.StateType.Disabled;
            magicStoreButton.State = UIButton.StateType.Disabled;
            aduroChestButton.State = UIButton.StateType.Disabled;
            ancientChestButton.State = UIButton.StateType.Disabled;
        }

        // Both chest HUD references must be non-null before either one is tested, so if only one
        // is assigned the whole check is skipped.
        if(WorldGame.Instance != null && WorldGame.Instance.ArtifactChestHUD != null && WorldGame.Instance.MagicChestHUD != null){
            if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf || WorldGame.Instance.MagicChestHUD.gameObject.activeSelf){
                worldMapButton.State = UIButton.StateType.Disabled;
                magicStoreButton.State = UIButton.StateType.Disabled;
                aduroChestButton.State = UIButton.StateType.Disabled;
                ancientChestButton.State = UIButton.StateType.Disabled;
            }
        }

        // An already-open chest, or a linked chest whose parent is inactive, disables just that
        // chest's button.
        if(WorldGame.Instance != null && WorldGame.Instance.CurrentMagicChest != null && WorldGame.Instance.CurrentMagicChest.MagicChestEnabled){
            aduroChestButton.State = UIButton.StateType.Disabled;
        }
        if(WorldGame.Instance != null && WorldGame.Instance.CurrentArtifactsChest != null && WorldGame.Instance.CurrentArtifactsChest.ChestEnabled){
            ancientChestButton.State = UIButton.StateType.Disabled;
        }
        if(AduroChest != null && !AduroChest.transform.parent.gameObject.activeInHierarchy){
            aduroChestButton.State = UIButton.StateType.Disabled;
        }
        if (AncientChest != null && !AncientChest.transform.parent.gameObject.activeInHierarchy) {
            ancientChestButton.State = UIButton.StateType.Disabled;
        }
        if(WorldGame.Instance != null && WorldGame.Instance.FishingHUD != null && WorldGame.Instance.FishingHUD.gameObject.activeSelf){
            worldMapButton.State = UIButton.StateType.Disabled;
            magicStoreButton.State = UIButton.StateType.Disabled;
            aduroChestButton.State = UIButton.StateType.Disabled;
            ancientChestButton.State = UIButton.StateType.Disabled;            
        }

        // Particles are synced after every state change so they match this frame's final button
        // states.
        UpdateParticlesVisibility();

		// The P key is a shortcut for the close/continue action.
		if(Input.GetKeyDown(KeyCode.P)){
			OnBackButtonAction();
		}
    }

    /// <summary>
    /// Keeps each particle object active exactly when its button is not Disabled. refreshCondition
    /// is true only when the two disagree, for example map particles active while the map button is
    /// Disabled, so SetActive is called only on a change and not every frame.
    /// </summary>
    void UpdateParticlesVisibility() {
        bool refreshCondition = (mapParticles.activeSelf && worldMapButton.State == UIButton.StateType.Disabled) ||
            (!mapParticles.activeSelf && worldMapButton.State != UIButton.StateType.Disabled);
        if (refreshCondition) {            
            mapParticles.SetActive(worldMapButton.State != UIButton.StateType.Disabled);
        }

        refreshCondition = (magicParticles.activeSelf && magicStoreButton.State == UIButton.StateType.Disabled) ||
                (!magicParticles.activeSelf && magicStoreButton.State != UIButton.StateType.Disabled);
        if (refreshCondition) {
            magicParticles.SetActive(magicStoreButton.State != UIButton.StateType.Disabled);
        }

        refreshCondition = (aduroParticles.activeSelf && aduroChestButton.State == UIButton.StateType.Disabled) ||
                (!aduroParticles.activeSelf && aduroChestButton.State != UIButton.StateType.Disabled);
        if (refreshCondition) {
            aduroParticles.SetActive(aduroChestButton.State != UIButton.StateType.Disabled);
        }

        refreshCondition = (ancientParticles.activeSelf && ancientChestButton.State == UIButton.StateType.Disabled) ||
                (!ancientParticles.activeSelf && ancientChestButton.State != UIButton.StateType.Disabled);
        if (refreshCondition) {
            ancientParticles.SetActive(ancientChestButton.State != UIButton.StateType.Disabled);
        }
    }
    	
    /// <summary>
    /// Undoes OnEnable: it restores the HUD buttons, refreshes HUD input and tells UIRoot that the
    /// pause popup closed.
    /// </summary>
    void OnDisable() {
        if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf) {
            WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
            WorldGame.Instance.HUD.RefreshInput();
        }

        UIRoot.Instance.PausePopupClosed();
    }
    /// <summary>
    /// Flips the static cheats flag on the world HUD, then closes the top popup.
    /// </summary>
    void ToggleCheats(UIButton button){
        UIWorldHUD.Cheats  =  !UIWorldHUD.Cheats;
		Manager<UIManager>.Get().PopPopup();
	}

    /// <summary>
    /// The popup is popped before validation, so a missing link or a chest that is still locked
    /// closes the menu and only logs a warning. On success the static DontMovePlayer flag and this
    /// chest's DontCull are set, then its graphics are enabled before the chest itself.
    /// </summary>
    void Signal_OnAduroChest(UIButton button) {
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        Manager<UIManager>.Get().PopPopup();

        if (AduroChest == null) {
            Debug.LogWarning("No AduroMagicChest chest found in this scene ! be sure to drag into the pause popup the link ");
            return;
        }
        if (!AduroChest.transform.parent.gameObject.activeInHierarchy) {
            Debug.LogWarning("the chest is not yet unlocked");
            return;
        }

        AduroMagicChest.DontMovePlayer = true;
        AduroChest.DontCull = true;
        AduroChest.EnableGFX();
        AduroChest.EnableMagicChest();
    }


    /// <summary>
    /// Mirrors Signal_OnAduroChest for the artifacts chest, in the same order: pop, validate the
    /// link and its parent's activity, set the flags, then enable graphics before the chest.
    /// </summary>
    void Signal_OnAncientChest(UIButton button) {
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        Manager<UIManager>.Get().PopPopup();

        if (AncientChest == null) {
            Debug.LogWarning("No ArtifactsChest chest found in this scene ! be sure to drag into the pause popup the link ");
            return;
        }
        if (!AncientChest.transform.parent.gameObject.activeInHierarchy) {
            Debug.LogWarning("the chest is not yet unlocked");
            return;
        }

        ArtifactsChest.DontMovePlayer = true;
        AncientChest.DontCull = true;
        AncientChest.EnableGFX();
        AncientChest.EnableArtifactsChest();

    }

    void Signal_OnContinueRelease(UIButton button) {        
        GameAudioManager.Instance.PlaySound("Interface/click", true);                
        Manager<UIManager>.Get().PopPopup();
    }      

    /// <summary>
    /// The popup is popped before GameManager is asked to quit.
    /// </summary>
    void Signal_OnQuitRelease(UIButton button) {        
       GameAudioManager.Instance.PlaySound("Interface/click", true);        
       Manager<UIManager>.Get().PopPopup();        
       GameManager.Instance.QuitGame();        
    }

    /// <summary>
    /// The store is pushed on top without popping this popup. FrontPopup is read right after the
    /// push, so it is the new store popup, and that popup is switched to the gems store.
    /// </summary>
    void Signal_OnStoreButtonRelease(UIButton button) {        
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        Manager<UIManager>.Get().PushPopup("StorePopup");
        Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);                
    }    

    /// <summary>
    /// Closes the pause popup before opening the world map page.
    /// </summary>
    void Signal_OnBackToMapRelease(UIButton button) {        
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        Manager<UIManager>.Get().PopPopup();
        UIRoot.Instance.OpenPage("WorldMapPage");
    }

    /// <summary>
    /// Options open over the pause popup, which stays underneath.
    /// </summary>
    void Signal_OnOptionsButtonRelease(UIButton button) {        
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        UIManager.Instance.PushPopup("OptionsPopup");
    }

    /// <summary>
    /// Leaving goes through a confirmation popup instead of acting directly.
    /// </summary>
    void Signal_OnStartPageRelease(UIButton button) {        
         GameAudioManager.Instance.PlaySound("Interface/click", true);
         Manager<UIManager>.Get().PushPopup("ConfirmQuitWebPopup");
    }

	/// <summary>
	/// The free gems request is tagged with the pause-menu source, and this popup stays open.
	/// </summary>
	void Signal_OFreeGemsButtonRelease(UIButton button) {        
         GameAudioManager.Instance.PlaySound("Interface/click", true);
		 BeastQuest_CoinsServiceManager.Instance.OnFreeCoinsSelected(BeastQuest_CoinsServiceManager.SourceType.PauseMenu);
    }

    /// <summary>
    /// These three handlers pass the matching store version to GameManager and, unlike the others,
    /// play no click sound.
    /// </summary>
    void Signal_OnAppleRelease(UIButton button){
        GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.APPLE_STORE);
    }

    void Signal_OnGoogleRelease(UIButton button){
        GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.GOOGLE_STORE);
    }

    void Signal_OnWindowsPhoneRelease(UIButton button){
        GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.WINDOWS_STORE);
    }	
	
	/// <summary>
	/// Close input goes through the btClose button and acts only when that button is active in the
	/// hierarchy and in Normal state, so a disabled close button also blocks the P shortcut.
	/// </summary>
	void OnBackButtonAction(){
        UIButton contButtom = transform.FindChild("animation/Stuff/btClose").GetComponent<UIButton>();		
		if(contButtom != null && contButtom.gameObject.activeInHierarchy &&
			contButtom.State == UIButton.StateType.Normal){
            Signal_OnContinueRelease(contButtom);
		}	
	}
}
