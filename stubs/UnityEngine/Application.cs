/* Stand-in for the engine's Application: the loaded level's name, level loading through
   the builders registered with EngineLoop, the data folders (settable by the host, by default
   under the user's home), the platform (a desktop player unless the host sets another) and Quit.
   There is no web page around the player, so ExternalEval/ExternalCall only log. */
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		OSXDashboardPlayer = 4,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		public static int targetFrameRate = -1;

		static Application()
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			persistentDataPath = Path.Combine(home, ".headless-player", "data");
			dataPath = Path.Combine(home, ".headless-player", "assets");
			temporaryCachePath = Path.Combine(Path.GetTempPath(), "headless-player-cache");
			platform = RuntimePlatform.LinuxPlayer;
		}

		public static string persistentDataPath { get; set; }
		public static string dataPath { get; set; }
		public static string temporaryCachePath { get; set; }
		public static RuntimePlatform platform { get; set; }

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static bool isLoadingLevel
		{
			get { return EngineLoop.s_PendingLevel != null; }
		}

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineLoop.RequestLevel(name);
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return EngineLoop.s_Levels.ContainsKey(levelName);
		}

		public static void Quit()
		{
			if (!EngineLoop.QuitRequested)
			{
				EngineLoop.QuitRequested = true;
				EngineLoop.SendToAll("OnApplicationQuit", null);
				PlayerPrefs.Save();
			}
		}

		public static void ExternalEval(string script)
		{
			Debug.Log("Application.ExternalEval (no web page): " + script);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall (no web page): " + functionName);
		}
	}
}
