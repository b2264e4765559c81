/*
 * Once a random 2–4 s have passed since being enabled, shows or hides every child according to
 * whether the player is closer than VisibleDistance.
 */
using UnityEngine;

public class CulledObject : MonoBehaviour
{
	public float VisibleDistance;
	
	private float m_fUpdateTime;
	private float m_fCullTime;

	private void OnEnable()
	{
		m_fUpdateTime = TimeManager.time;
		m_fCullTime = Random.Range(2f, 4f);
	}

	private void Update()
	{
		if(TimeManager.time - m_fUpdateTime > m_fCullTime)
		{
			bool bVisible = false;
			Vector3 kDif = WorldGame.Instance.Player.transform.position - transform.position;
			bVisible = kDif.magnitude < VisibleDistance;

			foreach( Transform child in transform )
			{
				if( transform == child )
					continue;
				
				child.gameObject.SetActive( bVisible );
			}
		}
	}
}
