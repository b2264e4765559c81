/*
 * Plays one timed music cue: after SilenceTime it starts Music, holds it for Duration, fades it
 * out over FadeOutDuration, then sets IsFinished. For 1, 10 and 2 seconds that totals 13 seconds.
 */
using UnityEngine;
using System.Collections;

public class AudioSequenceStep : MonoBehaviour
{	
	public string Music = "";
	public float MusicVolume = 0f;
	public float Duration = 0f;
	public float FadeOutDuration = 0f;
	public float SilenceTime = 0f;
	[HideInInspector] public bool IsFinished = false;
	
	public void Begin()
	{
		// Started by name so that Reset's StopCoroutine by name can cancel it.
		StartCoroutine( "BeginDelayed" );
	}
	
	IEnumerator BeginDelayed()
	{
		yield return new WaitForSeconds(SilenceTime);
		GameAudioManager.Instance.PlayMusic(Music, MusicVolume);
		
		yield return new WaitForSeconds(Duration);
		GameAudioManager.Instance.FadeOutMusic(FadeOutDuration);
		yield return new WaitForSeconds(FadeOutDuration);
		
		IsFinished = true;
	}
	
	public void Reset()
	{
		StopCoroutine( "BeginDelayed" );
		GameAudioManager.Instance.FadeOutMusic(0f);
		IsFinished = false;
	}
}
