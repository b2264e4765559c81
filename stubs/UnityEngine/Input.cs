/* Stand-in for the engine's input: the host presses and releases keys and mouse buttons, moves
   the mouse (a device with no touch screen: no touches); BeginFrame (called by the loop at the start of each frame)
   turns the held state into this frame's Down/Up edges. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Frame = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_LastFrame = new HashSet<KeyCode>();
		static bool[] s_Buttons = new bool[3];
		static bool[] s_FrameButtons = new bool[3];
		static bool[] s_LastButtons = new bool[3];
		static Vector3 s_MousePosition;
		static Vector3 s_FrameMousePosition;
		static Vector3 s_MouseDelta;
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				s_Held.Add(key);
			}
			else
			{
				s_Held.Remove(key);
			}
		}

		public static void SetMouseButton(int button, bool down)
		{
			s_Buttons[button] = down;
		}

		public static void SetMousePosition(Vector3 p)
		{
			s_MousePosition = p;
		}

		// Called by EngineLoop.Step before any script runs in the frame.
		internal static void BeginFrame()
		{
			s_LastFrame = s_Frame;
			s_Frame = new HashSet<KeyCode>(s_Held);
			s_LastButtons = s_FrameButtons;
			s_FrameButtons = (bool[])s_Buttons.Clone();
			s_MouseDelta = s_MousePosition - s_FrameMousePosition;
			s_FrameMousePosition = s_MousePosition;
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Frame.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Frame.Contains(key) && !s_LastFrame.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_Frame.Contains(key) && s_LastFrame.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return GetKey(KeyFromName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(KeyFromName(name));
		}

		// Key names as the engine spells them: "a".."z", "0".."9", "space", "escape", "up"...
		static KeyCode KeyFromName(string name)
		{
			if (name.Length == 1 && ((name[0] >= 'a' && name[0] <= 'z') || (name[0] >= '0' && name[0] <= '9')))
			{
				return (KeyCode)name[0];
			}
			switch (name)
			{
			case "space": return KeyCode.Space;
			case "escape": return KeyCode.Escape;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetMouseButton(int button)
		{
			return s_FrameButtons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_FrameButtons[button] && !s_LastButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_FrameButtons[button] && s_LastButtons[button];
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		// "Mouse X"/"Mouse Y" follow the mouse movement of this frame (engine sensitivity 0.1).
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X")
			{
				return s_MouseDelta.x * 0.1f;
			}
			return axisName == "Mouse Y" ? s_MouseDelta.y * 0.1f : 0f;
		}
	}
}
