/*
 * Animates a spawned coin or gem. SetPosToReach picks a random point above it, and Update eases
 * the coin up to that point. It then drops toward a spot 1.4 units lower with an accelerating
 * fall, spinning the whole time. OnEnable resets the motion, so a reused object starts over, and
 * nothing moves until SetPosToReach is called.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public int Value;
	public bool isGem;

	private MeshRenderer m_pRenderer;
	private float m_fTimer;
	private Vector3 m_kPosToReach, m_kPosToReach2, m_kVel;
	private Vector3 startScale;

	private bool m_bFalling;
	private float m_fGravity;


	private bool posBeenSet = false;
	private float startFallTimer;

	void Awake()
	{
		startScale = transform.localScale;

	}

	void OnEnable()
	{
		this.transform.localScale = Vector3.zero;
		m_fTimer = TimeManager.Instance.MasterSource.TotalTime;
		posBeenSet = false;

		m_fGravity = 0.1f;
		m_bFalling = false;
		m_kVel = Vector3.zero;
	
		this.transform.localScale = startScale;
	}

	public void SetPosToReach( float lateralOffset )
	{
		if(isGem)
		{
			m_kPosToReach = this.transform.position + new Vector3(Random.Range(-lateralOffset, lateralOffset), Random.Range(2.3f, 2.55f), Random.Range(-0.35f, 0.35f));
			this.transform.LookAt(WorldGame.Instance.Cam.transform.position);
		}
		else
		{
			m_kPosToReach = this.transform.position + new Vector3(Random.Range(-lateralOffset, lateralOffset), Random.Range(1.77f, 2.5f), Random.Range(-0.35f, 0.35f));
		
		}
		m_kPosToReach2 = m_kPosToReach + (Vector3.down * 1.4f);
		posBeenSet = true;
	}

	void Update()
	{
		if(!posBeenSet) return;
	
		if(isGem)
			transform.Rotate( new Vector3(181.0f * TimeManager.Instance.MasterSource.DeltaTime, 181.0f * TimeManager.Instance.MasterSource.DeltaTime, 241.0f * TimeManager.Instance.MasterSource.DeltaTime) );
		else
			transform.Rotate( new Vector3(0.0f, 181.0f * TimeManager.Instance.MasterSource.DeltaTime, 0.0f) );
		
		// Each frame covers 6×DeltaTime of the remaining gap, e.g. 12% at 0.02 s per frame, so the
		// rise slows near the target.
		if( !m_bFalling )
			transform.position = Vector3.Lerp( transform.position, m_kPosToReach, 6.0f * TimeManager.Instance.MasterSource.DeltaTime );
		
		if(Vector3.Distance(transform.position, m_kPosToReach) < 0.1f)
		{
			// Falling stays set until the next OnEnable, so the coin never climbs back once it has
			// come within 0.1 units.
			m_bFalling = true;
			startFallTimer = TimeManager.time;
		}

		if( m_bFalling )
			transform.position = Vector3.SmoothDamp( transform.position, m_kPosToReach2, ref m_kVel, 35.0f * TimeManager.Instance.MasterSource.DeltaTime );
		
		if( m_bFalling )
		{
			m_kVel = new Vector3(m_kVel.x, m_kVel.y - m_fGravity, m_kVel.z);
			// Gravity grows by 5.6×DeltaTime of itself each frame, e.g. 0.1 becomes 0.1112 at 0.02
			// s, so the damped velocity is pulled down ever harder.
			m_fGravity += m_fGravity * TimeManager.Instance.MasterSource.DeltaTime * 5.6f;
		}				
	}
}
