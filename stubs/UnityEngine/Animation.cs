/* Stand-in for the engine's animation: no pose is applied, but clips keep their timing. Legacy
   Animation states advance each frame and stop at the clip's end unless they loop, so isPlaying
   and clip.length serve as timers; the Animator keeps its current state and the one a CrossFade
   leads to until the fade is over. ComponentClock.Tick advances every timed component. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/* Components whose state moves with time (animations, sounds, particles). */
	internal interface ITimed
	{
		void Advance(float dt);
	}

	internal static class ComponentClock
	{
		// counts the ticks, so a component can tell it was not live on the tick before
		internal static int s_Ticks;

		// Advances every timed component on an active object by dt (scaled) seconds.
		internal static void Tick(float dt)
		{
			s_Ticks++;
			Object[] found = Object.FindObjectsOfType(typeof(ITimed));
			for (int i = 0; i < found.Length; i++)
			{
				if (!found[i].m_Destroyed)
				{
					((ITimed)found[i]).Advance(dt);
				}
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public bool enabled;

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, ITimed
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> m_States = new List<AnimationState>();
		int m_LastTick = -1;
		int m_TickedId;

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		public bool isPlaying
		{
			get
			{
				for (int i = 0; i < m_States.Count; i++)
				{
					if (m_States[i].enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		// The host's rule for a clip the scene's animation lacks (null: none).
		public static Func<Animation, string, AnimationClip> MissingClip;

		// The state of a clip by name; the default clip gets one when first asked for.
		AnimationState State(string name)
		{
			for (int i = 0; i < m_States.Count; i++)
			{
				if (m_States[i].name == name)
				{
					return m_States[i];
				}
			}
			if (clip != null && clip.name == name)
			{
				AddClip(clip, name);
				return m_States[m_States.Count - 1];
			}
			AnimationClip made = MissingClip != null ? MissingClip(this, name) : null;
			if (made != null)
			{
				AddClip(made, name);
				return m_States[m_States.Count - 1];
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.clip = clip;
			s.name = newName;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			m_States.Add(s);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = State(name);
			return s == null ? null : s.clip;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the other states; a state already playing goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			for (int i = 0; i < m_States.Count; i++)
			{
				if (m_States[i] != s)
				{
					Stop(m_States[i]);
				}
			}
			s.enabled = true;
			return true;
		}

		public void Stop()
		{
			for (int i = 0; i < m_States.Count; i++)
			{
				Stop(m_States[i]);
			}
		}

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind()
		{
			for (int i = 0; i < m_States.Count; i++)
			{
				m_States[i].time = 0f;
			}
		}

		// Would apply the pose at the current times; there is no pose here.
		public void Sample()
		{
		}

		void ITimed.Advance(float dt)
		{
			// a clone copies m_LastTick but not its instance id, so it starts as newly live too
			bool wasLive = m_LastTick == ComponentClock.s_Ticks - 1 && m_TickedId == GetInstanceID();
			m_LastTick = ComponentClock.s_Ticks;
			m_TickedId = GetInstanceID();
			if (!enabled)
			{
				return;
			}
			if (!wasLive && playAutomatically && !isPlaying)
			{
				Play();
			}
			for (int i = 0; i < m_States.Count; i++)
			{
				AnimationState s = m_States[i];
				if (!s.enabled)
				{
					continue;
				}
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode;
				if (mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever && (s.time >= s.length || s.time < 0f))
				{
					Stop(s);
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class Animator : Behaviour, ITimed
	{
		public float speed = 1f;

		int m_Current;
		int m_Next;
		float m_FadeLeft;
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		// CRC-32 of the name, as the engine hashes state names ("Base Layer.Idle").
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = 0; i < name.Length; i++)
			{
				crc ^= (byte)name[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		// A bare state name is looked up on the base layer.
		static int StateHash(string stateName)
		{
			return StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			Play(StateHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			m_Current = stateNameHash;
			m_Next = 0;
			m_FadeLeft = 0f;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			CrossFade(StateHash(stateName), transitionDuration);
		}

		// The fade takes transitionDuration seconds at speed 1.
		public void CrossFade(int stateNameHash, float transitionDuration)
		{
			if (transitionDuration <= 0f)
			{
				Play(stateNameHash);
				return;
			}
			m_Next = stateNameHash;
			m_FadeLeft = transitionDuration;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.nameHash = m_Current;
			return info;
		}

		// nameHash 0 while no transition is running.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.nameHash = m_Next;
			return info;
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		public void Update(float deltaTime)
		{
			if (m_Next == 0)
			{
				return;
			}
			m_FadeLeft -= deltaTime * speed;
			if (m_FadeLeft <= 0f)
			{
				m_Current = m_Next;
				m_Next = 0;
			}
		}

		void ITimed.Advance(float dt)
		{
			if (enabled)
			{
				Update(dt);
			}
		}
	}
}
