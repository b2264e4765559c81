/* Stand-in for the engine's MonoBehaviour: the base of every game script. It tracks Awake, Start
   and the enabled/active state that decides OnEnable/OnDisable, and runs its coroutines. */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// every live behaviour in creation order; EngineLoop runs the frame over it
		internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();

		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_Live;	// OnEnable sent and no OnDisable since
		internal int m_LiveFrame;	// the frame it went live in (EngineLoop.s_Frame)
		internal readonly List<Coroutine> m_Routines = new List<Coroutine>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// Sends Awake on the first activation, then OnEnable/OnDisable when the behaviour's
		// enabled-and-active state changes; deactivating the object stops its coroutines.
		internal void RefreshState()
		{
			if (m_Destroyed || EngineLoop.s_Building)
			{
				return;
			}
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				Messages.Magic(this, "Awake");
				if (m_Destroyed)
				{
					return;
				}
				active = m_GameObject.activeInHierarchy;
			}
			bool live = active && m_Enabled;
			if (live && !m_Live)
			{
				m_Live = true;
				m_LiveFrame = EngineLoop.s_Frame;
				Messages.Magic(this, "OnEnable");
			}
			else if (!live && m_Live)
			{
				m_Live = false;
				Messages.Magic(this, "OnDisable");
			}
			if (!m_GameObject.activeInHierarchy)
			{
				StopAllCoroutines();
			}
		}

		internal void SendOnDestroy()
		{
			if (m_Awoken && !m_Destroyed)
			{
				m_Awoken = false;
				Messages.Magic(this, "OnDestroy");
			}
			StopAllCoroutines();
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Messages.CallForRoutine(this, methodName);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartRoutine(routine, methodName);
		}

		internal Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			m_Routines.Add(co);
			co.Resume();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			for (int i = m_Routines.Count - 1; i >= 0; i--)
			{
				if (i < m_Routines.Count && m_Routines[i].m_Method == methodName)
				{
					m_Routines[i].Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			Coroutine[] all = m_Routines.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				all[i].Stop();
			}
		}
	}
}
