// Stand-in for UnityEngine's Input (Unity 3 API): keys, mouse buttons and position as the host or a test sets them.
// A Down/Up flag holds for the frame after the change (Engine calls EndFrame at the end of each frame); the touch list
// mirrors mouse button 0 (one touch while held and on the release frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static Vector3 position;

		public static Vector3 mousePosition { get { return position; } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		public static Touch[] touches
		{
			get
			{
				if (!buttons[0] && !buttonsUp[0]) return new Touch[0];
				return new Touch[] { new Touch { position = new Vector2(position.x, position.y) } };
			}
		}

		// For the host and tests:
		public static void Press(KeyCode key) { if (keys.Add(key)) keysDown.Add(key); }
		public static void Release(KeyCode key) { keys.Remove(key); }

		public static void SetMouse(int button, bool held, Vector3 p)
		{
			position = p;
			if (held && !buttons[button]) buttonsDown[button] = true;
			if (!held && buttons[button]) buttonsUp[button] = true;
			buttons[button] = held;
		}

		public static void EndFrame()
		{
			keysDown.Clear();
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
		}

		public static void Reset()
		{
			keys.Clear();
			EndFrame();
			for (int i = 0; i < 3; i++) buttons[i] = false;
			position = new Vector3(0f, 0f, 0f);
		}
	}
}
