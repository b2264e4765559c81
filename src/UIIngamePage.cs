/*
 * Drives the in-game battle HUD. It finds its buttons, bars and counters under fixed child paths
 * and forwards button presses and releases to the player object as SendMessage calls. In Update it
 * also turns a held mouse button over the central screen area, and keyboard keys, into sword,
 * block and evade requests. There are two button layouts, normal and alt_, and the static
 * alternateControls flag, loaded from PlayerPrefs in Awake, decides which one each visibility
 * method shows. OnInitBattle relies on the player reference that OnEnable caches.
 */
using UnityEngine;

public class UIIngamePage : MonoBehaviour 
{
	public	  GameObject 		InputBlocker;
	
	public 	  UIBitmapTextField tfGems;
	public 	  UIBitmapTextField tfGold;
	
	public 	  Transform 	potionsCounter;
	
	public	  GameObject 	CriticalAnimation;
	public 	  GameObject 	HitAnimation;
	public 	  Transform 	swipeArrow;
	
	public 	  UICombos 	 	combosUISystem;
	
	public	  ParticleSystem FxAddGold;
	public	  ParticleSystem FxAddGems;
	
	protected UIButton 	   pauseButton;
    protected UIButton 	   rightArrowButton;
    protected UIButton 	   leftArrowButton;
    protected UIButton 	   shieldButton;

    protected UIButton 	   alt_rightArrowButton;
    protected UIButton 	   alt_leftArrowButton;
    protected UIButton 	   alt_shieldButton;

    protected UIButton 	   swordButton;
    protected UIButton     alt_swordButton;
	
	protected UIHealthBar playerHealthBar;
	protected UIHealthBar enemyHealthBar;
	
	protected Character	  playerRef;
	protected Character	  enemyRef;
	
	protected GameObject  playerLogics;
	
	protected GameObject potions;
	protected GameObject gems;
	protected GameObject gold;

    protected UISlicesBar slicesBar;

    protected BattleData currentBattleData;

    private UITextField tfControls = null;

    protected Vector3 gemsCounterStartPosition;

    /// <summary>
    /// Shared by every instance and saved under the PlayerPrefs key alternateControls as 1 or 0.
    /// When true, the visibility methods use the alt_ button set.
    /// </summary>
    public static bool alternateControls = false;

    /// <summary>
    /// The code here only clears this flag. While it is set, UpdateSwapControls re-applies the
    /// fight button layout on the first frame a shield button is active, then clears it.
    /// </summary>
    public static bool NeedToSwap;

    protected bool hudVisible = true;

    protected Vector3 initGemsPos;
	protected Vector3 initPotionsPos;

	protected Vector3 finalGemPos;
	protected Vector3 finalPotionsPos;

	protected float gemsX;

	/// <summary>
	/// Set when Update turns a held mouse button into a sword press, so each hold sends one press
	/// and one release. The visibility methods clear it, which drops any pending release.
	/// </summary>
	protected bool  swordPressed = false;

    [System.NonSerialized]
    public  bool    swapping = false;
	protected float swapOffsetX = 1.7f;
	protected float startSwappingTime = -1;
	protected float swapDuration = 0.1f;
	protected float potionsX = -1;
	protected float swapXChange = 1.7f;
	
	/// <summary>
	/// Null entries are skipped by both DisableInput and EnableInput.
	/// </summary>
	public GameObject[] StuffToDisableInTutorial;

	/// <summary>
	/// InitHealthBars sends a character to the player bar only when it equals playerRef, so
	/// OnEnable must have cached that reference first. The number of slice dots equals
	/// battleData.slices.Length.
	/// </summary>
	private void OnInitBattle(BattleData battleData)
	{
        currentBattleData = battleData;

        enemyRef = currentBattleData.mainBeastGO.GetComponent<Character>();
		
		InitHealthBars(playerRef);
		InitHealthBars(enemyRef);

        slicesBar.InitSlicesDots(battleData.slices.Length);
        WorldGame.Instance.GenericHUD.HideHelpNotice();
	}

	public void DisableInput()
	{
		InputBlocker.SetActive(true);

		// Every listed object stays hidden while the blocker is active; EnableInput reverses both
		// steps.
		for (int i = 0; i < StuffToDisableInTutorial.Length; ++i)
		{
			GameObject go = StuffToDisableInTutorial[i];
			if (go != null) go.SetActive(false);
		}
	}

	public void EnableInput()
	{
		InputBlocker.SetActive(false);

		for (int i = 0; i < StuffToDisableInTutorial.Length; ++i)
		{
			GameObject go = StuffToDisableInTutorial[i];
			if (go != null) go.SetActive(true);
		}
	}
	
    void OnEnable()
    {
        // The child paths are fixed. If one is missing, FindChild returns null and the chained
        // GetComponent call throws. Both press and release flags are set to false on all eight
        // fight buttons.
        pauseButton = transform.FindChild("TopCenterAnchor/PauseButton").GetComponent<UIButton>();

        rightArrowButton = transform.FindChild("BottomRightAnchor/RightArrowButton").GetComponent<UIButton>();
        rightArrowButton.shouldDisablePressSignal = false;
        rightArrowButton.shouldDisableReleaseSignal = false;

        alt_rightArrowButton = transform.FindChild("BottomLeftAnchor/Alt_RightArrowButton").GetComponent<UIButton>();
        alt_rightArrowButton.shouldDisablePressSignal = false;
        alt_rightArrowButton.shouldDisableReleaseSignal = false;

        leftArrowButton = transform.FindChild("BottomLeftAnchor/LeftArrowButton").GetComponent<UIButton>();
        leftArrowButton.shouldDisablePressSignal = false;
        leftArrowButton.shouldDisableReleaseSignal = false;

        alt_leftArrowButton = transform.FindChild("BottomLeftAnchor/Alt_LeftArrowButton").GetComponent<UIButton>();
        alt_leftArrowButton.shouldDisablePressSignal = false;
        alt_leftArrowButton.shouldDisableReleaseSignal = false;

        shieldButton = transform.FindChild("BottomLeftAnchor/ShieldButton").GetComponent<UIButton>();
        shieldButton.shouldDisablePressSignal = false;
        shieldButton.shouldDisableReleaseSignal = false;

        alt_shieldButton = transform.FindChild("BottomCenterAnchor/Alt_ShieldButton").GetComponent<UIButton>();
        alt_shieldButton.shouldDisablePressSignal = false;
        alt_shieldButton.shouldDisableReleaseSignal = false;

        swordButton = transform.FindChild("BottomRightAnchor/SwordButton").GetComponent<UIButton>();
        swordButton.shouldDisablePressSignal = false;
        swordButton.shouldDisableReleaseSignal = false;

        alt_swordButton = transform.FindChild("BottomRightAnchor/Alt_SwordButton").GetComponent<UIButton>();
        alt_swordButton.shouldDisablePressSignal = false;
        alt_swordButton.shouldDisableReleaseSignal = false;

        // The player reference is cached here, so OnInitBattle and the button handlers depend on
        // OnEnable having run.
        playerLogics = GameManager.Instance.playerGO;
        playerRef = playerLogics.GetComponent<Character>();
		
		CriticalAnimation.SetActive(false);
		HitAnimation.SetActive(false);
		
		swipeArrow.gameObject.SetActive(false);

        ResetSwap();
        // The store popup pauses the game only while this page is enabled; OnDisable sets the flag
        // back to false.
        Manager<UIRoot>.Get().transform.FindChild("StorePopup").GetComponent<UIPopup>().pausesGame = true;

        UpdateGems();
        UpdateGold();

        // Input starts blocked only when the tutorial manager exists, tutorials are enabled and
        // UseShield_Tutorial has not been watched. In every other case EnableInput runs, which
        // also reactivates the tutorial-hidden objects.
        if (TutorialsManager.Instance != null && TutorialsManager.TutorialsEnabled && !TutorialsManager.Instance.HasWatched("UseShield_Tutorial"))
        {
        	DisableInput();
        }
        else
        {
        	EnableInput();
        }
    }

    void OnDisable()
    {
        Manager<UIRoot>.Get().transform.FindChild("StorePopup").GetComponent<UIPopup>().pausesGame = false;
    }

    private void OnShow( UIPage page )
	{
		potions.GetComponent<UIPotions>().ResetPotions();
	}

    private void TempSwitch(UIButton button)
    {
    	ToggleControls();
    }

    /// <summary>
    /// Flips the layout flag and saves it at once, but does not touch the buttons. The new layout
    /// appears at the next call to a visibility method.
    /// </summary>
    public static void ToggleControls()
    {
        alternateControls = !alternateControls;
        PlayerPrefs.SetInt("alternateControls", alternateControls ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void Signal_OnPauseButtonRelease(UIButton button)
    {
        // The click sound plays every time, but the pause popup is pushed only while the fader
        // object is inactive.
        GameAudioManager.Instance.PlaySound("Interface/click_pause", false);
        if (!UIRoot.Instance.fader.fadeGo.activeSelf)
        	Manager<UIManager>.Get().PushPopup("PausePopup");
    }

    /// <summary>
    /// Arrow buttons map to evade: a press sends OnEvadeRequest and a release sends OnEvadeRelease,
    /// each with the matching direction, to the player object.
    /// </summary>
    private void Signal_OnRightArrowButtonRelease(UIButton button)
    {
        playerLogics.SendMessage("OnEvadeRelease", Character.EvadeDirections.Right);
    }

    private void Signal_OnLeftArrowButtonRelease(UIButton button)
    {
        playerLogics.SendMessage("OnEvadeRelease", Character.EvadeDirections.Left);
    }

    private void Signal_OnRightArrowButtonPressed(UIButton button)
    {
        playerLogics.SendMessage("OnEvadeRequest", Character.EvadeDirections.Right);
    }

    private void Signal_OnLeftArrowButtonPressed(UIButton button)
    {
        playerLogics.SendMessage("OnEvadeRequest", Character.EvadeDirections.Left);
    }

    /// <summary>
    /// Shield and sword buttons send request and release messages without an argument to the player
    /// object.
    /// </summary>
    private void Signal_OnShieldButtonRelease(UIButton button)
    {
        playerLogics.SendMessage("OnBlockRelease");
    }

    private void Signal_OnShieldButtonPressed(UIButton button)
    {
        playerLogics.SendMessage("OnBlockRequest");
    }

    private void Signal_OnSwordButtonPressed(UIButton button)
    {
        playerLogics.SendMessage("OnSwordRequest");
    }

    private void Signal_OnSwordButtonRelease(UIButton button)
    {
        playerLogics.SendMessage("OnSwordRelease");
    }
    
    /// <summary>
    /// Shows or hides the active layout's arrows, sword and combo display, and hides every button
    /// of the other layout. The active layout's shield button keeps its current state. Potions also
    /// follow visible.
    /// </summary>
    public void SetVisibilityForBoosters(bool visible)
    {
    	if (alternateControls)
    	{
    		alt_leftArrowButton.gameObject.SetActive(visible);
    		alt_rightArrowButton.gameObject.SetActive(visible);
    		alt_swordButton.gameObject.SetActive(visible);
    		combosUISystem.gameObject.SetActive(visible);
    		
    		leftArrowButton.gameObject.SetActive(false);
    		rightArrowButton.gameObject.SetActive(false);
    		shieldButton.gameObject.SetActive(false);
    		swordButton.gameObject.SetActive(false);
    	}
    	else
    	{
	    	leftArrowButton.gameObject.SetActive(visible);
	    	rightArrowButton.gameObject.SetActive(visible);
	    	swordButton.gameObject.SetActive(visible);
	    	combosUISystem.gameObject.SetActive(visible);
	    	
	    	alt_leftArrowButton.gameObject.SetActive(false);
    		alt_rightArrowButton.gameObject.SetActive(false);
    		alt_shieldButton.gameObject.SetActive(false);
    		alt_swordButton.gameObject.SetActive(false);
    	}
    	
    	potions.SetActive(visible);
    	swordPressed = false;
    }

    public void ShowSwipeArrow(PlayerFightLogic.PlayerAttackTypes direction)
    {
        // Places the arrow at the world origin and rotates it about the z axis. downUp keeps 0
        // degrees and UpDown turns it 180. Cases starting on the left use negative angles and
        // those starting on the right use positive ones. A direction not listed keeps the previous
        // rotation.
        swipeArrow.gameObject.SetActive(true);
        swipeArrow.position = Vector2.zero;
        switch (direction)
        {
            case PlayerFightLogic.PlayerAttackTypes.downUp:
                swipeArrow.eulerAngles = new Vector3(0, 0, 0);
                break;
            case PlayerFightLogic.PlayerAttackTypes.UpDown:
                swipeArrow.eulerAngles = new Vector3(0, 0, 180);
                break;
            case PlayerFightLogic.PlayerAttackTypes.leftToRight:
                swipeArrow.eulerAngles = new Vector3(0, 0, -90);
                break;
            case PlayerFightLogic.PlayerAttackTypes.rightToLeft:
                swipeArrow.eulerAngles = new Vector3(0, 0, 90);
                break;
            case PlayerFightLogic.PlayerAttackTypes.leftToUp:
                swipeArrow.eulerAngles = new Vector3(0, 0, -45);
                break;
            case PlayerFightLogic.PlayerAttackTypes.leftToDown:
                swipeArrow.eulerAngles = new Vector3(0, 0, -135);
                break;
            case PlayerFightLogic.PlayerAttackTypes.rightToUp:
                swipeArrow.eulerAngles = new Vector3(0, 0, 45);
                break;
            case PlayerFightLogic.PlayerAttackTypes.rightToDown:
                swipeArrow.eulerAngles = new Vector3(0, 0, 135);
                break;
        }
    }

    public void HideSwipeArrow()
    {
        swipeArrow.gameObject.SetActive(false);
    }

    public void SetPotionsButtonVisibility(bool visible)
    {
        potions.SetActive(visible);
    }

    /// <summary>
    /// The evade arrows of both layouts are hidden here every time. Only the active layout's
    /// shield, sword and combo display follow visible. The sword is moved to local (0, -10, 0) on
    /// every call. Potions are shown when visible is true but are not hidden when it is false.
    /// </summary>
    public void SetFightButtonsVisibility(bool visible)
    {
    	if (alternateControls)
    	{
    		alt_leftArrowButton.gameObject.SetActive(false);
    		alt_rightArrowButton.gameObject.SetActive(false);
    		alt_shieldButton.gameObject.SetActive(visible);
    		alt_swordButton.gameObject.SetActive(visible);
            alt_swordButton.transform.localPosition = Vector3.down * 10;
    		combosUISystem.gameObject.SetActive(visible);
    		
    		leftArrowButton.gameObject.SetActive(false);
    		rightArrowButton.gameObject.SetActive(false);
    		shieldButton.gameObject.SetActive(false);
    		swordButton.gameObject.SetActive(false);
    	}
    	else
    	{
	    	leftArrowButton.gameObject.SetActive(false);
	    	rightArrowButton.gameObject.SetActive(false);
	    	shieldButton.gameObject.SetActive(visible);
	    	swordButton.gameObject.SetActive(visible);
            swordButton.transform.localPosition = Vector3.down * 10;
	    	combosUISystem.gameObject.SetActive(visible);
	    	
	    	alt_leftArrowButton.gameObject.SetActive(false);
    		alt_rightArrowButton.gameObject.SetActive(false);
    		alt_shieldButton.gameObject.SetActive(false);
    		alt_swordButton.gameObject.SetActive(false);
    	}

        if (visible) SetPotionsButtonVisibility(visible);

        swordPressed = false;
    }

    /// <summary>
    /// The player bar is initialised with true and any other character with false. The enemy bar
    /// always receives enemyRef, not the argument.
    /// </summary>
    private void InitHealthBars(Character ch)
	{
		if (ch == playerRef)
		{
            playerHealthBar.InitBar(playerRef, true);
		}
		else
		{
            enemyHealthBar.InitBar(enemyRef, false);
		}
	}
	
    private void UpdateHealthBars(Character ch)
	{
        if (ch == null) InitHealthBars(ch);

		if (ch == playerRef)
		{
            playerHealthBar.UpdateBar();
		}
		else
		{
            enemyHealthBar.UpdateBar();
		}
	}
	
    /// <summary>
    /// DontRequireReceiver keeps SendMessage from logging an error when a shield button has no
    /// UpdateShieldUI handler.
    /// </summary>
    private void UpdateShieldUI()
	{
        slicesBar.IngameStarted();

        shieldButton.SendMessage("UpdateShieldUI", SendMessageOptions.DontRequireReceiver);
        alt_shieldButton.SendMessage("UpdateShieldUI", SendMessageOptions.DontRequireReceiver);
	}

    /// <summary>
    /// Because this goes through SetFightButtonsVisibility, the evade arrows stay hidden even when
    /// visible is true.
    /// </summary>
    public void SetHUDVisibility(bool visible)
    {
    	pauseButton.gameObject.SetActive(visible);
    	
    	SetFightButtonsVisibility(visible);
    	
    	playerHealthBar.gameObject.SetActive(visible);
    	enemyHealthBar.gameObject.SetActive(visible);
    	slicesBar.gameObject.SetActive(visible);

        potions.SetActive(visible);
        gems.SetActive(visible);
        gold.SetActive(visible);
    }

    /// <summary>
    /// Restores the swap state: the offset goes back to swapOffsetX, swapping is off and the start
    /// time is -1.
    /// </summary>
    private void ResetSwap()
    {
        swapXChange = swapOffsetX;
        swapping = false;
        startSwappingTime = -1;
    }

    /// <summary>
    /// Waits until a shield button of either layout is active, then re-applies the layout using the
    /// player health bar's active state as visibility. Until then the flag stays set across frames.
    /// </summary>
    private void UpdateSwapControls()
    {
        if (NeedToSwap && playerHealthBar != null)
        {
            if (alt_shieldButton.gameObject.activeSelf || shieldButton.gameObject.activeSelf)
            {
                SetFightButtonsVisibility(playerHealthBar.gameObject.activeSelf);
                NeedToSwap = false;
            }
        }
    }

    public void UpdateGems()
    {
        tfGems.text = GameData.Gems.ToString();
    }

    public void UpdateGold()
    {
        // Skips the update when no gold field is assigned.
        if (tfGold != null)
        {
            tfGold.text = GameData.Gold.ToString();
        }
    }

    /// <summary>
    /// Only refreshes both counters from GameData.
    /// </summary>
    public void StartSwapPotionsGemsPosition()
    {
        UpdateGems();
        UpdateGold();
    }

	public void UpdateSwapPosition()
	{
	}
	
	/// <summary>
	/// Awake runs before OnEnable, so the saved layout choice and the bars, potions, gems and gold
	/// objects are ready when OnEnable and the visibility methods use them.
	/// </summary>
	void Awake()
	{
        alternateControls = PlayerPrefs.GetInt("alternateControls", 0) > 0;

        pauseButton = transform.FindChild("TopCenterAnchor/PauseButton").GetComponent<UIButton>();
        
        playerHealthBar = transform.FindChild("TopLeftAnchor/PlayerHealthBar").GetComponent<UIHealthBar>();
        enemyHealthBar = transform.FindChild("TopRightAnchor/EnemyHealthBar").GetComponent<UIHealthBar>();
        slicesBar = transform.FindChild("TopCenterAnchor/SlicesElements").GetComponent<UISlicesBar>();

        potions = transform.FindChild("TopLeftAnchor/Potions").gameObject;
        gems = transform.FindChild("TopLeftAnchor/Gems").gameObject;
        gold = transform.FindChild("TopLeftAnchor/Gold").gameObject;
    }

	void Update()
	{
		UpdateSwapPosition();

        slicesBar.UpdateCurrentDot();
        UpdateSwapControls();

        // Mouse sword input is polled only while a sword button is active in the hierarchy and no
        // popup is in front. If the mouse is released while either condition fails, swordPressed
        // stays set and the release is sent on a later frame that meets both.
        if (swordButton.gameObject.activeInHierarchy || alt_swordButton.gameObject.activeInHierarchy)
        {
            if (UIManager.Instance.FrontPopup == null)
            {
                if (Input.GetMouseButton(0))
                {
                    // A press counts only when both shield buttons are in Normal state and no
                    // press is already pending.
                    if (shieldButton.State == UIButton.StateType.Normal && alt_shieldButton.State == UIButton.StateType.Normal && swordPressed == false)
                    {
                    	// The pointer must lie strictly inside a central box: x between 12.5% and
                    	// 95% of the width, and y between 10% and 90% of the height. On a
                    	// 1920x1080 screen that is x 240 to 1824 and y 108 to 972, which excludes
                    	// the screen margins.
                    	if (Input.mousePosition.x > Screen.width * 0.125f)
                    	{
	                    	if (Input.mousePosition.x < Screen.width * 0.95f)
	                    	{
		                    	if (Input.mousePosition.y > Screen.height * 0.1f)
		                    	{
			                    	if (Input.mousePosition.y < Screen.height * 0.9f)
			                    	{
										// The normal sword button is passed when active, otherwise
										// the alt one. The handler itself uses only playerLogics.
										Signal_OnSwordButtonPressed(swordButton.gameObject.activeInHierarchy ? swordButton : alt_swordButton);
										swordPressed = true;
			                    	}
		                    	}
	                    	}
                    	}
                    }
                }
                else
                {
                    if (swordPressed)
                    {
                        Signal_OnSwordButtonRelease(swordButton.gameObject.activeInHierarchy ? swordButton : alt_swordButton);
                        swordPressed = false;
                    }
                }
            }
        }

        // Keyboard controls: S or Down blocks, A or Left evades left, and D or Right evades right.
        // Key down sends the request and key up sends the release. These checks run every frame
        // regardless of popups, the sword buttons or InputBlocker.
        if (Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow))
        {
            playerLogics.SendMessage("OnBlockRequest");
        }
        if (Input.GetKeyUp("s") || Input.GetKeyUp(KeyCode.DownArrow))
        {
            playerLogics.SendMessage("OnBlockRelease");
        }

        if (Input.GetKeyDown("a") || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            playerLogics.SendMessage("OnEvadeRequest", Character.EvadeDirections.Left);
        }
        if (Input.GetKeyDown("d") || Input.GetKeyDown(KeyCode.RightArrow))
        {
            playerLogics.SendMessage("OnEvadeRequest", Character.EvadeDirections.Right);
        }

        if (Input.GetKeyUp("a") || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            playerLogics.SendMessage("OnEvadeRelease", Character.EvadeDirections.Left);
        }
        if (Input.GetKeyUp("d") || Input.GetKeyUp(KeyCode.RightArrow))
        {
            playerLogics.SendMessage("OnEvadeRelease", Character.EvadeDirections.Right);
        }

    }

    protected int frameCount = 0;

    protected float totalTime = -1;

    protected float fps = -1;

    protected UITextField tfFPS;

    void UpdateFPS()
    {
        if (tfFPS == null)
            tfFPS = transform.FindChild("BottomLeftAnchor/Temp/tfTempFPS").GetComponent<UITextField>();
        
        frameCount++;

        totalTime += TimeManager.Instance.MasterSource.DeltaTime;
        if (totalTime > 1)
        {
        fps = Mathf.Round(frameCount / totalTime);
        
        frameCount = 0;
        totalTime = 0;
        
            tfFPS.text = "FPS: " + fps;
        }
    }

    /// <summary>
    /// When the pause button is visible and idle, the back action behaves like releasing it,
    /// including the fader check. Otherwise WorldGame pushes the in-game pause popup unless
    /// PausePopup is already in the stack.
    /// </summary>
    private void OnBackButtonAction()
    {
        if (pauseButton != null && pauseButton.gameObject.activeInHierarchy && pauseButton.State == UIButton.StateType.Normal)
        {
            Signal_OnPauseButtonRelease(pauseButton);
        }
        else if (!Manager<UIManager>.Get().IsPopupInStack("PausePopup"))
        {
            WorldGame.Instance.PushPausePopupIngame();
        }
    }
}
