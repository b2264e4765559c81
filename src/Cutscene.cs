/*
 * A scripted scene played by CutscenesManager. It plays its own Animation (which moves cameraTr,
 * the point the main camera follows) and, while it runs, fires its timed sounds and events. Its
 * length is the animation clip's, or duration when it has no clip. At the end GameManager reads
 * what follows: the next gameplay, whether the fight boost popup comes first, a battle slice
 * change, a quest to unlock and a closing dialog.
 */
using System;
using UnityEngine;

public class Cutscene : MonoBehaviour
{
	[Serializable]
	public class CutsceneEvent
	{
		public float time;
		public GameObject receiver;
		public string functionName;
	}

	// what follows, read by GameManager.OnCutSceneEnded
	public GameplaysManager.GameplayTypes nextGameplay = GameplaysManager.GameplayTypes.None;
	public bool hasBoosters;
	public bool mustChangeSlice;
	public Quest activateQuestAtEnd;
	public Dialog endDialog;

	// playback
	public float duration = 3f;
	public bool canSkip = true;
	/// <summary>
	/// A fake cutscene keeps the current gameplay (for example a beast's throw) instead of switching
	/// to Cutscene, and GameplaysManager.IsFakeCutscene is set while it runs.
	/// </summary>
	public bool isFakeCutscene;
	public Transform cameraTr;
	public CutscenesManager.CutsceneSoundData[] sounds;
	public CutsceneEvent[] events;

	protected Animation anim;
	protected float lastTime;

	/// <summary>
	/// Seconds the cutscene lasts: its clip's length, or duration without a clip.
	/// </summary>
	public float Length
	{
		get
		{
			if (anim != null && anim.clip != null)
			{
				return anim[anim.clip.name].length;
			}
			return duration;
		}
	}

	public void Begin()
	{
		anim = GetComponent<Animation>();
		if (anim != null && anim.clip != null)
		{
			anim.Rewind();
			anim.Play();
			anim[anim.clip.name].time = 0f;
			anim[anim.clip.name].speed = 1f;
			anim.Sample();
		}
		lastTime = -1f;
	}

	/// <summary>
	/// Fires the sounds and events whose time falls after the previous call and up to elapsed.
	/// </summary>
	public void UpdateCutscene(float elapsed)
	{
		if (sounds != null)
		{
			for (int i = 0; i < sounds.Length; i++)
			{
				if (sounds[i].time > lastTime && sounds[i].time <= elapsed)
				{
					PlaySound(sounds[i]);
				}
			}
		}
		if (events != null)
		{
			for (int i = 0; i < events.Length; i++)
			{
				CutsceneEvent e = events[i];
				if (e.time > lastTime && e.time <= elapsed && e.receiver != null && !string.IsNullOrEmpty(e.functionName))
				{
					e.receiver.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		lastTime = elapsed;
	}

	protected void PlaySound(CutscenesManager.CutsceneSoundData data)
	{
		GameAudioManager.Instance.PlayCutsceneSound(data);
		if (data.subject == CutscenesManager.CutsceneSoundSubject.beast && GameplaysManager.Instance.CurrentBattleData != null && GameplaysManager.Instance.CurrentBattleData.mainBeastGO != null)
		{
			BeastSounds beastSounds = GameplaysManager.Instance.CurrentBattleData.mainBeastGO.GetComponent<BeastSounds>();
			if (beastSounds != null)
			{
				beastSounds.PlayCutsceneBeastSounds(data);
			}
		}
	}

	/// <summary>
	/// Puts the animation on its last frame, as when it plays to the end.
	/// </summary>
	public void End()
	{
		if (anim != null && anim.clip != null)
		{
			anim[anim.clip.name].time = anim[anim.clip.name].length;
			anim.Sample();
		}
	}
}
