// Stand-in for UnityEngine.Time (Unity 3 API): game time as Engine.Step advances it. Inside FixedUpdate deltaTime is the
// fixed step and time the fixed time, as in Unity; with timeScale 0 scaled time stands still.
namespace UnityEngine
{
	public partial class Time
	{
		internal static double now, fixedNow, realtime, frameDelta;
		internal static int frame;

		internal static double current { get { return Engine.inFixed ? fixedNow : now; } }

		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : (float)frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)current; } }
		public static float realtimeSinceStartup { get { return (float)realtime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return frame; } }
	}
}
