/*
 * Drives the open-world player character through a state machine. Awake registers enter, exec and
 * exit handlers for IDLE, RUN, RAISE_SWORD and six fishing states. Each frame Update reads the
 * keyboard, which may call Run or Stop, and then ticks that machine. OnEnable and OnDisable copy
 * HP and shield energy between the Character component and GameData and save them. OnEnable also
 * reopens the world HUD, quests and camera. OnEnable must set fsm.target before Run and Stop have
 * any effect. Controller collisions pick a footstep sound and effect from the surface tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using SBS.Core;

/// <summary>
/// States change only through fsm.State, set by Run, Stop, GoIdle, the State property,
/// OnLevelUpAnim, OnRevive, LevelUpExec and ChangeStateAfter.
/// </summary>
public class WorldPlayer : Logic
{

	/// <summary>
	/// Awake registers handlers for IDLE, RUN, RAISE_SWORD and the six FISHING_ values.
	/// </summary>
	public enum States
	{
		IDLE,
		WALK,
		RUN,
		RAISE_SWORD,
		FISHING_IDLE,
		FISHING_HURRY,
		FISHING_RIGHT,
		FISHING_LEFT,
		FISHING_RETRIEVE,
		FISHING_REWARD
	}

	//------------------------------------------------------//

	public static float RunSpeed = 6.0f;
	/// <summary>
	/// RotationSpeed plus one, times DeltaTime, is the Lerp fraction in UpdateRotation. At 6 and
	/// 1/60 s that is 7 × 0.0167 ≈ 0.117 per frame.
	/// </summary>
	public static float RotationSpeed = 6.0f;
	/// <summary>
	/// Animator playback speed while running. IdleEnter sets 0.85 instead.
	/// </summary>
	public static float RunAnimationSpeed = 1.48f;                

	//------------------------------------------------------//

	public GameObject FishingRod;
	/// <summary>
	/// The instantiated rod is parented here. FishingRodPos supplies its local position and
	/// rotation.
	/// </summary>
	public Transform FishingRodParent;
	public Transform FishingRodPos;
	public GameObject Shield;
	public GameObject Sword;
	public Transform Head;
	/// <summary>
	/// When true, OnEnable skips its camera restore once. OnEnable resets it to false at the end.
	/// </summary>
	public static bool DontReset = false;
	
	/// <summary>
	/// Created only by SetupFishingRod, which Awake calls only in the "Sepron" level. Every fishing
	/// enter and exit handler toggles it.
	/// </summary>
	private GameObject m_pFishingRod;
	private CharacterController m_pController;
	private Character character;
	private Animator m_pAnimator;
	private Animator m_pFishingRodAnimator;
	private LineRenderer m_pFishingRope;
	/// <summary>
	/// Transform of the rope's LineRenderer. Its position is the rope's start point in
	/// UpdateFishingRope.
	/// </summary>
	private Transform m_pRopeJoint;
	private FSMObject<WorldPlayer, States> fsm;
	private LightsManager lightsManager;
	private HabitatsManager habitatsManager;
    /// <summary>
    /// Set by IdleEnter or RunEnter when the animator is already mid-transition. The matching exec
    /// handler then waits for the transition to end before crossfading.
    /// </summary>
    private bool m_bWaitForCrossFade = false;
	/// <summary>
	/// Master total time of the last footstep. OnControllerColliderHit allows at most one step per
	/// 0.3 s.
	/// </summary>
	private float m_fStepTimer = 0;
	/// <summary>
	/// Flipped on every accepted footstep.
	/// </summary>
	private bool m_bAlternate = false;
	/// <summary>
	/// True when the run came from the keyboard, so UpdateInput stops it once no run key is held.
	/// OnRun clears it, so a button-started run is not stopped by that check.
	/// </summary>
	private bool m_bKeyboardRun = false;
	
	/// <summary>
	/// Keeps the run-button tutorial from showing on the first OnEnable.
	/// </summary>
	private bool firstTime = true;

	public GameObject projectilesCollider;
	
	/// <summary>
	/// These hold hashes of full "Base Layer.&lt;name&gt;" paths. They are compared against the
	/// nameHash of the animator's state infos.
	/// </summary>
	public int idleAnimInt;
	private int runAnimInt;
	private int raiseSwordAnimInt;
	private int fishingIdleAnimInt;
	private int fishingHurryAnimInt;
	private int fishingLeftAnimInt;
	private int fishingRightAnimInt;
	
	/// <summary>
	/// Start of the 5-second window RunExec uses to count walk steps. walkStartPos is where that
	/// window began.
	/// </summary>
	private float nextWalkCheckTime = -1f;
	private Vector3 walkStartPos;

	public int SwordChargeLoopInt
	{
		get{
			return swordChargeLoopInt;
		}
	}
	
	private int swordChargeLoopInt;

	public Character Character
	{
		get{
			return character;
		}
	}

	public ArtifactsGfxManager artifactsGfxManager;

	public ArtifactsGfxManager ArtifactsGfxManager
	{
		get{
			return artifactsGfxManager;
		}
	}
	
	/// <summary>
	/// True only while the fsm is in FISHING_IDLE.
	/// </summary>
	public bool IsFishingIdle{
		get{
			return State == States.FISHING_IDLE;
		}
	}
    
	//------------------------------------------------------//
	
	void Awake()
	{
       // BackStuff starts hidden. Only IdleCutscene shows it, and IdleEnter and RunEnter hide it
       // again.
       if( BackStuff != null )
			BackStuff.SetActive(false);	

		// Applies this object's own layer to every child.
		KGFUtility.SetLayerRecursively(gameObject, gameObject.layer);

		// Only the "Sepron" level builds a fishing rod. In other levels m_pFishingRod, its
		// animator and the rope stay unassigned.
		if(Application.loadedLevelName == "Sepron")
			SetupFishingRod();		
		
		// The fsm takes its time from the master time source. OnEnable assigns it again if it is
		// null.
		fsm.timeSource = TimeManager.Instance.MasterSource;


		// Needs an object tagged "LightsManager" in the scene. OnEnable sends it a message.
		lightsManager = GameObject.FindGameObjectWithTag("LightsManager").GetComponent<LightsManager>();
		habitatsManager = HabitatsManager.Instance;
		
		artifactsGfxManager = transform.GetComponent<ArtifactsGfxManager>();
		m_pController = GetComponent<CharacterController>();
		character = GetComponent<Character>();
		
		// OnEnable enables the controller again. OnDisable turns it off.
		m_pController.enabled = false;
		
		// The character's Animator lives on the child named "tom".
		m_pAnimator					= transform.FindChild("tom").gameObject.GetComponent<Animator>();
		idleAnimInt					= Animator.StringToHash("Base Layer.Pla_idle_simple");
		runAnimInt					= Animator.StringToHash("Base Layer.Pla_run");
		raiseSwordAnimInt			= Animator.StringToHash("Base Layer.Pla_happy_raise_sword");
		fishingIdleAnimInt			= Animator.StringToHash("Base Layer.Pla_fishing_idle");
		fishingHurryAnimInt			= Animator.StringToHash("Base Layer.Pla_fishing_hurry");
		fishingLeftAnimInt			= Animator.StringToHash("Base Layer.Pla_fishing_left");
		fishingRightAnimInt			= Animator.StringToHash("Base Layer.Pla_fishing_right");
		swordChargeLoopInt			= Animator.StringToHash("Base Layer.Pla_powerAttack_loop");

		// IDLE has no exit action, so VoidFun fills that slot.
		fsm.AddState(States.IDLE,				IdleEnter,							IdleExec,						VoidFun);
		fsm.AddState(States.RUN,				RunEnter,							RunExec,						RunExit);
		fsm.AddState(States.RAISE_SWORD,		LevelUpEnter,						LevelUpExec,					LevelUpExit);

		fsm.AddState(States.FISHING_IDLE,		FishingIdleEnter,					FishingIdleExec,				FishingIdleExit);
		fsm.AddState(States.FISHING_HURRY,		FishingHurryEnter,					FishingHurryExec,				FishingHurryExit);
		fsm.AddState(States.FISHING_RIGHT,		FishingRightEnter,					FishingRightExec,				FishingRightExit);
		fsm.AddState(States.FISHING_LEFT,		FishingLeftEnter,					FishingLeftExec,				FishingLeftExit);
		fsm.AddState(States.FISHING_RETRIEVE,	FishingRetrieveEnter,				FishingRetrieveExec,			FishingRetrieveExit);
		fsm.AddState(States.FISHING_REWARD,		FishingRewardEnter,					FishingRewardExec,				FishingRewardExit);

		// The machine starts in IDLE.
		fsm.State = States.IDLE;       
    }
    
	/// <summary>
	/// A value of -1 means no popup is pending. OnEnable sets it to total time plus 2 s, and Update
	/// opens the popup and resets it.
	/// </summary>
	float showMovementWebTutorialTime = -1;

	//------------------------------------------------------//

	IEnumerator Start(){
		m_pController.Move(new Vector3(0, 0, 0.001f));	
        
        // Polls once per frame until the artifacts manager exists. Then it polls until
        // AmuletOfLife has at least ArtifactMaxLevel level values. For example, with a max of 5 it
        // loops while the count is 4 or less.
        while (ArtifactsManager.Instance == null) {
			yield return new WaitForEndOfFrame ();
		}
		
		Artifact pSample = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.AmuletOfLife);
		
		while(pSample.LevelValues.Count <= pSample.ArtifactMaxLevel -1){
			yield return new WaitForEndOfFrame ();
		}

        // Refreshes only after the artifact data is ready.
        ArtifactsManager.Instance.RefreshArtifacts();

	}

	//------------------------------------------------------//

	void Update()
	{
        WorldGame.Instance.Minimap.RefreshIconsVisibility();
        
        // Input runs before fsm.Update, so a state chosen from a key press runs its exec in the
        // same frame.
        UpdateInput();
		fsm.Update();

		// Opens the movement popup once its scheduled time has passed, then disarms the timer.
		if (showMovementWebTutorialTime > 0f && TimeManager.Instance.MasterSource.TotalTime > showMovementWebTutorialTime) {
			UIRoot.Instance.OpenPopup("Movement_TutorialWebPopup");
			showMovementWebTutorialTime = -1f;
		}
	}

	public void UpdateRotation() {
		// Builds a target from raw quaternion components: x and z come from the player, y and w
		// from the camera. Quaternion.Lerp normalizes the blend, so the player turns toward the
		// camera's heading.
		transform.rotation = Quaternion.Lerp( transform.rotation, new Quaternion(transform.rotation.x, Camera.main.transform.rotation.y, transform.rotation.z, Camera.main.transform.rotation.w), (RotationSpeed +1f)* TimeManager.Instance.MasterSource.DeltaTime );
	}

	private void UpdateInput()
	{
       
		// Run is retried every frame while the key is held and the state is not RUN. It is
		// unforced, so it is refused while camera input is disabled. The keyboard flag is set even
		// when Run refuses.
		if( (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow)) && fsm.State != States.RUN )
		{
			Run(false);
			m_bKeyboardRun = true;
		}
		else if (Input.GetKeyUp("w") || Input.GetKeyUp(KeyCode.UpArrow)) {
			if( fsm.State == States.RUN )
			{
				Stop();
			}
		}
		
		// Stops a keyboard-started run once neither key is down, covering releases the branch
		// above did not catch.
		if( m_bKeyboardRun && !Input.GetKey("w") && !Input.GetKey(KeyCode.UpArrow)){
			m_bKeyboardRun = false;
			if( fsm.State == States.RUN ) Stop();
		}
	
	}
	
	/// <summary>
	/// Each touch that begins calls Run() and each touch that ends calls Stop(). With several
	/// fingers down, lifting any one stops the run.
	/// </summary>
	private void UpdateMobileInput()
	{

		if( Input.touchCount > 0 )
		{
			Touch[] XTouches = Input.touches;

			for( int i = 0; i < Input.touchCount; i++ )
			{
				Touch XTouch = XTouches[i];
				Vector3 XII = Camera.main.ScreenToWorldPoint( XTouch.position );
				if( XTouch.phase == TouchPhase.Began )
				{
					Run();
				}
				else if( XTouch.phase == TouchPhase.Ended )
				{
					Stop();
				}
			}
		}
	}
	
	/// <summary>
	/// Broadcasts OnRestoreHealth to the components on this GameObject.
	/// </summary>
	void OnLevelUp()
	{
        gameObject.SendMessage("OnRestoreHealth");
	}

	void OnLevelUpAnim()
	{
       
        EffectsManager.Instance.AddLevelUpEffect();

		// RAISE_SWORD plays unless the player is in FISHING_REWARD or FISHING_IDLE. The other
		// fishing states are interrupted.
		if( fsm.State != States.FISHING_REWARD && fsm.State != States.FISHING_IDLE ) fsm.State = States.RAISE_SWORD;
	}

	/// <summary>
	/// The setter assigns only on a real change, so setting the current state again does not
	/// re-enter it. Direct fsm.State writes elsewhere skip this check.
	/// </summary>
	public States State
	{
		get{ return fsm.State; }
		set{
			if( fsm.State != value )
			{
				fsm.State = value; 			      
			}
		}
	}


	void VoidFun( WorldPlayer pSelf, float fTime ){}

	// IDLE
	void IdleEnter( WorldPlayer pSelf, float fTime )
	{
        
        if (BackStuff != null)
			BackStuff.SetActive(false);
		
		Shield.SetActive(true);
		Sword.SetActive(true);
		m_pAnimator.speed = 0.85f;
		m_bWaitForCrossFade = false;

		// A nameHash of 0 for the next state means no transition is in progress.
		int XCurrent = m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		int XNext = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;

		// Already idle with no transition: there is nothing to do. Already idle but
		// mid-transition, or in another state mid-transition: IdleExec crossfades once the
		// transition ends. Otherwise it crossfades now over 0.2 s.
		if( idleAnimInt == XCurrent )
		{
			if( XNext == 0 ) return;
			m_bWaitForCrossFade = true;
		}
		else
		{
			if( XNext == 0 )
			{
				m_pAnimator.CrossFade(idleAnimInt, 0.2f);
			}
			else
			{
				m_bWaitForCrossFade = true;
			}
		}
	}
	void IdleExec( WorldPlayer pSelf, float fTime )
	{
		if( m_bWaitForCrossFade )
		{
			if( m_pAnimator.GetNextAnimatorStateInfo(0).nameHash == 0 )
			{
				m_pAnimator.CrossFade(idleAnimInt, 0.2f);
				m_bWaitForCrossFade = false;
			}
		}

		// Gravity is applied every frame as a fixed downward Move, not scaled by delta time.
		m_pController.Move(Vector3.down * WorldGame.GRAVITY );	
	}

	// RUN
	void RunEnter( WorldPlayer pSelf, float fTime )
	{

		if (BackStuff != null)
			BackStuff.SetActive(false);
		
		// The animator's "Running" bool is set here and cleared in RunExit and OnDisable.
		m_pAnimator.SetBool("Running", true);
		Shield.SetActive(true);
		Sword.SetActive(true);
		m_pAnimator.speed = RunAnimationSpeed;
		
		// Opens the first 5-second window for counting walk steps.
		nextWalkCheckTime = fTime + 5f;
		walkStartPos = transform.position;
		
		m_bWaitForCrossFade = false;

		int XCurrent = m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		int XNext = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;

		if( runAnimInt == XCurrent )
		{
			if( XNext == 0 ) return;
			m_bWaitForCrossFade = true;
		}
		else
		{
			if( XNext == 0 )
			{
				m_pAnimator.CrossFade(runAnimInt, 0.2f);
			}
			else
			{
				m_bWaitForCrossFade = true;
			}
		}
	}
	void RunExec( WorldPlayer pSelf, float fTime )
	{
		if( m_bWaitForCrossFade )
		{
			if( m_pAnimator.GetNextAnimatorStateInfo(0).nameHash == 0 )
			{
				m_pAnimator.CrossFade(runAnimInt, 0.2f);
				m_bWaitForCrossFade = false;
			}
		}

		// Every 5 s this reports squared straight-line distance × 0.1 as steps. For example,
		// moving 20 units gives 400 × 0.1 = 40 steps. The window then restarts at the current
		// position.
		if (fTime > nextWalkCheckTime) {
			nextWalkCheckTime = fTime + 5f;
			float dist = Vector3.SqrMagnitude (transform.position - walkStartPos);
			int finalSteps = (int) (dist * 0.1f);
			walkStartPos = transform.position;
			
			AchievementsManager.Instance.AddStep("Walk", finalSteps);
		}
		
		// Moves along the camera's full forward vector at RunSpeed per second, plus the same fixed
		// gravity as IdleExec.
		m_pController.Move(Camera.main.transform.forward * RunSpeed * TimeManager.deltaTime + Vector3.down*WorldGame.GRAVITY);		
		UpdateRotation();
	}
	void RunExit( WorldPlayer pSelf, float fTime )
	{
		m_pAnimator.SetBool("Running", false);
	}

	// LEVEL UP
	void LevelUpEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(true);
		Sword.SetActive(true);

		m_pAnimator.CrossFade(raiseSwordAnimInt, 0.1f);

		// startRaise is shared by RAISE_SWORD and all fishing states as their entry time.
		startRaise = fTime;
	}
	float startRaise = 0;

	void LevelUpExec( WorldPlayer pSelf, float fTime )
	{
		// After 2.5 s the raise ends and the state returns to IDLE through the State property.
		if( fTime - startRaise > 2.5f )
		{
			State = States.IDLE;
		}
	}
	void LevelUpExit( WorldPlayer pSelf, float fTime )
	{

	}

	// FISHING STATES

	void FishingIdleEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		// Every fishing state shows the rod on entry and hides it in its exit handler.
		m_pFishingRod.SetActive(true);

		m_pAnimator.CrossFade( fishingIdleAnimInt, 0.2f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_idle", 0.2f);

		startRaise = TimeManager.time;
	}
	void FishingIdleExec( WorldPlayer pSelf, float fTime )
	{
		// Redraws the rope each frame from the rod's line transform to the current spot's bobber.
		UpdateFishingRope();

		// Once 1.5 s have passed since entry, Play is called every frame. This puts both animators
		// directly on the state with no crossfade.
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play( fishingIdleAnimInt );		
			m_pFishingRodAnimator.Play("Rod_fishing_idle");
		}
	}
	void FishingIdleExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}	

	void FishingHurryEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);

		m_pAnimator.CrossFade( fishingHurryAnimInt, 0.2f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_hurry", 0.2f);
        
		startRaise = TimeManager.time;
	}
	void FishingHurryExec( WorldPlayer pSelf, float fTime )
	{
		UpdateFishingRope();
		
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play( fishingHurryAnimInt );		
			m_pFishingRodAnimator.Play("Rod_fishing_hurry");
		}

	}
	void FishingHurryExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}	

	void FishingRightEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);

		m_pAnimator.CrossFade( fishingRightAnimInt, 0.1f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_right", 0.1f);

		startRaise = TimeManager.time;
	}
	void FishingRightExec( WorldPlayer pSelf, float fTime )
	{
		UpdateFishingRope();
		
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play( fishingRightAnimInt );		
			m_pFishingRodAnimator.Play("Rod_fishing_right");
		}
	}
	void FishingRightExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}		

	void FishingLeftEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);

		m_pAnimator.CrossFade( fishingLeftAnimInt, 0.1f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_left", 0.1f);

		startRaise = TimeManager.time;
	}
	void FishingLeftExec( WorldPlayer pSelf, float fTime )
	{
		UpdateFishingRope();
		
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play( fishingLeftAnimInt );		
			m_pFishingRodAnimator.Play("Rod_fishing_left");
		}
	}
	void FishingLeftExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}		

	void FishingRetrieveEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);

		// Retrieve and reward use animator state names rather than stored hashes.
		m_pAnimator.CrossFade("Pla_fishing_retrieve", 0.1f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_retrieve", 0.1f);

		startRaise = TimeManager.time;
	}
	void FishingRetrieveExec( WorldPlayer pSelf, float fTime )
	{
		UpdateFishingRope();
		
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play("Pla_fishing_retrieve");	
			m_pFishingRodAnimator.Play("Rod_fishing_retrieve");
		}
	}
	void FishingRetrieveExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}	


	void FishingRewardEnter( WorldPlayer pSelf, float fTime )
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);

		m_pAnimator.CrossFade("Pla_fishing_reward", 0.1f);		
		m_pFishingRodAnimator.CrossFade("Rod_fishing_reward", 0.1f);

		startRaise = TimeManager.time;
	}
	void FishingRewardExec( WorldPlayer pSelf, float fTime )
	{
		UpdateFishingRope();
		
		if( fTime - startRaise > 1.5f ){
			m_pAnimator.Play("Pla_fishing_reward");	
			m_pFishingRodAnimator.Play("Rod_fishing_reward");
		}

		// After 2 s SetRewardCam is called every frame on the current fishing spot.
		if( fTime - startRaise > 2.0f ){
			WorldGame.Instance.CurrentFishingSpot.SetRewardCam();
		}

	}

	void FishingRewardExit( WorldPlayer pSelf, float fTime )
	{
		m_pFishingRod.SetActive(false);
	}	

	//------------------------------------------------------//

	void OnRun( UIButton pButton )
	{
		// Clears the keyboard flag so UpdateInput does not stop a run started by the button.
		m_bKeyboardRun = false;
		Run(false);
	}

	void OnStop( UIButton pButton )
	{
		Stop();
	}

	public void Run(bool bForced = false)
	{

	
		// fsm.target is assigned in OnEnable. Until then Run and Stop do nothing.
		if (fsm.target == null)
			return;
		
		// Only a forced run bypasses the camera's input lock. The keyboard and button paths both
		// pass false.
		if (!bForced && !WorldGame.Instance.Cam.InputEnabled)
			return;


		// Run and Stop never interrupt RAISE_SWORD. GoIdle and OnRevive set IDLE directly.
		if( fsm.State == States.RAISE_SWORD )
			return;
		
		if( fsm.State != States.RUN )
		{
			fsm.State = States.RUN;
		}
	}
	
	public void Stop()
	{
		if (fsm.target == null)
			return;

		if( fsm.State == States.RAISE_SWORD ) return;

		// Stop returns any other state to IDLE, including every fishing state.
		if( fsm.State != States.IDLE )
		{
			fsm.State = States.IDLE;
		}
	}
	
	//------------------------------------------------------//

	void OnEnable()
	{
        
		if (QuestManager.Instance != null && TutorialsManager.Instance != null) {
			// The run-button tutorial shows only on later enables and only if it has not been
			// watched. Quest menus are then delayed by 1.5.
			if (!firstTime && !TutorialsManager.Instance.HasWatched("RunButton_Tutorial")) {
				TutorialsManager.Instance.ShowTutorialDelayed ("RunButton_Tutorial", 0f, 1);
				QuestManager.QuestMenuDelay = 1.5f;
			}
			
			QuestManager.Instance.enabled = true;

			// Needs the object "00_FollowNanookFootprints" in the scene. Other quests start only
			// after it is complete.
			Quest firstQuest = GameObject.Find ("00_FollowNanookFootprints").GetComponent<Quest>();
			if (QuestManager.Instance.HasCompleted(firstQuest)) {
				QuestManager.Instance.StartAvailableQuests();
			}
		}
		
		// The stored flag is parsed as a bool. If it is false, the movement popup is scheduled for
		// 2 s from now.
		if(!bool.Parse(DataManager.GetGenericData("Movement_TutorialWebPopupWatched", false))){
			showMovementWebTutorialTime = TimeManager.Instance.MasterSource.TotalTime + 2f;
		}

		m_pController.enabled = true;

		UIRoot.Instance.OpenPage("WorldHUD");
		projectilesCollider.SetActive(false);
		lightsManager.SendMessage("OnDeactivateBeastLight");
		
		m_pController.Move(new Vector3(0.001f, 0f, 0f));

		// Restores the camera unless returning from a completed battle or DontReset is set. After
		// a battle the animator crossfades to idle instead. With DontReset and no battle, neither
		// happens.
		if(!GameplaysManager.Instance.completedBattle && !DontReset)
			WorldGame.Instance.Cam.Restore(0, true);	
		else if(GameplaysManager.Instance.completedBattle)
			m_pAnimator.CrossFade(idleAnimInt, 0.3f);

		GameplaysManager.Instance.completedBattle = false;
		
		// GameData takes the character's current HP and shield and saves them. The character is
		// then reset to those values, capped by rank-based maxima. oldHp keeps the HP stored
		// before this copy.
		oldHp					= GameData.CurrentHP;
		GameData.CurrentHP		= character.Hp;
		GameData.CurrentShieldEnergy = character.ShieldEnergy;

		DataManager.SavePlayerData();

		character.SetHp(GameData.CurrentHP, GameplaysManager.Instance.MaxPlayerHealthBasedOnRank());
		character.OnSetShieldEnergy(GameData.CurrentShieldEnergy, GameplaysManager.Instance.MaxPlayerShieldBasedOnRank());
		
		if( fsm.timeSource == null ) fsm.timeSource = TimeManager.Instance.MasterSource;
		
		// Setting the target here is what lets Run and Stop act.
		fsm.target = this;
        
		
		if( WorldGame.Instance.Minimap != null ) {
			// Toggling enabled off and on makes the minimap run its disable and enable logic
			// again.
			WorldGame.Instance.Minimap.enabled = false;
			WorldGame.Instance.Minimap.enabled = true;		
			MasterCartographerIcon.RefreshMasterCartographerIcons();

		}

		DontReset = false;
		
		firstTime = false;
	}
	
	//------------------------------------------------------//

	void OnDisable()
	{
		m_pAnimator.SetBool("Running", false);

		if (QuestManager.Instance != null)
			QuestManager.Instance.enabled = false;
		
		m_pController.enabled = false;
       
		// Clears the pending flag so ChangeStateAfter can start again after re-enabling.
		changingState = false;
		// Stop does nothing during RAISE_SWORD, so GoIdle forces IDLE and crossfades to idle
		// regardless.
		Stop();
		GoIdle();
		// Saves HP and shield from the world's player character when one exists.
		if (WorldGame.Instance.PlayerChar != null) {
			GameData.CurrentHP = WorldGame.Instance.PlayerChar.Hp;
			GameData.CurrentShieldEnergy = WorldGame.Instance.PlayerChar.ShieldEnergy;
			DataManager.SavePlayerData ();
		}
	}
    
	int oldHp = 0;

	//------------------------------------------------------//

	private Vector3 m_kPrevStepPos		= Vector3.zero;
	private Vector3 kOldPos				= Vector3.zero;
	/// <summary>
	/// A footstep counts only when grounded and at least 0.3 units from the last step position.
	/// That position updates before the 0.3 s time check, so a step rejected by time still moves
	/// the distance reference.
	/// </summary>
	void OnControllerColliderHit( ControllerColliderHit kHit )
	{
		if( !m_pController.isGrounded ) return;

		if( Vector3.Distance(transform.position, m_kPrevStepPos) < 0.3f ) return;
		m_kPrevStepPos = transform.position;

		float XTotalTime = TimeManager.Instance.MasterSource.TotalTime;
		if( (XTotalTime - m_fStepTimer) < 0.3f ) return;
		m_fStepTimer = XTotalTime;

		m_bAlternate = !m_bAlternate;

		// Untagged and Default surfaces use the generic sound. Tags not listed below make no
		// sound.
		if (kHit.gameObject.tag == "Untagged" || kHit.gameObject.tag == "Default") {
			RunOnConcrete(kHit.point);
			return;
		}

		if (kHit.gameObject.tag == "Snow") {
			RunOnSnow(kHit.point);
		} else if (kHit.gameObject.tag == "Wood") {
			RunOnWood(kHit.point);
		} else if (kHit.gameObject.tag == "Cavern") {
			RunOnCavern(kHit.point);
		} else if (kHit.gameObject.tag == "Sand") {
			RunOnSand(kHit.point);
		} else if (kHit.gameObject.tag == "Water") {
			RunOnWater(kHit.point);
		} else if (kHit.gameObject.tag == "Grass") {
			RunOnGrass(kHit.point);
		} else if (kHit.gameObject.tag == "Dirt") {
			RunOnDirt(kHit.point);
		}else if (kHit.gameObject.tag == "Rock") {
			RunOnRock(kHit.point);
		}

	}

	void OnRevive(){
		
		// Revive resets to IDLE only in open-world gameplay.
		if(GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld)
			fsm.State = States.IDLE;
		
	}

	
	//------------------------------------------------------//

	private void RunOnSnow( Vector3 kPoint )
	{
		// The snow puff spawns half a unit ahead of the contact point.
		EffectsManager.Instance.AddPuff( kPoint + transform.forward*0.5f );
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_snow", 5, 0.65f );
	}
	
	private void RunOnConcrete( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_generic", 6 );
	}

	private void RunOnWood( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footsteps_wood", 4 );
	}
	private void RunOnDirt( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_dirt", 6, 0.7f );
	}
	
	private void RunOnRock( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_rock", 6, 0.7f );
	}
	
	private void RunOnCavern( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footsteps_cavern", 4 );
	}
	
	private void RunOnSand( Vector3 kPoint )
	{
		// On sand the puff spawns at the contact point itself.
		EffectsManager.Instance.AddPuff( kPoint );
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_sand", 5, 0.25f );
	}
	
	private void RunOnWater( Vector3 kPoint )
	{
		// The water splash spawns 0.8 units ahead of the contact point.
		EffectsManager.Instance.AddWaterSplashLittle( kPoint + transform.forward*0.8f );
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_water", 6, 0.85f );
	}
	
	private void RunOnGrass( Vector3 kPoint )
	{
		GameAudioManager.Instance.PlaySoundRange("Player/footstep_grass", 6, 0.25f );
	}
	
	public CharacterController GetController()
	{
		return m_pController;
	}
	
	/// <summary>
	/// Forces IDLE even from RAISE_SWORD. It also crossfades to idle over 0.25 s, whatever
	/// IdleEnter decided.
	/// </summary>
	public void GoIdle()
	{
		fsm.State = States.IDLE;
		m_pAnimator.CrossFade(idleAnimInt, 0.25f);
	}
	
	private void SetupFishingRod()
	{
		// Each level load makes one rod instance from the prefab.
		m_pFishingRod = Instantiate(FishingRod) as GameObject;
		m_pFishingRod.name = "fish_rod";
		
		
		KGFUtility.SetLayerRecursively(m_pFishingRod, gameObject.layer);
		
		// The first two children are placed at the world origin with identity rotation before the
		// rod is parented.
		m_pFishingRod.transform.GetChild(0).position = Vector3.zero;
		m_pFishingRod.transform.GetChild(0).rotation = Quaternion.identity;

		m_pFishingRod.transform.GetChild(1).position = Vector3.zero;
		m_pFishingRod.transform.GetChild(1).rotation = Quaternion.identity;

		m_pFishingRod.transform.parent = FishingRodParent;
		m_pFishingRod.transform.localPosition = FishingRodPos.localPosition; 
		m_pFishingRod.transform.localRotation = FishingRodPos.localRotation; 
		
		// The rod stays hidden until a fishing state enters.
		m_pFishingRod.SetActive(false);
		
		m_pFishingRodAnimator = m_pFishingRod.GetComponent<Animator>();
		
		// The rope is the LineRenderer from the rod's FishRope component. Its transform becomes
		// the rope's start point.
		m_pFishingRope 	= m_pFishingRod.GetComponent<FishRope>().Line;
		m_pRopeJoint	= m_pFishingRope.transform;
		
		// FishPosHolder moves under the right hand while keeping its old local position and
		// rotation values, not its world pose.
		Transform XHolder = transform.FindChild("FishPosHolder");
		Vector3 kPos = XHolder.localPosition;
		Quaternion kRot = XHolder.localRotation;
		XHolder.transform.parent = WorldGame.Instance.TomRightHand;
		XHolder.localPosition = kPos;
		XHolder.localRotation = kRot;
      
    }

	private void UpdateFishingRope()
	{
		m_pFishingRope.SetPosition(0, m_pRopeJoint.position );
		// Requires a current fishing spot with a bobber while any fishing state runs.
		m_pFishingRope.SetPosition(1, WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position );
	}

	bool changingState = false;
	/// <summary>
	/// Waits with WaitForSeconds, which uses Unity's scaled time rather than the master source. It
	/// then switches through the State property.
	/// </summary>
	IEnumerator ChangeStateTask( float fTime, States eNextState )
	{
		changingState = true;
		yield return new WaitForSeconds(fTime);

		State = eNextState;
		changingState = false;
	}

	public void ChangeStateAfter( float fTime, States eNextState )
	{
		// Requests made while a delayed change is pending are ignored, not queued.
		if( changingState == true) return;
		StartCoroutine( ChangeStateTask(fTime, eNextState) );
	}
    
    public GameObject BackStuff;
    public GameObject Scabbard;
    /// <summary>
    /// Shows BackStuff, hides the sword, shield and scabbard, and plays the cutscene idle directly
    /// without changing the fsm state. The next IdleEnter or RunEnter restores the sword and shield
    /// but not the scabbard.
    /// </summary>
    public void IdleCutscene(){
        
        BackStuff.SetActive(true);
        Shield.SetActive(false);
        Sword.SetActive(false);
        Scabbard.SetActive(false);
        m_pAnimator.Play("Pla_idle_cutscene");
    }
}
