// Stand-in for UnityEngine.Resources and TextAsset (Unity 3 API): a path with a file <app folder>/Resources/<path>.json
// (the tables) loads as a TextAsset; any other path asks the host's Engine.PrefabProvider (null if unset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public partial class Resources
	{
		internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			if (loaded.TryGetValue(path, out o) && o) return o;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (File.Exists(file)) o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			else o = Engine.PrefabProvider != null ? Engine.PrefabProvider(path) : null;
			if (o != null) loaded[path] = o;
			return o;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static void UnloadUnusedAssets() { }
	}
}
