/*
 * A label that flies over the screen for a moment (a location name, a fight feedback). UIManager
 * keeps a few of each and starts one with Play: it fires onPlay, plays the object's animation and,
 * when that is over on the UI clock, fires onEnd with the flyer and hides itself.
 */
using UnityEngine;
using System.Collections;
using SBS.Core;

public class UIFlyer : MonoBehaviour
{
	public Signal onPlay = new Signal();
	public Signal onEnd = new Signal();

	// how long the flight lasts when there is no animation to time it
	public float duration = 2f;

	public void Play()
	{
		StopAllCoroutines();
		StartCoroutine(Fly());
	}

	private IEnumerator Fly()
	{
		onPlay.Invoke(this);
		float length = duration;
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null && anim.clip != null)
		{
			anim.Play(anim.clip.name);
			length = anim.clip.length;
		}
		TimeSource clock = UIManager.Instance.UITimeSource;
		float end = clock.TotalTime + length;
		while (clock.TotalTime < end)
		{
			yield return null;
		}
		onEnd.Invoke(this);
		gameObject.SetActive(false);
	}
}
