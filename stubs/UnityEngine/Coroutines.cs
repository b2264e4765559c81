/* Stand-in for the engine's coroutines: a Coroutine steps its IEnumerator and waits on what it
   yields (null for the next frame, WaitForSeconds on scaled time,
   WaitForEndOfFrame, another Coroutine, or a nested IEnumerator run in place). EngineLoop resumes
   the waiting ones in each phase of the frame. Also the yield instructions and AsyncOperation. */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// The progress of Application.LoadLevelAsync; done when EngineLoop has built the level.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			get { return m_Done ? 1f : 0f; }
		}
	}

	internal enum WaitKind
	{
		NextFrame,
		Seconds,
		EndOfFrame,
		Routine
	}

	public sealed class Coroutine : YieldInstruction
	{
		// every running coroutine in start order
		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_Method;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		WaitKind m_Kind;
		int m_Frame;
		float m_Until;
		Coroutine m_Awaited;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			m_Owner = owner;
			m_Method = method;
			m_Stack.Push(routine);
			s_Running.Add(this);
		}

		internal void Stop()
		{
			m_Done = true;
			s_Running.Remove(this);
			m_Owner.m_Routines.Remove(this);
		}

		bool Ready(WaitKind phase)
		{
			switch (m_Kind)
			{
				case WaitKind.NextFrame:
					return phase == WaitKind.NextFrame && Time.frameCount > m_Frame;
				case WaitKind.Seconds:
					return phase == WaitKind.NextFrame && Time.frameCount > m_Frame && Time.time >= m_Until;
				case WaitKind.Routine:
					return phase == WaitKind.NextFrame && m_Awaited.m_Done;
				default:
					return phase == m_Kind;
			}
		}

		// Resumes, in start order, the coroutines whose wait ends in this phase of the frame.
		internal static void RunPhase(WaitKind phase)
		{
			Coroutine[] all = s_Running.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				if (!all[i].m_Done && all[i].Ready(phase))
				{
					all[i].Resume();
				}
			}
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal void Resume()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done)
				{
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Frame = Time.frameCount;
				m_Kind = WaitKind.NextFrame;
				if (current is WaitForSeconds)
				{
					m_Kind = WaitKind.Seconds;
					m_Until = Time.time + ((WaitForSeconds)current).m_Seconds;
				}
				else if (current is WaitForEndOfFrame)
				{
					m_Kind = WaitKind.EndOfFrame;
				}
				else if (current is Coroutine)
				{
					m_Kind = WaitKind.Routine;
					m_Awaited = (Coroutine)current;
				}
				return;
			}
		}
	}
}
