/*
 * Acts as the scene's single world controller: Awake publishes the static Instance, finds the
 * player, camera, UI pages and NPCs, picks CurrentWorld from the loaded scene name and loads
 * GameData. Other code reaches these references through Instance, so it must run after Awake.
 * OpenBowSession stores the camera settings in the Old fields and hands the view to Elenna, and
 * CloseBowSession restores them, so the two must be called as a pair in that order.
 * CanInteractWithWorld caches its answer once per frame. The pause handler saves data and may push
 * the pause popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class WorldGame : MonoBehaviour 
{
    public enum WorldType
    {
        NANOOK = 0,
        SEPRON = 1,
        FERNO = 2,
        TAGUS = 3,
        EPOS = 4,
        ARCTA = 5
    };

    /// <summary>
    /// Set in Awake; the static checks below dereference it, so calling them before Awake throws.
    /// </summary>
    public static WorldGame Instance = null;

    public static readonly float GRAVITY = 0.15f;

	public BeastQuestDBManager BeastQuestDB;

    /// <summary>
    /// A LayerMask of 0 matches no layers, so ArrowRaycast finds nothing until layers are assigned
    /// here.
    /// </summary>
    public LayerMask arrowsMask = 0;

    [HideInInspector]
	public WorldType CurrentWorld = WorldType.NANOOK;

	[HideInInspector]
	public WorldPlayer Player = null;
	
	[HideInInspector]
	public Character PlayerChar = null;
	
	[HideInInspector]
	public WorldCamera Cam = null;
	
	[HideInInspector]
	public UIWorldHUD HUD = null;

	[HideInInspector]
	public UIWorldMapPage WorldMap = null;
	
	[HideInInspector]
	public UIMagicChestHUD MagicChestHUD = null;

	[HideInInspector]
	public UIArtifactChestHUD ArtifactChestHUD = null;

	[HideInInspector]
	public UIGenericHUD GenericHUD = null;
	
	[HideInInspector]
	public UIQuestMenu QuestMenu = null;
	
	[HideInInspector]
	public UIEquipmentPopup EquipmentMenu = null;

	[HideInInspector]
	public UIIngamePage BattleHUD = null;

	[HideInInspector]
	public UIStartPage StartPage = null;

	[HideInInspector]
	public UIAchievementsMenu AchievementMenu = null;

    public Elenna ElennaNPC;

    public Transform TomRightHand;

    [HideInInspector]
    public UIRewardPage RewardPopup = null;

    [HideInInspector]
    public UILevelUpPopup LevelUpPopup = null;

    [HideInInspector]
    public KGFMapSystem Minimap = null;

    [HideInInspector]
    public AduroMagicChest CurrentMagicChest = null;

    [HideInInspector]
    public ArtifactsChest CurrentArtifactsChest = null;

    [HideInInspector]
    public FishingSpot CurrentFishingSpot = null;

    [HideInInspector]
    public GameObject AduroNPC = null;

    [HideInInspector]
    public UIFishingHUD FishingHUD = null;

    [HideInInspector]
    public UIBowHUD     BowHUD = null;

    [HideInInspector]
    public BowSpot CurrentBowSpot = null;
	
	private float m_fNextSaveTime = 0.0f;
    public Dictionary<Item.ItemID, GameObject> AnimatedMolds = new Dictionary<Item.ItemID, GameObject>();

    /// <summary>
    /// Camera snapshot taken by OpenBowSession; calling CloseBowSession without a prior open writes
    /// these zeros back into the camera.
    /// </summary>
    float OldDistAdj = 0;
    float OldDist = 0;
    float OldMaxY = 0;
    float OldMinY = 0;
    float OldSpeedX = 0;
    float OldSpeedY = 0;
    float OldDamping = 0;

    /// <summary>
    /// Restores the snapshot. If Elenna is not player-controlled, the view returns to the player,
    /// the rotation saved by SaveRot is restored and movement is re-enabled; otherwise control is
    /// handed back to Elenna.
    /// </summary>
    public void CloseBowSession()
    {
        UIManager.Instance.GoToPage("WorldHUD");
        Cam.DistanceAdjust = OldDistAdj;
        Cam.Distance = OldDist;
        Cam.MaxY = OldMaxY;
        Cam.MinY = OldMinY;
        Cam.SpeedX = OldSpeedX;
        Cam.SpeedY = OldSpeedY;
        Cam.Damping = OldDamping;

        ElennaNPC.DisableBow();
        if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
        {
            Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
            Cam.RestoreLastRot();
            // Set before enabling Player so the flag is already in place when the component's
            // enable callbacks run.
            WorldPlayer.DontReset = true;
            Player.enabled = true;
            ElennaNPC.GetComponent<CharacterController>().enabled = true;
        }
        else
        {
            WorldGame.Instance.ElennaNPC.SetControlledByPlayer(true, true);
        }
    }

    /// <summary>
    /// The snapshot must be taken before the bow values overwrite the camera fields.
    /// </summary>
    public void OpenBowSession()
    {
        UIManager.Instance.GoToPage("BowHUD");
        Cam.SetCameraTarget(WorldGame.Instance.ElennaNPC.transform);
        OldDistAdj = Cam.DistanceAdjust;
        OldDist = Cam.Distance;
        OldMaxY = Cam.MaxY;
        OldMinY = Cam.MinY;
        OldSpeedX = Cam.SpeedX;
        OldSpeedY = Cam.SpeedY;
        OldDamping = Cam.Damping;
        Cam.DistanceAdjust = 0.0f;
        Cam.Distance = 2.25f;
        Cam.MaxY = 12.0f;
        Cam.MinY = -28f;
        Cam.SpeedX = 18;
        Cam.SpeedY = 18;
        Cam.SetDampProgressive(1.0f,4.5f);
        Cam.SaveRot();
        ElennaNPC.EnableBow();
        // Both the character controller and the player script are switched off so nothing moves
        // while aiming.
        ElennaNPC.GetComponent<CharacterController>().enabled = false ;
        Player.enabled = false;
    }
		

	/// <summary>
	/// Starts at -1 so the first call never matches Time.frameCount, which is never negative.
	/// </summary>
	private static int  CanInteractFrameCount = -1;
	private static bool CanInteractCached = false;
	
	/// <summary>
	/// Checked in order: player or Elenna active, camera input on (skipped in a tutorial), battle
	/// HUD hidden, no dialog. For example, with Player disabled and Elenna not controlled, false is
	/// cached and returned for the rest of that frame even if the state changes.
	/// </summary>
	public static bool CanInteractWithWorld() 
    {
		if ( UnityEngine.Time.frameCount == CanInteractFrameCount )
			return CanInteractCached;
        
		// Reset first so every early return below yields false.
		CanInteractCached = false;
		CanInteractFrameCount = UnityEngine.Time.frameCount;
		
        bool playerIsActive = Instance.Player.enabled || Instance.ElennaNPC.IsControlledByPlayer();

        if (!playerIsActive)
            return CanInteractCached;

        if (!TutorialsManager.Instance.InTutorial && !Instance.Cam.InputEnabled)
            return CanInteractCached;

        if (Instance.BattleHUD.gameObject.activeSelf)
            return CanInteractCached;
		
        if ( DialogsManager.Instance.IsInDialog )
            return CanInteractCached;
		
		CanInteractCached = true;
		return CanInteractCached;
	}

    /// <summary>
    /// Not cached. Unlike the world check, it requires camera input even during tutorials, and an
    /// active bow blocks it.
    /// </summary>
    public static bool CanInteractWithChest()
    {
        if (TimeManager.Instance.MasterSource.IsPaused)
            return false;

        if (!Instance.Cam.InputEnabled)
            return false;

        if (Instance.MagicChestHUD.gameObject.activeSelf)
            return false;

        if (Instance.AchievementMenu.gameObject.activeSelf)
            return false;

        if (UIRoot.Instance.fader.fadeGo.activeSelf)
            return false;

        if (Elenna.BowEnabled)
            return false;

        return true;
    }

	private float m_fFirstStartTime;
	
	void Awake()
	{
		Instance = this;
		// PushPausePopupIngame compares against this to ignore pauses in the first 3 seconds.
		m_fFirstStartTime = TimeManager.time;
		this.gameObject.AddComponent<DelayedCallsManager>();
        Application.targetFrameRate = 60;

		var uiGO = GameObject.FindGameObjectWithTag("UI");

		Player = GameManager.Instance.playerGO.GetComponent<WorldPlayer>();
		PlayerChar = GameManager.Instance.playerGO.GetComponent<Character>();
		Cam = null;
		
        // Takes the first camera carrying a WorldCamera; Cam stays null if none has one.
        Camera[] cam = Camera.allCameras;
		foreach (Camera c in cam)
		{
			Cam = c.GetComponent<WorldCamera>();
            if (Cam != null)
                break;
		}
		
        BowHUD = uiGO.GetComponentInChildren<UIBowHUD>();
		HUD = uiGO.GetComponentInChildren<UIWorldHUD>();
		WorldMap = uiGO.GetComponentInChildren<UIWorldMapPage>();
		MagicChestHUD = uiGO.GetComponentInChildren<UIMagicChestHUD>();
		ArtifactChestHUD = uiGO.GetComponentInChildren<UIArtifactChestHUD>();
        GenericHUD = uiGO.GetComponentInChildren<UIGenericHUD>();
		EquipmentMenu = uiGO.GetComponentInChildren<UIEquipmentPopup>();
		BattleHUD = uiGO.GetComponentInChildren<UIIngamePage>();
		
		// Overrides the inspector value only when a scene object named Elenna exists.
		GameObject elenna = GameObject.Find("Elenna"); 
		if (elenna != null)
		{
            ElennaNPC = elenna.GetComponent<Elenna>();
		}

        RewardPopup = uiGO.GetComponentInChildren<UIRewardPage>();
        LevelUpPopup = uiGO.GetComponentInChildren<UILevelUpPopup>();
        StartPage = uiGO.GetComponentInChildren<UIStartPage>();
        // Searched under HUD rather than the UI root, so HUD must already be assigned.
        Minimap = HUD.GetComponentInChildren<KGFMapSystem>();
        AchievementMenu = uiGO.GetComponentInChildren<UIAchievementsMenu>();
        FishingHUD = uiGO.GetComponentInChildren<UIFishingHUD>();
        QuestMenu = Manager<UIRoot>.Get().transform.FindChild("QuestMenu").GetComponent<UIQuestMenu>();
        
        // Requires a scene object named NPCs; Aduro starts hidden if present.
        Transform aduro = GameObject.Find("NPCs").transform.FindChild("Aduro");

        if (aduro != null)
        {
            AduroNPC = aduro.gameObject;
            AduroNPC.SetActive(false);
        }

		m_fNextSaveTime = TimeManager.time;

        if (Application.loadedLevelName.StartsWith("Nanook"))
            CurrentWorld = WorldType.NANOOK;
        else if (Application.loadedLevelName == "Sepron")
            CurrentWorld = WorldType.SEPRON;
        else if (Application.loadedLevelName == "Epos")
            CurrentWorld = WorldType.EPOS;

        
        string currWorldName = Application.loadedLevelName;

        // Scene variants starting with Nanook are stored under the single name Nanook.
        if (currWorldName.StartsWith("Nanook"))
            currWorldName = "Nanook";

        PlayerPrefs.SetString("LastStagePlayed", currWorldName);

        GameData.Load();
        // Writes the LastStagePlayed entry to disk.
        PlayerPrefs.Save();
    }

    public GameObject DebugSphere;
	public void AddDebugSphere(Vector3 kPos, float fDuration)
	{
	}

    /// <summary>
    /// The Vector4 direction converts to Vector3 with w dropped; RaycastAll returns every hit in no
    /// guaranteed order.
    /// </summary>
    public RaycastHit[] ArrowRaycast(Vector3 kPos, Vector4 kDir, float fDistance)
    {
        RaycastHit[] rcHit = Physics.RaycastAll(kPos, kDir, fDistance, arrowsMask);
        return rcHit;
    }
	
	void Start() 
	{		
		// Ending and then beginning a session restarts the play-time count for this world.
		if (BeastQuest_PlayTimeCounter.Instance != null)
		{
			BeastQuest_PlayTimeCounter.Instance.OnWorldSessionEnd();
			BeastQuest_PlayTimeCounter.Instance.OnWorldSessionBegin();
		}

		MasterCartographerIcon.RefreshMasterCartographerIcons();
	}
	
	/// <summary>
	/// Cam.InputEnabled is read by both interaction checks, so locking blocks world and chest
	/// interaction outside tutorials.
	/// </summary>
	public void LockInput()
	{
		Cam.InputEnabled = false;
	}
	
	public void UnlockInput()
	{
		Cam.InputEnabled = true;
	}
	
	void OnApplicationPause(bool bPause)
	{
        // The screen never sleeps while playing and falls back to the system timeout when paused.
        Screen.sleepTimeout = bPause ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
        
		if(bPause && GameData.Loaded)
		{
            DataManager.SaveGlobalData();
            DataManager.SavePlayerData();

            // Appending the enum gives its name, e.g. gemsFoundedId followed by EPOS, so each
            // world keeps separate gem totals.
            DataManager.SetGenericData(GameData.gemsFoundedId + Instance.CurrentWorld, GameData.CurrentWorldGemsFounded);
            DataManager.SetGenericData(GameData.gemsSpentId + Instance.CurrentWorld, GameData.CurrentWorldGemsSpent);
        }

        if(bPause)
        {
            PushPausePopupIngame();
        }
    }

    /// <summary>
    /// Skips the first 3 seconds after Awake, needs HUD and BattleHUD, and pushes nothing if the
    /// popup is already stacked, a fade is showing, or the start page, world map or quest menu is
    /// open.
    /// </summary>
    public void PushPausePopupIngame()
    {
        if (TimeManager.time-m_fFirstStartTime < 3)
            return;

        if (HUD != null && BattleHUD != null)
        {
            if (!Manager<UIManager>.Get().IsPopupInStack("PausePopup") &&
                UILevelUpPopup.CanShowPausePopup &&
                !UIRoot.Instance.fader.fadeGo.activeSelf && 
                !Instance.StartPage.gameObject.activeSelf &&
                !Instance.WorldMap.gameObject.activeSelf &&             
                !QuestMenu.gameObject.activeSelf)
                Manager<UIManager>.Get().PushPopup("PausePopup");
        }
    }

    public string GetWorldName(WorldType eWorld)
    {
        // The key is built from the lowercased enum name, e.g. SEPRON becomes worldname_sepron.
        return LocalizationsManager.GetLocaleString("worldname_" + eWorld.ToString().ToLower());
    }
}
