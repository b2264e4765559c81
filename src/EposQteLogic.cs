/*
 * Runs the enemy side of a slow-motion kill quick-time event and drives the enemy's attack
 * animation chain. Enabling it sets the master time multiplier to 0.2 and eases the parent's
 * SpamBubblesCamera to killCamTr; disabling it (the fight leaving KillQTE, or the level unloading)
 * sets the multiplier back to 1. A press of the QTE button plays the hit move, a flash and the
 * final cutscene. Failed plays the attack move instead, whose blow hits the player; back to idle,
 * the enemy offers the QTE again, and so does the player's revive. The animation callbacks pass the
 * enemy through attack, return and idle, and each one does nothing while this component is disabled.
 */
using UnityEngine;

public class EposQteLogic : Logic 
{

	public MoveData startMove;
	public MoveData attackMove;
	public MoveData beingHitMove;
	public Cutscene finalCutscene;

	public Transform killCamTr;
	public CameraManager.EasingTypes easingType;
	public float easingDuration;
	
	protected GameObject playerGO;
	
	protected Character characterComp;
	protected Character playerCharComp;


	protected CutscenesManager cutscenesManager;
	protected GameplaysManager gameplaysManager;
	protected UIRoot uiRoot;
	protected BattleData currentBattleData;
	protected SpamBubblesCamera bubblesCamera;
    protected CameraManager cameraManager;
	protected float failTime = -1;

	void OnEnable()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

	
		// Every system that reads MasterSource, such as the fireball motion, runs at one fifth
		// speed until OnDisable restores the multiplier.
		TimeManager.Instance.MasterSource.TimeMultiplier = 0.2f;	


		// Reset comes before setting the start transform, so the easing starts fresh toward
		// killCamTr.
		bubblesCamera.OnReset();
		
	
		bubblesCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
		
		OfferQte();
		
	}

	void OnDisable()
	{
		TimeManager.Instance.MasterSource.TimeMultiplier = 1f;
	}

	// The QTE button over the enemy stays up for the battle's QTE time; unpressed, the QTE fails.
	void OfferQte()
	{
		uiRoot.SpawnFlyingButton(transform.position, gameObject, "Signal_OnSnowballButtonPressed", currentBattleData.qteDuration);
		failTime = TimeManager.Instance.MasterSource.TotalTime + currentBattleData.qteDuration;
	}
	
	void Signal_OnSnowballButtonPressed(UIButton button)
	{
		failTime = -1;
		uiRoot.LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
		
		// CurrentMove has to be assigned before OnStartNewMove so that the enemy picks up the new
		// move.
		characterComp.CurrentMove = beingHitMove;
		characterComp.SendMessage("OnStartNewMove");
		

		EffectsManager.Instance.OnCriticalFlash();
		
		cutscenesManager.SendMessage("OnPlayCutscene", finalCutscene);		

	}
	
	void Failed()
	{

		// Hides the remaining QTE buttons so that a late press cannot also trigger success.
		uiRoot.HideAllFlyingButtons();

        uiRoot.LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
		
		characterComp.CurrentMove = attackMove;
		characterComp.SendMessage("OnStartNewMove");
		
		GameAudioManager.Instance.PlaySound("leone1", 1f);
		
	}
	
	
	void ApplyDamage()
	{
		if(!enabled)
			return;

		if(playerCharComp.IsDead)
			return;

		GameplaysManager.HitByBeastData hitData;
		hitData.hitByMove = attackMove as AttackMoveData;
		hitData.beastGO = gameObject;
		hitData.characterComp = characterComp;
		playerGO.SendMessage("OnNotifyHit", hitData);
	}
	

	void OnSpecialOneFinished()
	{

		// A dead enemy stays in its last pose rather than going back to idle.
		if(!enabled || characterComp.IsDead)
			return;

		OnAttackReturnFinished();
		
	}
	
	void OnAttackChargeReady()
	{

		if(!enabled)
			return;

		// Attack chain: charge ready, then attack anim; OnAttackFinished starts the return anim;
		// OnAttackReturnFinished goes to idle.
		characterComp.gameObject.SendMessage("OnStartAttackAnim");
		
	}

	void OnAttackFinished()
	{
		if(!enabled)
			return;

		characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
		
	}

	void OnAttackReturnFinished()
	{
		if(!enabled)
			return;

		characterComp.gameObject.SendMessage("OnIdle");

		// back to idle after a miss, the QTE is offered again while the player stands
		if(!playerCharComp.IsDead)
			OfferQte();
	}

	void OnNotifyPlayerRevive()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

		if(enabled)
			OfferQte();
	}

	void Awake()
	{

		// characterGO comes from Logic. Awake runs before OnEnable, so bubblesCamera is set before
		// OnEnable uses it.
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();


		// Needs an object tagged "GameManagers" that holds CutscenesManager and GameplaysManager.
		GameObject gameManagerGO = GameObject.FindGameObjectWithTag("GameManagers");
		cutscenesManager = gameManagerGO.GetComponent<CutscenesManager>();
		gameplaysManager =  gameManagerGO.GetComponent<GameplaysManager>();
		uiRoot = Manager<UIRoot>.Get();
		// The parent transform must hold the SpamBubblesCamera and BattleData components.
		bubblesCamera = gameObject.transform.parent.GetComponent<SpamBubblesCamera>();
        cameraManager = CameraManager.Instance;
		currentBattleData = gameObject.transform.parent.GetComponent<BattleData>();

	}


	void UpdateShaking()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

	}
	
	void UpdateGrowling()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

	}
	
	
	void Update()
	{
		if(!enabled)
			return;

		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

	
		if (failTime > 0 && currentTime >= failTime)
		{
			failTime = -1;
			Failed();
		}
	}
}
