/*
 * Game-specific music and ambience control built on AudioManager and reached through a static
 * Instance set in Awake. PlayOpenWorldMusic picks the current habitat's music and ambient sound.
 * It fades in fresh music, or crossfades through FadeInAndOut when the track changes. Temporary
 * music blocks this until StopTemporaryMusic, and the static fading flag makes crossfades wait for
 * one another.
 */
using UnityEngine;
using System.Collections;


public class GameAudioManager : AudioManager
{
	public static new GameAudioManager Instance;
	
	private GameManager gameManager;
	
	private bool wasPlayingMusic = false;

	[HideInInspector]
	public bool TempMusicPlaying = false;
	
	public float FadeInTime = 1f;
	private static float FADE_TIME = 1.5f;
	
	private HabitatsManager habitatsManager;
	
	void Awake ()
	{
		base.Initialize();
		Instance = this;
		fading = false;
		// Needs an object tagged Habitats carrying a HabitatsManager in the scene when this
		// awakes.
		habitatsManager = GameObject.FindGameObjectWithTag("Habitats").GetComponent<HabitatsManager>();
	}
	
	public void PlayOffgameMusic()
	{
		StopAllSources();
		
		// By the argument order used in FadeInAndOut, this is a 2.85 s fade at volume 0.7,
		// starting 2.2 s into the track.
		Instance.FadeInMusic("Interface/music_offgame", 2.85f, 0.7f, 2.2f, 0f); 
	}
	
	public void PlayTemporaryMusic(string strMusic, float fVol)
	{
		// Cancelling coroutines may abort a crossfade midway, so fading is cleared; otherwise
		// later crossfades would wait on it forever.
		StopAllCoroutines();
		fading = false;
		TempMusicPlaying = true;
		StopMusic();
		PlayMusic(strMusic, fVol);
	}
	
	public void StopTemporaryMusic()
	{
		// Clearing wasPlayingMusic sends PlayOpenWorldMusic down the fresh fade-in branch, using
		// the 0.4 s FadeInTime once before it returns to 1.
		wasPlayingMusic = false;
		FadeInTime = 0.4f;
		StopAllCoroutines();
		fading = false;
		TempMusicPlaying = false;
		StopMusic();
		PlayOpenWorldMusic();
	}
	
	public void PlayOpenWorldMusic()
	{
		if(TempMusicPlaying)
			return;
		
		if(habitatsManager.CurrentHabitat == null)
			return;
		
		HabitatAudio kAudio = habitatsManager.CurrentHabitat.Audio;
		
		if(kAudio == null)
		{
			Debug.LogWarning("No Habitat audio was set");
			return;
		}
		
		string strMusic = kAudio.Music;
		string strAmbientSound = kAudio.Ambient;
		
		StopAmbientSounds();
		
		if(strAmbientSound != string.Empty)
			PlayAmbientSound(strAmbientSound, kAudio.AmbientVolume);
					
		if(strMusic == string.Empty)
		{
			if(wasPlayingMusic)
				FadeOutMusic(FADE_TIME);
			else
				StopMusic();
		}
			

		if(strMusic != string.Empty)
		{
			if(wasPlayingMusic)
			{
				// The same track as last time is left playing untouched.
				if(strMusic != GetLastMusic())
				{
					Debug.LogWarning ("--> 1 new music , fade out and fade in " + strMusic + "old " + GetLastMusic ());
					StartCoroutine(FadeInAndOut(kAudio));
				}
			}
			else
			{
				Debug.LogWarning ("--> 2 new music , fade in " + strMusic);
				FadeInMusic(strMusic, FadeInTime, kAudio.MusicVolume, 0f, 0f);
				FadeInTime = 1f;
				wasPlayingMusic = true;
			}
		}
	}
	
	
	public float prevOffset;
	static bool fading;
	
	IEnumerator FadeInAndOut(HabitatAudio kAudio)
	{
		while(fading)
			yield return new WaitForEndOfFrame();
		
		fading = true;
		FadeOutMusic(FADE_TIME);
		yield return new WaitForSeconds(FADE_TIME + 0.05f);

		float startOffset = 0f;
		float fadeTime = FadeInTime;
		Debug.Log("fading in" + kAudio.name + " len" + kAudio.StartOffsets.Length);
			
		if(kAudio.StartOffsets.Length > 0)
		{
			// Tracks with start offsets resume near the previous position: prevOffset 10 starts
			// the new track at 9.75, with a 2.5 s fade.
			startOffset = prevOffset - 0.25f;
			fadeTime = 2.5f;
			Debug.Log ("prev"+prevOffset+"start"+startOffset);
		}
		
		FadeInMusic(kAudio.Music, fadeTime, kAudio.MusicVolume, startOffset, 0f);
		fading = false;
		FadeInTime = 1f;
	}

	public void  PlayCutsceneSound(CutscenesManager.CutsceneSoundData soundData)
	{
		switch(soundData.subject)
		{
			case CutscenesManager.CutsceneSoundSubject.ambient:
				// The ambient case ignores clipName and volume and always plays the wind ambience
				// at volume 1.
				Instance.PlayAmbientSound("Ambient/ambient_wind", 1f);
			break;
			
			case CutscenesManager.CutsceneSoundSubject.beast:
				Instance.PlaySound(soundData.clipName, soundData.volume, soundData.pan);
			break;
			
			case CutscenesManager.CutsceneSoundSubject.player:
				Instance.PlaySound (soundData.clipName, soundData.volume, soundData.pan);
			break;
		}
	}
}
