/*
 * The start: does the engine's part for the game's scripts. It registers the levels, loads the
 * first one and runs the engine stand-in's loop at a fixed step until the start page shows, then
 * takes the player's input from standard input, one command a line, and prints what the screen
 * shows after each:
 *   tap PAGE BUTTON | hold PAGE BUTTON SECONDS | touch [X Y] | swipe DIRECTION | key KEYCODE SECONDS |
 *   wait SECONDS | look | quit
 * PlayerPrefs are kept in the folder given by --data DIR (default: ~/.local/share/game-scripts).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public const float Step = 1f / 30f;

	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-scripts");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data")
			{
				data = args[i + 1];
			}
		}
		Boot(data);
		Console.WriteLine(Device.Look());
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0)
			{
				Console.WriteLine(Device.Run(line.Trim()));
			}
		}
		Application.Quit();
		return 0;
	}

	// Loads the first level and runs until the start page shows (or 30 s of game time pass).
	public static void Boot(string dataFolder)
	{
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = dataFolder;
		Levels.Register();
		Application.LoadLevel(Levels.First);
		for (int frame = 0; frame < 900 && Device.ActivePageName() == ""; frame++)
		{
			EngineLoop.Step(Step);
		}
		Run(0.5f);
	}

	public static void Run(float seconds)
	{
		for (float t = 0f; t < seconds || t == 0f; t += Step)
		{
			EngineLoop.Step(Step);
		}
	}
}
