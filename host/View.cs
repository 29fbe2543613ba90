// The host's `show`: the active objects as an indented tree, each with what a player would see of it (a text, a
// number, a sprite's frame and fade, a bar's value, a button, a playing sound and its volume, a model, a car's velocity) and where it
// stands (local position). Objects that show nothing and have nothing shown under them are left out; `show` without
// a name also leaves out the UI that waits off screen.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class View
{
	public static void Show(string name)
	{
		List<string> lines = new List<string>();
		if (name == null)
		{
			foreach (GameObject g in Engine.AllObjects)
				if (g.transform.parent == null) Tree(g, 0, lines, true);
		}
		else
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				System.Console.WriteLine("show: no active object '" + name + "'");
				return;
			}
			Tree(go, 0, lines, false);
		}
		foreach (string l in lines) System.Console.WriteLine(l);
	}

	// What `show` shows as on screen: the object and each one above it (a tap reaches only these).
	public static bool OnScreen(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (OffScreen(t.gameObject)) return false;
		return true;
	}

	// onScreen: leave out the UI objects that wait off screen (beyond a quarter screen from its edges)
	static void Tree(GameObject go, int depth, List<string> lines, bool onScreen)
	{
		if (!go.active || onScreen && OffScreen(go)) return;
		string what = What(go);
		List<string> below = new List<string>();
		if (go.GetComponent<ImageNumber>() == null)
			foreach (Transform t in go.transform) Tree(t.gameObject, depth + 1, below, onScreen);
		if (what == null && below.Count == 0) return;
		lines.Add(new string(' ', depth * 2) + go.name + (what != null ? "  " + what : ""));
		lines.AddRange(below);
	}

	// A UI object (under an orthographic camera, or in a tree whose root stands in its view) beyond a quarter screen
	// from the edges.
	static bool OffScreen(GameObject go)
	{
		foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
		{
			if (!c.orthographic) continue;
			Vector3 r = c.WorldToScreenPoint(go.transform.root.position);
			if (!go.transform.IsChildOf(c.transform) && !(r.z > 0f && r.x >= 0f && r.x <= Screen.width && r.y >= 0f && r.y <= Screen.height)) continue;
			Vector3 s = c.WorldToScreenPoint(go.transform.position);
			return s.x < -Screen.width / 4f || s.x > Screen.width * 1.25f || s.y < -Screen.height / 4f || s.y > Screen.height * 1.25f;
		}
		return false;
	}

	static readonly FieldInfo imageNumber = typeof(ImageNumber).GetField("strNumber", BindingFlags.Instance | BindingFlags.NonPublic);

	static string What(GameObject go)
	{
		List<string> parts = new List<string>();
		SpriteText text = go.GetComponent<SpriteText>();
		if (text != null && text.enabled) parts.Add("text \"" + text.Text + "\"" + Alpha(text.Color));
		ImageNumber number = go.GetComponent<ImageNumber>();
		if (number != null) parts.Add("number " + (imageNumber.GetValue(number) ?? ""));
		UIScrollList list = go.GetComponent<UIScrollList>();
		if (list != null) parts.Add("list of " + list.Count);
		SpriteRoot sprite = go.GetComponent<SpriteRoot>();
		if (sprite != null && sprite.enabled)
		{
			string s = sprite is UIProgressBar ? "bar " + F(((UIProgressBar)sprite).Value)
				: sprite is UISlider ? "slider " + F(((UISlider)sprite).Value)
				: sprite is AutoSpriteControlBase ? "button" + (((AutoSpriteControlBase)sprite).controlIsEnabled ? "" : " (off)")
				: "sprite";
			AutoSpriteBase anim = sprite as AutoSpriteBase;
			if (anim != null && anim.CurrentAnim != "-1") s += " anim " + anim.CurrentAnim + " frame " + anim.CurrentFrame;
			parts.Add(s + Alpha(sprite.Color));
		}
		Rigidbody body = go.GetComponent<Rigidbody>();
		if (body != null) parts.Add("velocity (" + F(body.velocity.x) + ", " + F(body.velocity.y) + ", " + F(body.velocity.z) + ")");
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying) parts.Add("playing" + (audio.volume < 0.995f ? " volume " + F(audio.volume) : ""));
		Renderer model = go.GetComponent<Renderer>();
		if (model != null && model.enabled && parts.Count == 0) parts.Add("model");
		if (parts.Count == 0) return null;
		Vector3 p = go.transform.localPosition;
		return string.Join(", ", parts) + "  at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")";
	}

	static string Alpha(Color c) { return c.a < 0.995f ? " alpha " + F(c.a) : ""; }

	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
}
