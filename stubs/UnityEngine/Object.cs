// Stand-in for UnityEngine.Object (Unity 3 API): identity, a destroyed object equal to null and false, Instantiate
// (deep copy of the object tree with references remapped into the copy), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId;
		int id = ++nextId;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }

		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !(o is null) && !o.m_destroyed; }

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, new Vector3(), Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!(obj is null)) Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.m_keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Find(type, true);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type) { return Find(type, false); }

		static Object[] Find(Type type, bool first)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.objects)
			{
				if (g.m_destroyed || !g.m_active) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add(c);
				if (first && found.Count > 0) break;
			}
			return found.ToArray();
		}

		// Instantiate: clone the GameObject tree (or the Object), copy the fields Unity would serialize, remap references
		// that point into the original tree, then wake the clone's scripts.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null)
			{
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = o;
				CopyFields(original, o, map);
				o.name = original.name + "(Clone)";
				return o;
			}
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			GameObject root = CloneTree(src, null, map, scripts);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			}
			root.name = src.name + "(Clone)";
			root.transform.localPosition = place ? position : src.transform.position;
			root.transform.localRotation = place ? rotation : src.transform.rotation;
			if (Engine.building == 0)
			{
				foreach (MonoBehaviour s in scripts)
					if (!s.m_awoken && !s.m_destroyed && s.gameObject.m_active) Engine.Awaken(s);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<MonoBehaviour> scripts)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.m_active = s.m_active;
			map[s] = g;
			Transform st = s.transform, t = g.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in s.components)
			{
				if (c is Transform) continue;
				Component n = g.Add(c.GetType(), false);
				map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				if (n is MonoBehaviour m) scripts.Add(m);
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map, scripts);
			return g;
		}

		// Field lists per type. Game types: what Unity serializes (public or [SerializeField], not static/readonly/
		// [NonSerialized]). Stand-in types (this assembly): all their instance state except [NonSerialized] and delegates.
		// The core types' own bookkeeping (Object, Component, Behaviour, MonoBehaviour) is not copied.
		static Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static Assembly stubs = typeof(Object).Assembly;

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly != stubs && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
					list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				bool ok;
				object v = CopyValue(f.GetValue(from), f.DeclaringType.Assembly == stubs, map, out ok);
				if (ok) f.SetValue(to, v);
			}
		}

		static object CopyValue(object v, bool stub, Dictionary<object, object> map, out bool ok)
		{
			ok = true;
			// A null field stays null in the copy. Unity's serializer instead gives a clone a new
			// instance for a null field of a [Serializable] class type, and an empty array or list
			// for a null one.
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			if (v is Delegate) { ok = false; return null; }
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (et.IsValueType) return a.Clone();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length && ok; i++) na.SetValue(CopyValue(a.GetValue(i), stub, map, out ok), i);
				return na;
			}
			bool system = t.FullName.StartsWith("System.");
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { nl.Add(CopyValue(e, stub, map, out ok)); if (!ok) return null; }
				return nl;
			}
			if (stub && v is IDictionary d)
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, stub, map, out ok)] = CopyValue(e.Value, stub, map, out ok);
				ok = true;
				return nd;
			}
			if (system) { ok = stub; return v; }
			if (!stub && !t.IsDefined(typeof(SerializableAttribute), false)) { ok = false; return null; }
			object n = Activator.CreateInstance(t, true);
			// Two fields that point at the same plain object keep sharing one copy here, because
			// the map is checked first. Unity's serializer stores such objects by value, so each
			// field in the clone gets its own separate copy.
			map[v] = n;
			CopyFields(v, n, map);
			return n;
		}
	}
}
