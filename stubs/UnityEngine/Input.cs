// Stand-in for UnityEngine's Input (Unity 3 API): keys, mouse buttons and position as the host or a test sets them.
// A Down/Up flag holds for the frame after the change (Engine calls EndFrame at the end of each frame); the touch list
// mirrors mouse button 0 (one touch while held: Began, Moved/Stationary, Ended on the release frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static Vector3 position, lastPosition;

		public static Vector3 mousePosition { get { return position; } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		public static Touch[] touches
		{
			get
			{
				if (!buttons[0] && !buttonsUp[0]) return new Touch[0];
				TouchPhase phase = buttonsDown[0] ? TouchPhase.Began : buttonsUp[0] ? TouchPhase.Ended
					: position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
				return new Touch[] { new Touch { fingerId = 0, position = new Vector2(position.x, position.y), phase = phase } };
			}
		}

		public static int touchCount { get { return touches.Length; } }

		// For the host and tests:
		public static void SetKey(KeyCode key, bool held)
		{
			if (held && keys.Add(key)) keysDown.Add(key);
			if (!held && keys.Remove(key)) keysUp.Add(key);
		}

		public static void Press(KeyCode key) { SetKey(key, true); }
		public static void Release(KeyCode key) { SetKey(key, false); }

		public static void SetMouseButton(int button, bool held)
		{
			if (held && !buttons[button]) buttonsDown[button] = true;
			if (!held && buttons[button]) buttonsUp[button] = true;
			buttons[button] = held;
		}

		public static void SetMousePosition(Vector3 p) { position = p; }
		public static void SetMouse(int button, bool held, Vector3 p) { position = p; SetMouseButton(button, held); }

		public static void EndFrame()
		{
			keysDown.Clear();
			keysUp.Clear();
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
			lastPosition = position;
		}

		public static void Reset()
		{
			keys.Clear();
			EndFrame();
			for (int i = 0; i < 3; i++) buttons[i] = false;
			position = lastPosition = new Vector3(0f, 0f, 0f);
		}
	}
}
