// Stand-in for UnityEngine.Debug (Unity 3 API): log lines to standard output, numbers in the invariant culture.
using System;
using System.Globalization;

namespace UnityEngine
{
	public partial class Debug
	{
		static string Text(object message) { return Convert.ToString(message, CultureInfo.InvariantCulture); }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		/// <summary>
		/// The context is ignored; Unity's editor would highlight that object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}
