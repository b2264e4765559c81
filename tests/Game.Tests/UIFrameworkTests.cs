/*
 * Tests the rules of the popup stack, its pausing of the game clock and button signalling, on a
 * bare UIManager with no level loaded. MakeUI resets the engine, clears the shared log and builds
 * one child popup per name. Each popup also carries a ShowLog, so every message the framework
 * sends lands, in order, in one static list that the tests compare. The tests step frames through
 * Scene.Run, which tells apart what happens at once from what waits for a frame's end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI framework's rules the screens rest on, on a UI with a few popups and no level.
public class UIFrameworkTests
{
	// records the OnShow messages a screen gets
	public class ShowLog : MonoBehaviour
	{
		/// <summary>
		/// The list is static, so the ShowLogs on all popups add to it; MakeUI clears it because it
		/// outlives each test.
		/// </summary>
		public static List<string> Shown = new List<string>();

		void OnShow(UIPopup popup)
		{
			Shown.Add(popup.name);
		}

		void OnPress(UIButton b)
		{
			Shown.Add("press " + b.name);
		}

		void OnRelease(UIButton b)
		{
			Shown.Add("release " + b.name);
		}

		void OnOutside(UIButton b)
		{
			Shown.Add("outside " + b.name);
		}
	}

	static UIManager MakeUI(params string[] popups)
	{
		Scene.Reset();
		ShowLog.Shown.Clear();
		GameObject ui = new GameObject("UIManager");
		UIManager manager = ui.AddComponent<UIManager>();
		foreach (string name in popups)
		{
			GameObject popup = new GameObject(name);
			popup.transform.parent = ui.transform;
			// Only names starting with Pause stop the game clock, so PausePopup pauses and
			// OptionsPopup does not.
			popup.AddComponent<UIPopup>().pausesGame = name.StartsWith("Pause");
			popup.AddComponent<ShowLog>();
		}
		// This runs a few 1/30 s steps so the new objects start before any popup is pushed.
		Scene.Run(0.1f);
		return manager;
	}

	[Fact]
	public void PushedPopupIsInFrontAtOnceAndGetsOnShowAfterTheFrame()
	{
		UIManager ui = MakeUI("A", "B", "C");
		ui.PushPopup("A");
		ui.PushPopup("B");
		Assert.Equal("B", ui.FrontPopup.name);
		Assert.Empty(ShowLog.Shown);
		// Two steps (t = 0 and 0.033) end the frame; the shows arrive in push order.
		Scene.Run(0.05f);
		Assert.Equal(new string[] { "A", "B" }, ShowLog.Shown.ToArray());

		ui.PushPopup("C");
		ui.BringPopupToFront("A");
		Assert.Equal("A", ui.FrontPopup.name);
		ui.RemovePopupFromStack("C");
		Assert.False(ui.transform.Find("C").gameObject.activeSelf);
		Assert.False(ui.IsPopupInStack("C"));
		// The stack went A,B,C, then B,C,A after bringing A up, then B,A after removing C; popping
		// A leaves B.
		ui.PopPopup();
		Assert.Equal("B", ui.FrontPopup.name);
		Scene.Run(0.05f);
		// C left before its frame ended: it never showed
		Assert.DoesNotContain("C", ShowLog.Shown);
		ui.ClearPopups();
		Assert.Null(ui.FrontPopup);
		Assert.False(ui.transform.Find("B").gameObject.activeSelf);
	}

	[Fact]
	public void GameClockStopsWhileAPausingPopupIsStackedAndRunsAgainAfter()
	{
		UIManager ui = MakeUI("PausePopup", "OptionsPopup");
		TimeSource clock = TimeManager.Instance.MasterSource;
		ui.PushPopup("PausePopup");
		ui.PushPopup("OptionsPopup");
		float gameTime = clock.TotalTime;
		float uiTime = ui.UITimeSource.TotalTime;
		Scene.Run(0.5f);
		Assert.True(clock.IsPaused);
		Assert.Equal(gameTime, clock.TotalTime);
		// Half a second is about fifteen steps. The UI clock keeps counting while the game clock
		// stands, and the 0.4 bound leaves room for float drift.
		Assert.True(ui.UITimeSource.TotalTime > uiTime + 0.4f);

		// Removing the pausing popup restarts the clock at once, though OptionsPopup stays stacked
		// in front.
		ui.RemovePopupFromStack("PausePopup");
		Assert.False(clock.IsPaused);
		Scene.Run(0.5f);
		Assert.True(clock.TotalTime > gameTime + 0.4f);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnlyATakingButtonSignals(bool blocked)
	{
		UIManager ui = MakeUI("Popup");
		GameObject popup = ui.transform.Find("Popup").gameObject;
		ui.PushPopup("Popup");
		Scene.Run(0.05f);
		// This drops the popup's own OnShow, so only button messages remain to compare.
		ShowLog.Shown.Clear();
		UIButton button = new GameObject("bt").AddComponent<UIButton>();
		button.transform.parent = ui.transform;
		button.gameObject.AddComponent<BoxCollider2D>();
		// The targets are method names on the popup's ShowLog.
		button.onPressedEvent.AddTarget(popup, "OnPress");
		button.onReleaseEvent.AddTarget(popup, "OnRelease");
		if (blocked)
		{
			// a modal popup's full-screen block button on a higher layer covers it
			UIButton block = new GameObject("BlockButton").AddComponent<UIButton>();
			block.transform.parent = popup.transform;
			block.gameObject.AddComponent<BoxCollider2D>();
			block.inputLayer = 10;
		}
		// One step lets the block button register before the press.
		Scene.Run(0.05f);
		button.Press();
		Scene.Run(0.05f);
		button.Release();
		Assert.Equal(blocked ? new string[0] : new string[] { "press bt", "release bt" }, ShowLog.Shown.ToArray());
	}

	[Fact]
	public void ReleaseAwayFromTheButtonSignalsOutside()
	{
		MakeUI();
		GameObject log = new GameObject("log");
		log.AddComponent<ShowLog>();
		UIButton button = new GameObject("bt").AddComponent<UIButton>();
		button.onReleaseEvent.AddTarget(log, "OnRelease");
		button.onReleaseOutsideEvent.AddTarget(log, "OnOutside");
		button.Press();
		Scene.Run(0.05f);
		Assert.Equal(UIButton.StateType.Pressed, button.State);
		// ReleaseOutside alone signals and returns the button to Normal, so the Release after it
		// sends nothing.
		button.ReleaseOutside();
		button.Release();
		Assert.Equal(new string[] { "outside bt" }, ShowLog.Shown.ToArray());
		Assert.Equal(UIButton.StateType.Normal, button.State);
	}
}
