// Stand-in for UnityEngine's Camera (Unity 3 API): view settings as state, and a plain screen<->world mapping (rotation
// ignored): ppu = Screen.height / (2 * (orthographic ? orthographicSize : 5)) pixels a world unit, the screen centre on
// the camera's x,y, screen z = distance along +z from the camera. The host's taps use the same mapping.
namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public int cullingMask = -1;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float ppu { get { return Screen.height / (2f * (orthographic ? orthographicSize : 5f)); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / ppu, c.y + (p.y - Screen.height / 2f) / ppu, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * ppu + Screen.width / 2f, (p.y - c.y) * ppu + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f));
		}
	}
}
