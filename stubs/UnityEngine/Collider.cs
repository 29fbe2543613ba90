// Stand-in for UnityEngine's Collider and BoxCollider (Unity 3 API): shapes only, seen by the plain
// physics in Physics.cs as boxes along the world axes (centre = TransformPoint(center), size x lossyScale, rotation ignored).
using System;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal virtual void GetBox(out Vector3 min, out Vector3 max)
		{
			// Colliders other than boxes are a single point here, while Unity gives them their
			// real shapes.
			min = max = transform.position;
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public Vector3 size = new Vector3(1, 1, 1);

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			min = c - h;
			max = c + h;
		}
	}
}
