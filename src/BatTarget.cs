/*
 * A bat that hovers near its start point and flies to random nearby points. When shot, through the
 * OnHit message, it records the kill for achievements and quests. It then falls under physics and
 * has a one-in-three chance of giving a gold coin. While falling, Update waits half a second and
 * then looks for ground below; once it finds ground, EndFall plays the fall effect and destroys
 * the bat. The Dead and Falling flags stop the wandering.
 */
using UnityEngine;

public class BatTarget : MonoBehaviour 
{
	public Animator Anim;
	public LayerMask GroundLayer;
	public Character.ID BatID;
	public bool Wander;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	public GameObject KillEffectPrefab;
	public GameObject FallEffectPrefab;
	
	// Logic
	private Vector3 m_kWanderPos;
	/// <summary>
	/// Start records this pose; Revive returns to it, and every wander target is an offset from it,
	/// not from the current position.
	/// </summary>
	private Vector3 m_kStartPos;
	private Quaternion m_kStartRot;
	private Quaternion m_kRotToReach;
	private float m_fFallTimer;
	private float m_fWanderTimer;
	private float m_fNextWander;
	[HideInInspector]
	public bool Dead;
	[HideInInspector]
	public bool Falling;
	[HideInInspector]
	public bool Fallen;

	void Start()
	{
		m_kStartPos = rigidbody.position;
		m_kStartRot = rigidbody.rotation;
		Revive();
	}

	void OnHit()
	{
		Die();
	}

	/// <summary>
	/// The random start point in the animation keeps several bats from flapping in step. The body
	/// is kinematic with no gravity, so Update moves it by setting its position directly. With
	/// m_fNextWander at 1, the first wander target is picked about 1 s after Revive.
	/// </summary>
	void Revive()
	{
		rigidbody.position = m_kStartPos;
		rigidbody.rotation = m_kStartRot;
		m_kWanderPos = m_kStartPos;
		Anim.Play("stay", 0, Random.Range(0f, 1f));
		Dead = false;
		Falling = false;
		Fallen = false;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		m_fWanderTimer = TimeManager.time;
		m_fNextWander = 1f;
	}

	/// <summary>
	/// Gravity and dynamics now drive the body. A random spin about the vertical axis, between -8
	/// and 8, makes each fall look different. The timer holds back the ground check in Update.
	/// </summary>
	void StartFall()
	{
		Falling = true;
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		rigidbody.AddTorque(new Vector3(0f, Random.Range(-8f, 8f), 0f), ForceMode.Impulse);
		m_fFallTimer = TimeManager.time;
	}

	/// <summary>
	/// Making the body kinematic again stops physics before the object is destroyed. The fall
	/// effect lives on its own for 3 s.
	/// </summary>
	void EndFall()
	{
		Falling = false;
		Fallen = true;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		
		if(FallEffectPrefab != null)
		{
			Destroy(Instantiate(FallEffectPrefab, rigidbody.position, Quaternion.identity) as GameObject, 3f);
		}
		Destroy(gameObject);
	}

	void Die()
	{
		AchievementsManager.Instance.AddStep("KillBats", 1);
		QuestManager.Instance.Notify("KilledEnemy", BatID);

		if(KillEffectPrefab != null)
		{
			Destroy(Instantiate(KillEffectPrefab, rigidbody.position, Quaternion.identity) as GameObject, 3f);
		}
		
		// Dead is set before StartFall, so Update stops wandering from this frame on.
		Dead = true;
		Anim.Play("kill_hit");
		StartFall();
		
		// add < 1 / 3 
		if(Random.Range(0, 3) == 0)
		{
			GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
			EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
			GameData.AddGold(1);	
		}
	}

	void RotateTowardsTarget()
	{
		// rotate towards the target
		Vector3 dir = rigidbody.position - m_kWanderPos;
		if(dir.magnitude > 0f)
			m_kRotToReach = Quaternion.LookRotation(dir);
		// Only the y and w parts of the look rotation are kept, so the bat turns about its
		// vertical axis. If the bat is already at its target, m_kRotToReach keeps its last value
		// rather than calling LookRotation on a zero vector.
		rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, new Quaternion(0f, m_kRotToReach.y, 0f, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
	}
	
	void Update()
	{
		// With the 0.5 s wait, the fall can be seen even when the bat starts within 0.5 units of
		// the ground, where the raycast would hit at once.
		if(Falling && TimeManager.time - m_fFallTimer > 0.5f)
		{
			RaycastHit info;
			if(Physics.Raycast(rigidbody.position, Vector3.down, out info, 0.5f, GroundLayer))
			{
				EndFall();
			}
		}
		
		if(Wander && !Falling && !Dead)
		{
			if(TimeManager.time - m_fWanderTimer > m_fNextWander)
			{
				m_fWanderTimer = TimeManager.time;
				// For example, a WanderFrequency of 2 gives a new target every 2 to 3 s. Each axis
				// is offset by up to ±WanderRadius.
				m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius));
			}
			
			// MoveTowards never goes past the target, so the position in the end equals it exactly
			// and movement stops until the next target.
			if(rigidbody.position != m_kWanderPos)
			{
				rigidbody.position = Vector3.MoveTowards(rigidbody.position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}
		}
	}
}
