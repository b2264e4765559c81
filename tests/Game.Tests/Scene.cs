/*
 * Test helper: starts each test on an empty engine with its own PlayerPrefs folder, and runs the
 * engine's loop as the start program does.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	public static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "Data");

	public static void Reset()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		PlayerPrefs.DeleteAll();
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
