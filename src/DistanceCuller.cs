/*
 * Regularly activates items near FocalPoint and deactivates the rest. The items are the children
 * of each ItemsGroup entry plus each entry of Items, gathered once in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistanceCuller : MonoBehaviour
{
	public Transform FocalPoint;
	public float Distance;
	public float UpdateTimer;
	public Transform[] ItemsGroup;
	public Transform[] Items;

	private List< Transform > m_kAllItems = new List<Transform>();
	private float m_fTimer;
	private int m_iLen;



	void Start ()
	{
		m_fTimer = TimeManager.time;

		for(int i = 0; i < ItemsGroup.Length; i++)
		{
			foreach( Transform child in ItemsGroup[ i ] )
			{
				if( child != ItemsGroup[ i ] )
					m_kAllItems.Add( child );
			}
		}

		for(int i = 0; i < Items.Length; i++)
			m_kAllItems.Add( Items[ i ] );

	
		m_iLen = m_kAllItems.Count;
	}
	
	void Update()
	{

		if( TimeManager.time - m_fTimer > UpdateTimer )
		{
			// The next check comes after UpdateTimer plus up to 0.2 s, e.g. 1 s and a roll of 0.1
			// gives 1.1 s.
			m_fTimer = TimeManager.time + Random.Range( 0.0f, 0.2f );
			
			for( int i = 0; i < m_iLen; ++i )
			{
				if( m_kAllItems[i] == null )
				{
					// Destroyed items are dropped and the index is stepped back, so the entry that
					// shifts down is not skipped.
					m_kAllItems.Remove( m_kAllItems[i] );
					--m_iLen;
					--i;
				}
				else
				{
					bool bResult = Vector3.SqrMagnitude(FocalPoint.position - m_kAllItems[ i ].position) < Distance * Distance;
					m_kAllItems[ i ].gameObject.SetActive( bResult );
				}
				
			}
		}
		
	}
}
