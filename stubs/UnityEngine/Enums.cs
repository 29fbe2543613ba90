// Stand-in for UnityEngine's small enums and value types (Unity 3 API): Space, KeyCode, ForceMode, WrapMode, FogMode,
// CameraClearFlags, AnimationCullingType, Touch, LayerMask.
namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public enum ForceMode { VelocityChange = 2, Acceleration = 5 }

	public enum WrapMode { Once = 1 }

	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public enum CameraClearFlags { SolidColor = 2 }

	public enum AnimationCullingType { BasedOnRenderers = 1 }

	// The keys the game reads.
	public enum KeyCode { Escape = 27, Space = 32, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

	// Input builds these; the setter is for Input, Unity's is read-only.
	public partial struct Touch
	{
		public Vector2 position { get; set; }
	}

	public partial struct LayerMask
	{
		int mask;

		// Unity's built-in layers; a host or test may name more.
		public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		/// <summary>
		/// Read-only here; Unity's LayerMask.value can also be set.
		/// </summary>
		public int value { get { return mask; } }

		public static int NameToLayer(string layerName) { return layerName == "" ? -1 : System.Array.IndexOf(layerNames, layerName); }

		public static implicit operator LayerMask(int i) { LayerMask m; m.mask = i; return m; }
	}
}
