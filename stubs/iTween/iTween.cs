// Stand-in for iTween (the tweening library): each tween is an iTween component on its target that animates in Update
// with scaled Time.deltaTime (linear), lands on the target value and then removes itself; looped tweens keep going.
// A newer tween of the same kind on an object replaces the older one when it starts. Camera fade is a static alpha.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	public static float cameraFadeAlpha;
	static GameObject cameraFade;

	string type;
	Hashtable args;
	float time, delay, elapsed;
	LoopType loopType;
	bool isLocal, running, reverse;
	Vector3 from, to;
	float toAlpha;
	List<Component> fadeTargets;
	List<float> fadeFrom;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, "scale", Hash("scale", scale, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "fade", Hash("alpha", alpha, "time", time)); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }

	public static GameObject CameraFadeAdd()
	{
		if (cameraFade) return cameraFade;
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFadeAlpha = 0f;
		return cameraFade;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		if (cameraFade) Launch(cameraFade, "camerafade", Hash("alpha", amount, "time", time));
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		// An "easetype" argument is ignored here, and so is "speed", which real iTween turns into
		// a duration. Motion is always linear, while real iTween defaults to easeOutExpo.
		t.time = args.Contains("time") ? Num(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Num(args["delay"]) : 0f;
		t.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	static float Num(object o) { return System.Convert.ToSingle(o, CultureInfo.InvariantCulture); }

	Vector3 Axes(Vector3 v)
	{
		if (args.Contains("x")) v.x = Num(args["x"]);
		if (args.Contains("y")) v.y = Num(args["y"]);
		if (args.Contains("z")) v.z = Num(args["z"]);
		return v;
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Begin()
	{
		foreach (iTween other in GetComponentsInChildren<iTween>(true))
		{
			if (other == this || other.gameObject != gameObject || other.type != type || !other.running) continue;
			other.enabled = false;
			Destroy(other);
		}
		running = true;
		switch (type)
		{
			case "move":
				from = Position;
				if (args.Contains("position"))
					to = args["position"] is Transform ? (isLocal ? ((Transform)args["position"]).localPosition : ((Transform)args["position"]).position) : (Vector3)args["position"];
				else to = Axes(from);
				break;
			case "scale":
				from = transform.localScale;
				to = args.Contains("scale") ? (Vector3)args["scale"] : Axes(from);
				break;
			case "shake":
				from = Position;
				to = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
				break;
			case "fade":
				toAlpha = args.Contains("alpha") ? Num(args["alpha"]) : 0f;
				fadeTargets = new List<Component>();
				fadeFrom = new List<float>();
				foreach (SpriteRoot s in GetComponentsInChildren<SpriteRoot>()) { fadeTargets.Add(s); fadeFrom.Add(s.Color.a); }
				foreach (SpriteText s in GetComponentsInChildren<SpriteText>()) { fadeTargets.Add(s); fadeFrom.Add(s.Color.a); }
				foreach (Renderer r in GetComponentsInChildren<Renderer>()) { fadeTargets.Add(r); fadeFrom.Add(r.material.color.a); }
				break;
			case "camerafade":
				toAlpha = Num(args["alpha"]);
				from = new Vector3(cameraFadeAlpha, 0f, 0f);
				break;
		}
	}

	void Apply(float p)
	{
		switch (type)
		{
			case "move": Position = Vector3.Lerp(from, to, p); break;
			case "scale": transform.localScale = Vector3.Lerp(from, to, p); break;
			case "shake":
				Vector3 a = to * (1f - p);
				Position = p >= 1f ? from : from + new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z));
				break;
			case "camerafade": cameraFadeAlpha = Mathf.Lerp(from.x, toAlpha, p); break;
			case "fade":
				for (int i = 0; i < fadeTargets.Count; i++)
				{
					float alpha = Mathf.Lerp(fadeFrom[i], toAlpha, p);
					Component c = fadeTargets[i];
					if (c is SpriteRoot) { Color col = ((SpriteRoot)c).Color; col.a = alpha; ((SpriteRoot)c).Color = col; }
					else if (c is SpriteText) { Color col = ((SpriteText)c).Color; col.a = alpha; ((SpriteText)c).Color = col; }
					else { Color col = ((Renderer)c).material.color; col.a = alpha; ((Renderer)c).material.color = col; }
				}
				break;
		}
	}

	void Update()
	{
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(reverse ? 1f - p : p);
		if (p < 1f) return;
		// Real iTween sends the "oncomplete" message at this point. This stub sends none of the
		// "onstart", "onupdate" or "oncomplete" callbacks that the arguments may name.
		if (loopType == LoopType.none) Destroy(this);
		else
		{
			elapsed = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
	}
}
