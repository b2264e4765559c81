/*
 * Stand-in for the game's wrapper around the platform's social service (Game Center / Google Play
 * Games), which is not here: the player is never signed in, so the achievements screen does not
 * open and achievement progress is not reported. It lives in src because it speaks in the game's
 * GameCenterAchievements.AchievementType; ids map to types through GameCenterAchievements.
 */
using UnityEngine;

public class BeastQuest_Social : MonoBehaviour
{
	public static BeastQuest_Social Instance = null;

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

	public void ShowAchievements()
	{
		Debug.Log("Social: not signed in, no achievements screen");
	}

	public void ReportAchievementDone(GameCenterAchievements.AchievementType eType, float fPerc)
	{
		Debug.Log("Social: not signed in, " + eType + " (" + fPerc + "%) not reported");
	}

	public GameCenterAchievements.AchievementType GetAchievementType(string strAchievementId)
	{
		return GameCenterAchievements.Instance.GetAchievementType(strAchievementId);
	}
}
