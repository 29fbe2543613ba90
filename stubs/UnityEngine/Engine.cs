// Stand-in for the Unity player loop itself, driven by the host and the tests (not a Unity API): the live objects and
// scripts, the frame (Start, FixedUpdate + physics, Update, Invoke, coroutines, LateUpdate, end of frame: Destroy and
// LoadLevel), scene building with deferred Awake/OnEnable, and the messages found by name (private too) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static Action<string> SceneBuilder;
		public static Func<string, Object> PrefabProvider;
		public static bool QuitRequested;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<MonoBehaviour.Invocation> invokes = new List<MonoBehaviour.Invocation>();
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static string pendingLevel;
		internal static int building;
		internal static bool inFixed;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		static Engine()
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		// The live scene objects in creation order.
		public static List<GameObject> AllObjects { get { return objects.FindAll(g => !g.m_destroyed); } }

		// Forget everything (the forgotten objects compare equal to null), time 0, timeScale 1, input cleared.
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.m_destroyed = true;
				foreach (Component c in g.components) c.m_destroyed = true;
			}
			foreach (Coroutine c in coroutines) c.done = true;
			objects.Clear();
			scripts.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			building = 0;
			inFixed = false;
			QuitRequested = false;
			Time.now = Time.fixedNow = Time.realtime = Time.frameDelta = 0;
			Time.frame = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Application.loadedLevelName = "";
			Resources.loaded.Clear();
			Input.Reset();
		}

		// While building, Awake/OnEnable of new scripts wait; EndBuild runs them in creation order.
		public static void BeginBuild() { building++; }

		public static void EndBuild()
		{
			if (--building > 0) return;
			building = 0;
			for (int i = 0; i < scripts.Count; i++)
			{
				MonoBehaviour s = scripts[i];
				if (!s.m_awoken && !s.m_destroyed && s.gameObject.m_active) Awaken(s);
			}
		}

		// Takes a built tree out of the scene: a prefab asset (not found, not run, kept across loads) to Instantiate.
		// Build it inside BeginBuild/EndBuild (or inactive) so its scripts are not woken.
		public static void MakePrefab(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				GameObject g = t.gameObject;
				g.m_asset = true;
				objects.Remove(g);
				foreach (Component c in g.components) if (c is MonoBehaviour s) scripts.Remove(s);
			}
		}

		// Loads a scene now: destroys what is not DontDestroyOnLoad, then SceneBuilder(name) inside a build block.
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.m_destroyed && g.transform.parent == null && !g.m_keep) DestroyNow(g);
			Compact();
			Application.loadedLevelName = name;
			BeginBuild();
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { EndBuild(); }
		}

		// Sends a message (e.g. OnApplicationPause with true/false) to every awake script on an active object.
		public static void Broadcast(string message, object arg)
		{
			int n = scripts.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour s = scripts[i];
				if (s.m_awoken && !s.m_destroyed && s.gameObject.m_active) Send(s, message, arg);
			}
		}

		// One frame of dt seconds of real time.
		public static void Step(float dt)
		{
			Time.frame++;
			Time.realtime += dt;
			Time.frameDelta = dt * Time.timeScale;
			RunStarts();
			Time.now += Time.frameDelta;
			float fdt = Time.fixedDeltaTime;
			while (Time.timeScale > 0f && Time.fixedNow + fdt <= Time.now + 1e-6)
			{
				Time.fixedNow += fdt;
				inFixed = true;
				try
				{
					CallAll("FixedUpdate");
					Physics.Simulate(fdt);
				}
				finally { inFixed = false; }
			}
			RunStarts();
			CallAll("Update");
			RunInvokes();
			Coroutine.Run(0);
			CallAll("LateUpdate");
			Coroutine.Run(1);
			for (int i = 0; i < pendingDestroy.Count; )
			{
				KeyValuePair<Object, double> kv = pendingDestroy[i];
				if (kv.Value > Time.now + 1e-5) { i++; continue; }
				pendingDestroy.RemoveAt(i);
				DestroyNow(kv.Key);
			}
			Compact();
			if (pendingLevel != null) LoadScene(pendingLevel);
			Input.EndFrame();
		}

		static bool Running(MonoBehaviour s) { return !s.m_destroyed && s.m_enabled && s.gameObject.m_active; }

		static void RunStarts()
		{
			for (int i = 0; i < scripts.Count; i++)
			{
				MonoBehaviour s = scripts[i];
				if (s.m_started || !s.m_awoken || !Running(s)) continue;
				s.m_started = true;
				IEnumerator routine = Call(s, Message(s.GetType(), "Start"), null) as IEnumerator;
				if (routine != null) Coroutine.Start(s, routine, null);
			}
		}

		static void CallAll(string message)
		{
			int n = scripts.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour s = scripts[i];
				if (!s.m_started || !Running(s)) continue;
				MethodInfo m = Message(s.GetType(), message);
				if (m != null) Call(s, m, null);
			}
		}

		static void RunInvokes()
		{
			int n = invokes.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour.Invocation v = invokes[i];
				if (v.cancelled || v.owner.m_destroyed || Time.now + 1e-5 < v.due) continue;
				v.cancelled = true;
				Call(v.owner, Message(v.owner.GetType(), v.method), null);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.m_destroyed);
			scripts.RemoveAll(s => s.m_destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(v => v.cancelled || v.owner.m_destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.m_destroyed) return;
			if (o is GameObject g)
			{
				g.transform.SetParentRaw(null);
				DestroyTree(g);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				Retire(c);
				c.gameObject.components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Retire(c);
			g.m_destroyed = true;
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
		}

		static void Retire(Component c)
		{
			MonoBehaviour s = c as MonoBehaviour;
			if (s != null)
			{
				s.StopAllCoroutines();
				s.CancelInvoke();
				if (s.m_awoken && !s.m_destroyed)
				{
					if (s.m_enabled && s.gameObject.m_active) Send(s, "OnDisable", null);
					Send(s, "OnDestroy", null);
				}
			}
			c.m_destroyed = true;
		}

		internal static void Awaken(MonoBehaviour s)
		{
			s.m_awoken = true;
			Send(s, "Awake", null);
			if (!s.m_destroyed && s.m_enabled && s.gameObject.m_active) Send(s, "OnEnable", null);
		}

		internal static bool Send(MonoBehaviour s, string message, object arg)
		{
			MethodInfo m = Message(s.GetType(), message);
			if (m == null) return false;
			Call(s, m, arg);
			return true;
		}

		internal static object Call(MonoBehaviour s, MethodInfo m, object arg)
		{
			if (m == null) return null;
			try { return m.Invoke(s, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (Exception e)
			{
				LogException(e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
		}

		// A method by name on the script's class or its bases (the first found from the most derived), private too.
		internal static MethodInfo Message(Type type, string name)
		{
			MethodInfo m;
			if (messages.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
			}
			messages[(type, name)] = m;
			return m;
		}

		internal static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}
}
