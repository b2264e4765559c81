/*
 * Collects callbacks from anywhere through the static Call overloads and runs them later in one
 * batch on this component. A batch runs in each FixedUpdate that has pending calls, when the
 * application pauses, and on quit. Each batch first waits for the database to finish committing,
 * runs the queued calls in order, then commits the database once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayedCallsManager : MonoBehaviour 
{
	public delegate void 	DelayedCallFunction();
	
	public delegate void DelayedCallFunctionWithParams( string strKey, string strValue);
	
	/// <summary>
	/// Holds either a plain callback or a key/value callback with its arguments; Call runs
	/// whichever one was set.
	/// </summary>
	private class DelayedCall
	{
		private DelayedCallFunction 					m_pFunction = null;
		
		private DelayedCallFunctionWithParams 			m_pFunctionWithParams = null;
		private string									m_strKey;
		private string 									m_strValue;
		
		public DelayedCall(DelayedCallFunction pFunction) : base()
		{
			m_pFunction = pFunction;
		}
		
		public DelayedCall(DelayedCallFunctionWithParams pFunction, string strKey, string strValue)
		{
			m_pFunctionWithParams = pFunction;
			m_strKey = strKey;
			m_strValue = strValue;
		}
		
		public void Call( DelayedCallsManager pManager )
		{
			if( m_pFunction != null )
				m_pFunction();
			else if( m_pFunctionWithParams != null )
				m_pFunctionWithParams( m_strKey, m_strValue );
		}
	};
	
	/// <summary>
	/// Static, so calls can be queued before any instance exists; they run only when some instance
	/// flushes the queue.
	/// </summary>
	private static Queue< DelayedCall > m_kCalls = new Queue<DelayedCall>();
	
	public static void Call( DelayedCallFunction pFunction )
	{
		DelayedCall pCall = new DelayedCall( pFunction );
		m_kCalls.Enqueue( pCall );
	}
	
	
	public static void Call( DelayedCallFunctionWithParams pFunction, string strKey, string strValue )
	{
		DelayedCall pCall = new DelayedCall( pFunction, strKey, strValue );
		m_kCalls.Enqueue( pCall );
	}
	
	
	private void FixedUpdate()
	{		
		if( m_kCalls.Count > 0 )
			FlushCalls();
	}
	
	private void FlushCalls()
	{
		WorldGame.Instance.BeastQuestDB.WaitForCommit();
		
		while( m_kCalls.Count > 0 )
			m_kCalls.Dequeue().Call( this );
	
		WorldGame.Instance.BeastQuestDB.Commit();
	}
	
	
	private void OnApplicationPause( bool paused )
	{
		if( paused ) 
		{
			Debug.Log("### On Application Pause");
			FlushCalls();
		}
	}
	
	private void OnApplicationQuit() 
	{
		FlushCalls();	
	}
}
