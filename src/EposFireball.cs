/*
 * Moves a pooled fireball from a start transform toward a target and decides on contact whether it
 * hits the player or is avoided. Throw resets the state and starts the flight. Update then speeds
 * the ball up along a fixed direction on the TimeManager master clock and deactivates the object
 * once the end time passes. OnTriggerEnter either sends a hit to the player and ends the flight,
 * or lets the ball fly on for one more second. A target whose name contains "left" or "right" is a
 * side throw and uses different dodge rules and a higher acceleration.
 */
using UnityEngine;


public class EposFireball : MonoBehaviour
{

	/// <summary>
	/// Unit direction fixed in Throw, so the ball flies straight and does not follow a target that
	/// moves.
	/// </summary>
	protected Vector3 throwDir;

	protected float currentSpeed;
	public float acc;

	protected float throwStartTime;
	/// <summary>
	/// Negative values for the start or end time mean inactive; Update checks for values above
	/// zero.
	/// </summary>
	protected float throwEndTime = -1.0f;

	protected float  currentDownAcc;

	public float startSpeed = 3.0f;
	public float downAcc = 1.0f;
	
	public AttackMoveData attackMoveData;

	protected GameObject playerGO;
	protected Character playerCharComp;
	protected GameplaysManager gameplaysManager;
	protected Transform currentTargetTr;
	
	public GameObject gfxMdl;
	public ParticleSystem TrailFX;

	/// <summary>
	/// Inspector acc, captured in Awake so that the side-throw boost added in Throw does not pile
	/// up over reuses.
	/// </summary>
	protected float baseAcc;

	protected bool bouncing;
	protected bool isPlayerDagger; 
	protected bool isQteProjectile;

	void OnTriggerEnter(Collider other)
	{

		// Only colliders whose name contains "projectiles_collider" count; every other trigger is
		// ignored.
		if(!other.name.Contains("projectiles_collider"))
			return;

		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

		bool touchPlayer = false;

        if (!((Object)currentTargetTr).name.Contains("left") && !((Object)currentTargetTr).name.Contains("right"))
        {
            // && binds tighter than ||, so KillQTE avoids the ball only for non-QTE projectiles;
            // evading, being hit while evading, or a cutscene avoid it in any mode.
            touchPlayer = playerCharComp.IsEvading() || playerCharComp.IsHitDuringEvading() || gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.KillQTE && !isQteProjectile || gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Cutscene;
        }
        else
        {
            Debug.Log("left or right ball" + ((Object)currentTargetTr).name.Contains("left"));
            // A side ball goes through only when the player is at maximum evade toward that same
            // side; in any other state it passes.
            bool touchPlayerNew = !((Object)currentTargetTr).name.Contains("left") ? playerCharComp.IsEvadingMax() && playerCharComp.EvadingDir == Character.EvadeDirections.Right : playerCharComp.IsEvadingMax() && playerCharComp.EvadingDir == Character.EvadeDirections.Left;
            touchPlayer = !touchPlayerNew;

        }
		if(touchPlayer)
		{
			// An avoided ball keeps flying and expires one second later, with no hit sent.
			throwEndTime = TimeManager.Instance.MasterSource.TotalTime+1; 
			if(playerCharComp.IsEvading())
				gameplaysManager.SendMessage("OnComboEvade"); 


			return;

		}
		
		GameplaysManager.HitByBeastData hbData;
		hbData.beastGO = null;
		hbData.hitByMove = attackMoveData;
		hbData.characterComp = null;
		
		playerGO.SendMessage("OnNotifyHit", hbData);

		if(playerCharComp.IsBlocking())
			throwEndTime = currentTime;
		else
		{
			// Stops forward movement at once; a blocked ball moves for this frame only, because
			// both cases end now.
			throwStartTime = -1;
			throwEndTime = currentTime;
		}
	}
	
	
	public void Throw(Transform startTr, Transform targetPos)
	{
        UnityEngine.Debug.Log("THROW FIREBALL" + targetPos.name);

        gfxMdl.SetActive(true);
		
		bouncing = false;
		isPlayerDagger = false;
		
		currentTargetTr = targetPos;
		// Kinematic, so physics does not move it; all motion comes from Update.
		rigidbody.isKinematic = true;
		transform.position = startTr.position;
		transform.rotation = startTr.rotation;
		throwDir = (targetPos.position - transform.position).normalized;

		acc = baseAcc;
        if (((Object)targetPos).name.Contains("left") || ((Object)targetPos).name.Contains("right"))
        {
            acc += 4.2f;
        }
		currentSpeed = startSpeed;
		currentDownAcc = 0.0f;
		throwStartTime = TimeManager.Instance.MasterSource.TotalTime;
		
		// Longest flight is five seconds of master-clock time if nothing is touched.
		throwEndTime = throwStartTime + 5.0f;
		
	
	}
	
	void Awake()
	{
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();
		gameplaysManager = GameplaysManager.Instance;
		baseAcc = acc;

	}

	void Update()
	{

		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		//FORWARD movement 
		if(throwStartTime > 0)
		{
		
			float deltaT = TimeManager.Instance.MasterSource.DeltaTime;
			
			// Speed rises linearly: with startSpeed 3 and acc 2, it is 5 after one second.
			currentSpeed += acc*deltaT;
			transform.position += throwDir*currentSpeed*deltaT;
			
			//DOWN movement
			if(currentTime - throwStartTime > 0.1f )
			{
				// Descent only applies while bouncing and after the first 0.1 s; its speed grows
				// by downAcc per second.
				float distFromGround = 580;		
				if(bouncing)
				{
					distFromGround *= -1.5f;
					
					transform.position += Vector3.down*currentDownAcc*(deltaT);
					currentDownAcc += downAcc*deltaT;
					
				}
				
			}

			
			transform.LookAt(transform.position + throwDir);
		}
		
		//TERMINATE
		if((throwEndTime > 0) && (currentTime >=throwEndTime) )
		{
			// Resets both times so that a later Throw starts from a clean state.
			gfxMdl.SetActive(false);
			throwStartTime = -1;
			throwEndTime = -1;
			gameObject.SetActive(false);
		}
		
	}
}
