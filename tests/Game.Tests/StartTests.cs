/*
 * Checks the start program's boot from an empty engine: the start page comes up with its play
 * button and loaded data, play reaches the world HUD, and quitting writes PlayerPrefs.dat and the
 * last stage played.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Scene.Reset has just pointed persistentDataPath at a fresh temp folder, so the returned path
	/// is this test's own folder for later file checks.
	/// </summary>
	static string Boot()
	{
		Scene.Reset();
		string data = Application.persistentDataPath;
		Program.Boot(data);
		return data;
	}

	[Fact]
	public void BootShowsTheStartPageWithItsButtons()
	{
		Boot();
		string screen = Device.Look();
		Assert.StartsWith("page: StartPage", screen);
		Assert.Contains("btPlay", screen);
		Assert.Contains("\"Play\"", screen);
		Assert.True(BeastQuestDataLoader.DataLoaded);
	}

	[Fact]
	public void PlayButtonReachesTheWorldHud()
	{
		Boot();
		Device.Run("tap StartPage btPlay");
		Assert.Equal("WorldHUD", Device.ActivePageName());
		// the HUD's code hides its run button: running is the W key
		Assert.DoesNotContain("RunButton", Device.Look());
	}

	[Fact]
	public void QuittingSavesTheProgress()
	{
		string data = Boot();
		Device.Run("tap StartPage btPlay");
		Device.Run("quit");
		Assert.True(EngineLoop.QuitRequested);
		Assert.True(File.Exists(Path.Combine(data, "PlayerPrefs.dat")));
		Assert.Equal("Nanook", PlayerPrefs.GetString("LastStagePlayed", ""));
	}
}
