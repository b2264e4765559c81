/*
 * Runs the world map page. It shows currency and per-world progress, lets the player pick a beast
 * world door, and either returns to the world HUD or fades out and loads the chosen level.
 * currentDoor holds the selected world and currentClicked the last door pressed; OnShow resets
 * both to Nanook and, unless the first-visit reveal runs, selects the current world's door.
 * Unlocking takes three steps: UnlockWorld raises a flag, Update starts the opening animation once
 * no popup is in front, and DoorAnimPlayed saves and selects. Each Signal_ handler returns early
 * while IsFading or doorsAreAnimating is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIWorldMapPage : MonoBehaviour
{
	
	// Public Variables

	public UIButton 	 btPlay;
	public UIBitmapTextField tfGems;
	public UIBitmapTextField tfGold;
	public UIBitmapTextField tfPotions;
	
	public UITextField 	tfWorldName;
	public UITextField 	tfWorldProgress;
	
	public UITextField 	tfAchievementsLabel;
	public UITextField 	tfAchievementsProgress;
	public UITextField 	tfQuestsLabel;
	public UITextField 	tfQuestsProgress;
	public UITextField 	tfEquipmentsLabel;
	public UITextField 	tfEquipmentsProgress;

	public Cutscene PrologueCutscene;
	
	public UIButton	btClose;

	public ParticleSystem FxAddGold;
	public ParticleSystem FxAddGems;

	public ParticleSystem SelectedFX;
	public ParticleSystem DoorExplosionFX;
	public ParticleSystem PadlockFX;

	/// <summary>
	/// Static, so the flag is shared by every instance; it is set while a fade coroutine runs.
	/// </summary>
	public static bool IsFading = false;
	/// <summary>
	/// When set, OnShow turns the Sepron door into ComingSoon and hides its unlock button.
	/// </summary>
	public static bool HIDE_SEPRON_STAGE = false;

	// Private Variables

	protected UIManager uiManager;
	protected GameplaysManager gameplaysManager;
	
	protected UIBeastDoor[] doors;
	/// <summary>
	/// True during the first-visit Nanook reveal and any door-opening animation; it is cleared in
	/// DoorAnimPlayed or when a game starts from the map.
	/// </summary>
	protected bool doorsAreAnimating = false;
	
	protected UIBeastDoor currentDoor = null;
	protected UIBeastDoor currentClicked = null;

	protected bool unlockingWorld = false;

	/// <summary>
	/// UI time of the last Play-button bounce. OnShow sets it to 1 to arm UpdateBounce; a value of
	/// 0 or less keeps bouncing off.
	/// </summary>
	protected float bounceAnimTimer = -1;
	public TitleCutscene titleCutscene;
	protected float nextAnimTime = 0f;

	/// <summary>
	/// Clip names on the Play button, picked at random by UpdateBounce.
	/// </summary>
	protected string[] bounceNames = new string[] { "RewardCirclesAnim", "RewardCircleAnimSingle" };

	private static bool loadingNewStage;
	private GameObject UnlockSepronButton;

	private bool isFirstTime = true;
	/// <summary>
	/// UI time at which the first-visit reveal was armed, or -1 when no reveal is pending.
	/// </summary>
	private float firstTimeAnimationTimer = -1;
	
	public UIBeastDoor GetLastClickedDoor()
	{
		return currentClicked;
	}

	public void RefreshMap()
	{
		tfGems.text = GameData.Gems.ToString();
		tfGold.text = GameData.Gold.ToString();
		tfPotions.text = GameData.Potions.ToString();
	}

	///////////////////////////////////////////////////////
	// Stages unlock
	///////////////////////////////////////////////////////
	
	public void UnlockWorld(string worldName)
	{
		// The name is not used here; Update picks up the flag and animates currentClicked, so
		// currentClicked must already be set.
		unlockingWorld = true;
	}

	public void DoorAnimPlayed(string worldName)
	{
		unlockingWorld = false;
		doorsAreAnimating = false;
		
		btPlay.gameObject.SetActive(true);

		// Lowercased to match the lowercase cases in SetWorldUnlocked.
		SetWorldUnlocked(worldName.ToLower());
		SetSelected();
	}

	public void SetWorldUnlocked(string beastName)
	{
		// Every name except "sepron", including unknown ones, falls to the default and unlocks
		// Nanook; the choice is saved at once.
		switch (beastName)
		{
			case "nanook":
			default:
				GameData.UnlockedStageNanook = true;
				break;
			case "sepron":
				GameData.UnlockedStageSepron = true;
				ArtifactsManager.Instance.EnableArtifacts();
				break;
		}
		DataManager.SaveGlobalData();
	}

	public void SetSelected()
	{
		// The previously selected door goes back to Opened before the selection moves;
		// currentClicked must not be null here.
		if (currentDoor != null)
		{
			currentDoor.SetState(UIBeastDoor.DoorStates.Opened);
		}
		currentDoor = currentClicked;

		currentClicked.SetState(UIBeastDoor.DoorStates.Selected);

		FillWorldDatas();
	}

	public void FillWorldDatas()
	{
		if (currentDoor == null)
		{
			tfWorldName.text = "-";
			tfWorldProgress.text = "-";
			tfQuestsProgress.text = "-";
			tfEquipmentsProgress.text = "-";
			tfAchievementsProgress.text = "-";
			return;
		}

		int achievementsCompleted = AchievementsManager.Instance.GetCompletedAchievementsPercent(currentDoor.worldType);
		// Treasures collected are stored as generic data under the door name, and the world's
		// total is looked up under "world_" plus the lowercase name.
		int collected = int.Parse(DataManager.GetGenericData(currentDoor.name + "TreasuresCollected", 0));
		int totalInCurrentStage = BeastQuestDataLoader.Instance.WorldsDataDictionary["world_" + currentDoor.name.ToLower()].treasuresCount;
		Debug.Log("total stage treasure" + totalInCurrentStage);

		// The quests field shows the achievement percentage, while the achievements field,
		// relabelled with the treasures string in OnShow, shows the treasure percentage.
		tfQuestsProgress.text = achievementsCompleted.ToString() + "%";
		// Example: 3 of 12 treasures gives 25; with 40% achievements and 60% equipment, (40 + 25 +
		// 60) / 3 = 41.67, rounded up to 42%.
		int treasurePercentage = Mathf.Clamp((int)(collected * 100f / totalInCurrentStage), 0, 100);

		int equipmentPercetage = GameData.GetCompletedEquipPercent(currentDoor.worldType);

		int totalWorldProgess = Mathf.CeilToInt((achievementsCompleted + treasurePercentage + equipmentPercetage) / 3f);

		tfWorldProgress.text = Mathf.Clamp(totalWorldProgess, 0, 100).ToString() + "%";

		switch (currentDoor.worldType)
		{
			case WorldGame.WorldType.NANOOK:
				tfWorldName.text = LocalizationsManager.GetLocaleString("nanook_world_name");
				break;
			case WorldGame.WorldType.SEPRON:
				tfWorldName.text = LocalizationsManager.GetLocaleString("sepron_world_name");
				break;
			case WorldGame.WorldType.EPOS:
				tfWorldName.text = LocalizationsManager.GetLocaleString("epos_world_name");
				break;
		}

		tfAchievementsProgress.text = treasurePercentage.ToString() + "%";
		tfEquipmentsProgress.text = equipmentPercetage.ToString() + "%";
	}
	
	private void OnEnable()
	{
		if (WorldGame.Instance != null)
		{
			// Update repeats this every frame while the page is active, so camera input stays off.
			WorldGame.Instance.Cam.SetInternalInputEnabled(false);
		}
	}

	///////////////////////////////////////////////////////
	// BUTTONS
	///////////////////////////////////////////////////////

	private void Signal_DoorButtonRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		// The door is found from the button's parent, which covers both the door button and the
		// unlock button wired in Awake.
		int doorIdx = Array.IndexOf(doors, button.transform.parent.GetComponentInChildren<UIBeastDoor>());
		currentClicked = doors[doorIdx];

		switch (currentClicked.doorState)
		{
			case UIBeastDoor.DoorStates.ComingSoon:
				return;
			case UIBeastDoor.DoorStates.Available:
				// currentClicked stays set, so if the purchase leads to UnlockWorld, this door is
				// the one animated.
				UIManager.Instance.PushPopup("BuyWorldPopup");
				return;
			case UIBeastDoor.DoorStates.Opened:
				SetSelected();
				break;
			case UIBeastDoor.DoorStates.Selected:
				// Clicking the selected door again only reassigns currentDoor and leaves the other
				// doors untouched.
				currentDoor = currentClicked;
				return;
		}

		// Set all other doors that are not the same and available to Opened state
		foreach (UIBeastDoor door in doors)
		{
			// Reached only from the Opened case. ComingSoon and Available doors keep their state,
			// as does the clicked door.
			if (door.doorState != UIBeastDoor.DoorStates.ComingSoon && 
				door.doorButton != button && 
				door.doorState != UIBeastDoor.DoorStates.Available)
			{
				door.SetState(UIBeastDoor.DoorStates.Opened);
			}
		}
	}


	private void Signal_OnGoldPlusRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", false);

		// Coins page
		Manager<UIManager>.Get().PushPopup("StorePopup");
		// The popup is pushed first so that FrontPopup is the store when its type is set.
		Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
	}
	
	private void Signal_OnGemsPlusRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", false);
		
		// Gems page
		Manager<UIManager>.Get().PushPopup("StorePopup");
		Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
	}
	
	private void Signal_OnPlayButtonRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		// When the chosen world's scene is already loaded in open-world play, the map just closes
		// instead of reloading; currentDoor must be set.
		if (GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld &&
			    Application.loadedLevelName.StartsWith(currentDoor.name))
		{
			Signal_OnCloseButtonRelease(null);
		}
		else
		{
			GameAudioManager.Instance.PlaySound("Interface/click", false);
			// Running on GameManager rather than this page keeps the sequence going after the page
			// is closed.
			GameManager.Instance.StartCoroutine(StartGameFromMap());
		}
	}
	
	private IEnumerator StartGameFromMap()
	{
		Debug.LogWarning("--------------- 0 ");
		IsFading = true;
		Manager<UIRoot>.Get().FadeToBlack(0.5f);
		yield return new WaitForSeconds(0.5f);

		Debug.LogWarning("--------------- 1 ");
		// For another world's scene, the current scene name is matched by prefix against the door
		// name, and the loading scene is handed the door name to load.
		if (!Application.loadedLevelName.StartsWith(currentDoor.name))
		{
			if (BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackExitWorld();
			}

			Debug.LogWarning("--------------- 2 ");
			doorsAreAnimating = false;
			IsFading = false;
			UIStartPage.ChangedScene = true;
			LoadingScreen.LevelToLoad = currentDoor.name;
			
			Application.LoadLevel("loading");
		}
		else
		{
			Debug.LogWarning("--------------- 3 ");
			UIRoot.Instance.OpenPage("WorldHUD");
			
			gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);

			GameAudioManager.Instance.PlayOpenWorldMusic();

			if (GameObject.FindGameObjectWithTag ("TitleCutscene") != null)
			{
				TitleCutscene titleCutscene = GameObject.FindGameObjectWithTag ("TitleCutscene").GetComponent<TitleCutscene> ();
				Destroy (titleCutscene.gameObject);
			}
			
			// Start prologue
			if (Application.loadedLevelName.StartsWith("Nanook") && !GameData.NanookStarted)
			{
				// The first entry into each world is flagged and saved before its intro. Nanook
				// matches by prefix, Sepron and Epos by exact scene name, and Epos plays no
				// cutscene.
				GameData.NanookStarted = true;
				DataManager.SaveGlobalData();
				
				// Start first cutscene
				CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
			}
			else if (Application.loadedLevelName == "Sepron" && !GameData.SepronStarted)
			{
				GameData.SepronStarted = true;
				DataManager.SaveGlobalData();
				
				// Start first cutscene
				CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
			}
			else if (Application.loadedLevelName == "Epos" && !GameData.EposStarted)
			{
				GameData.EposStarted = true;
				DataManager.SaveGlobalData();
			}

			WorldGame.Instance.Cam.Restore(0f, true);
			yield return new WaitForSeconds(0.3f);
			Manager<UIRoot>.Get().FadeToTransparent(0.5f);

			// Both flags are cleared as the 0.5 s fade-in starts, not when it ends.
			IsFading = false;
			doorsAreAnimating = false;
		}
		Debug.LogWarning("--------------- 4 ");
	}
	
	private void Signal_OnOptionsButtonRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", false);
		Manager<UIManager>.Get().PushPopup("OptionsPopup");
	}
	
	private void Signal_OnCloseButtonRelease(UIButton button)
	{
		if (IsFading || doorsAreAnimating)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", false);
		UIRoot.Instance.OpenPage("WorldHUD");
	}
	
	private IEnumerator ReturnToStartPage()
	{
		// Holds IsFading for the full 2 s (0.5 + 0.5 + 1), so buttons stay blocked until the
		// fade-in finishes.
		IsFading = true;

		yield return new WaitForSeconds(0.5f);
		UIRoot.Instance.OpenPage("StartPage");
		yield return new WaitForSeconds(0.5f);
		
		Manager<UIRoot>.Get().FadeToTransparent(1f);
		yield return new WaitForSeconds(1f);
		IsFading = false;
	}
	
	///////////////////////////////////////////////////////
	// ANIMS
	///////////////////////////////////////////////////////

	private void UpdateBounce(float now)
	{
		if (currentDoor != null)
		{
			if (bounceAnimTimer > 0)
			{
				// Example: with a bounce at 7 s and nextAnimTime 1.5, at 8.6 the 1.6 s gap exceeds
				// the wait, so a random clip plays and a new 0–2 s wait starts from 8.6.
				if ((now - bounceAnimTimer > nextAnimTime))
				{
					nextAnimTime = UnityEngine.Random.Range(0, 2.0f);
					bounceAnimTimer = now;
					int i = UnityEngine.Random.Range(0, bounceNames.Length);
					btPlay.animation.Play(bounceNames[i]);
				}
			}
		}
	}

	///////////////////////////////////////////////////////
	// Mono
	///////////////////////////////////////////////////////

	private void Awake()
	{
		// Doors are every UIBeastDoor under CenterAnchor/Doors; the Sepron unlock button is cached
		// for HIDE_SEPRON_STAGE.
		doors = transform.FindChild("CenterAnchor/Doors").GetComponentsInChildren<UIBeastDoor>();
		UnlockSepronButton = transform.FindChild("CenterAnchor/Doors/Sepron/UnlockButton").gameObject;

		foreach (UIBeastDoor door in doors)
		{
			// Both buttons route to one handler, which works out the door from the button's
			// parent.
			door.doorButton.onReleaseEvent.AddTarget(gameObject, "Signal_DoorButtonRelease");
			
			if (door.unlockButton != null)
			{
				door.unlockButton.onReleaseEvent.AddTarget(gameObject, "Signal_DoorButtonRelease");
				door.unlockButton.transform.FindChild("tfLabel").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("unlock");
			}
		}
	}

	private void OnShow(UIPage page)
	{
		tfAchievementsLabel.text = LocalizationsManager.GetLocaleString("achievements") + ":";
		tfEquipmentsLabel.text = LocalizationsManager.GetLocaleString("equipment") + ":";
		tfQuestsLabel.text = LocalizationsManager.GetLocaleString("achievements") + ":";
		// This second assignment overwrites the first, so the label ends with the "treasures"
		// string, matching the treasure value in tfAchievementsProgress.
		tfAchievementsLabel.text = LocalizationsManager.GetLocaleString("treasures") + ":";


		SelectedFX.gameObject.SetActive(false);
		PadlockFX.gameObject.SetActive(false);
		DoorExplosionFX.gameObject.SetActive(false);
		WorldGame.Instance.Cam.InputEnabled = false;
		
		if (gameplaysManager == null)
		{
			gameplaysManager = GameplaysManager.Instance;
		}
		
		if (uiManager == null)
		{
			uiManager = Manager<UIManager>.Get();
		}
		
		if (WorldGame.Instance != null && WorldGame.Instance.HUD != null)
		{
			if (WorldGame.Instance.HUD.gameObject.activeSelf)
			{
				WorldGame.Instance.HUD.gameObject.SetActive(false);
			}
		}

		// The close button is hidden when the map was opened from the start page.
		btClose.gameObject.SetActive(!Manager<UIManager>.Get().PreviousPageName.Equals("StartPage"));

		// These run before currentDoor is reassigned below, so they use the door left from the
		// previous showing, or none the first time.
		FillWorldDatas();

		bounceAnimTimer =1;
		RefreshMap();
		
		btPlay.gameObject.SetActive (currentDoor != null);


		
		// Nanook is the default for both fields before the unlock checks.
		currentClicked = currentDoor = GetDoorFromName ("Nanook");

		if (GameData.UnlockedStageNanook)
		{
			currentClicked = currentDoor = GetDoorFromName ("Nanook");
			btPlay.gameObject.SetActive (true);
			currentDoor.SetState (UIBeastDoor.DoorStates.Opened);
		}
		else
		{
			// If Nanook is not yet unlocked, buttons are blocked and Update reveals the door 1.5 s
			// later.
			doorsAreAnimating = true;
			btPlay.gameObject.SetActive (false);
			// Measured on the UI time source, the same clock Update reads.
			firstTimeAnimationTimer = UIManager.Instance.UITimeSource.TotalTime;
		}
		
		
		if (GameData.UnlockedStageSepron)
		{
			GetDoorFromName ("Sepron").SetState (UIBeastDoor.DoorStates.Opened);
		}
		
		// Skipped during the first-visit reveal; otherwise the door named after the current world
		// is selected.
		if (WorldGame.Instance != null && !doorsAreAnimating)
		{
			Debug.Log("WorldGame.Instance.CurrentWorld: " + WorldGame.Instance.CurrentWorld);
			currentDoor = GetDoorFromName (WorldGame.Instance.CurrentWorld.ToString());
			currentClicked = currentDoor;
			SetSelected ();
		}
		
		if (HIDE_SEPRON_STAGE && UnlockSepronButton != null)
		{
			UnlockSepronButton.GetComponentInParent<UIBeastDoor>().SetState(UIBeastDoor.DoorStates.ComingSoon);
			UnlockSepronButton.SetActive(false);
		}

		if (BeastQuest_RateItManager.Instance != null)
		{
			BeastQuest_RateItManager.Instance.OnMapPageOpened();
		}
	}
	
	private void OnDisable()
	{
		if (WorldGame.Instance != null)
		{
			// Gives back the camera input that OnShow switched off.
			WorldGame.Instance.Cam.InputEnabled = true;
		}
	}
	
	private void Update()
	{
		if (WorldGame.Instance != null)
		{
			WorldGame.Instance.Cam.SetInternalInputEnabled(false);
		}

		float now = UIManager.Instance.UITimeSource.TotalTime;

		UpdateBounce(now);
		
		// If not animating but should animate
		if (unlockingWorld && 
			Manager<UIManager>.Get().FrontPopup == null && 
			currentClicked.doorState != UIBeastDoor.DoorStates.OpeningAnimating)
		{
			// Waiting until no popup is in front lets a buy popup close before the door animates;
			// the state check stops the animation restarting every frame.
			doorsAreAnimating = true;
			currentClicked.StartOpeningAnimation();
		}

		// Example: if armed at UI time 20, the first frame after 21.5 sets the Nanook door to
		// Available, starts its opening animation and disarms the timer.
		if (firstTimeAnimationTimer > 0 && now - firstTimeAnimationTimer > 1.5f)
		{
			firstTimeAnimationTimer = -1;
			currentDoor.SetState(UIBeastDoor.DoorStates.Available);
			currentDoor.StartOpeningAnimation();
		}
	}

	private UIBeastDoor GetDoorFromName(string name)
	{
		foreach (UIBeastDoor door in doors)
		{
			// The comparison ignores case, so "NANOOK" and "Nanook" find the same door; the method
			// returns null when no door matches.
			if (door.name.ToLower().Equals(name.ToLower()))
			{
				return door;
			}
		}
		return null;
	}

	private void OnBackButtonAction()
	{
		UIButton closeButton = transform.FindChild("CenterAnchor/Buttons/btClose").GetComponent<UIButton>();

		// The close button is used only when it is visible and in the Normal state; otherwise the
		// back action quits.
		if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.Normal)
		{
			Signal_OnCloseButtonRelease(closeButton);
		}
		// We're already in game.
		else
		{
			BeastQuest_BackButtonManager.Instance.QuitGame();
		}
	}
}
