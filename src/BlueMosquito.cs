/*
 * A mosquito that hovers around its start point just as the bat does. When shot, it dies at once
 * instead of falling. Die records the kill for achievements and quests and plays the kill effect.
 * It then always gives one gem with the diamond sound and destroys the object. Start records the
 * anchor pose, and Revive puts the body in the kinematic hover state that Update's wander movement
 * needs.
 */
using UnityEngine;

public class BlueMosquito : MonoBehaviour 
{
	public Animator Anim;
	public bool Wander;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	public GameObject KillEffectPrefab;
	
	// Logic
	private Vector3 m_kWanderPos;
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
	/// The body is kinematic with no gravity, so wandering sets its position directly. With
	/// m_fNextWander at 1, the first target comes about 1 s after Revive.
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
	/// Unity runs Destroy at the end of the frame, so every step here still runs. Dead stops any
	/// further wander updates.
	/// </summary>
	void Die()
	{
		AchievementsManager.Instance.AddStep("KillBlueMosquitos", 1);
		QuestManager.Instance.Notify("KilledEnemy", Character.ID.BlueMosquito);

		if(KillEffectPrefab != null)
		{
			Destroy(Instantiate(KillEffectPrefab, rigidbody.position, Quaternion.identity) as GameObject, 3f);
		}
		
		Dead = true;
		GameAudioManager.Instance.PlaySound("get_diamond", 0.75f);
		EffectsManager.Instance.AddGemCoin(gameObject.transform.position, 1, 0.3f);
		GameData.AddGems(1);	
		Destroy(gameObject);
	}

	void RotateTowardsTarget()
	{
		// rotate towards the target
		Vector3 dir = rigidbody.position - m_kWanderPos;
		if(dir.magnitude > 0f)
			m_kRotToReach = Quaternion.LookRotation(dir);
		rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, new Quaternion(0f, m_kRotToReach.y, 0f, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
	}
	
	void Update()
	{		
		if(Wander && !Falling && !Dead)
		{
			if(TimeManager.time - m_fWanderTimer > m_fNextWander)
			{
				m_fWanderTimer = TimeManager.time;
				// A new target comes every WanderFrequency to 1.5 times that. For example, a
				// frequency of 4 gives 4 to 6 s.
				m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				// Horizontal offsets use WanderRadius. The vertical offset uses the integer form
				// of Random.Range, so it is -1 or 0 units.
				m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius, WanderRadius), Random.Range(-1, 1), Random.Range(-WanderRadius, WanderRadius)); 
			}
			
			if(rigidbody.position != m_kWanderPos)
			{
				// MoveTowards stops exactly on the target, so the position check above ends the
				// movement once it gets there.
				rigidbody.position = Vector3.MoveTowards(rigidbody.position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}
		}
	}
}
