// Stand-in for UnityEngine's Physics, Ray and RaycastHit (Unity 3 API): plain physics over the colliders' axis-aligned
// world boxes (Collider.GetBox). Simulate (run by the engine each fixed step after FixedUpdate) moves rigidbodies by
// their velocity and sends OnTriggerEnter; Raycast/SphereCast/OverlapSphere hit triggers too (Unity 3).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public partial struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }	// the body hit, as Unity gives it
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public partial class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static Dictionary<long, Collider[]> overlaps = new Dictionary<long, Collider[]>();

		/// <summary>
		/// Only moves each rigidbody on an active object by velocity times dt. Unlike Unity, no
		/// gravity, drag or collision response is applied here, so bodies pass through solid
		/// colliders.
		/// </summary>
		public static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody r = (Rigidbody)o;
				if (r.gameObject.active) r.transform.position += r.velocity * dt;
			}

			List<Collider> cols = Live();
			int n = cols.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			Rigidbody[] rb = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				cols[i].GetBox(out min[i], out max[i]);
				rb[i] = cols[i].attachedRigidbody;
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<Collider[]> enter = new List<Collider[]>();
			for (int i = 0; i < n; i++)
			{
				if (rb[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (rb[j] != null && j <= i || !cols[i].isTrigger && !cols[j].isTrigger || ReferenceEquals(rb[i], rb[j])) continue;
					if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y
						|| min[i].z > max[j].z || min[j].z > max[i].z) continue;
					Collider a = cols[i], b = cols[j];
					if (a.GetInstanceID() > b.GetInstanceID()) { a = cols[j]; b = cols[i]; }
					long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
					Collider[] pair = now[key] = new Collider[] { a, b };
					Collider[] old;
					if (!overlaps.TryGetValue(key, out old) || !ReferenceEquals(old[0], a) || !ReferenceEquals(old[1], b)) enter.Add(pair);
				}
			}
			overlaps = now;
			// Only OnTriggerEnter is sent. Unity also sends OnTriggerStay and OnTriggerExit, and
			// OnCollisionEnter for solid contacts, but no overlap here produces any of them.
			foreach (Collider[] p in enter) { Send(p[0], p[1], "OnTriggerEnter"); Send(p[1], p[0], "OnTriggerEnter"); }
		}

		static void Send(Collider self, Collider other, string message)
		{
			GameObject g = self.gameObject;
			g.SendMessage(message, other);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != g) r.gameObject.SendMessage(message, other);
		}

		// The colliders of the scene, gathered again when a frame or fixed step begins or an object is made.
		static List<Collider> known = new List<Collider>();
		static double knownAt = -1;
		static int knownFrame = -1;
		static GameObject knownLast;

		static List<Collider> Live()
		{
			GameObject last = Engine.objects.Count > 0 ? Engine.objects[Engine.objects.Count - 1] : null;
			if (knownFrame != Time.frame || knownAt != Time.fixedNow || !ReferenceEquals(knownLast, last))
			{
				known.Clear();
				foreach (GameObject g in Engine.objects)
					foreach (Component c in g.components) if (c is Collider) known.Add((Collider)c);
				knownFrame = Time.frame; knownAt = Time.fixedNow; knownLast = last;
			}
			return known.FindAll(c => !c.m_destroyed && c.enabled && c.gameObject.active);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction.normalized, 0f, distance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction.normalized, radius, distance, DefaultRaycastLayers, out hitInfo);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live())
			{
				Vector3 min, max;
				c.GetBox(out min, out max);
				float dx = Math.Max(0f, Math.Max(min.x - position.x, position.x - max.x));
				float dy = Math.Max(0f, Math.Max(min.y - position.y, position.y - max.y));
				float dz = Math.Max(0f, Math.Max(min.z - position.z, position.z - max.z));
				if (dx * dx + dy * dy + dz * dz <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		// A ray (radius 0) or a sphere swept along d (the box grown by the radius); like PhysX, shapes the cast starts
		// inside of are not hit. Nearest hit wins.
		static bool Cast(Vector3 o, Vector3 d, float radius, float distance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.GetBox(out min, out max);
				// Growing the box by the radius on each axis keeps its square corners. So near a
				// box's edges and corners, a SphereCast here hits where Unity's rounded sweep
				// would pass by.
				float[] lo = { min.x - radius, min.y - radius, min.z - radius }, hi = { max.x + radius, max.y + radius, max.z + radius };
				float[] po = { o.x, o.y, o.z }, pd = { d.x, d.y, d.z };
				float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
				for (int i = 0; i < 3 && enter <= leave; i++)
				{
					if (pd[i] == 0f)
					{
						if (po[i] < lo[i] || po[i] > hi[i]) enter = float.PositiveInfinity;
						continue;
					}
					float t1 = (lo[i] - po[i]) / pd[i], t2 = (hi[i] - po[i]) / pd[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > enter) enter = t1;
					leave = Math.Min(leave, t2);
				}
				if (enter > leave || enter < 0f || enter > distance || hit.collider != null && enter >= hit.distance) continue;
				hit.collider = c;
				hit.distance = enter;
			}
			return hit.collider != null;
		}
	}
}
