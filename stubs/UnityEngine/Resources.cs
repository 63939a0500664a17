// Stand-in for the Unity engine: Resources and AssetBundle are folders on disk, read as assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// The folder that stands for the game's Resources, set by the host.
		/// </summary>
		public static string root { get; set; } = "Resources";

		public static T Load<T>(string pPath) where T : Object
		{
			return (T)Load(pPath, typeof(T));
		}

		public static Object Load(string pPath, Type pType)
		{
			return LoadFrom(root, pPath, pType);
		}

		/// <summary>
		/// Loads the file at the extensionless path under the folder, only when it is of the asked type.
		/// </summary>
		internal static Object LoadFrom(string pFolder, string pPath, Type pType)
		{
			var path = Path.Combine(pFolder, pPath);
			var folder = Path.GetDirectoryName(path);
			var name = Path.GetFileName(path);
			if (!Directory.Exists(folder))
				return null;

			return Directory.GetFiles(folder, name + ".*")
				.Where(f => Path.GetFileNameWithoutExtension(f) == name)
				.Select(Import)
				.FirstOrDefault(pType.IsInstanceOfType);
		}

		private static Object Import(string pFile)
		{
			var name = Path.GetFileNameWithoutExtension(pFile);
			switch (Path.GetExtension(pFile))
			{
				case ".txt":
				case ".json":
				case ".xml":
				case ".bytes":
				case ".csv":
					return new TextAsset { name = name, text = File.ReadAllText(pFile) };
				case ".prefab":
					return ImportPrefab(File.ReadAllLines(pFile));
				default://an asset that could not be imported
					return new Object { name = name };
			}
		}

		/// <summary>
		/// One GameObject a line: two spaces of indent a level, its name, then optionally ':' and the full type names of its scripts separated by ','.
		/// </summary>
		private static GameObject ImportPrefab(string[] pLines)
		{
			GameObject root = null;
			var parents = new List<Transform>();
			foreach (var line in pLines.Where(l => l.Trim().Length > 0))
			{
				var entry = line.TrimStart(' ');
				int depth = (line.Length - entry.Length) / 2;
				var parts = entry.Split(':');
				var gameObject = new GameObject(parts[0].Trim());
				if (parts.Length > 1)
				{
					foreach (var typeName in parts[1].Split(','))
					{
						var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.Trim())).FirstOrDefault(t => t != null);
						Component script = null;
						if (type != null)
						{
							script = (Component)Activator.CreateInstance(type);
							script.gameObject = gameObject;
						}
						gameObject.components.Add(script);
					}
				}

				if (depth == 0)
					root = gameObject;
				else
					parents[depth - 1].children.Add(gameObject.transform);
				parents.RemoveRange(depth, parents.Count - depth);
				parents.Add(gameObject.transform);
			}
			return root;
		}
	}

	public class AssetBundle : Object
	{
		private string folder;

		/// <summary>
		/// A bundle is a folder, read as Resources are with that folder as root; null when there is none.
		/// </summary>
		public static AssetBundle LoadFromFile(string pPath)
		{
			if (!Directory.Exists(pPath))
				return null;

			return new AssetBundle { name = Path.GetFileName(pPath), folder = pPath };
		}

		public Object LoadAsset(string pName, Type pType)
		{
			return Resources.LoadFrom(folder, pName, pType);
		}
	}
}
