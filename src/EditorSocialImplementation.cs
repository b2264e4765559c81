/*
 * Implements SocialImplementation without any online service. IsLoggedIn is always true, and the
 * login and UI calls do nothing. A finished achievement is handed straight back to
 * GameCenterAchievements as sent, with no network call.
 */
using UnityEngine;

public class EditorSocialImplementation : UnityEngine.MonoBehaviour, SocialImplementation
{
	#region Social
	
	public bool IsLoggedIn { get {return true;} }

	public void Init ()
	{
	}

	public void LogIn ()
	{
	}
	public void OnApplicationResumed ()
	{
	}

	public void ShowLeaderboards ()
	{
	}

	public void ShowAchievements ()
	{
	}

	public void ReportAchievementDone (GameCenterAchievements.AchievementType achievementType, float perc)
	{
		string achievementId = GameCenterAchievements.Instance.GetAchievementID(achievementType);
		
		if(GameCenterAchievements.Instance != null)
			GameCenterAchievements.Instance.OnAchievementProgressSent(achievementType);
	}
	
	#endregion
}
