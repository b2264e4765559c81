/* Stand-in for the engine's Social API and its Game Center platform: nobody is signed in, so
   Authenticate and ReportProgress call back with false and the platform screens never open. */
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ILocalUser s_LocalUser = new LocalUser();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: not signed in, progress of " + achievementID + " not reported");
			if (callback != null)
			{
				callback(false);
			}
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: not signed in, no leaderboard UI");
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: not signed in, no achievements UI");
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}
	}
}
