// Stand-in for UnityEngine.Application (Unity 3 API): LoadLevel takes effect at the end of the frame (Engine.Step calls
// Engine.LoadScene), Quit sends OnApplicationQuit and sets Engine.QuitRequested; persistentDataPath is set by the host/tests.
using System;
using System.IO;

namespace UnityEngine
{
	public partial class Application
	{
		static string dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		// Settable for the host and tests.
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit()
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Engine.Broadcast("OnApplicationQuit", null);
		}
	}
}
