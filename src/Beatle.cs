/*
 * A beetle that sits still until it is tapped. The first tap sends it flying up and forward, plays
 * a kill effect and coin sound, and gives one gold and 3 to 5 experience. The object is destroyed
 * 6 s after the tap. Start gives each beetle its own flight speed, from 3 to 4.5.
 */
using UnityEngine;

public class Beatle : MonoBehaviour 
{
	public Animator Anim;
	[HideInInspector] public float Speed;
	public GameObject KillEffectPrefab;
	public bool Wander;
	
	// Logic
	private Vector3 m_kGotoPos;
	private Vector3 m_kStartPos;
	private Quaternion m_kStartRot;
	private Quaternion m_kRotToReach;
	private float m_fTappedTime;
	[HideInInspector]
	public bool Tapped;

	void Start()
	{
		Speed = Random.Range(3f, 4.5f);
		m_kStartPos = transform.position;
		m_kStartRot = transform.rotation;
		Revive();
	}

	void Revive()
	{
		transform.position = m_kStartPos;
		transform.rotation = m_kStartRot;
		Anim.Play("Beatle_Stay", 0, Random.Range(0f, 1f));
		Tapped = false;
		m_fTappedTime = -1f;
	}

	void OnTap()
	{
		// Disallow many taps
		if(Tapped)
			return;
		
		Escape();
	}

	void Escape()
	{
		Tapped = true;
		// The target is 3 units ahead and 10 up, about 10.4 units away. At speeds of 3 to 4.5 the
		// beetle reaches it in roughly 2.3 to 3.5 s, well before the 6 s destroy.
		m_kGotoPos = transform.position + transform.transform.forward * 3f + Vector3.up * 10f; 
		m_fTappedTime = TimeManager.time;
		
		if(KillEffectPrefab != null)
		{
			Destroy(Instantiate(KillEffectPrefab, transform.position, Quaternion.identity) as GameObject, 3f);
		}
		Anim.Play("Beatle_Fly");
		
		GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
		EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
		GameData.AddGold(1);	
		// The integer form of Random.Range leaves out its upper bound, so this gives 3, 4 or 5.
		GameData.AddExp(Random.Range(3, 6));
	}
	
	void RotateTowardsTarget()
	{
		// rotate towards the target
		Vector3 dir = transform.position - m_kGotoPos;
		if(dir.magnitude > 0f)
			m_kRotToReach = Quaternion.LookRotation(dir);
		transform.rotation = Quaternion.Slerp(transform.rotation, new Quaternion(0f, m_kRotToReach.y, 0f, m_kRotToReach.w), TimeManager.deltaTime * 4f);
	}
	
	void Update()
	{		
		if(Tapped)
		{
			if(transform.position != m_kGotoPos)
			{
				transform.position = Vector3.MoveTowards(transform.position, m_kGotoPos, TimeManager.deltaTime * Speed);
				RotateTowardsTarget();
			}
			
			// Destruction is timed from the tap, whether or not the beetle has reached its target.
			if(TimeManager.time - m_fTappedTime > 6f)
			{
				Destroy(gameObject);
			}
		}
	}
}
