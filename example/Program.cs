using System;
using ResourceMan;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ResourceMan.Example
{
	/// <summary>
	/// Does a game's part: loads the themes of a context from a Resources folder, then each resman path through ResMan.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] pArgs)
		{
			// Arguments 0 and 1 are the folder and the context, so fewer than three leaves no path
			// to load.
			if (pArgs.Length < 3)
			{
				Console.Error.WriteLine("usage: Example <Resources folder> <context, e.g. core.ui> <resman path>...");
				return 1;
			}

			Resources.root = pArgs[0];
			ResMan.Instance = new ResMan(true);
			var context = new Context(pArgs[1]);
			for (int i = 0; i < context.count; i++)
			{
				// Each theme's index is loaded before the context is pushed, because lookups in a
				// context whose theme is not loaded log an error for that theme and skip it.
				ResMan.Instance.LoadThemeIndex(context[i]);
			}
			ResMan.Instance.PushThemeContext(context);
			Console.WriteLine("theme order: " + ResMan.Instance.GetThemeOrder());

			for (int i = 2; i < pArgs.Length; i++)
			{
				var obj = ResMan.Instance.LoadObject<Object>(pArgs[i]);
				// LoadObject gives null, not an exception, for a path that no theme in the context
				// lists.
				if (obj == null)
				{
					Console.WriteLine(pArgs[i] + ": no theme holds it");
					continue;
				}

				var textAsset = obj as TextAsset;
				// The stub's implicit bool makes the TextAsset test false when the cast gave null.
				Console.WriteLine(pArgs[i] + ": " + obj.GetType().Name + " " + obj.name + (textAsset ? " \"" + textAsset.text.Trim() + "\"" : ""));
			}
			return 0;
		}
	}
}
