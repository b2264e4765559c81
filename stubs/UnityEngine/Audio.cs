/* Stand-in for the engine's sound and particle components: nothing is heard or drawn. An
   AudioSource plays its clip for the clip's length (for ever when it loops), a ParticleSystem
   plays for its duration plus the particles' lifetime unless it loops, so isPlaying follows
   time as in the engine. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour, ITimed
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;
		public float maxDistance = 500f;

		bool m_Playing;
		float m_OneShotLeft;

		public bool isPlaying
		{
			get { return m_Playing || m_OneShotLeft > 0f; }
		}

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			time = 0f;
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_OneShotLeft = 0f;
			time = 0f;
		}

		// Plays beside the main clip; isPlaying holds until the longest one-shot is over.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
			{
				m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length);
			}
		}

		void ITimed.Advance(float dt)
		{
			if (!enabled)
			{
				return;
			}
			m_OneShotLeft -= dt * pitch;
			if (!m_Playing)
			{
				return;
			}
			time += dt * pitch;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					time %= clip.length;
				}
				else
				{
					m_Playing = false;
					time = 0f;
				}
			}
		}
	}

	public class ParticleSystem : Component, ITimed
	{
		public float duration = 5f;
		public float startLifetime = 5f;
		public bool loop = true;
		public bool enableEmission = true;
		public float startSize = 1f;
		public Color startColor = Color.white;
		bool m_Playing;
		float m_Time;

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.m_Playing = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.m_Playing = false;
				ps.m_Time = 0f;
			}
		}

		// Would remove the live particles; there are none to remove.
		public void Clear()
		{
		}

		// Runs the system t seconds on (from the start when restart), even while time is paused.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				if (restart)
				{
					ps.m_Time = 0f;
				}
				ps.m_Playing = true;
				ps.Run(t);
			}
		}

		ParticleSystem[] Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		void Run(float dt)
		{
			if (!m_Playing)
			{
				return;
			}
			m_Time += dt;
			if (!loop && m_Time >= duration + startLifetime)
			{
				m_Playing = false;
				m_Time = 0f;
			}
		}

		void ITimed.Advance(float dt)
		{
			Run(dt);
		}
	}
}
