/*
 * A mosquito enemy that hovers kinematically around its spawn point. Start records the rigidbody's
 * starting pose, and Revive restores that pose with gravity off and kinematic on. While Wander is
 * set and the mosquito is neither falling nor dead, Update picks a random point in a cube around
 * the start at intervals and moves and turns toward it. OnHit calls Die, which notifies quests,
 * may spawn a kill effect, sometimes awards a coin, then destroys the object.
 */
using UnityEngine;

public class Mosquito : MonoBehaviour {
	
	public Animator Anim;
	public LayerMask GroundLayer;
	
	public bool Wander;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	
	public GameObject KillEffectPrefab;
	public GameObject FallEffectPrefab;
	
	Vector3 m_kWanderPos;
	Vector3 m_kStartPos;
	Quaternion m_kStartRot;
	Quaternion m_kRotToReach;
	float m_fFallTimer;
	float m_fWanderTimer;
	float m_fNextWander;
	
	[HideInInspector] public bool Dead;
	[HideInInspector] public bool Falling;
	[HideInInspector] public bool Fallen;
	
	void Start(){
		m_kStartPos = rigidbody.position;
		m_kStartRot = rigidbody.rotation;
		Revive();
	}
	
	void OnHit(){
		Die();
	}
	
	void Revive(){
		rigidbody.position = m_kStartPos;
		rigidbody.rotation = m_kStartRot;
		Anim.Play("stay", 0, Random.Range(0f, 1f));
		Dead = false;
		Falling = false;
		Fallen = false;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		m_fWanderTimer = TimeManager.time;
		// Since the wander target starts at the start position, the first new target is picked one
		// second after reviving.
		m_fNextWander = 1;
		m_kWanderPos = m_kStartPos;
	}
	
	void Die(){
		QuestManager.Instance.Notify("KilledEnemy", Character.ID.Mosquito);
		
		if (KillEffectPrefab != null){
			// The effect instance is destroyed three seconds after it spawns.
			Destroy(Instantiate(KillEffectPrefab, rigidbody.position, Quaternion.identity) as GameObject, 3);
		}
		
		Dead = true;
		
		// The integer range 0–2 gives one chance in three to drop a coin and add 1 gold.
		if (Random.Range(0, 3) == 0){
			GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
			EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
			GameData.AddGold(1);
		}
		
		Destroy(gameObject);
	}
	
	void RotateTowardsTarget(){
		// A zero-length vector keeps the previous rotation target, since LookRotation needs a
		// nonzero direction.
		Vector3 kMoveVec = (rigidbody.position - m_kWanderPos);
		if (kMoveVec.magnitude > 0){
			m_kRotToReach = Quaternion.LookRotation(kMoveVec);
		}
		// Only the y and w components are kept, so pitch and roll are dropped and the turn is
		// about the vertical axis only.
		rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, new Quaternion(0, m_kRotToReach.y, 0, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
	}
	
	void Update () {
		if (Wander && !Falling && !Dead){
			if (TimeManager.time - m_fWanderTimer > m_fNextWander){
				m_fWanderTimer = TimeManager.time;
				// The next wait runs from WanderFrequency to 1.5 times it; for example, 2 gives
				// 2–3 s. Each axis of the offset lies within ±WanderRadius.
				m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius));
			}
			if (rigidbody.position != m_kWanderPos){
				rigidbody.position = Vector3.MoveTowards(rigidbody.position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}
		}
	}
}
