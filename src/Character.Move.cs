/*
 * Holds the tuning for one attack move: animation state names, timings, hit zones, camera shake,
 * effects and position offsets. When OnEnable runs, it turns the four animation state names into
 * Animator hashes under the base layer. It keeps those hashes in private fields that are exposed
 * only through read-only properties, so code that plays or checks these states compares ints
 * instead of strings.
 */
using UnityEngine;


// Data
public class AttackMoveData : MoveData
{
	public GameObject effectPrefab;
	public float chargeSpeed;
	public float attackSpeed;
	public float returnSpeed;

	public string chargeAnim;
	public string attackAnim;
	public string attackReturnAnim;

	/// <summary>
	/// Filled only by OnEnable, and left at the int default of 0 until it has run.
	/// </summary>
	private int chargeAnimInt;
	private int attackAnimInt;
	private int attackReturnAnimInt;
	public bool crossFadeCharge = true;
	public bool isReverse;
	
	public bool isSecondPartOfCombo;
	public float chargeWaitTime;
	public float whiffLockTime;
	public float hitLockTime;
	public float blockLockTime;
	public bool lockCamera;

	public float rallentyMinCheckTime;
	public float rallentyMaxCheckTime;
	public float firstHitMinTime;
	public float firstHitMaxTime;
	public bool singleLongMove;
	public Character.EvadeDirections correctEvade;
	public Character.EvadeDirections firstHitZone;
	public float secondHitMinTime;
	public float secondHitMaxTime;
	public Character.EvadeDirections secondHitZone;
	public PlayerFightLogic.HitTypes hitType;
	public PlayerFightLogic.HitDirections hitDirection;
	public PlayerFightLogic.PlayerAttackTypes playerAttackType;
	public int shieldDamage;
	public Vector3 targetOffset;
	public Vector3 sourceOffset;
	public float interpDuration;

	public Vector3 targetOffsetAttack;
	public Vector3 sourceOffsetAttack;
	public float interpDurationAttack = 0.8f;
	public float interpDurationReturn = 0.85f;
	public Vector3 sourceOffsetHeavyHit = new Vector3(0f,-0.05f,-0.65f);
	
	public CameraManager.ShakeTypes shakeType = CameraManager.ShakeTypes.None;
	public float shakeIntensity;
	public float shakeDuration;
	public float shakeSmoothStart;
	public float shakeSmoothEnd;
	public GameObject groundSmashFx;
	
	public string beingBlockedAnim;
	public float beingBlockedAnticipation;
	public float beingBlockedEffectTime;
	public Vector3 beingBlockedEffectOffset;
	public float  beingBlockedSpeed = 1f;
	
	public int beingBlockedEffect = -1;
	public int effect = -1;
	public float throwTime = -1;
	public float ammoReloadTime = -1;

	private int beingBlockedAnimInt;
	
	public float effectTime;
	

	public Vector3 effectOffset = Vector3.zero;
	public Vector3 effectLocalOffset = Vector3.zero;
	public string  callbackForCharge;
	public float callbackForChargeDelay;
	
	/// <summary>
	/// Prefixes each state name with "Base Layer." before hashing, so the result is a full-path
	/// hash. For example, an attackAnim of "Slash" hashes "Base Layer.Slash", which is how Unity
	/// identifies a state in its first layer. All four hashes are recomputed on every enable.
	/// </summary>
	void OnEnable() 
	{
		chargeAnimInt = Animator.StringToHash ("Base Layer." + chargeAnim);
		attackAnimInt = Animator.StringToHash ("Base Layer." + attackAnim);
		attackReturnAnimInt = Animator.StringToHash ("Base Layer." + attackReturnAnim);
		
		beingBlockedAnimInt = Animator.StringToHash ("Base Layer." + beingBlockedAnim);
	}
	
	/// <summary>
	/// Read-only views of the cached hashes. If a name field changes after enable, these values
	/// stay stale until OnEnable runs again.
	/// </summary>
	public int ChargeAnimInt { get { return chargeAnimInt; } }
	public int AttackAnimInt { get { return attackAnimInt; } }
	public int AttackReturnAnimInt { get {return attackReturnAnimInt;} }
	public int BeingBlockedAnimInt { get {return beingBlockedAnimInt;} }
	
}
