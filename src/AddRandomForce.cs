/*
 * Pushes the transform along a randomly scaled offset for Duration seconds after each enable, then
 * switches itself off; re-enabling starts a new timer and a new draw.
 */
using UnityEngine;


public class AddRandomForce : MonoBehaviour
{
	public float Duration;
	
	public float Force_X;
	public float Force_Y;
	public float Force_Z;
	
	private float m_fForceX = 0;
	private float m_fForceY = 0; 
	private float m_fForceZ = 0;
	
	private float m_fTimer;
	
	void OnEnable()
	{
		m_fTimer = Time.time;
		Random.seed = GetInstanceID();
		// Each axis draws between the value and double it (Force_X 3 gives 3 to 6), after seeding
		// Unity's shared generator from this instance's ID.
		m_fForceX = Random.Range(Force_X, Force_X * 2);
		m_fForceY = Random.Range(Force_Y, Force_Y * 2);
		m_fForceZ = Random.Range(Force_Z, Force_Z * 2);
	}

	void Update()
	{
		if(Time.time - m_fTimer > Duration)
		{
			this.enabled = false;
			return;
		}
		
		Vector3 targetForce = transform.position + new Vector3(m_fForceX, m_fForceY, m_fForceZ);
		// Lerping toward position plus force moves Duration times deltaTime of the force each
		// frame: Duration 2, deltaTime 0.02 and force 5 move 0.2 units.
		transform.position = Vector3.Lerp(transform.position, targetForce, this.Duration * Time.deltaTime);
		
	}
	
}
