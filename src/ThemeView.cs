using UnityEngine;
using System.Collections.Generic;

namespace ResourceMan
{
	public class ThemeView
	{
		public string name;//canoncial name of the theme makes up the path to load from (before appended thingy)
		public AssetBundle assetBundle;

		public class FileEntry
		{
			public string resManPath { get; private set; } //the ID in the dictionary
			public string extensionlessPath { get; private set; }//this is the unity resources path for use in resource.Load
			public string extension { get; private set; }

			public FileEntry(string resManPath)
			{
				this.resManPath = resManPath;

				//OPTMISATION - allocate the substring here at theme load, rather than at every context check
				int dot = resManPath.LastIndexOf('.');
				// A dot before the last '/' belongs to a folder name, so "a.b/file" has no
				// extension.
				if (dot < resManPath.LastIndexOf('/'))//check it wasn't in the folder
					dot = -1;
				
				if (dot == -1)//no extension doh
				{
					extensionlessPath = resManPath;
					extension = "";
				}
				else
				{
					extensionlessPath = resManPath.Substring(0,dot);
					extension = resManPath.Substring(dot);
				}
			}
		}

		public Dictionary<string, FileEntry> files;
		
		public ThemeView(string name, ThemeData data, AssetBundle bundle = null) //we pass in the ThemeData to trap developer errors
		{
			this.name = name;
			assetBundle = bundle;
			// Duplicate paths in the index make Add throw while the theme is built.
			files = new Dictionary<string, FileEntry>(data.files.Count);
			for (int i = 0; i < data.files.Count; i++)
			{
				files.Add(data.files[i], new FileEntry(data.files[i]));
			}
		}

		public bool HasFile (string resManPath)
		{
			//entire index is lcoaer case for speed and user friendlyness, so never have clashes outside of case-insensitive environments
			return files.ContainsKey (resManPath);
		}

		public bool TryLoadFile(string resManPath, System.Type assetType, out Object obj)
		{
			// An empty path throws an index error here; a leading '/' throws explicitly.
			if (resManPath[0] == '/')
				throw new System.Exception("Res man paths cannot start with '/' as it takes too long to sort. Strip folder slashes earlier. Path: " + resManPath);

			FileEntry fe;
			if (files.TryGetValue(resManPath, out fe))
			{
				var path = GetFullResourcePath(fe.extensionlessPath);
				// A theme loaded from a bundle uses the bare path, otherwise the path is prefixed
				// with the theme folder.
				if (assetBundle)//lead directly from the assetbundel instead of the resources directory if the assetbundle has been set (eg for streamed assetbundle cached dawnload th\ings) 
				{
					obj = assetBundle.LoadAsset(path, assetType);
				}
				else//Load from Resouces as normal
				{
					obj = Resources.Load(path, assetType);
				}

				if (obj == null)//Bad asset encased, detonate
				{
					// A path listed in the index that loads as null, for example with the wrong
					// type, throws instead of falling through to lower themes.
					throw new System.Exception("Asset was in ResMan file list, but returned null when loaded:" + fe.resManPath + " in theme:" + this.name + ". Possibly expected type:" + assetType + " does not exist on object");
				}
				else
				{
					if (ResMan.Instance.debug)
					{
						// An object whose exact type is the base Object is reported as corrupt,
						// only in debug mode.
						if (obj.GetType() == typeof(Object))
						{
							Debug.LogError (string.Format("[Resman] Corrupt asset found in theme: {0} when loading: {1} ", this.name,  resManPath), obj);
						}
						if (obj is GameObject)
						{
							var missing = new System.Collections.Generic.List<string>();
							Util.CalculateMissingMonobehvaiours(obj as GameObject, ref missing);
							if (missing.Count > 0)
							{
								Debug.LogWarning (string.Format("[Resman] Asset has {0} missing MonoBehvaiours in theme: {1} loading asset: {2} ", missing.Count, this.name,  resManPath), obj);
							}
						}
					}

					return true;
				}
			}
			else
			{
				obj = null;
				return false; //desired behaviour is to continue search theme config data
			}
		}

		public string GetFullResourcePath(string resManPath)
		{
			if (assetBundle)
				return resManPath;
			else
				return string.Format ("{0}/{1}", name, resManPath);
		}
	}
}
