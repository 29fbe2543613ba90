// The start program: plays the engine's part. It loads the Login scene and runs frames at a
// fixed step, reading commands from standard input, one a line: wait S, tap [NAME], key NAME [S], slide NAME VALUE,
// show [NAME], quit. At the end of the input it quits the way the game does (Application.Quit). The save file goes to
// $RACING_DATA_DIR, else ~/.racing_game. Game is also the entry the tests use to build and drive the scenes the same way.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// There are 30 steps per simulated second, so wait 1 runs 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	static string level = "";

	// Starts the game afresh: save data under dataPath, scenes from Scenes.Build, Resources prefabs from Prefabs.
	public static void Boot(string dataPath)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		// as in a new run: SaveDataManager's static initializer read persistentDataPath once, so a second Boot (tests) sets it again
		typeof(SaveDataManager).GetField("pathFile", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Application.persistentDataPath + "/racing_data");
		Engine.SceneBuilder = Scenes.Build;
		Engine.PrefabProvider = Prefabs.Resource;
		// Cleared so that SceneChanged reports Login again after a second Boot.
		level = "";
		Engine.LoadScene("Login");
		SceneChanged();
	}

	// The folder of the save file: $RACING_DATA_DIR, else ~/.racing_game.
	public static string DataPath()
	{
		string dir = Environment.GetEnvironmentVariable("RACING_DATA_DIR");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".racing_game");
		return dir;
	}

	public static void Frames(int n)
	{
		// Stops early once the game has quit. Scene changes are reported after the frame that made
		// them.
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
		{
			Engine.Step(FrameTime);
			SceneChanged();
		}
	}

	/// <summary>
	/// Rounds to whole frames, with at least one: wait 0 runs 1 frame, and wait 0.5 runs 15.
	/// </summary>
	public static void Wait(float seconds) { Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }

	static void SceneChanged()
	{
		if (Application.loadedLevelName == level) return;
		level = Application.loadedLevelName;
		Console.WriteLine("[scene] " + level);
	}

	// Touches the object named (a name or a path, among active objects on screen as `show` shows them; NAME#N the N-th
	// of them, as the rows of a list share their names) or, without a name, the screen centre.
	public static bool Tap(string name)
	{
		Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		if (name != null)
		{
			GameObject go = Find(name, true);
			if (go == null)
			{
				// The second search, without the screen check, only chooses which message to
				// print.
				Console.WriteLine(Find(name, false) == null ? "tap: no active object '" + name + "'" : "tap: '" + name + "' is off screen");
				return false;
			}
			at = ScreenPoint(go);
			// UIManager.Tap gets the object first. A mouse press and a release at its screen point
			// follow, one frame each, so a tap costs two frames.
			UIManager.Tap(go);
		}
		Input.SetMouse(0, true, at);
		Frames(1);
		Input.SetMouse(0, false, at);
		Frames(1);
		return true;
	}

	// The first (NAME#N: the N-th) active object whose path ends with NAME; with onScreen, only those `show` shows on screen.
	static GameObject Find(string name, bool onScreen)
	{
		int k = name.LastIndexOf('#'), n;
		// With no '#', or no integer after it, the whole text is the name and the first match is
		// taken. #0 or a negative N matches nothing.
		if (k < 0 || !int.TryParse(name.Substring(k + 1), out n)) { k = name.Length; n = 1; }
		// The leading '/' makes the match cover whole names: "Btn" matches "/Root/Btn" but not
		// "/Root/MyBtn".
		string path = "/" + name.Substring(0, k);
		foreach (GameObject g in Engine.AllObjects)
			if (g.active && PathOf(g).EndsWith(path) && (!onScreen || View.OnScreen(g)) && --n == 0) return g;
		return null;
	}

	static string PathOf(GameObject g) { return (g.transform.parent == null ? "" : PathOf(g.transform.parent.gameObject)) + "/" + g.name; }

	// Where the object is on the screen: through the UI camera it stands under (or whose view holds it), else Camera.main.
	static Vector3 ScreenPoint(GameObject go)
	{
		Camera seen = null;
		foreach (Camera c in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			if (!c.orthographic) continue;
			Vector3 s = c.WorldToScreenPoint(go.transform.position);
			// A camera the object stands under wins over any other. Otherwise the first camera
			// that has the object in front and inside the screen is used.
			if (go.transform.IsChildOf(c.transform) || seen == null && s.z > 0f && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height)
				seen = c;
		}
		if (seen == null) seen = Camera.main;
		if (seen == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 p = seen.WorldToScreenPoint(go.transform.position);
		// Depth is dropped; only x and y serve as the touch point.
		return new Vector3(p.x, p.y, 0f);
	}

	// Holds a key for the given seconds (at least one frame).
	public static bool Key(string name, float seconds)
	{
		KeyCode key;
		// Case is ignored, so "space" and "Space" name the same key.
		if (!Enum.TryParse(name, true, out key))
		{
			Console.WriteLine("key: no key '" + name + "'");
			return false;
		}
		Input.Press(key);
		Wait(seconds);
		Input.Release(key);
		return true;
	}

	// Runs one command line; false once the game has quit.
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return !Engine.QuitRequested;
		string rest = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : null;	// a NAME may hold spaces
		float f;
		switch (w[0])
		{
		case "wait":
			if (w.Length != 2) Console.WriteLine("wait: wait SECONDS");
			else if (Number(w[1], out f)) Wait(f);
			break;
		case "tap":
			Tap(rest);
			break;
		case "key":
			if (w.Length == 2) Key(w[1], 0f);
			else if (w.Length == 3 && Number(w[2], out f)) Key(w[1], f);
			else Console.WriteLine("key: key NAME [SECONDS]");
			break;
		case "slide":
			// Everything between the command and the last word is the name: "slide Music Bar 0.5"
			// slides "Music Bar". It is looked up with GameObject.Find, not with the suffix and #N
			// search that tap uses.
			string slider = w.Length > 2 ? string.Join(" ", w, 1, w.Length - 2) : null;
			if (slider == null) Console.WriteLine("slide: slide NAME VALUE");
			else if (!Number(w[w.Length - 1], out f)) { }
			else if (GameObject.Find(slider) == null) Console.WriteLine("slide: no active object '" + slider + "'");
			else if (!UIManager.Slide(GameObject.Find(slider), f)) Console.WriteLine("slide: '" + slider + "' is not a slider that takes a touch");
			break;
		case "show":
			View.Show(rest);
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("unknown command '" + w[0] + "' (wait S, tap [NAME], key NAME [S], slide NAME VALUE, show [NAME], quit)");
			break;
		}
		return !Engine.QuitRequested;
	}

	static bool Number(string s, out float f)
	{
		// Parsed in the invariant culture, so "0.5" works and "0,5" does not. Negative values,
		// infinity and NaN (which fails f >= 0) are refused.
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) && f >= 0f && !float.IsInfinity(f)) return true;
		Console.WriteLine("not a number: '" + s + "'");
		return false;
	}

	static void Main()
	{
		Boot(DataPath());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line.Trim());
			Run(line);
		}
		Application.Quit();
	}
}
