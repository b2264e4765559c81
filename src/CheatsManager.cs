/*
 * Debug helper that maps keyboard keys to game actions: HandleCheats polls Input and forwards each
 * press to singletons or, through SendMessage, to the player, the current battle, the cutscene
 * manager and GameManager. Awake caches the player object and the cutscene and gameplay managers
 * found on this same GameObject, which the key handlers rely on. It also builds the services
 * object if none exists. The remaining private methods write random PlayerPrefs keys, change the
 * time multiplier or queue debug rewards.
 */
using UnityEngine;
using System;

public class CheatsManager : MonoBehaviour 
{
	public static bool CHEATS_ENABLED = true;

	/// <summary>
	/// Exclusive upper bound for the random PlayerPrefs key suffix, so SaveRand writes one of 5000
	/// possible keys.
	/// </summary>
	private static int DEBUG_RANGE = 5000;	

	/// <summary>
	/// Holds Time.fixedDeltaTime as it was before the last speed-up key press.
	/// </summary>
	protected float prevFixedDeltaTime;
	protected GameObject playerGO;
	
	protected CutscenesManager cutscenesManager;
	protected GameplaysManager gameplaysManager;
	
	protected bool started = false;
	
	public AudioSequence HabitatSequence_A = null;
	public AudioSequence HabitatSequence_B = null;
	public Quest questToAnnul;
	
	public GameObject debugEffect;
	public Transform debugPOS;
	
	public Cutscene DebugCutscene;	

	private Transform[] m_aTeleports;
	private int m_iTeleports = 0;
	
	public static bool ShowTeleports = false;
	
	void Awake()
	{
		playerGO = GameManager.Instance.playerGO;
		
		cutscenesManager = gameObject.GetComponent<CutscenesManager>();
		gameplaysManager = gameObject.GetComponent<GameplaysManager>();
		
		AddServicesGameObjectIfMissing ();
	}
	
	private void SaveRand ()
	{
		// Range with ints excludes the maximum, so index runs from 0 to 4999, and a repeated index
		// overwrites the same key.
		int index = UnityEngine.Random.Range (0, DEBUG_RANGE);
		PlayerPrefs.SetString ("TestTestTestTest_" + index, "TestTestTestTest_" + index);
	}

	public GameObject pos;
	
	// debug test
	
	void Test1 ()
	{
		SaveRand ();
		SaveRand ();
		SaveRand ();
		
		// Test1 writes three keys and saves once, while Test2 saves after every write.
		PlayerPrefs.Save ();
	}

	// debug test
	void Test2 ()
	{
		SaveRand ();
		PlayerPrefs.Save ();
		SaveRand ();
		PlayerPrefs.Save ();
		SaveRand ();
		PlayerPrefs.Save ();
	}
	
	// debug test
	void Test3 ()
	{
		SaveRand ();
		PlayerPrefs.Save ();
	}
	
	void DrawButtons ()
	{
	}
	
	
	/********************************************************************************/
	private void AddServicesGameObjectIfMissing()
	{
		// Find only sees active objects named Services, so the component set is added only when no
		// such object is active.
		if(GameObject.Find("Services") == null)
		{
			GameObject servicesGO = new GameObject ("Services");
			servicesGO.AddComponent<BeastQuest_DaysCounterForAdvertising>();
			servicesGO.AddComponent<BeastQuest_ChartboostManager>();
			servicesGO.AddComponent<BeastQuest_InAppManager>();
			servicesGO.AddComponent<BeastQuest_RateItManager>();
			servicesGO.AddComponent<BeastQuest_PlayTimeCounter>();
			servicesGO.AddComponent<BeastQuest_LocalNotificationsManager>();
			servicesGO.AddComponent<NorronorNewsManager>();
			servicesGO.AddComponent<BeastQuest_OmniataManager>();
			servicesGO.AddComponent<GameCenterAchievements>();
			servicesGO.AddComponent <BeastQuest_Social>();
			servicesGO.AddComponent <BeastQuest_CoinsServiceManager>();
			servicesGO.AddComponent <BeastQuest_FacebookManager>();
		}
	}
	
	private void OnStartRallenty()
	{
		// Runs the master time source at one hundredth of normal speed; OnEndRallenty restores 1.
		TimeManager.Instance.MasterSource.TimeMultiplier = 0.01f;
	}
	private void OnEndRallenty()
	{
		TimeManager.Instance.MasterSource.TimeMultiplier = 1.0f;
	}

	private void AddDebugArtifactReward()
	{
		// Each debug reward is queued on the reward popup first, then the RewardPage popup is
		// opened to show it.
		WorldGame.Instance.RewardPopup.PushRewardDatas (Artifact.ArtifactTypes.AmuletOfGold, 0, 5, 1, 0, UIRewardPage.RewardTypes.Fight, "FIGHT ARTIFACT REWARD", false);
		UIRoot.Instance.OpenPopup ("RewardPage");
	}

	private void AddDebugBattleReward()
	{
		WorldGame.Instance.RewardPopup.PushRewardDatas (Artifact.ArtifactTypes.AmuletOfGold, 100, 0, 0, 100, UIRewardPage.RewardTypes.Fight, "DEBUG BATTLE", false);
		UIRoot.Instance.OpenPopup ("RewardPage");
	}

	private void AddDebugQuestReward()
	{
		WorldGame.Instance.RewardPopup.PushRewardDatas (Artifact.ArtifactTypes.None, 1, 1, 1, 0, UIRewardPage.RewardTypes.Quest, "DEBUG QUEST", false);
		UIRoot.Instance.OpenPopup ("RewardPage");
	}
	
	private void HandleCheats()
	{
		if (!started)
		{
			started = true;
		}
		
		// Holding t disables keys 1, 2 and 3.
		if(!Input.GetKey("t") && Input.GetKeyDown("1"))
			OnStartRallenty();
		
		if(!Input.GetKey("t") && Input.GetKeyDown("2"))
			OnEndRallenty();
		
		if(!Input.GetKey("t") && Input.GetKeyDown("3"))
		{
			TimeManager.Instance.MasterSource.TimeMultiplier = 2.5f;
	        prevFixedDeltaTime = Time.fixedDeltaTime;
			// Scales the physics step along with the time multiplier. Presses compound, so a step
			// of 0.02 becomes 0.05 and then 0.125, and prevFixedDeltaTime keeps only the value
			// from before the latest press.
			Time.fixedDeltaTime *= 2.5f;	           
		}

		if(Input.GetKeyDown ("n"))
		{
			// Toggles player control of ElennaNPC.
			if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer ())
				WorldGame.Instance.ElennaNPC.SetControlledByPlayer (false, true);
			else
				WorldGame.Instance.ElennaNPC.SetControlledByPlayer (true, true);
		}
		
		if(Input.GetKeyDown("4"))
		{
			WorldGame.Instance.GenericHUD.ShowFacebookSharePopup(GameCenterAchievements.AchievementType.CompleteSepron_ID);
		}

		if(Input.GetKeyDown("6"))
		{
			BeastQuest_CloudManager.Instance.SendMessage("Test_CloudEvent");
		}
		
		if(Input.GetKeyDown("7"))
		{
			WorldGame.Instance.RewardPopup.AddExpIncrease(UnityEngine.Random.Range(10,20));
		}
		
		if(Input.GetKeyDown("5"))
        {
			cutscenesManager.SendMessage("OnPlayCutscene", DebugCutscene);
		}
		
		if(Input.GetKeyDown("f"))
		{
			cutscenesManager.RepeatCutscene();
		}
		
		if(Input.GetKeyDown ("y"))
		{
            playerGO.SendMessage("OnSwipeRequest", PlayerInputs.SwipeDirections.Up);
		}
		
		if(Input.GetKeyDown ("e"))
		{			
			PlayerInputs.SwipeDirections kDir = PlayerInputs.SwipeDirections.Left;
			
			// Translates the requested quick-time attack into the swipe that performs it; any
			// unlisted attack type keeps the Left default.
			switch(gameplaysManager.CurrentBattleData.CurrentQteRequest)
			{
				case PlayerFightLogic.PlayerAttackTypes.rightToLeft:
					kDir = PlayerInputs.SwipeDirections.Left;
					break;
				case PlayerFightLogic.PlayerAttackTypes.leftToRight:
					kDir = PlayerInputs.SwipeDirections.Right;
					break;
				case PlayerFightLogic.PlayerAttackTypes.UpDown:
					kDir = PlayerInputs.SwipeDirections.Down;
					break;
				case PlayerFightLogic.PlayerAttackTypes.downUp:
					kDir = PlayerInputs.SwipeDirections.Up;
					break;
				case PlayerFightLogic.PlayerAttackTypes.rightToUp:
					kDir = PlayerInputs.SwipeDirections.ToUpLeft;
					break;
				case PlayerFightLogic.PlayerAttackTypes.leftToUp:
					kDir = PlayerInputs.SwipeDirections.ToUpRight;
					break;
				case PlayerFightLogic.PlayerAttackTypes.rightToDown:
					kDir = PlayerInputs.SwipeDirections.ToDownLeft;
					break;
				case PlayerFightLogic.PlayerAttackTypes.leftToDown:
					kDir = PlayerInputs.SwipeDirections.ToDownRight;
					break;
			}
			
			// The swipe goes to the current battle object on GameManager, not to the player.
			gameObject.GetComponent<GameManager>().currentBattleGO.SendMessage("OnSwipeRequest", kDir);
		}
		
		if(Input.GetKeyDown ("x"))
		{
            playerGO.SendMessage("OnAttackRequest", PlayerFightLogic.PlayerAttackTypes.rightToUp);
		}
		
		if(Input.GetKeyDown ("z"))
		{
            playerGO.SendMessage("OnAttackRequest", PlayerFightLogic.PlayerAttackTypes.UpDown);
		}
		
		if(Input.GetKeyDown ("c"))
		{
			// Sends the request and the release in the same frame.
			playerGO.SendMessage("OnSwordRequest");
			playerGO.SendMessage("OnSwordRelease");
		}
		
		if(Input.GetKeyDown ("v"))
		{
            playerGO.SendMessage("OnAttackRequest", PlayerFightLogic.PlayerAttackTypes.rightToDown);
		}
		
		if(Input.GetKeyDown ("b"))
		{
			GameManager.Instance.TouchInput();
		}

		if(Input.GetKeyDown ("m"))
		{
			GameManager.Instance.SendMessage("OnSurrenderPlayer");
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// While the bow HUD is shown, Space fires an arrow; otherwise it skips the current
			// cutscene and booster.
			if(WorldGame.Instance.BowHUD != null && WorldGame.Instance.BowHUD.gameObject.activeSelf)
			{
				WorldGame.Instance.ElennaNPC.ShootArrow();
			}
			else
			{
				cutscenesManager.SendMessage("OnSkipCutscene");
				gameObject.SendMessage("OnBoosterSkip");
			}
		}
		
		if(Input.GetKeyDown("p"))
		{
			// DontRequireReceiver avoids an error when no component on the player handles
			// TouchInput. The other SendMessage calls here require a receiver.
			playerGO.SendMessage("TouchInput", SendMessageOptions.DontRequireReceiver);
		}
		
		if(Input.GetKeyDown("k"))
		{
			// Sends 180 health damage to the main beast of the current battle.
			gameplaysManager.CurrentBattleData.mainBeastGO.SendMessage ("OnHealthDamage", (int)180);
		}

		//Tutorials
		if (Input.GetKeyDown("h"))
		{
			TutorialsManager.Instance.ShowTutorial ("QuestMenu_Tutorial");
		}
		
		// g is bound twice in this method, so one press adds a potion and, further down,
		// experience as well.
		if (Input.GetKeyDown ("g"))
			GameData.AddPotions (1);
		
		//Gems        
		if(Input.GetKeyDown(KeyCode.DownArrow))
            GameData.AddGems(5, true);
        
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			AchievementsManager.Instance.UnlockAll();
		}

		if(Input.GetKeyDown("q"))
		{
			QuestManager.Instance.DebugCompleteQuest();
		}
		
		
		if( Input.GetKeyDown("g") )
			GameData.AddExp((int)(0.35f * GameData.PlayerExpNext));
	}
	
	
	/********************************************************************************/

	void Update()
	{
	}
}
