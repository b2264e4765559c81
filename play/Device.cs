/*
 * The device and the screen of the start. A command taps, holds or keys as a player would: a tap
 * presses and releases a button of the named page, popup or HUD (GenericHUD), whose Signal is
 * wired, as its prefab would be, to the screen's handler named for it (Signal_On<Button>Release and
 * the like; the handler's own name works too); touch taps a point of the screen (its middle unless
 * given) and swipe drags across it, through the engine's mouse input. The screen is printed as the
 * active page, the open popups, the texts and buttons they show, the shown flying buttons with
 * their screen points, and the player's coins, gems, level and XP.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using SBS.Core;
using UnityEngine;

public static class Device
{
	// time a command lets the game run after the input, for fades and popups to settle
	public static float Settle = 1.5f;

	public static string Run(string command)
	{
		string[] w = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float seconds = 0f;
		string reply = null;
		switch (w[0])
		{
			case "tap":
			case "hold":
				if (w.Length < 3 || (w[0] == "hold" && (w.Length < 4 || !float.TryParse(w[3], out seconds))))
				{
					return "usage: " + w[0] + " PAGE BUTTON" + (w[0] == "hold" ? " SECONDS" : "");
				}
				reply = Tap(w[1], w[2], seconds);
				break;
			case "key":
				KeyCode key;
				if (w.Length < 3 || !Enum.TryParse(w[1], true, out key) || !float.TryParse(w[2], out seconds))
				{
					return "usage: key KEYCODE SECONDS";
				}
				Input.SetKey(key, true);
				Program.Run(seconds);
				Input.SetKey(key, false);
				break;
			case "touch":
				Vector3 at = Middle;
				if (w.Length != 1 && (w.Length != 3 || !float.TryParse(w[1], out at.x) || !float.TryParse(w[2], out at.y)))
				{
					return "usage: touch [X Y]";
				}
				Drag(at, Vector3.zero);
				break;
			case "swipe":
				if (w.Length < 2 || Array.IndexOf(Ways, w[1]) < 0)
				{
					return "usage: swipe " + string.Join("|", Ways);
				}
				Drag(Middle, new Vector3(w[1].EndsWith("left") ? -1f : w[1].EndsWith("right") ? 1f : 0f, w[1].StartsWith("up") ? 1f : w[1].StartsWith("down") ? -1f : 0f, 0f));
				break;
			case "wait":
				if (w.Length < 2 || !float.TryParse(w[1], out seconds))
				{
					return "usage: wait SECONDS";
				}
				Program.Run(seconds);
				return Look();
			case "look":
				return Look();
			case "quit":
				Application.Quit();
				return "bye";
			default:
				return "unknown command: " + w[0] + " (tap, hold, touch, swipe, key, wait, look, quit)";
		}
		if (reply != null)
		{
			return reply;
		}
		Program.Run(Settle);
		return Look();
	}

	static readonly string[] Ways = { "left", "right", "up", "down", "upleft", "upright", "downleft", "downright" };

	static Vector3 Middle
	{
		get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
	}

	// A finger on the screen through the mouse: down a quarter of the screen's height before the
	// point on the way, a frame later up as far past it (a tap on the point for no way).
	static void Drag(Vector3 at, Vector3 way)
	{
		Input.SetMousePosition(at - way * (Screen.height / 4f));
		Input.SetMouseButton(0, true);
		EngineLoop.Step(Program.Step);
		Input.SetMousePosition(at + way * (Screen.height / 4f));
		Input.SetMouseButton(0, false);
	}

	static string Tap(string screenName, string buttonName, float seconds)
	{
		GameObject screen = FindScreen(screenName);
		if (screen == null)
		{
			return "no page, popup or HUD named " + screenName;
		}
		// a button is named alone, or by the end of its path ("SectionButton2/btBuy") where names repeat;
		// a shown one is taken before a hidden one
		UIButton button = null;
		foreach (UIButton b in screen.GetComponentsInChildren<UIButton>(true))
		{
			string path = b.name;
			for (Transform t = b.transform.parent; t != null && t != screen.transform; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			if (("/" + path).EndsWith("/" + buttonName) && (button == null || !button.gameObject.activeInHierarchy))
			{
				button = b;
			}
		}
		MonoBehaviour owner;
		string handler = FindHandler(screen, button != null ? button.name : buttonName, out owner);
		if (handler == null && button == null)
		{
			return "no button " + buttonName + " on " + screenName;
		}
		if (button == null)
		{
			// the handler was named: the button it belongs to is made as its prefab had it
			button = screen.transform.Find(buttonName).GetComponent<UIButton>();
		}
		// a button the code already wired (as ConfirmPopup's in its Start) keeps its own targets
		if (handler != null && button.onPressedEvent.targets.Count == 0 && button.onReleaseEvent.targets.Count == 0)
		{
			Signal signal = handler.EndsWith("Press") || handler.EndsWith("Pressed") ? button.onPressedEvent : button.onReleaseEvent;
			signal.AddTarget(owner.gameObject, handler);
			// a button held down (the fight's sword, shield and arrows) also has its press handler
			string press = handler.Replace("Release", "Pressed");
			if (press != handler && owner.GetType().GetMethod(press, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
			{
				button.onPressedEvent.AddTarget(owner.gameObject, press);
			}
		}
		if (!button.IsInteractable)
		{
			return "button " + button.name + " on " + screenName + " does not take a tap now";
		}
		button.Press();
		Program.Run(seconds);
		button.Release();
		return null;
	}

	// The screen's handler for a button: its own name, or On<Name>Release/Click/Press, with or
	// without "Signal_", the name taken with and without a leading "bt" or trailing "Button".
	static string FindHandler(GameObject screen, string buttonName, out MonoBehaviour owner)
	{
		List<string> names = new List<string>();
		names.Add(buttonName);
		string bare = buttonName.StartsWith("bt") && buttonName.Length > 2 ? buttonName.Substring(2) : buttonName;
		if (bare.EndsWith("Button") && bare.Length > 6)
		{
			bare = bare.Substring(0, bare.Length - 6);
		}
		foreach (string prefix in new string[] { "Signal_On", "On", "Signal_" })
		{
			foreach (string suffix in new string[] { "Release", "Released", "Click", "Clicked", "", "Press", "Pressed" })
			{
				names.Add(prefix + bare + suffix);
				names.Add(prefix + bare + "Button" + suffix);
			}
		}
		foreach (string name in names)
		{
			foreach (MonoBehaviour mb in screen.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
				if (m != null && m.GetParameters().Length <= 1)
				{
					owner = mb;
					return m.Name;
				}
			}
		}
		owner = null;
		return null;
	}

	static GameObject FindScreen(string name)
	{
		UIManager ui = UIManager.Instance;
		if (ui == null)
		{
			return null;
		}
		foreach (Transform t in ui.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name && (t.GetComponent<UIPage>() != null || t.GetComponent<UIPopup>() != null || t.GetComponent<UIGenericHUD>() != null))
			{
				return t.gameObject;
			}
		}
		return null;
	}

	public static string ActivePageName()
	{
		UIManager ui = UIManager.Instance;
		return ui == null ? "" : ui.ActivePageName;
	}

	public static string Look()
	{
		UIManager ui = UIManager.Instance;
		StringBuilder sb = new StringBuilder();
		sb.Append("page: ").Append(ActivePageName());
		List<GameObject> shown = new List<GameObject>();
		if (ui != null && ui.ActivePage != null)
		{
			shown.Add(ui.ActivePage.gameObject);
		}
		sb.Append("  popups:");
		if (ui != null)
		{
			foreach (UIPopup popup in ui.GetComponentsInChildren<UIPopup>(true))
			{
				if (popup.gameObject.activeInHierarchy && ui.IsPopupInStack(popup.name))
				{
					sb.Append(' ').Append(popup.name);
					shown.Add(popup.gameObject);
				}
			}
		}
		sb.AppendLine();
		foreach (GameObject screen in shown)
		{
			sb.Append("  [").Append(screen.name).Append("]");
			foreach (UITextField tf in screen.GetComponentsInChildren<UITextField>())
			{
				if (!string.IsNullOrEmpty(tf.text))
				{
					sb.Append(" \"").Append(tf.text).Append('"');
				}
			}
			foreach (UIBitmapTextField tf in screen.GetComponentsInChildren<UIBitmapTextField>())
			{
				if (!string.IsNullOrEmpty(tf.text))
				{
					sb.Append(" \"").Append(tf.text).Append('"');
				}
			}
			sb.Append("  buttons:");
			foreach (UIButton b in screen.GetComponentsInChildren<UIButton>())
			{
				if (b.State != UIButton.StateType.Hidden)
				{
					sb.Append(' ').Append(b.name);
				}
			}
			sb.AppendLine();
		}
		// the fight's flying buttons (the QTE's), at their points of the screen
		foreach (UIFlyingButton flying in UnityEngine.Object.FindObjectsOfType<UIFlyingButton>())
		{
			Vector3 v = ui.UICamera.WorldToViewportPoint(flying.transform.position);
			sb.Append("  flying button at ").Append(Mathf.RoundToInt(v.x * Screen.width)).Append(' ').Append(Mathf.RoundToInt(v.y * Screen.height)).AppendLine();
		}
		if (GameData.Loaded)
		{
			sb.Append("coins ").Append(GameData.Gold).Append("  gems ").Append(GameData.Gems)
				.Append("  level ").Append(GameData.PlayerLevel).Append("  xp ").Append(GameData.PlayerExp);
		}
		return sb.ToString();
	}
}
