/* Stand-in for the engine's player loop, driven by the host: Step runs one frame in the engine's
   order (level load, input, Start, fixed steps with physics, Update, coroutines,
   LateUpdate, end of frame, destroys); a behaviour that goes live during a frame gets its Start and
   first Update in the next one. Levels are built by code registered per name; prefabs are
   objects the host marks as such. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class PendingDestroy
		{
			public Object target;
			public float due;
		}

		internal static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		internal static string s_PendingLevel;
		static AsyncOperation s_PendingOp;
		static float s_FixedAccumulator;

		// while a level builder runs, Awake/OnEnable wait until the whole level exists
		internal static bool s_Building;

		// the frame whose scripts run (set once the level is loaded)
		internal static int s_Frame;

		public static bool QuitRequested;

		public static void RegisterLevel(string name, Action build)
		{
			s_Levels[name] = build;
		}

		// Makes go a prefab asset: it stays out of the scene (no messages, not found, kept across
		// levels) while Instantiate gives live copies of it.
		public static void MarkAsPrefab(GameObject go)
		{
			go.m_Prefab = true;
			go.m_KeepOnLoad = true;
			GameObject.RefreshActiveState(go);
		}

		internal static AsyncOperation RequestLevel(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (!s_Levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			s_PendingLevel = name;
			s_PendingOp = op;
			return op;
		}

		public static void Step(float deltaTime)
		{
			Time.s_FrameCount++;
			if (s_PendingLevel != null)
			{
				LoadPendingLevel();
			}
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			s_Frame = Time.frameCount;

			MonoBehaviour[] all = MonoBehaviour.s_All.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				MonoBehaviour mb = all[i];
				if (!mb.m_Started && mb.m_Live && !mb.m_Destroyed && mb.m_LiveFrame != s_Frame)
				{
					mb.m_Started = true;
					System.Collections.IEnumerator routine = Messages.CallForRoutine(mb, "Start");
					if (routine != null && !mb.m_Destroyed)
					{
						mb.StartRoutine(routine, "Start");
					}
				}
			}

			s_FixedAccumulator += Time.deltaTime;
			Time.s_InFixed = true;
			while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_FixedTime += Time.fixedDeltaTime;
				RunAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.s_InFixed = false;

			RunAll("Update");
			Coroutine.RunPhase(WaitKind.NextFrame);
			ComponentClock.Tick(Time.deltaTime);
			RunAll("LateUpdate");
			Coroutine.RunPhase(WaitKind.EndOfFrame);
			RunDestroys();
		}

		// Calls a per-frame message on every started, enabled behaviour of an active object that went
		// live before this frame.
		static void RunAll(string message)
		{
			MonoBehaviour[] all = MonoBehaviour.s_All.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				MonoBehaviour mb = all[i];
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed && mb.m_LiveFrame != s_Frame)
				{
					Messages.Magic(mb, message);
				}
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			PendingDestroy d = new PendingDestroy();
			d.target = target;
			d.due = Time.time + delay;
			s_Destroys.Add(d);
		}

		static void RunDestroys()
		{
			PendingDestroy[] all = s_Destroys.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i].due <= Time.time)
				{
					s_Destroys.Remove(all[i]);
					all[i].target.DestroyNow();
				}
			}
		}

		static void LoadPendingLevel()
		{
			string name = s_PendingLevel;
			AsyncOperation op = s_PendingOp;
			s_PendingLevel = null;
			s_PendingOp = null;
			GameObject[] roots = GameObject.s_All.ToArray();
			for (int i = 0; i < roots.Length; i++)
			{
				if ((object)roots[i].transform.m_Parent == null && !roots[i].m_KeepOnLoad)
				{
					roots[i].DestroyNow();
				}
			}
			s_Destroys.RemoveAll(delegate(PendingDestroy d) { return d.target.m_Destroyed; });
			Application.s_LoadedLevelName = name;

			s_Building = true;
			try
			{
				s_Levels[name]();
			}
			finally
			{
				s_Building = false;
			}
			// now Awake and OnEnable for everything the builder made
			GameObject[] all = GameObject.s_All.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				if ((object)all[i].transform.m_Parent == null)
				{
					GameObject.RefreshActiveState(all[i]);
				}
			}
			op.m_Done = true;
		}

		// Sends a message to every behaviour of every active object.
		public static void SendToAll(string message, object arg)
		{
			MonoBehaviour[] all = MonoBehaviour.s_All.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				if (!all[i].m_Destroyed && all[i].m_GameObject.activeInHierarchy)
				{
					Messages.Call(all[i], message, arg, true);
				}
			}
		}

		// Destroys every object at once and starts time over (between tests).
		public static void Reset()
		{
			GameObject[] all = GameObject.s_All.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				if ((object)all[i].transform.m_Parent == null)
				{
					all[i].DestroyNow();
				}
			}
			GameObject.s_All.Clear();
			MonoBehaviour.s_All.Clear();
			Coroutine.s_Running.Clear();
			s_Destroys.Clear();
			s_PendingLevel = null;
			s_PendingOp = null;
			s_FixedAccumulator = 0f;
			s_Building = false;
			s_Frame = 0;
			QuitRequested = false;
			Application.s_LoadedLevelName = "";
			Time.Reset();
		}
	}
}
