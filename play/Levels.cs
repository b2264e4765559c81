/*
 * The levels the game loads, built as their scenes would hold the scripts: the first level (the
 * preloader with the data loader and the world loader, kept across levels), the "loading" level,
 * and the world levels (the managers, the player and Elenna, the camera and the UI root with every
 * page, popup and HUD as a child named as the code opens it). No world content is placed. Objects
 * are made in the order their Awake reads each other; SceneRules fills the rest.
 */
using System;
using System.IO;
using UnityEngine;

public static class Levels
{
	public const string First = "Preloader";

	// the pages, popups and HUDs under UIRoot: the name the code opens, and its script
	static readonly string[,] screens =
	{
		{ "StartPage", "UIStartPage" }, { "WorldHUD", "UIWorldHUD" }, { "IngamePage", "UIIngamePage" },
		{ "WorldMapPage", "UIWorldMapPage" }, { "SecretCodesMenu", "UISecretCodesMenu" }, { "FishingHUD", "UIFishingHUD" },
		{ "BowHUD", "UIBowHUD" }, { "MagicChestHUD", "UIMagicChestHUD" }, { "ArtifactChestHUD", "UIArtifactChestHUD" },
		{ "FinalRewardWebPage", "UIFinalRewardWeb" },
		{ "AchievementsMenu", "UIAchievementsMenu" }, { "BuyWorldPopup", "UIBuyWorldPopup" }, { "CloudPopup", "UICloudPopup" },
		{ "Collect_TutorialWebPopup", "UICollectTutorialWeb" }, { "Combat_TutorialWebPopup", "UICombatTutorialWebPopup" },
		{ "Movement_TutorialWebPopup", "UIMovementTutorialWeb" }, { "ConfirmPopup", "UIConfirmPopup" },
		{ "ConfirmQuitWebPopup", "UIConfirmQuitWebPopup" }, { "CongratulationsPopup", "UICongratulationsPopup" },
		{ "EquipmentPopup", "UIEquipmentPopup" }, { "FeedbackPopup", "UIFeedbackPopup" }, { "FightBoostPopup", "UIFightBoostPopup" },
		{ "HelpWebPopup", "UIHelpWebPopup" }, { "InAppFeedbackPopup", "UIInAppFeedbackPopup" }, { "LevelUpPopup", "UILevelUpPopup" },
		{ "NewEquipmentPopup", "UIEquipmentNotificationPopup" }, { "NoticePopup", "UINoticePopup" }, { "OptionsPopup", "UIOptionsPopup" },
		{ "PausePopup", "UIPausePopup" }, { "PausePopupAndroid", "UIPausePopup" }, { "QuestMenu", "UIQuestMenu" },
		{ "RewardPage", "UIRewardPage" }, { "SaveMePopup", "UISaveMePopup" }, { "StorePopup", "UIStorePopup" },
		{ "WarningPopup", "UIWarningPopup" }, { "VideoRewardMenu", "UIVideoRewardMenu" }, { "AnotherVideoMenu", "UIAnotherVideoPopup" }
	};

	// the popups UIRoot opens with their open and close animation
	static readonly string[] animated =
	{
		"AchievementsMenu", "Collect_TutorialWebPopup", "Combat_TutorialWebPopup", "ConfirmPopup", "CongratulationsPopup",
		"EquipmentPopup", "FeedbackPopup", "LevelUpPopup", "Movement_TutorialWebPopup", "NewEquipmentPopup", "NoticePopup",
		"QuestMenu", "RewardPage"
	};

	// places the world content (quests, NPCs, triggers...) a scene would hold; unset, none is placed
	public static Action PlaceContent;

	public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

	public static void Register()
	{
		SceneRules.Install();
		EngineLoop.RegisterLevel(First, BuildPreloader);
		EngineLoop.RegisterLevel("loading", BuildLoading);
		foreach (string world in new string[] { "Nanook_WEB", "Nanook", "Sepron", "Epos" })
		{
			EngineLoop.RegisterLevel(world, BuildWorld);
		}
	}

	static TextAsset Data(string file)
	{
		string path = Path.Combine(DataFolder, file);
		return new TextAsset(File.Exists(path) ? File.ReadAllText(path) : "");
	}

	static void BuildPreloader()
	{
		// the data loader keeps itself across levels; the world loader rides along with it
		GameObject data = new GameObject("DataLoader");
		BeastQuestDataLoader loader = data.AddComponent<BeastQuestDataLoader>();
		loader.configuration = Data("config.xml");
		loader.configurationWeb = loader.configuration;
		loader.localizationsGeneric = Data("translations.xml");
		loader.localizationsNanook = Data("translations_nanook.xml");
		loader.localizationsSepron = Data("translations_sepron.xml");
		loader.localizationsEpos = Data("translations_epos.xml");
		data.AddComponent<WorldLoader>();
		SceneRules.FillLevel(data);
		SceneRules.FillLevel(Scripted("Preloader", "UIPreloader"));
	}

	static void BuildLoading()
	{
		SceneRules.FillLevel(Scripted("LoadingScreen", "LoadingScreen"));
	}

	static void BuildWorld()
	{
		GameObject managers = Scripted("GameManagers", "GameManager", "GameplaysManager", "CutscenesManager", "CheatsManager", "PlayerInputs");
		managers.tag = "GameManagers";
		// the clock keeps its object across levels: it sits on its own
		Scripted("TimeManager", "TimeManager");
		GameObject globals = Scripted("Managers", "AchievementsManager", "EffectsManager",
			"DialogsManager", "TutorialsManager", "GameAudioManager", "DelayedCallsManager");
		GameObject habitats = Scripted("Habitats", "HabitatsManager");
		habitats.tag = "Habitats";
		GameObject lights = Scripted("LightsManager", "LightsManager");
		lights.tag = "LightsManager";
		GameObject title = Scripted("TitleCutscene", "Animation", "TitleCutscene");
		title.tag = "TitleCutscene";
		Scripted("TitleCamera", "Camera").transform.parent = title.transform;
		new GameObject("NPCs");

		// the world wakes before the screens, so that the saved progress is loaded when they show
		GameObject world = Scripted("WorldGame", "WorldGame");
		// the quests (and the daily quests beside the quest manager) read the world's database as they wake
		GameObject quests = new GameObject("Quests");
		Scripted("QuestManager", "QuestManager").transform.parent = quests.transform;
		// the prologue quest the play button looks up (its steps are world content, not placed)
		GameObject prologue = Scripted("00_FollowNanookFootprints", "Quest");

		GameObject ui = Scripted("UIManager", "UIManager");
		GameObject uiCamera = Scripted("UICamera", "Camera");
		uiCamera.transform.parent = ui.transform;
		// the UI is flat: a point of the screen is a point of the UI
		uiCamera.GetComponent<Camera>().orthographic = true;
		GameObject root = Scripted("UIRoot", "TimeSource", "UIRoot");
		root.tag = "UI";
		GameObject generic = Scripted("GenericHUD", "UIGenericHUD");
		generic.transform.parent = root.transform;
		// the share popup the overlay shows (a GameObject field, which the rule would leave blank)
		GameObject share = Scripted("ShareOnFBObj", "UIShareOnFacebookMenu");
		share.transform.parent = generic.transform;
		generic.GetComponent<UIGenericHUD>().ShareOnFBObj = share;
		for (int i = 0; i < screens.GetLength(0); i++)
		{
			string name = screens[i, 0];
			// a popup UIRoot opens with its animation is no page, whatever its name
			bool page = (name.EndsWith("Page") || name.EndsWith("HUD") || name == "SecretCodesMenu") && Array.IndexOf(animated, name) < 0;
			GameObject screen = Scripted(name, "Animation", screens[i, 1], page ? "UIPage" : "UIPopup");
			if (Array.IndexOf(animated, name) >= 0)
			{
				screen.AddComponent<UIAnimatedPopup>();
			}
			if (name.StartsWith("PausePopup"))
			{
				screen.GetComponent<UIPopup>().pausesGame = true;
			}
			// the fight boost popup readies a fight as it wakes: it waits, off, until a cutscene opens it
			screen.SetActive(name != "FightBoostPopup");
			screen.transform.parent = root.transform;
		}
		Scripted("Minimap", "KGFMapSystem").transform.parent = root.transform.Find("WorldHUD");

		// the player and the camera wake once the screens they open are awake
		// (held asleep until Tom's fishing rod, a prefab of the rod and its rope, is in his hands)
		GameObject player = new GameObject("Player");
		player.SetActive(false);
		AddScripts(player, "CharacterController", "Character", "WorldPlayer", "PlayerFightLogic", "LogicsManager",
			"ArtifactsGfxManager", "PlayerSounds", "SwordChargeFX");
		player.GetComponent<WorldPlayer>().FishingRod = FishingRod();
		player.SetActive(true);
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("PLAYER");
		// the player's logics wait, off, for the gameplay each serves (the start page is in none)
		player.GetComponent<WorldPlayer>().gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
		player.GetComponent<PlayerFightLogic>().gameplayType = GameplaysManager.GameplayTypes.Fight;
		player.GetComponent<WorldPlayer>().enabled = false;
		player.GetComponent<PlayerFightLogic>().enabled = false;
		Scripted("tom", "Animator").transform.parent = player.transform;

		// Elenna follows the player (her Follower turns to him as it wakes); her model looks at him
		GameObject elenna = new GameObject("Elenna");
		elenna.transform.position = new Vector3(3f, 0f, -3f);
		elenna.AddComponent<CharacterController>();
		Follower follower = elenna.AddComponent<Follower>();
		follower.Target = player.transform;
		follower.SPEED = 1f;
		follower.MIN_DISTANCE = 4f;
		follower.TELEPORT_DISTANCE = 40f;
		world.GetComponent<WorldGame>().ElennaNPC = elenna.AddComponent<Elenna>();
		Scripted("helena", "Animator", "LookPlayer").transform.parent = elenna.transform;

		GameObject cam = Scripted("Main Camera", "Camera", "CameraManager", "WorldCamera", "CutsceneCamera", "LogicsManager");
		cam.tag = "MainCamera";
		// the open world's camera takes over when the gameplay turns to OpenWorld
		cam.GetComponent<WorldCamera>().gameplayType = GameplaysManager.GameplayTypes.OpenWorld;

		foreach (GameObject go in new GameObject[] { managers, globals, quests, habitats, lights, title, world, prologue, ui, root, player, elenna, cam })
		{
			SceneRules.FillLevel(go);
		}
		Prefabs.Build(root.transform);
		if (PlaceContent != null)
		{
			PlaceContent();
		}
		// the scene opens on the start page (whose Start goes on into the world after a change of world)
		new GameObject("SceneStart").AddComponent<SceneStart>();
	}

	// Shows the page a world scene opens on, once the screens are awake and before they start.
	class SceneStart : MonoBehaviour
	{
		void Awake()
		{
			UIManager.Instance.GoToPage("StartPage");
			Destroy(gameObject);
		}
	}

	static GameObject FishingRod()
	{
		GameObject rod = new GameObject("FishingRod");
		EngineLoop.MarkAsPrefab(rod);
		rod.AddComponent<Animator>();
		new GameObject("Rod").transform.parent = rod.transform;
		GameObject rope = new GameObject("Rope");
		rope.transform.parent = rod.transform;
		rod.AddComponent<FishRope>().Line = rope.AddComponent<LineRenderer>();
		return rod;
	}

	// A root object holding the named components (engine or game scripts).
	static GameObject Scripted(string name, params string[] components)
	{
		return AddScripts(new GameObject(name), components);
	}

	static GameObject AddScripts(GameObject go, params string[] components)
	{
		foreach (string component in components)
		{
			Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + component) ?? typeof(GameObject).Assembly.GetType(component) ?? typeof(WorldGame).Assembly.GetType(component);
			SceneRules.Add(go, type);
		}
		return go;
	}
}
