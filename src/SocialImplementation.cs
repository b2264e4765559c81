/*
 * Contract for a social backend covering login state, achievement progress reporting, and
 * leaderboard and achievement screens.
 */
using UnityEngine;

public interface SocialImplementation
{
  bool IsLoggedIn{get;}
  void Init();
  void LogIn();
  void OnApplicationResumed();
  void ReportAchievementDone(GameCenterAchievements.AchievementType id, float perc);
  void ShowLeaderboards();
  void ShowAchievements();
}
