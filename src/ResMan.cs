using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ResourceMan
{
	/// <summary>
	/// Resource manager. IMPORTANT: Resman paths are inherently case insensitive - as files are stored all in lower case in the index 
	/// for performance reasons so do not have mutiple files with different case as this will not win any versioning control systems and is poor practice.
	/// On device the unitypath is from Resources/ which is case insenitive anyway.
	/// </summary>
	public class ResMan
	{
		/// <summary>
		/// The singleton instance SHOULD ALWAYS BE ACCESSED FROM HERE
		/// When the editor is not playing, check for nulls and if (re)load in the editor resman from the resmanconfig asset.
		/// </summary>
		private static ResMan _Instance;
		public static ResMan Instance
		{
			get
			{
				// In the editor outside play mode a missing instance is rebuilt on access; in play
				// mode a missing instance is only logged and null is returned.
				if (Application.isEditor)
				{
					//set up Resman from within the editor only which uses the reflection based information to initialise - based on it's area of responsibility and other separation of concerns principles
					if (!Application.isPlaying)
					{
						if (_Instance == null) //a lost instance, either from refresh, a new install or the like, they will need to rebuild their ResMan instance
						{
							_EditorCreate();
						}
						else //if the game has set the instance to different to the one in editor - then reinit the editor one - this should only happen when switching between game and editor views
						{
							// An instance created while playing is replaced once play stops, so
							// editor tools never keep using the game's instance.
							if (_Instance.initialisedByGame && !Application.isPlaying)
							{
								//still needed the ability to destroy ResMan and load a new one in the editor
								_Instance = null;
								_EditorCreate();
							}
						}


					}
					else
					{
						if (_Instance == null)
						{
							Debug.LogError("[ResMan] Attempting to access ResMan in game before it has been initialised by your game code.");
						}
					}
				}

				return _Instance;
			}
			set
			{
				_Instance = value;
			}
		}

		private bool initialisedByGame = false;
		
		public bool debug{ get; private set; }

		public Context currentContext 
		{
			get 
			{
				return contextStack.Peek();
			}
		}

		public int contextStackCount
		{
			get
			{
				return contextStack.Count;
			}
		}
		public static bool hasInstance
		{
			get
			{
				return _Instance != null;

			}
		}

		private Dictionary<string, ThemeView> loadedThemes = new Dictionary<string, ThemeView>();
		private Stack<Context> contextStack = new Stack<Context>();//the more things added to the stack, the higher the prio of the theme that has those assets

		public ResMan(bool pDebug)
		{
			Debug.Log("[ResMan] Initialised");
			//this is set to true only when the game manually intialises ResMan
			initialisedByGame = Application.isPlaying;
			debug =  pDebug;
		}

		/// <summary>
		/// Destroy this instance. Note in the editor if the instance is destroyed in the editor, 
		/// it will be re created on the next access if the application is not playing (as it is in a unity event callback like update) most likely from a prefab inspector or Merthods window Menu
		/// </summary>
		public static void DestroyInstance()
		{
			if (!ResMan.hasInstance)
				throw new System.Exception("[ResMan] Expected instance to exist to destroy.");
			
			ResMan._Instance = null;
		}

		/// <summary>
		/// Note this method can only be called in the editor and it will not load from a ResmanEditor asset but instead uses reflection on the Editor code to initialise itself.
		/// This is used by the editor editing tools
		/// </summary>
		public static void _EditorCreate()
		{
			if (hasInstance)
				throw new System.Exception("[ResMan] Expected previous ResMan instance to be destroyed first");
			
			// The editor assembly is found by reflection because this runtime code cannot
			// reference editor-only code directly.
			_EditorInvokeUtillityMethod("_CreateFromResMan");
		}

		private static void _EditorInvokeUtillityMethod(string pMethodName)
		{
			if (Application.isPlaying)
				throw new System.Exception("[ResMan] Cannot run editor only functions while playing the game. They are not available on device");
			
			System.Reflection.Assembly[] allAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			// First throws if no loaded assembly name starts with "ResManEditor"; a missing
			// utility type is skipped silently.
			var editorCodeAssembly = allAssemblies.First(a => a.FullName.StartsWith("ResManEditor"));
			
			var types = editorCodeAssembly.GetTypes();
			var utilityClass = types.FirstOrDefault(t=> t.FullName.Contains("ResManEditorUtility"));
			
			if (utilityClass != null)
			{
				// Invoke passes null because the target method is static and takes no arguments.
				utilityClass.GetMethod(pMethodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null); //static does not need instance
			}	
		}

		/// <summary>
		/// Theme Defines the order of assets, note the core is always the lowest resource zero index and the last context is the theme that will take priority for asset loads.
		/// </summary>
		public void PushThemeContext(Context context)
		{
			// The context pushed last is the one every lookup without an explicit context uses,
			// until it is popped.
			contextStack.Push (context);
		}

		public void PopThemeContext()
		{
			contextStack.Pop();
		}

		/// <summary>
		/// Reads a JSON index from Reources and calls LoadThemeFromData
		/// </summary>
		/// <param name="themeName">Theme name.</param>
		public void LoadThemeIndex(string themeName, AssetBundle assetBundle = null)
		{	
			//exec path relative to ResourceRoot
			TextAsset ta;
			if (assetBundle == null)
			{
				var path = themeName + "/index";
				// The index is read from "<theme>/index" under Resources, so each theme folder
				// needs its own index text asset.
				ta = Resources.Load<TextAsset>(path);
				if (ta == null)
					Debug.LogError("[ResMan] Theme not found:" + themeName + " at:" + path);
			}
			else
			{
				ta = (TextAsset)assetBundle.LoadAsset("index", typeof(TextAsset));
				if (ta == null)
					Debug.LogError("[ResMan] Theme index " + themeName + " not found in assetbundle: " + assetBundle.name);
			}

			// A missing index has been logged above and leaves the theme unloaded.
			if (ta == null)
				return;

			//passed a string instead of data or type (generic?) s othat anyone can use themselves, useful for unit testing etc
			ThemeData data = new ThemeData();
			data.LoadFromString(ta.text);

			LoadThemeFromData(themeName, data, assetBundle);
		}

		public void LoadThemeFromData(string themeName, ThemeData data, AssetBundle assetBundle = null)
		{
			// Loading a theme name twice throws instead of replacing the earlier index.
			if (loadedThemes.ContainsKey(themeName))
				throw new System.Exception("[ResMan] ThemeData already loaded for theme: " + themeName);
			
			ThemeView themeView = new ThemeView(themeName, data, assetBundle);
			loadedThemes.Add (themeName, themeView);
		}

		/// <summary>
		/// Determines whether the path has no extension and is therefore treated as a folder.
		/// </summary>
		public bool IsFolder(string pResManPath)
		{
			int dot = pResManPath.LastIndexOf('.');
			return dot == -1 || dot < pResManPath.LastIndexOf('/');//a dot in a folder name is no extension
		}

		/// <summary>
		/// Gets the names of all loaded themes.
		/// </summary>
		public string[] GetListOfLoadedThemes()
		{
			string[] themes = new string[loadedThemes.Count];
			int i = 0;
			foreach (string theme in loadedThemes.Keys)
			{
				themes[i++] = theme;
			}
			return themes;
		}

		/// <summary>
		/// Gets the resman paths of all files in a loaded theme.
		/// </summary>
		public bool TryGetLoadedThemeFiles(string pThemeName, out string[] pFileList)
		{
			ThemeView theme;
			if (!loadedThemes.TryGetValue(pThemeName, out theme))
			{
				pFileList = null;
				return false;
			}

			// Paths come back in the dictionary's enumeration order, not sorted.
			pFileList = theme.files.Values.Select(fe => fe.resManPath).ToArray();
			return true;
		}

		/// <summary>
		/// Gets the themes of the current context, highest priority first, separated by commas.
		/// </summary>
		public string GetThemeOrder()
		{
			var sb = new System.Text.StringBuilder();
			Context context = contextStack.Peek();
			// Themes are listed last first, so for a context "core.ui" this returns "ui,core".
			for (int k = context.count-1; k >= 0; k--)
			{
				sb.Append(context[k]);
				if (k > 0)
					sb.Append(",");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Determines whether the specified theme has been loaded.
		/// </summary>
		/// <returns><c>true</c> if is theme loaded the specified theme; otherwise, <c>false</c>.</returns>
		/// <param name="theme">Theme.</param>
		public bool IsThemeLoaded(string theme)
		{
			return loadedThemes.ContainsKey(theme);
		}

		//checks all of the themes are loaded
		public bool AreContextsThemesLoaded(Context pContext)
		{
			for (int i = 0; i < pContext.count;i++)
			{
				if (!loadedThemes.ContainsKey(pContext[i]))
					return false;
			}
			return true;
		}

		public bool HasFile(string resManPath)
		{
			if (this.contextStack == null || this.contextStack.Count == 0)
				throw new System.Exception("[ResMan] No ResMan state specified to decide what to load. Call PushThemeContext first");

			// Uses the top of the context stack; HasFile throws when the stack is empty.
			return this.HasFile (this.contextStack.Peek(), resManPath);
		}
		
		/// <summary>
		/// Determines if the current context has a file - Used by Editor Scripting mostly.
		/// </summary>
		/// <returns><c>true</c> if has file the specified ThemeContext ResManPath; otherwise, <c>false</c>.</returns>
		public bool HasFile(Context themeContext, string resManPath)
		{
			// Later themes in the context win, so the search runs from the last index down to
			// zero.
			for (int k = themeContext.count-1; k >= 0; k--)//work it backwards so most recent themes over ride
			{
				string theme = themeContext[k];
				if (loadedThemes.ContainsKey(theme))
				{
					if (loadedThemes[theme].HasFile(resManPath))
					{
						return true;
					}
				}
				else
				{
					// An unloaded theme is logged and skipped rather than ending the search.
					Debug.LogError("[ResMan] Theme is not loaded: " + theme);
				}
			}
			
			return false;//it wasn't in any of them
		}

		//used by the editor tool to check if an asset is believed to be sent to the game, for example scenes, for initial scene checks
		public bool HasFile(string themeName, string resManPath)
		{
			ThemeView theme;
			if (!loadedThemes.TryGetValue(themeName,out theme ))
				throw new System.Exception("[ResMan] Theme: " + themeName+ " has not been loaded when checking for file at path: " + resManPath);

			return theme.HasFile(resManPath);
		}
		
		public bool HasFileInAnyTheme(string themeName, string resManPath)
		{
			ThemeView theme;
			if (!loadedThemes.TryGetValue(themeName,out theme ))
				throw new System.Exception("[ResMan] Theme: " + themeName+ " has not been loaded when checking for file at path: " + resManPath);

			return theme.HasFile(resManPath);
		}


		/// <summary>
		/// Tries to load an asset of the given type from the specified theme
		/// </summary>
		/// <param name="themeName">Theme name.</param>
		/// <param name="resManPath">Res man path.</param>
		public bool TryLoadObjectWithTheme(string themeName, string resManPath, System.Type assetType, out UnityEngine.Object obj)
		{
			// A null or empty path returns false without looking up any theme.
			if (!string.IsNullOrEmpty(resManPath))
			{
				ThemeView theme;
				if (loadedThemes.TryGetValue(themeName, out theme))
				{
					if (theme.TryLoadFile(resManPath, assetType, out obj))
					{
						return true;
					}
				}
			}
			obj = null;
			return false;
		}
		
		public bool TryLoadObjectWithTheme<T>(string themeName, string resManPath, out T obj) where T : UnityEngine.Object
		{
			UnityEngine.Object o;
			bool success = TryLoadObjectWithTheme(themeName,resManPath, typeof(T),out o);
			// The cast is done even on failure, when o is null and the result is null.
			obj = (T)o;
			return success;
		}

		/// <summary>
		/// Checks each theme if a file exists (uses the current stack (context) object to work out if any files should be loaded) and if so returns it
		/// </summary>
		/// <param name="resManPath">Res man path.</param>
		public bool TryLoadObject<T>(string resManPath, out T asset) where T : UnityEngine.Object
		{
			if (this.contextStack == null || this.contextStack.Count == 0)
				throw new System.Exception("[ResMan] No ResMan context specified to decide what to load. Call PushThemeContext first");

			return this.TryLoadObjectWithContext<T> (this.contextStack.Peek(), resManPath, out asset);
		}

		public bool TryLoadObjectWithContext<T>(Context themeContext, string resManPath, out T asset) where T : UnityEngine.Object
		{
			for (int k = themeContext.count-1; k >= 0; k--)//work it backwards so most recent themes over ride
			{
				string theme = themeContext[k];
				// The first theme from the end that holds the path wins; a type mismatch on a
				// found file throws rather than moving on.
				if (this.TryLoadObjectWithTheme<T>(theme, resManPath, out asset))
					return true;
			}
			
			asset = null;
			return false;
		}


		/// <summary>
		/// Checks each theme if a file exists (uses the current stack (context) object to work out if any files should be loaded) and if so returns it
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="resManPath">Res man path.</param>
		public T LoadObject<T>(string resManPath) where T : UnityEngine.Object
		{
			if (this.contextStack == null || this.contextStack.Count == 0)
				throw new System.Exception("[ResMan] No ResMan context specified to decide what to load. Call PushThemeContext first");
			
			Context context = this.contextStack.Peek ();

			T val;
			for (int k = context.count-1; k >= 0; k--)//work it backwards so most recent themes over ride
			{
				string theme = context[k];
				if (this.TryLoadObjectWithTheme<T>(theme, resManPath, out val))
					return val;
			}
			
			return null;
		}
		
		/// <summary>
		/// Extra helper for generation pipelines to be able to swap out contexts during runtime
		/// </summary>
		/// <returns>The object with context.</returns>
		/// <param name="context">Context.</param>
		/// <param name="resManPath">Res man path.</param>
		/// <typeparam name="T">asset type</typeparam>
		public T LoadObjectWithContext<T>(Context context, string resManPath) where T : UnityEngine.Object
		{
			// The pushed context is popped even when LoadObject throws.
			this.PushThemeContext(context);
			try
			{
				return this.LoadObject<T>(resManPath);
			}
			finally
			{
				this.PopThemeContext();
			}
		}
		
		public T LoadObjectWithTheme<T>(string themeName, string resManPath) where T : UnityEngine.Object
		{
			return (T)this.LoadObjectWithTheme(themeName, resManPath, typeof(T));
		}

		public UnityEngine.Object LoadObjectWithTheme(string themeName, string resManPath, System.Type assetType)
		{
			if (!string.IsNullOrEmpty(resManPath))
			{
				ThemeView theme;
				if (loadedThemes.TryGetValue(themeName, out theme))
				{
					UnityEngine.Object obj;
					if (theme.TryLoadFile(resManPath, assetType, out obj))
					{
						return obj;
					}
				}
			}
			// Returns null both for an unknown theme and for a path the theme does not hold.
			return null;
		}

		public static string PrettyAssetName(string assetPath)
		{
			if (string.IsNullOrEmpty(assetPath))
				return assetPath;
			
			int start = assetPath.LastIndexOf('/');
			// For "ui/icons/star.png" start is 9 and end is 13, giving "star"; a dot inside a
			// folder name is ignored because end < start.
			if (start == -1)
				start = 0;
			else
				start++;
			
			int end = assetPath.LastIndexOf(".");
			if (end == -1 || end < start)
				end = assetPath.Length;
			
			return assetPath.Substring(start, end - start);
		}
	}
}
