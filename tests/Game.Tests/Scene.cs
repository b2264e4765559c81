/*
 * Test helper: starts each test on an empty engine with its own PlayerPrefs folder (the last
 * test's folder is removed then, and the run's last one when the run ends), and runs the engine's
 * loop as the start program does.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	public static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "Data");

	static string folder;

	static Scene()
	{
		AppDomain.CurrentDomain.ProcessExit += delegate { RemoveFolder(); };
	}

	public static void Reset()
	{
		EngineLoop.Reset();
		RemoveFolder();
		folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = folder;
		Directory.CreateDirectory(folder);
		PlayerPrefs.DeleteAll();
	}

	static void RemoveFolder()
	{
		if (folder != null && Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	public static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			EngineLoop.Step(1f / 30f);
		}
	}

	public static TextAsset Data(string file)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(DataDir, file)));
	}
}
