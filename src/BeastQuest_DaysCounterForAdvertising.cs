/*
 * Day counters the interstitial ads are gated on: the UTC day of the player's first session, and
 * how many interstitials were shown on the current UTC day. Both live in PlayerPrefs; the daily
 * count starts again at 0 on a new day.
 */
using System;
using System.Globalization;
using UnityEngine;

public class BeastQuest_DaysCounterForAdvertising : MonoBehaviour
{
	private const string firstDay_key = "dcfd";
	private const string shownDay_key = "dcsd";
	private const string shownCount_key = "dcsc";

	public static BeastQuest_DaysCounterForAdvertising Instance = null;

	void Awake()
	{
		Instance = this;
		if (PlayerPrefs.GetString(firstDay_key, string.Empty) == string.Empty)
		{
			PlayerPrefs.SetString(firstDay_key, Today());
			PlayerPrefs.Save();
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public int ChartboostInterstitialsShownToday
	{
		get
		{
			if (PlayerPrefs.GetString(shownDay_key, string.Empty) != Today())
			{
				return 0;
			}
			return PlayerPrefs.GetInt(shownCount_key, 0);
		}
	}

	public int GetDaysPassedSinceFirstSession()
	{
		DateTime kFirst = DateTime.ParseExact(PlayerPrefs.GetString(firstDay_key, Today()), "yyyy-MM-dd", CultureInfo.InvariantCulture);
		return (int)(DateTime.UtcNow.Date - kFirst).TotalDays;
	}

	public void OnChartboostInterstitialShown()
	{
		int iShown = ChartboostInterstitialsShownToday + 1;
		PlayerPrefs.SetString(shownDay_key, Today());
		PlayerPrefs.SetInt(shownCount_key, iShown);
		PlayerPrefs.Save();
	}

	private static string Today()
	{
		return DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}
}
