/*
 * Drives the game from Program.Boot through its screens, using the Device commands a player's taps
 * and keys become. After each command it checks popups, pages, the game clock and saved data. Boot
 * resets into a fresh folder, Play enters the world and shuts its opening quest menu, and Front
 * names the UIManager's front popup. RunUntil steps the program for scene loads that take an
 * unknown number of frames. The restart checks copy PlayerPrefs.dat into a new folder and boot
 * again, showing that settings and wipes persist.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each screen's job, from the start program's boot, by taps as a player gives them.
public class UITests
{
	static string Boot()
	{
		Scene.Reset();
		// a player who has seen the movement help (the world shows it 2 s after the level opens)
		PlayerPrefs.SetString("Movement_TutorialWebPopupWatched", "True");
		// The pref is set before boot, so it is in place when the world reads it.
		Program.Boot(Application.persistentDataPath);
		return Application.persistentDataPath;
	}

	// Play from the start page; the world opens with its quest menu, closed here
	static void Play()
	{
		Device.Run("tap StartPage btPlay");
		Device.Run("wait 2");
		// The quest menu may not be in front, so it is closed only when it is.
		if (Front() == "QuestMenu")
		{
			Device.Run("tap QuestMenu OnCloseClick");
		}
	}

	static string Front()
	{
		UIPopup popup = UIManager.Instance.FrontPopup;
		// An empty string stands for no popup, which the tests compare against "".
		return popup == null ? "" : popup.name;
	}

	// what the stand-ins log while the command runs
	static string Logged(string command)
	{
		// The old writer is kept and put back in finally, so a throwing command still restores the
		// console.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Device.Run(command);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static void RunUntil(Func<bool> done)
	{
		// It makes at most 600 runs, so a state never reached ends the loop and the asserts after
		// it fail instead of hanging.
		for (int i = 0; i < 600 && !done(); i++)
		{
			Program.Run(0f);
		}
	}

	[Fact]
	public void StartPageMorePanelOpensGivesHelpAndCloses()
	{
		Boot();
		UIStartPage start = UIManager.Instance.ActivePage.GetComponent<UIStartPage>();
		Device.Run("tap StartPage OnMoarClick");
		Assert.True(start.MoarPanel.activeSelf && start.MoarButtonOpened.activeSelf && !start.MoarButtonClosed.activeSelf);
		Device.Run("tap StartPage OnMoarHelp");
		Assert.Equal("HelpWebPopup", Front());
		Device.Run("tap HelpWebPopup OnCloseClick");
		Assert.Equal("", Front());
		Device.Run("tap StartPage OnMoarClick");
		Assert.True(start.MoarButtonClosed.activeSelf);
		Assert.Equal("StartPage", Device.ActivePageName());
	}

	[Fact]
	public void PauseResumesAndQuitsToTheStartPageThroughTheLoadingScreen()
	{
		Boot();
		Play();
		// The count is taken while the level is loaded and compared after leaving it, to show no
		// managers were left behind.
		int managers = UnityEngine.Object.FindObjectsOfType<DelayedCallsManager>().Length;
		TimeSource clock = TimeManager.Instance.MasterSource;
		// the P key opens and closes it, and opens it again
		Device.Run("key P 0.1");
		Assert.Equal("PausePopup", Front());
		Assert.True(clock.IsPaused);
		Device.Run("key P 0.1");
		Assert.Equal("", Front());
		Assert.False(clock.IsPaused);
		Device.Run("key P 0.1");
		Assert.Equal("PausePopup", Front());
		// This closes the pause popup again before trying the HUD's own pause button.
		Device.Run("key P 0.1");
		Device.Run("tap WorldHUD btPause");
		Assert.Equal("PausePopup", Front());
		Device.Run("tap PausePopup btContinue");
		Assert.Equal("", Front());
		Assert.False(clock.IsPaused);

		Device.Run("tap WorldHUD btPause");
		Device.Run("tap PausePopup quitGameButton");
		Assert.Equal("ConfirmQuitWebPopup", Front());
		// the confirmation's block button covers the pause popup
		Assert.Contains("does not take a tap now", Device.Run("tap PausePopup btContinue"));
		Device.Run("tap ConfirmQuitWebPopup btNo");
		Assert.Equal("PausePopup", Front());

		Device.Run("tap PausePopup btStartPage");
		// Settle is zeroed for this one tap and restored after, so later commands keep the usual
		// value; the loading screen is then waited for with RunUntil.
		float settle = Device.Settle;
		Device.Settle = 0f;
		Device.Run("tap ConfirmQuitWebPopup btYes");
		Device.Settle = settle;
		Assert.Equal("", Front());
		LoadingScreen loading = null;
		RunUntil(delegate { loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>(); return loading != null; });
		Assert.NotNull(loading);
		// One more step runs before the loading text is read.
		Program.Run(0f);
		Assert.StartsWith("Loading", loading.LoadingText.text);
		RunUntil(delegate { return Device.ActivePageName() == "StartPage"; });
		Assert.Equal("StartPage", Device.ActivePageName());
		// The game clock is not left paused, though the pause popup was open on leaving.
		Assert.False(clock.IsPaused);
		// the level's managers went with the level it left
		Assert.Equal(managers, UnityEngine.Object.FindObjectsOfType<DelayedCallsManager>().Length);
	}

	[Fact]
	public void OptionsKeepSoundAndMusicAcrossRestartsAndReachHelpAndRestore()
	{
		string data = Boot();
		Play();
		Device.Run("tap WorldHUD btPause");
		Device.Run("tap PausePopup btOptions");
		Assert.Equal("OptionsPopup", Front());
		UIOptionsPopup options = UIManager.Instance.FrontPopup.GetComponent<UIOptionsPopup>();
		// Both toggles go from on to off here.
		Device.Run("tap OptionsPopup Signal_OnSoundsOnRelease");
		Device.Run("tap OptionsPopup Signal_OnMusicOnRelease");
		Assert.False(GameAudioManager.Instance.SoundsEnabled);
		Assert.False(GameAudioManager.Instance.MusicsEnabled);
		Assert.True(options.IconSoundOff.activeSelf && !options.IconSoundOn.activeSelf && options.IconMusicOff.activeSelf);
		Device.Run("tap OptionsPopup Signal_OnHelpButtonRelease");
		Assert.Equal("HelpWebPopup", Front());
		Device.Run("tap HelpWebPopup OnCloseClick");
		// Restore logs that nothing is found and adds no gems.
		Assert.Contains("nothing to restore", Logged("tap OptionsPopup Signal_OnRestorePurchases"));
		Assert.Equal(0, GameData.Gems);
		Device.Run("tap OptionsPopup Signal_OnContinueRelease");
		Assert.Equal("PausePopup", Front());
		Device.Run("quit");

		// a restart on the saved data
		byte[] saved = File.ReadAllBytes(Path.Combine(data, "PlayerPrefs.dat"));
		Scene.Reset();
		string again = Path.Combine(Application.persistentDataPath, "again");
		Directory.CreateDirectory(again);
		File.WriteAllBytes(Path.Combine(again, "PlayerPrefs.dat"), saved);
		Program.Boot(again);
		// Both settings come back from the file at boot, before any play.
		Assert.False(GameAudioManager.Instance.SoundsEnabled);
		Assert.False(GameAudioManager.Instance.MusicsEnabled);
		Play();
		Device.Run("tap WorldHUD btPause");
		Device.Run("tap PausePopup btOptions");
		// Only sound is switched back on; music stays off, so each setting is kept on its own.
		Device.Run("tap OptionsPopup Signal_OnSoundsOnRelease");
		Assert.True(GameAudioManager.Instance.SoundsEnabled);
		Assert.False(GameAudioManager.Instance.MusicsEnabled);
	}

	[Fact]
	public void ClearDataAsksFirstThenWipesProgressAndReloads()
	{
		string data = Boot();
		Play();
		// Progress is saved first so the wipe has something to remove.
		GameData.AddGold(120);
		GameData.PlayerLevel = 2;
		GameData.PlayerExp = 10;
		DataManager.SavePlayerData();
		Device.Run("tap WorldHUD btPause");
		Device.Run("tap PausePopup btOptions");
		Device.Run("tap OptionsPopup Signal_OnClearRelease");
		Assert.Equal("WarningPopup", Front());
		Assert.Contains("\"Delete all saved progress?\"", Device.Look());
		// Answering no returns to options and keeps the 120 gold.
		Device.Run("tap WarningPopup btNo");
		Assert.Equal("OptionsPopup", Front());
		Assert.Equal(120, GameData.Gold);

		Device.Run("tap OptionsPopup Signal_OnClearRelease");
		Device.Run("tap WarningPopup btYes");
		// The wipe reloads into the start page, so the test waits until the page and the data are
		// both back.
		RunUntil(delegate { return Device.ActivePageName() == "StartPage" && GameData.Loaded; });
		Assert.Equal("StartPage", Device.ActivePageName());
		Assert.Equal("", Front());
		Assert.Equal(0, GameData.Gold);
		Assert.Equal(1, GameData.PlayerLevel);
		Assert.Equal(0, GameData.PlayerExp);
		Assert.False(TimeManager.Instance.MasterSource.IsPaused);

		// so it stays after a restart
		byte[] saved = File.ReadAllBytes(Path.Combine(data, "PlayerPrefs.dat"));
		Scene.Reset();
		// The wiped file is restored into the fresh folder to show the reset values were saved.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "PlayerPrefs.dat"), saved);
		Program.Boot(Application.persistentDataPath);
		Assert.Equal(1, GameData.PlayerLevel);
		Assert.Equal(0, GameData.PlayerExp);

		// the start page's own clear button wipes too
		GameData.AddGold(30);
		DataManager.SavePlayerData();
		// No yes tap follows, yet the gold is gone after the reload.
		Device.Run("tap StartPage btClearData");
		RunUntil(delegate { return Device.ActivePageName() == "StartPage" && GameData.Loaded; });
		Assert.Equal(0, GameData.Gold);
	}

	[Fact]
	public void WorldHudButtonsAndStatusBarFollowThePlayer()
	{
		Boot();
		Play();
		GameData.AddGold(40);
		GameData.AddGems(3);
		// Half a second lets the HUD refresh its labels.
		Program.Run(0.5f);
		string screen = Device.Look();
		// This is level 1 with 0 of 100 XP, and after it gold 40 and gems 3.
		Assert.Contains("[WorldHUD] \"1\" \"0/100\"", screen);
		Assert.Contains("\"40\" \"3\"", screen);
		GameObject minimap = WorldGame.Instance.HUD.Minimap;
		bool shown = minimap.activeSelf;
		Device.Run("tap WorldHUD ToggleMinimap");
		Assert.NotEqual(shown, minimap.activeSelf);
		Device.Run("tap WorldHUD OpenQuestMenu");
		Assert.Equal("QuestMenu", Front());
		// The equipment popup waits rather than stacking on the animated quest menu.
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		// one animated popup at a time: the equipment waits for the quest menu
		Assert.Equal("QuestMenu", Front());
		Device.Run("tap QuestMenu OnCloseClick");
		Assert.Equal("EquipmentPopup", Front());
	}

	[Fact]
	public void LevelUpAndCongratulationsPopupsShowAndGiveWay()
	{
		Boot();
		Play();
		Device.Run("tap WorldHUD Debug_XP");
		Device.Run("tap WorldHUD Debug_XP");
		Assert.Equal("", Front());
		// The third tap takes level 1's 100-point bar over; the HUD then shows level 2 with 5 of
		// 150.
		Device.Run("tap WorldHUD Debug_XP");
		Assert.Equal("LevelUpPopup", Front());
		Assert.Equal(2, GameData.PlayerLevel);
		Assert.Contains("[WorldHUD] \"2\" \"5/150\"", Device.Look());
		Assert.Contains("\"Level Up!\"", Device.Look());
		// After three seconds the level-up popup has given way to the EquipmentPopup.
		Device.Run("wait 3");
		Assert.Equal("EquipmentPopup", Front());
		Device.Run("tap EquipmentPopup Signal_OnCloseRelease");
		Assert.Equal("", Front());

		// as the end of a stage opens it (GameManager.CompletedGameTask, which first teleports the
		// player to a camp the level does not hold); waiting popups open by priority
		Device.Run("tap WorldHUD OpenQuestMenu");
		// Both are asked for while the quest menu is up, so they wait.
		UIRoot.Instance.OpenPopup("EquipmentPopup");
		UIRoot.Instance.OpenPopup("CongratulationsPopup");
		Program.Run(0.5f);
		Assert.Equal("QuestMenu", Front());
		Device.Run("tap QuestMenu OnCloseClick");
		// CongratulationsPopup comes before the EquipmentPopup asked for earlier, by priority.
		Assert.Equal("CongratulationsPopup", Front());
		Assert.Contains("\"Quest Completed\" \"You completed the main quest!\" \"Continue\"", Device.Look());
		Device.Run("tap CongratulationsPopup OnClose");
		Assert.Equal("EquipmentPopup", Front());
		Assert.Equal("WorldHUD", Device.ActivePageName());

		// a quest menu the stage's end holds back (QuestManager.DontOpenQuestMenu) leaves the way free
		Device.Run("tap EquipmentPopup Signal_OnCloseRelease");
		QuestManager.DontOpenQuestMenu = true;
		UIRoot.Instance.OpenPopup("QuestMenu");
		Program.Run(0.5f);
		// The held-back quest menu never shows.
		Assert.Equal("", Front());
		UIRoot.Instance.OpenPopup("CongratulationsPopup");
		Program.Run(0.5f);
		Assert.Equal("CongratulationsPopup", Front());
	}

	// the object that asked for a confirmation, as a rest tent or a travel spot
	public class Asker : MonoBehaviour
	{
		public string Answers = "";

		void OnYes(GameObject popup)
		{
			Answers += "yes ";
		}

		void OnNo(GameObject popup)
		{
			Answers += "no ";
		}
	}

	[Fact]
	public void ConfirmFeedbackAndNoticePopupsAnswerAndClose()
	{
		Boot();
		Play();
		Asker asker = new GameObject("RestTent").AddComponent<Asker>();
		// The answers are method names called on the asker object; the 25 gold shows as "x 25".
		UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>().Setup("Rest?", Item.ItemID.Gold, 25, "OnYes", "OnNo", asker.gameObject);
		Program.Run(0.5f);
		Assert.Equal("ConfirmPopup", Front());
		Assert.Contains("\"x 25\"", Device.Look());
		Device.Run("tap ConfirmPopup ConfirmButton");
		Assert.Equal("yes ", asker.Answers);
		// The popup stays after yes, and cancel both answers no and closes it.
		Device.Run("tap ConfirmPopup CancelButton");
		Assert.Equal("yes no ", asker.Answers);
		Assert.Equal("", Front());

		UIRoot.Instance.OpenPopup("FeedbackPopup").GetComponent<UIFeedbackPopup>().Setup("Not enough gold", true);
		Program.Run(0.5f);
		Assert.Equal("FeedbackPopup", Front());
		Assert.Contains("\"Not enough gold\" \"OK\"", Device.Look());
		Device.Run("tap FeedbackPopup ConfirmButton");
		Assert.Equal("", Front());

		bool closed = false;
		// The texts are passed as keys, and the screen shows their text, as the Look check reads.
		UIRoot.Instance.OpenPopup("NoticePopup").GetComponent<UINoticePopup>().Setup("wrong_code_info1", "wrong_code_info2", delegate { closed = true; });
		Program.Run(0.5f);
		Assert.Equal("NoticePopup", Front());
		Assert.Contains("\"Wrong code\"", Device.Look());
		Device.Run("tap NoticePopup OnClose");
		Assert.True(closed);
		Assert.Equal("", Front());
	}

	[Fact]
	public void OverlayShowsHelpNoticeAndShareOffersOneAtATime()
	{
		Boot();
		Play();
		UIGenericHUD hud = WorldGame.Instance.GenericHUD;
		Device.Run("tap WorldHUD btPause");
		hud.ShowHelpNotice(HelpNotice.HelpNoticeTypes.GoldProtection);
		Program.Run(1.5f);
		// it waits for the pause popup to close
		Assert.False(hud.HelpNoticeObj.activeSelf);
		Device.Run("tap PausePopup btContinue");
		Assert.True(hud.HelpNoticeObj.activeSelf);
		Assert.Equal("Coin Protection", hud.HelpNoticeTitle.text);
		Assert.Equal("Open Store", hud.HelpNoticeButtonText.text);
		hud.HideHelpNotice();

		hud.ShowFacebookSharePopup(GameCenterAchievements.AchievementType.CompleteNanook_ID);
		// Two share offers are queued, and only one is shown at a time.
		hud.ShowFacebookSharePopup(GameCenterAchievements.AchievementType.CompleteSepron_ID);
		Program.Run(1.5f);
		Assert.True(hud.IsFacebookSharePopupActive);
		Assert.Equal("Share", hud.ShareOnFBObj.GetComponent<UIShareOnFacebookMenu>().shareText.text);
		// The HUD's buttons are hidden while a share offer is up and come back after the last
		// closes.
		Assert.False(WorldGame.Instance.HUD.ButtonsAnchor.activeSelf);
		// closing it brings the second one, closing that leaves none
		hud.HideFacebookSharePopup();
		Program.Run(1.5f);
		Assert.True(hud.IsFacebookSharePopupActive);
		hud.HideFacebookSharePopup();
		Program.Run(1.5f);
		Assert.False(hud.IsFacebookSharePopupActive);
		Assert.True(WorldGame.Instance.HUD.ButtonsAnchor.activeSelf);
	}
}
