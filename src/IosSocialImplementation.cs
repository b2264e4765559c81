/*
 * Connects the game to Game Center through Unity's Social API. LogIn turns on the default
 * completion banner and starts authentication. The callback sets isLoggedIn only on success, and
 * OnApplicationResumed tries again while it is still false. ReportAchievementDone maps the type to
 * an ID and sends the progress. On success it tells GameCenterAchievements, using the type looked
 * up again from that ID.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class IosSocialImplementation : UnityEngine.MonoBehaviour, SocialImplementation
{
	#region Implementation
	
	/// <summary>
	/// Since this is const false, every Log call returns at once and nothing is written.
	/// </summary>
	private const bool LOGS_ARE_ENABLED = false; 
	
	private bool isLoggedIn = false;
	public bool IsLoggedIn { get {return isLoggedIn;} }
	
	public void Init ()
	{
	}
	
	public void LogIn ()
	{
		Log("LogIn");
		
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		Social.localUser.Authenticate (OnAuthenticationCallback);
	}
	
	private void OnAuthenticationCallback (bool success)
	{
		Log("OnAuthenticationCallback - success: " + success);
		
		if(success)
			isLoggedIn = true;
	}
	
	public void OnApplicationResumed ()
	{
		Log("OnApplicationResumed");
		
		if(!isLoggedIn)
			LogIn();
	}
	
	#endregion
	#region Reporting
	
	public void ReportAchievementDone (GameCenterAchievements.AchievementType achievementType, float perc)
	{
		Log("ReportAchievementDone - achievementType: " + achievementType + " - perc: " + perc);
		string achievementId = GameCenterAchievements.Instance.GetAchievementID(achievementType);
		
		// The callback runs later, so it checks that the singleton still exists before notifying
		// it.
		Social.ReportProgress(achievementId, perc, delegate(bool success) 
		{
			Log("ReportAchievementDone - callback - success: " + success);
			
			if(success && GameCenterAchievements.Instance != null)
				GameCenterAchievements.Instance.OnAchievementProgressSent(BeastQuest_Social.Instance.GetAchievementType(achievementId));
		});
	}
	
	#endregion
	#region GameCenter UI
	
	public void ShowLeaderboards ()
	{
		Log("ShowLeaderboards");
		Social.ShowLeaderboardUI();
	}
	
	public void ShowAchievements ()
	{
		Log("ShowAchievements");
		Social.ShowAchievementsUI();
	}
	
	#endregion
	#region Utils
	
	private void Log (string logStr)
	{
		if(!LOGS_ARE_ENABLED)
			return;
		
		UnityEngine.Debug.Log(logStr);
	}
	
	#endregion
}
