/*
 * Moves a creature at random inside its spawner's area or, if the spawner locks it, holds it at a
 * battle position facing the player or a target. Awake reads the spawner and picks the mode once.
 * In wander mode, Update calls StartNewMove whenever the master clock passes nextMoveTime.
 * StartNewMove picks a point, hands it to the scripted movement component and schedules the next
 * move or a stop animation. OnEnable and OnDisable reset that schedule.
 */
using UnityEngine;

public class BeastWanderingLogic : Logic
{
	protected CharacterScriptedMovement characterScriptedMovement;
	protected GameObject wanderArea;
	protected Character character;
	protected CharacterAnimator characterAnim;
	protected Vector3 startPosition;
	protected bool rotCompleted = false;
	protected Vector3 targetPos;
	
	/// <summary>
	/// Update only acts when this is positive, so -1 means no move is pending.
	/// </summary>
	protected float nextMoveTime = -1;
	protected float arrivalTime = -1;
	protected bool firstMove = true;
	
	protected float advanceTime = -1;
	protected float advanceAnimTime = -1;
	
	protected bool lookAtPlayer = true;
	
	protected GameObject playerGO;
	
	protected bool stopped = false;

	protected bool lockPosition = false;
	
	public float wanderMoveSpeed = 5f;
	public float stopDuration = 10f;
	public float rotationSpeed = 2.5f;

	protected bool willDoSpecialAnim = false;	
	
	public MoveData wanderMove;	
	public MoveData stopMove;	
	public GenericAnimData idleMove;
	
	public Transform lookAtTarget;

	void StartNewMove()
	{
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		// This turn plays stopMove in place, and the next wander starts stopDuration later.
		if(willDoSpecialAnim)
		{
			character.CurrentMove = stopMove;
			character.SendMessage("OnStartNewMove");
			nextMoveTime = now + stopDuration;
			willDoSpecialAnim = false;			
			return;
		}
	
		stopped = false;
		
		// Each axis is in [-1,1] and is halved to [-0.5,0.5] before TransformPoint, so the point
		// falls inside the area's unit-square footprint in local space.
		Vector3 pos = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
		
		pos = wanderArea.transform.TransformPoint(pos * 0.5f);
		
		targetPos = new Vector3(pos.x, transform.position.y, pos.z);		
		
		Vector3 targetDir = targetPos - transform.position;
		
		float angle = Vector3.Angle(targetDir, transform.forward);
		
		// A point closer than 1.5 or more than 100 degrees off the facing is redrawn once, and the
		// second draw is used without being checked.
		if(targetDir.magnitude < 1.5f || angle > 100)
		{
			pos = new Vector3(UnityEngine.Random.Range(-1f,1f), 0f, Random.Range(-1f,1f));
	
			pos = wanderArea.transform.TransformPoint(pos * 0.5f);	
		}
		
		targetPos = new Vector3(pos.x, transform.position.y, pos.z);
		
		
		// The travel time comes from distance over speed, e.g. 10 units at 5 gives 2 seconds.
		float time = (targetPos - transform.position).magnitude / wanderMoveSpeed;
		arrivalTime = now + time;
		characterScriptedMovement.OnSetScriptedMovement(targetPos, transform.rotation,
	CameraManager.EasingTypes.EaseOutQuad, time, true, 0, true , 0.92f, false);

		// The creature travels, then rests stopDuration plus up to 3 seconds, e.g. 2 + 10 + 1.5 =
		// 13.5 seconds from now.
		nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + stopDuration + time + Random.Range(0f, 3f);
		
		
		// Random.Range with ints excludes the maximum, so this is a 1-in-3 chance. The next call
		// then fires on arrival and takes the stop-animation branch.
		if(stopMove != null && Random.Range(0, 3) == 0)
		{
			willDoSpecialAnim = true;
			nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + time;
		}	
		
		OnAdvanceAnim();
		// Clearing this makes Update turn the creature toward the new target.
		rotCompleted = false;
	
	}

	void OnAdvanceAnim()
	{
		character.CurrentMove = wanderMove;
		character.SendMessage("OnStartNewMove");
		advanceAnimTime = -1;
	}
	void OnAdvance()
	{
		// The time is recomputed from the current position, so the same speed covers the remaining
		// distance.
		float time = (targetPos - transform.position).magnitude / wanderMoveSpeed;
		
		characterScriptedMovement.OnSetScriptedMovement(targetPos, 
			transform.rotation, CameraManager.EasingTypes.EaseOutQuad, time, false, 
		0, true , 0.92f, true);
		advanceTime = -1;
	}

	void OnRespawnBattle()
	{
		enabled = true;
		
		// startPosition is the place Awake settled on, including the battle position in locked
		// mode.
		transform.position = startPosition;
		
		nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		
		willDoSpecialAnim = false;
		
		
	}
	void OnEnable()
	{
		// A dead creature keeps its idle data and schedule untouched.
		if(character.IsDead)
			return;
			
		character.CurrentIdleData = idleMove;
	
		nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		firstMove = true;
		stopped = false;
		willDoSpecialAnim = false;	
	}
	
	void OnDisable()
	{
		// Clearing the timers stops Update from starting a move while disabled.
		nextMoveTime = -1;
		advanceAnimTime = -1;
		advanceTime = -1;
		
		if(!character.IsDead)
		{
			gameObject.SendMessage("OnIstantIdle", SendMessageOptions.DontRequireReceiver);
			characterScriptedMovement.SendMessage("OnStopImmediately", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Awake () 
	{
		characterScriptedMovement = gameObject.GetComponent<CharacterScriptedMovement>();
		character = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		MonsterSpawner monsterSpawner = transform.GetComponentInParent<MonsterSpawner>();
		wanderArea = monsterSpawner.wanderArea;
		
		if(monsterSpawner.lockBeast)
		{
			playerGO = GameManager.Instance.playerGO;
			
			lockPosition = true;
			
			lookAtPlayer = monsterSpawner.lookAtPlayer;
			
			// Without BattleData on the parent, the spawner's battlePrefab is attached at the
			// spawner's origin, and its firstBeastPos is used.
			if(transform.parent.GetComponent<BattleData>() == null)
			{
				monsterSpawner.battlePrefab.transform.parent = monsterSpawner.transform;
				monsterSpawner.battlePrefab.transform.localPosition = Vector3.zero;
				monsterSpawner.battlePrefab.transform.localRotation = Quaternion.identity;
				
				transform.position = 
					monsterSpawner.battlePrefab.GetComponent<BattleData>().firstBeastPos.transform.position;
			}
			else
			{
				transform.position = 
					transform.parent.GetComponent<BattleData>().firstBeastPos.transform.position;
			}
			
			// A locked creature never wanders, so the area object is removed.
			if(wanderArea != null)
			{
				Destroy(wanderArea) ;
				wanderArea = null;
			}
			
		}
		else
		{
			// Only the mesh is removed, so the area is invisible but its transform still bounds
			// the random points.
			Destroy(wanderArea.GetComponent<MeshFilter>());
			Destroy(wanderArea.GetComponent<MeshRenderer>());
		}

		startPosition = transform.position;
	}
	
	void Update () 
	{
		if(! enabled || character.IsDead)
			return;
		
		if( lockPosition)
		{
			if(lookAtPlayer)
			{
				Vector3 playerPos = playerGO.transform.position;
				// Matching the height limits the turn to yaw.
				playerPos.y = transform.position.y;
				transform.LookAt(playerPos);	
			}
			else if(lookAtTarget != null)
				transform.LookAt(lookAtTarget.position);
			
			return;
		}
		
		
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		if(nextMoveTime > 0 && now > nextMoveTime)
		{
			StartNewMove();
		}
		
		if(!rotCompleted)
		{
			UpdateRotation();
		}		
	}

	void UpdateRotation()
	{
		Vector3 targetDirection = (targetPos - transform.position).normalized;
		
		// A normalized vector is either unit length or zero, so this only skips when the target is
		// at the current position.
		if(targetDirection.sqrMagnitude <= 0.1f)
		{
			return;
		}
		
		Quaternion destQ = Quaternion.LookRotation(targetDirection);
		
		Quaternion xzDestQ = new Quaternion(transform.rotation.x, destQ.y, transform.rotation.z, destQ.w);

		if(transform.rotation != xzDestQ)
		{
			
			// Each frame closes a fixed fraction of the remaining angle, e.g. 0.016 × 2.5 = 0.04,
			// so the turn slows as it nears the target and ends when Unity's approximate equality
			// holds.
			transform.rotation = Quaternion.Lerp(transform.rotation, 
			xzDestQ, TimeManager.Instance.MasterSource.DeltaTime * rotationSpeed);
			
		}
		else
		{
			rotCompleted = true;
		}
	}
}
