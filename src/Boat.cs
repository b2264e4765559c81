/*
 * Floats the object on the ocean surface and rocks it from side to side. Each Update eases its
 * height toward the water height and eases the roll angle from startRoll to rollTo, flipping the
 * target's sign whenever a swing finishes. OnEnable starts a gentle 3-degree roll. A player or
 * beast hit starts a strong 9-degree swing, followed by a return phase in which each swing shrinks
 * and the swing time drifts back toward its base value. Hits and random timers also play water
 * particles and sounds.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using SBS.Math;

public class Boat : MonoBehaviour {

	protected GameplaysManager gameplayManager;

	protected BattleData currentBattleData;
	
	/// <summary>
	/// Left keeps a positive roll target, right negates it, and none picks the sign at random.
	/// </summary>
	public enum RollStartDir {left, right, none};

	protected float baseRoll = 3f;
	public float Roll {
		get { return roll; }
	}

	protected float baseRollSmoothTime = 1.2f;
	protected float rollSmoothTime = 1f;
	protected Ocean ocean;
	
	protected float oceanYTarget;

	protected float currentOceanY;

	protected float smoothDampVel;

	protected float roll;

	protected float rollTo;

	protected float rollSmoothDampVel;

	protected Quaternion baseRotation;

	protected float rollStartTime = -1f;
	protected float rollWaitFactor = 1f;
	
	protected bool returnToNormalRoll = false;
	protected float startRoll = 0f;

	/// <summary>
	/// A value of zero or less means no return phase is running; Update checks this with "&gt; 0"
	/// and sets it back to -1 when the phase ends.
	/// </summary>
	protected float toNormalRollStartTime = -1f;

	protected float toNormalDuration = 6f;

	protected float easingDuration = 1f;
	protected bool finishedRollReturn = false;
	protected bool finishedDurationReturn = false;

	protected float strongEasingDuration = 1f;
	public ParticleSystem boatBigEffectFront;
	public ParticleSystem boatBigEffectBack;
	public ParticleSystem boatSmallEffectFront;
	public ParticleSystem boatSmallEffectBack;
	
	public GameObject boatBrokenGO;
	
	protected float nextSmallBoatEffectTime = -1f;
	protected bool isDestroyed = false;
	public bool IsDestroyed {
		get{ return isDestroyed;}
	}

	private void OnEnable () {		
		isDestroyed = false;
		ocean = Ocean.Instance;
		boatBrokenGO.SetActive(false);


		OnStartRoll();
	}

	/// <summary>
	/// Hides this object and shows the broken model in its place, so Update stops running for the
	/// intact boat.
	/// </summary>
	private void OnDestroyBoat(){
		
		gameObject.SetActive(false);

		boatBrokenGO.SetActive(true);
		boatBrokenGO.GetComponent<Animator>().Play("Destroy");
		isDestroyed = true;
	}

	private void OnBeastGroundHit(){
		OnStartRollStrong(RollStartDir.none);
	}

	/// <summary>
	/// Left-side hits give a positive target and right-side hits a negative one; a centre-centre
	/// hit picks a random side, and any other direction does nothing.
	/// </summary>
	private void OnPlayerHit(PlayerFightLogic.HitDirections hitDir){
		switch(hitDir){
			case PlayerFightLogic.HitDirections.CenterCenter:{
				OnStartRollStrong(RollStartDir.none);
				break;
				
			}
			case PlayerFightLogic.HitDirections.CenterLeft:{
				OnStartRollStrong(RollStartDir.left);
				break;
			}
			case PlayerFightLogic.HitDirections.CenterRight:{
				OnStartRollStrong(RollStartDir.right);
				break;
			}
			case PlayerFightLogic.HitDirections.LeftLeft:{
				OnStartRollStrong(RollStartDir.left);
				break;
			}
			case PlayerFightLogic.HitDirections.RightRight:{
				OnStartRollStrong(RollStartDir.right);
				break;
			}

		}
	}
	private void OnStartRoll(){
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		rollStartTime = currentTime;
		// Makes the first small splash fire on the next Update.
		nextSmallBoatEffectTime = currentTime;

		startRoll = roll;
		rollTo = baseRoll;
		rollSmoothTime = baseRollSmoothTime;
		easingDuration = 1.25f;
	}
	private void OnStartRollStrong(RollStartDir rollStartDir){
		rollStartTime = TimeManager.Instance.MasterSource.TotalTime;
		// Strong swing target in degrees; for example, a right hit turns it into -9.
		rollTo = 9;
		startRoll = roll;


		if(currentBattleData.CurrentSliceIdx == 2){
			boatBigEffectBack.Play();
		}else{
			boatBigEffectFront.Play();
		}
		switch (rollStartDir)
		{
			case RollStartDir.left:
				
				break;
			case RollStartDir.right:
				rollTo *= -1;
				break;	
			case RollStartDir.none:
				if(UnityEngine.Random.Range(0, 2) == 0){
					rollTo *= -1;
				}
				break;
		}

		// Strong swings take 0.5 s, and strongEasingDuration keeps this as the starting point for
		// the drift back in Update.
		easingDuration = 0.5f;
		strongEasingDuration = easingDuration;
		toNormalRollStartTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		finishedRollReturn = false;
		finishedDurationReturn = false;
		GameAudioManager.Instance.PlaySoundRange("water_hit",3);
	}

	// Use this for initialization
	void Awake () {
		ocean = Ocean.Instance;
		gameplayManager = GameplaysManager.Instance;

		// Needs a BattleData on the parent; its CurrentSliceIdx chooses front or back effects.
		currentBattleData = transform.parent.GetComponent<BattleData>();
		// Captured once so that each frame's roll replaces the last one instead of adding to it.
		baseRotation = transform.rotation;
		isDestroyed = false;
	}


	private void Start(){
	}

	private void UpdateSmallBoatEffect(){
		float ct = TimeManager.Instance.MasterSource.TotalTime;

		if(nextSmallBoatEffectTime >= 0 && ct > nextSmallBoatEffectTime){
			
			if(currentBattleData.CurrentSliceIdx == 2){
				boatSmallEffectFront.Play();
			}else{
				boatSmallEffectBack.Play();
			}


			// Next splash comes 1.05 to 3.55 s later, with pitch between 0.3 and 0.91.
			nextSmallBoatEffectTime = ct + 1.05f + UnityEngine.Random.Range(0f, 2.5f);

			float pitch = 0.3f + UnityEngine.Random.Range(0f, 0.61f);
			GameAudioManager.Instance.PlaySoundRange("water_splash", 8, pitch);
		}
	}

	// Update is called once per frame
	void Update () {
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		float ct = TimeManager.Instance.MasterSource.TotalTime;

		if(ocean == null){
			return;
		}

		float waterH = ocean.GetWaterHeightAtLocation(transform.position.x, transform.position.z);

		UpdateSmallBoatEffect();

		// Smooths bobbing: at dt 0.016 the height closes about 6.4% of the gap each frame.
		currentOceanY = Mathf.Lerp(currentOceanY, waterH, dt*4);

		Vector3 up = new Vector3(transform.position.x, currentOceanY, transform.position.z);
		transform.position = up;
		

		
		roll = SBSEasing.EaseInOutQuad((ct - rollStartTime), startRoll, rollTo - startRoll, easingDuration);

		

		// A swing has ended. In the return phase each new target loses 2 degrees until it reaches
		// baseRoll; a 9 hit gives targets 9, -7, 5, -3, then 3, which sets finishedRollReturn.
		if(ct - rollStartTime >= easingDuration){

			rollTo *= -1;
			
			float signRoll = Mathf.Sign(rollTo);

			rollStartTime = ct;
			// Starting from the current angle keeps the motion continuous across swings.
			startRoll = roll;

			if(toNormalRollStartTime > 0){
				float absRTo = Mathf.Abs(rollTo);
				if(absRTo > Mathf.Abs(baseRoll)){
					rollTo = absRTo - 2f;
				}else{
					rollTo = baseRoll;
					finishedRollReturn = true;
				}
				rollTo *= signRoll;
			}
			
		}

		if(toNormalRollStartTime > 0){
			float pToNormal = (ct - toNormalRollStartTime);
			// Lerp clamps its factor. The swing time stays at 0.5 s during the first 0.5 s, when
			// the factor is negative, then grows to 1.2 s over the next 6 s.
			easingDuration = Mathf.Lerp(strongEasingDuration, baseRollSmoothTime, pToNormal/toNormalDuration);
			if(pToNormal >= toNormalDuration){
				finishedDurationReturn = true;
			}

			// The phase ends only when the time has run out and the swings have shrunk to
			// baseRoll.
			if(finishedDurationReturn && finishedRollReturn){
				Debug.Log("finish" + easingDuration + "roll" + rollTo);
				toNormalRollStartTime = -1f;
			}
		}

		Quaternion addedRoll = Quaternion.AngleAxis(roll, transform.forward);
		transform.rotation = baseRotation * addedRoll;
		
	}
}
