// Stand-in for UnityEngine.Resources (Unity engine): a prefab registered with Host at the path, else a file
// under the program's Resources/ folder: text files give a TextAsset, others a blank asset of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".level", "" };

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab) && Object.Alive(prefab)) return prefab;
			Type type = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
			string key = path + "|" + type;
			Object found;
			if (cache.TryGetValue(key, out found) && Object.Alive(found)) return found;
			string file = FindFile(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (type == typeof(TextAsset) || (type == null && Array.IndexOf(textExtensions, ext) >= 0))
				found = new TextAsset(File.ReadAllText(file));
			else {
				if (type == null) type = ext == ".wav" || ext == ".mp3" || ext == ".ogg" ? typeof(AudioClip)
					: ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? typeof(Texture2D)
					: ext == ".mat" ? typeof(Material) : ext == ".guiskin" ? typeof(GUISkin) : typeof(Object);
				// An image, sound or other non-text file gives an empty object of the type, and
				// nothing of the file is read. Unity loads the asset's data.
				found = (Object)Activator.CreateInstance(type);
			}
			found.name = Path.GetFileNameWithoutExtension(file);
			cache[key] = found;
			return found;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem) return f;
			return null;
		}
	}
}
