/*
 * Makes a character with a CharacterController follow Target. It turns toward the target's yaw and
 * walks toward a point 3 units to the target's left while farther than MIN_DISTANCE. It jumps near
 * the target when it is too far or TeleportInstant is set. Each frame it sets IsMoving and the
 * rotation flags, calls ElennaStop during cutscenes unless lookAtPlayerInCutscene is set, and
 * pushes the controller down in LateUpdate.
 */
using UnityEngine;

public class Follower : MonoBehaviour 
{
	public Transform Target;
	public float SPEED;
	public float MIN_DISTANCE;
	public float TELEPORT_DISTANCE;
	public bool StayStill;
	public bool TeleportInstant;
	public bool lookAtPlayerInCutscene;
	
	[HideInInspector]
	public bool IsMoving;
	[HideInInspector]
	public bool IsRotatingLeft;
	[HideInInspector]
	public bool IsRotatingRight;


	private CharacterController m_pController;
	private float m_fOldRotationY;
	private float m_fRotPassed;
	private Quaternion m_kRotToReach;

	private void Awake()
	{
		m_pController = GetComponent<CharacterController>();
		IsMoving = false;
		RotateTowardsTarget();
	}


	private void RotateTowardsTarget()
	{
		Vector3 kDir = (transform.position - Target.position) * -1;
		
		m_kRotToReach = Quaternion.LookRotation( kDir );
		// Only the y and w quaternion components are kept, and Slerp moves 3×deltaTime of the way
		// on each call.
		transform.rotation = Quaternion.Slerp( transform.rotation, new Quaternion(0.0f, m_kRotToReach.y, 0.0f, m_kRotToReach.w ), TimeManager.deltaTime * 3.0f );
	}


	private void Update()
	{
		Vector3 kDir;
		if( CutscenesManager.Instance.InCutscene() && !lookAtPlayerInCutscene )
		{
			WorldGame.Instance.ElennaNPC.ElennaStop();
			return;
		}
		
		if( !m_pController.enabled )
		{
			IsMoving = false;
			return;
		}

		IsMoving = false;
		IsRotatingLeft = false;
		IsRotatingRight = false;

		if( Target == null )
			return;

		float fOrgRotationY = m_kRotToReach.y;
		float fOrgRotationW = m_kRotToReach.w;

		kDir = (Target.position - transform.position).normalized;


		float fNewRotationY = Quaternion.FromToRotation( Vector3.forward, kDir ).eulerAngles.y;
		float fRotDif = ( m_fOldRotationY - fNewRotationY );

		m_fRotPassed += fRotDif;

		// A yaw change over 1° flags a turn, e.g. old 10° and new 15° gives -5, which sets
		// IsRotatingRight.
		if( fRotDif < -1 )
		{
			IsRotatingLeft = false;
			IsRotatingRight = true;
			m_fRotPassed = 0.0f;
		}
		else
		if( fRotDif > 1 )
		{
			IsRotatingLeft = true;
			IsRotatingRight = false;
			m_fRotPassed = 0.0f;
		}

		RotateTowardsTarget();

		m_fOldRotationY = fNewRotationY;

		// The rounded squared distance is compared with squared thresholds, e.g. MIN_DISTANCE 2
		// starts moving once the value exceeds 4.
		float fFloatDif = Mathf.Round( Vector3.SqrMagnitude(Target.position - transform.position) );

		if( fFloatDif > MIN_DISTANCE * MIN_DISTANCE )
			Move();

		if( TeleportInstant || ( !StayStill && fFloatDif > TELEPORT_DISTANCE * TELEPORT_DISTANCE) )
		{
			TeleportInstant = false;
			// Places the follower behind the target by MIN_DISTANCE plus 0.5, 1.5 units up and 2.5
			// units to its right.
			transform.position = Target.position - Target.forward * (MIN_DISTANCE + 0.5f) + Vector3.up * 1.5f + Target.right * 2.5f;
			Move();
		}
	}

	private void Move()
	{
		if( !StayStill )
		{
			IsMoving = true;
			// The step is the gap to the goal times SPEED×deltaTime, so the follower slows as it
			// closes in; rotation flags survive only on frames without a Move.
			m_pController.Move( -( transform.position - (Target.position + Target.transform.right * -3.0f)) * SPEED * TimeManager.deltaTime );
		}

		IsRotatingLeft = false;
		IsRotatingRight = false;
	}

	private void LateUpdate()
	{
		if( !m_pController.enabled )
			return;
		
		m_pController.SimpleMove( Vector3.down * WorldGame.GRAVITY * TimeManager.deltaTime * 6.0f );
	}
}
