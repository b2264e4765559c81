/* Stand-in for the engine's device and display settings: Screen (size set by the host),
   SleepTimeout, SystemInfo (read from the machine we run on), QualitySettings and RenderSettings
   (state only, nothing is drawn). */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024;
		static int s_Height = 768;

		public static int width { get { return s_Width; } set { s_Width = value; } }
		public static int height { get { return s_Height; } set { s_Height = value; } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		// The CPU model name as the OS reports it (Linux), else the architecture.
		public static string processorType
		{
			get
			{
				if (File.Exists("/proc/cpuinfo"))
				{
					foreach (string line in File.ReadLines("/proc/cpuinfo"))
					{
						if (line.StartsWith("model name"))
						{
							return line.Substring(line.IndexOf(':') + 1).Trim();
						}
					}
				}
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}
	}

	public static class QualitySettings
	{
		public static string[] names = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_Level = 5;

		public static int GetQualityLevel()
		{
			return s_Level;
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		// The levels all have a skybox material; this one starts with the skybox shaders' default tint.
		public static Material skybox = CreateSkybox();

		static Material CreateSkybox()
		{
			Material material = new Material((Shader)null);
			material.name = "Skybox";
			material.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f, 0.5f));
			return material;
		}
	}
}
