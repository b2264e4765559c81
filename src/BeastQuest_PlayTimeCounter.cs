/*
 * Counts how long the player has played, in whole seconds, across runs. Time counts between
 * OnWorldSessionBegin and OnWorldSessionEnd (a world's start ends the last session and begins a
 * new one); a closed session is added to the total kept in PlayerPrefs, and an app pause closes it
 * too. GetPlayTime includes the session still running. OverridePlayTime replaces the total, as
 * when progress comes from the cloud.
 */
using System;
using UnityEngine;

public class BeastQuest_PlayTimeCounter : MonoBehaviour
{
	private const string playTime_key = "ptc";

	public static BeastQuest_PlayTimeCounter Instance = null;

	private bool m_bInSession = false;
	private DateTime m_kSessionStart;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public int GetPlayTime()
	{
		int iTotal = PlayerPrefs.GetInt(playTime_key, 0);
		if (m_bInSession)
		{
			iTotal += SessionSeconds();
		}
		return iTotal;
	}

	public void OverridePlayTime(int iSeconds)
	{
		PlayerPrefs.SetInt(playTime_key, iSeconds);
		PlayerPrefs.Save();
		m_kSessionStart = DateTime.UtcNow;
	}

	public void OnWorldSessionBegin()
	{
		m_bInSession = true;
		m_kSessionStart = DateTime.UtcNow;
	}

	public void OnWorldSessionEnd()
	{
		if (!m_bInSession)
		{
			return;
		}
		m_bInSession = false;
		PlayerPrefs.SetInt(playTime_key, PlayerPrefs.GetInt(playTime_key, 0) + SessionSeconds());
		PlayerPrefs.Save();
	}

	private int SessionSeconds()
	{
		return (int)(DateTime.UtcNow - m_kSessionStart).TotalSeconds;
	}

	void OnApplicationPause(bool bPaused)
	{
		if (bPaused)
		{
			OnWorldSessionEnd();
		}
		else
		{
			OnWorldSessionBegin();
		}
	}

	void OnApplicationQuit()
	{
		OnWorldSessionEnd();
	}
}
