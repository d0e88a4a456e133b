// Stand-in for Unity's Resources (UnityEngine): text files under <dataPath>/Resources, prefabs the start registered, art as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		/// <summary>
		/// Only these four extensions are found as text assets, while Unity also imports others,
		/// such as .csv, .html and .yaml, as TextAsset.
		/// </summary>
		static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes" };
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			bool component = typeof(Component).IsAssignableFrom(type);
			if (component || type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = PlayerLoop.LoadPrefab(path);
				if (prefab is not null)
				{
					return component ? prefab.GetComponent(type) : prefab;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				int slash = path.LastIndexOf('/');
				string file = FindFile(slash < 0 ? "" : path.Substring(0, slash), path.Substring(slash + 1));
				return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			}
			if (component || type == typeof(GameObject) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			string key = type.FullName + ":" + path;
			if (!placeholders.TryGetValue(key, out Object art))
			{
				// Any other concrete Object type gets a blank instance, named after the last part
				// of the path and cached per type and path. So a path with no asset behind it
				// still loads, unlike Unity, which returns null.
				art = (Object)Activator.CreateInstance(type, true);
				art.name = path.Substring(path.LastIndexOf('/') + 1);
				placeholders[key] = art;
			}
			return art;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		}

		// Every text file, prefab (or art placeholder, one per file) directly in the folder.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string folder = path.Trim('/');
			string dir = FindDirectory(folder);
			List<string> names = new List<string>();
			if (dir != null)
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					string name = Path.GetFileNameWithoutExtension(file);
					if (!file.EndsWith(".meta") && !names.Contains(name))
					{
						names.Add(name);
					}
				}
			}
			foreach (string prefab in PlayerLoop.PrefabPaths)
			{
				int slash = prefab.LastIndexOf('/');
				if (string.Equals(slash < 0 ? "" : prefab.Substring(0, slash), folder, StringComparison.OrdinalIgnoreCase))
				{
					names.Add(prefab.Substring(slash + 1));
				}
			}
			names.Sort(StringComparer.Ordinal);
			foreach (string name in names)
			{
				Object o = Load(folder.Length == 0 ? name : folder + "/" + name, systemTypeInstance);
				if (o is not null && !found.Contains(o))
				{
					found.Add(o);
				}
			}
			return found.ToArray();
		}

		// Unity's resource paths ignore case, so folders and files are matched ignoring it.
		static string FindDirectory(string folder)
		{
			string dir = Path.Combine(Application.dataPath, "Resources");
			foreach (string part in folder.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(dir))
				{
					return null;
				}
				string next = Path.Combine(dir, part);
				if (!Directory.Exists(next))
				{
					next = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
				}
				if (next == null)
				{
					return null;
				}
				dir = next;
			}
			return Directory.Exists(dir) ? dir : null;
		}

		static string FindFile(string folder, string name)
		{
			string dir = FindDirectory(folder);
			if (dir == null)
			{
				return null;
			}
			string[] files = Directory.GetFiles(dir);
			foreach (string ext in TextExtensions)
			{
				string file = Array.Find(files, f => string.Equals(Path.GetFileName(f), name + ext, StringComparison.OrdinalIgnoreCase));
				if (file != null)
				{
					return file;
				}
			}
			return null;
		}

		internal static void Reset()
		{
			placeholders.Clear();
		}
	}
}
