// Stand-in for UnityEngine.GameObject (Unity 3 API): name, tag, layer, components, and `active` as the object's own
// flag (a script runs when its own object is active and it is enabled; parents do not matter).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool m_active = true, m_keep, m_asset;
		Transform m_transform;

		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when the tag is not defined in its
		/// tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any number is kept here, while Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = (Transform)Add(typeof(Transform), false);
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return m_active; }
			set
			{
				if (m_active == value) return;
				m_active = value;
				if (m_asset || m_destroyed) return;
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour s = c as MonoBehaviour;
					if (s == null || s.m_destroyed) continue;
					if (value)
					{
						if (!s.m_awoken) { if (Engine.building == 0) Engine.Awaken(s); }
						else if (s.m_enabled) Engine.Send(s, "OnEnable", null);
					}
					else
					{
						s.StopAllCoroutines();
						if (s.m_awoken && s.m_enabled) Engine.Send(s, "OnDisable", null);
					}
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform t in m_transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
		}

		internal Component Add(Type type, bool wake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			MonoBehaviour s = c as MonoBehaviour;
			if (s != null && !m_asset)
			{
				Engine.scripts.Add(s);
				if (wake && m_active && Engine.building == 0) Engine.Awaken(s);
			}
			return c;
		}

		public Component AddComponent(Type type) { return Add(type, true); }

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), true); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>()
		{
			Component c = m_active ? GetComponent(typeof(T)) : null;
			for (int i = 0; c == null && i < m_transform.children.Count; i++)
				c = (Component)(object)m_transform.children[i].gameObject.GetComponentInChildren<T>();
			return (T)(object)c;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(typeof(T), includeInactive, list);
			return list.ToArray();
		}

		void Collect<T>(Type type, bool includeInactive, List<T> list)
		{
			if (m_active || includeInactive)
				foreach (Component c in components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add((T)(object)c);
			foreach (Transform t in m_transform.children) t.gameObject.Collect(type, includeInactive, list);
		}

		// For Physics: the message to each script of this object, if the object is active.
		internal void SendMessage(string methodName, object value)
		{
			if (!m_active || m_destroyed) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour s && !s.m_destroyed) Engine.Send(s, methodName, value);
		}

		/// <summary>
		/// Does nothing here; Unity poses the object from the clip at that time.
		/// </summary>
		public void SampleAnimation(AnimationClip animation, float time) { }

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (g.m_destroyed || !g.m_active || g.name != path[path.Length - 1]) continue;
				Transform t = g.transform;
				int i = path.Length - 2;
				for (; i >= 0 && path[i] != ""; i--)
				{
					t = t.parent;
					if (t == null || t.name != path[i]) break;
				}
				if (i < 0 || path[i] == "" && t.parent == null) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here (and null from FindGameObjectWithTag), while
		/// Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.objects)
				if (!g.m_destroyed && g.m_active && g.tag == tag) list.Add(g);
			return list.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
