/*
 * Plays the game's sounds, music and ambient loops. Clips come from the Clips list and are asked
 * for by name, either the clip's own name ("click") or a path ending in it ("Interface/click").
 * Sounds play on a pool of sources that grows as needed; a sound asked for while the game clock is
 * paused is dropped unless the caller passes true for ignorePause (the pause and shop screens do).
 * PlaySoundRange picks one of "name1".."nameN" at random. One looping music source can fade in and
 * out; GetLastMusic names the music started last. Sounds (with the ambient loops) and music can
 * each be switched off; the choice is kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	const string SOUNDS_KEY = "SoundsEnabled";
	const string MUSICS_KEY = "MusicsEnabled";

	public AudioClip[] Clips = new AudioClip[0];

	Dictionary<string, AudioClip> clipsByName = new Dictionary<string, AudioClip>();
	List<AudioSource> soundSources = new List<AudioSource>();
	List<AudioSource> ambientSources = new List<AudioSource>();
	AudioSource musicSource;
	string lastMusic = string.Empty;
	float musicVolume;
	// volume change per second of the running fade: above 0 fading in, below 0 fading out
	float musicFadeSpeed;
	// fades run on real time, so they go on while the game is paused
	float lastUpdateTime;
	bool soundsEnabled;
	bool musicsEnabled;

	public bool SoundsEnabled
	{
		get { return soundsEnabled; }
	}

	public bool MusicsEnabled
	{
		get { return musicsEnabled; }
	}

	public void Initialize()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		soundsEnabled = PlayerPrefs.GetInt(SOUNDS_KEY, 1) == 1;
		musicsEnabled = PlayerPrefs.GetInt(MUSICS_KEY, 1) == 1;
		musicSource.mute = !musicsEnabled;
		lastUpdateTime = Time.realtimeSinceStartup;
	}

	// ---- sounds ----

	public void PlaySound(string strName)
	{
		Play(strName, 1f, false);
	}

	public void PlaySound(string strName, bool bIgnorePause)
	{
		Play(strName, 1f, bIgnorePause);
	}

	public void PlaySound(string strName, float fVolume)
	{
		Play(strName, fVolume, false);
	}

	// fPan (-1 left .. 1 right) is not applied: the engine stand-in's AudioSource has no pan.
	public void PlaySound(string strName, float fVolume, float fPan)
	{
		Play(strName, fVolume, false);
	}

	public void PlaySoundDelayed(string strName, float fDelay)
	{
		StartCoroutine(PlaySoundAfter(strName, 1f, fDelay));
	}

	public void PlaySoundDelayed(string strName, float fVolume, float fDelay)
	{
		StartCoroutine(PlaySoundAfter(strName, fVolume, fDelay));
	}

	public void PlaySoundRange(string strName, int iCount)
	{
		PlaySoundRange(strName, iCount, 1f);
	}

	public void PlaySoundRange(string strName, int iCount, float fVolume)
	{
		Play(strName + Random.Range(1, iCount + 1), fVolume, false);
	}

	public void Play3DSound(AudioSource kSource)
	{
		if (soundsEnabled)
		{
			kSource.Play();
		}
	}

	public void StopSound(string strName)
	{
		AudioClip kClip = GetClip(strName);
		foreach (AudioSource kSource in soundSources)
		{
			if (kClip != null && kSource.clip == kClip)
			{
				kSource.Stop();
			}
		}
	}

	public void EnableSounds()
	{
		SetSounds(true);
	}

	public void DisableSounds()
	{
		SetSounds(false);
	}

	// ---- ambient loops ----

	public void PlayAmbientSound(string strName, float fVolume)
	{
		AudioClip kClip = GetClip(strName);
		if (kClip == null)
		{
			return;
		}
		AudioSource kSource = FreeSource(ambientSources);
		kSource.clip = kClip;
		kSource.volume = fVolume;
		kSource.loop = true;
		kSource.Play();
	}

	public void StopAmbientSounds()
	{
		foreach (AudioSource kSource in ambientSources)
		{
			kSource.Stop();
		}
	}

	public void StopAllSources()
	{
		foreach (AudioSource kSource in soundSources)
		{
			kSource.Stop();
		}
		StopAmbientSounds();
		StopMusic();
	}

	// ---- music ----

	public void PlayMusic(string strName)
	{
		FadeInMusic(strName, 0f, 1f, 0f, 0f);
	}

	public void PlayMusic(string strName, float fVolume)
	{
		FadeInMusic(strName, 0f, fVolume, 0f, 0f);
	}

	public void PlayMusicDelayed(string strName, float fDelay, float fVolume)
	{
		FadeInMusic(strName, 0f, fVolume, 0f, fDelay);
	}

	// Starts strName fStartOffset seconds into the clip, after fDelay seconds, rising from silence
	// to fVolume over fFadeTime seconds.
	public void FadeInMusic(string strName, float fFadeTime, float fVolume, float fStartOffset, float fDelay)
	{
		if (fDelay > 0f)
		{
			StartCoroutine(FadeInMusicAfter(strName, fFadeTime, fVolume, fStartOffset, fDelay));
			return;
		}
		lastMusic = strName;
		musicSource.Stop();
		musicSource.clip = GetClip(strName);
		musicSource.Play();
		musicSource.time = fStartOffset;
		musicVolume = fVolume;
		musicSource.volume = fFadeTime > 0f ? 0f : fVolume;
		musicFadeSpeed = fFadeTime > 0f ? fVolume / fFadeTime : 0f;
	}

	public void FadeOutMusic(float fFadeTime)
	{
		if (fFadeTime <= 0f || musicSource.volume <= 0f)
		{
			StopMusic();
			return;
		}
		musicFadeSpeed = -musicSource.volume / fFadeTime;
	}

	public void StopMusic()
	{
		musicSource.Stop();
		musicFadeSpeed = 0f;
	}

	public string GetLastMusic()
	{
		return lastMusic;
	}

	public void EnableMusics()
	{
		SetMusics(true);
	}

	public void DisableMusics()
	{
		SetMusics(false);
	}

	// ---- internals ----

	void Update()
	{
		float fDelta = Time.realtimeSinceStartup - lastUpdateTime;
		lastUpdateTime = Time.realtimeSinceStartup;
		if (musicFadeSpeed == 0f)
		{
			return;
		}
		float fVolume = musicSource.volume + musicFadeSpeed * fDelta;
		if (musicFadeSpeed > 0f && fVolume >= musicVolume)
		{
			fVolume = musicVolume;
			musicFadeSpeed = 0f;
		}
		else if (musicFadeSpeed < 0f && fVolume <= 0f)
		{
			StopMusic();
			fVolume = 0f;
		}
		musicSource.volume = fVolume;
	}

	void Play(string strName, float fVolume, bool bIgnorePause)
	{
		if (!soundsEnabled || (!bIgnorePause && TimeManager.Instance.MasterSource.IsPaused))
		{
			return;
		}
		AudioClip kClip = GetClip(strName);
		if (kClip == null)
		{
			return;
		}
		AudioSource kSource = FreeSource(soundSources);
		kSource.clip = kClip;
		kSource.volume = fVolume;
		kSource.loop = false;
		kSource.Play();
	}

	IEnumerator PlaySoundAfter(string strName, float fVolume, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		Play(strName, fVolume, false);
	}

	IEnumerator FadeInMusicAfter(string strName, float fFadeTime, float fVolume, float fStartOffset, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		FadeInMusic(strName, fFadeTime, fVolume, fStartOffset, 0f);
	}

	AudioSource FreeSource(List<AudioSource> kSources)
	{
		foreach (AudioSource kSource in kSources)
		{
			if (!kSource.isPlaying)
			{
				return kSource;
			}
		}
		AudioSource kNew = gameObject.AddComponent<AudioSource>();
		kNew.mute = !soundsEnabled;
		kSources.Add(kNew);
		return kNew;
	}

	AudioClip GetClip(string strName)
	{
		AudioClip kClip;
		if (!clipsByName.TryGetValue(strName, out kClip))
		{
			string strShortName = strName.Substring(strName.LastIndexOf('/') + 1);
			foreach (AudioClip kCandidate in Clips)
			{
				if (kCandidate != null && (kCandidate.name == strName || kCandidate.name == strShortName))
				{
					kClip = kCandidate;
					break;
				}
			}
			if (kClip == null)
			{
				Debug.LogWarning("AudioManager: no clip named " + strName);
			}
			clipsByName[strName] = kClip;
		}
		return kClip;
	}

	void SetSounds(bool bEnabled)
	{
		soundsEnabled = bEnabled;
		PlayerPrefs.SetInt(SOUNDS_KEY, bEnabled ? 1 : 0);
		PlayerPrefs.Save();
		foreach (AudioSource kSource in soundSources)
		{
			kSource.mute = !bEnabled;
		}
		foreach (AudioSource kSource in ambientSources)
		{
			kSource.mute = !bEnabled;
		}
	}

	void SetMusics(bool bEnabled)
	{
		musicsEnabled = bEnabled;
		PlayerPrefs.SetInt(MUSICS_KEY, bEnabled ? 1 : 0);
		PlayerPrefs.Save();
		musicSource.mute = !bEnabled;
	}
}
