/*
 * Tests ResMan against a temporary Resources folder with two themes, core and ui, and a bundle
 * folder beside it. The constructor runs before each test and builds a fresh ResMan with both
 * theme indexes loaded and the context core.ui pushed, so ui overrides core. The tests cover
 * override order, loads with an explicit theme or context, queries, logged problems, thrown
 * errors, asset bundles, debug reports of broken assets, the theme index format and asset-name
 * helpers.
 */
using System;
using System.IO;
using System.Linq;
using ResourceMan;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ResourceMan.Tests
{
	/// <summary>
	/// Each index.txt starts with its file count. core lists gone.txt, which has no file, and
	/// icon.png, which the stub cannot import. Its menu.prefab names a script type that does not
	/// exist.
	/// </summary>
	public class ResManTests
	{
		//a game's Resources folder with themes core and ui, and an asset bundle folder beside it
		private static readonly string folder = MakeFolder(
			"Resources/core/index.txt", "5\ngreeting.txt\ntitle.txt\nmenu.prefab\nicon.png\ngone.txt\n",
			"Resources/core/greeting.txt", "core",
			"Resources/core/title.txt", "title",
			"Resources/core/menu.prefab", "menu\n  button:Game.RemovedScript\n",
			"Resources/core/icon.png", "not an image",
			"Resources/ui/index.txt", "1\ngreeting.txt\n",
			"Resources/ui/greeting.txt", "ui",
			"bundles/extra/index.txt", "1\nmusic.txt\n",
			"bundles/extra/music.txt", "la");

		private readonly ResMan resMan;

		public ResManTests()
		{
			Application.isEditor = false;
			Application.isPlaying = true;
			Resources.root = Path.Combine(folder, "Resources");
			// The DebugModeReportsBrokenAssets test relies on this instance, built with true,
			// logging broken assets.
			ResMan.Instance = resMan = new ResMan(true);
			resMan.LoadThemeIndex("core");
			resMan.LoadThemeIndex("ui");
			resMan.PushThemeContext(new Context("core.ui"));
		}

		private static string MakeFolder(params string[] pPathsAndContents)
		{
			var root = Path.Combine(Path.GetTempPath(), "resman-tests-" + Guid.NewGuid());
			for (int i = 0; i < pPathsAndContents.Length; i += 2)
			{
				var path = Path.Combine(root, pPathsAndContents[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, pPathsAndContents[i + 1]);
			}
			return root;
		}

		private static string LoggedErrors(Action pAction)
		{
			// The Debug stub writes warnings and errors to Console.Error, so capturing it captures
			// ResMan's log. The finally block restores it even when the action throws.
			var console = Console.Error;
			var log = new StringWriter();
			Console.SetError(log);
			try
			{
				pAction();
			}
			finally
			{
				Console.SetError(console);
			}
			return log.ToString();
		}

		[Fact]
		public void HigherThemeOverridesLowerOne()
		{
			// greeting.txt is in both themes and ui's copy wins, while title.txt is only in core.
			Assert.Equal("ui", resMan.LoadObject<TextAsset>("greeting.txt").text);
			Assert.Equal("title", resMan.LoadObject<TextAsset>("title.txt").text);

			TextAsset asset;
			Assert.True(resMan.TryLoadObject("greeting.txt", out asset));
			Assert.Equal("ui", asset.text);
			Assert.True(resMan.TryLoadObject("title.txt", out asset));
			Assert.Equal("title", asset.text);
		}

		[Fact]
		public void ThemeAndContextFormsLoadFromTheGivenThemes()
		{
			Assert.Equal("core", resMan.LoadObjectWithTheme<TextAsset>("core", "greeting.txt").text);
			TextAsset asset;
			Assert.True(resMan.TryLoadObjectWithTheme("core", "greeting.txt", out asset));
			Assert.Equal("core", asset.text);

			Assert.Equal("core", resMan.LoadObjectWithContext<TextAsset>(new Context("core"), "greeting.txt").text);
			// The context form leaves the pushed context as it was.
			Assert.Equal(new Context("core.ui"), resMan.currentContext);
			Assert.True(resMan.TryLoadObjectWithContext(new Context("core"), "greeting.txt", out asset));
			Assert.Equal("core", asset.text);
		}

		[Fact]
		public void QueriesReportThemesAndFiles()
		{
			Assert.True(resMan.HasFile("title.txt"));
			Assert.False(resMan.HasFile(new Context("ui"), "title.txt"));
			Assert.True(resMan.HasFile("ui", "greeting.txt"));
			Assert.False(resMan.HasFile("ui", "title.txt"));
			// The order is reported with the overriding theme first.
			Assert.Equal("ui,core", resMan.GetThemeOrder());

			resMan.PushThemeContext(new Context("ui"));
			Assert.Equal(2, resMan.contextStackCount);
			Assert.Equal("ui", resMan.GetThemeOrder());
			resMan.PopThemeContext();
			Assert.Equal(1, resMan.contextStackCount);

			Assert.True(resMan.IsThemeLoaded("core"));
			Assert.False(resMan.IsThemeLoaded("extra"));
			Assert.True(resMan.AreContextsThemesLoaded(new Context("core.ui")));
			Assert.False(resMan.AreContextsThemesLoaded(new Context("core.extra")));
			Assert.Equal(new[] { "core", "ui" }, resMan.GetListOfLoadedThemes().OrderBy(t => t));
			string[] files;
			Assert.True(resMan.TryGetLoadedThemeFiles("ui", out files));
			Assert.Equal(new[] { "greeting.txt" }, files);
			Assert.False(resMan.TryGetLoadedThemeFiles("extra", out files));
		}

		[Fact]
		public void ThemeNotLoadedIsLoggedAndSkippedByHasFile()
		{
			bool found = false;
			// extra is not loaded, so it is logged and skipped, and core still supplies title.txt.
			var log = LoggedErrors(() => found = resMan.HasFile(new Context("core.extra"), "title.txt"));
			Assert.True(found);
			Assert.Contains("[ResMan] Theme is not loaded: extra", log);
		}

		[Fact]
		public void LoadingWithoutContextThrows()
		{
			// No context has been pushed on this instance, so every lookup throws.
			var noContext = new ResMan(false);
			TextAsset asset;
			Assert.Throws<Exception>(() => noContext.LoadObject<TextAsset>("title.txt"));
			Assert.Throws<Exception>(() => noContext.TryLoadObject("title.txt", out asset));
			Assert.Throws<Exception>(() => noContext.HasFile("title.txt"));
		}

		[Fact]
		public void BadThemesAndPathsThrow()
		{
			Assert.Throws<Exception>(() => resMan.LoadThemeIndex("core"));
			// Naming an unloaded theme directly throws, while a context that contains one only
			// logs.
			Assert.Throws<Exception>(() => resMan.HasFile("extra", "title.txt"));
			// The other lines check that a path with a leading slash throws, that a listed file
			// that is missing throws, and that asking for the wrong asset type throws.
			Assert.Throws<Exception>(() => resMan.LoadObject<TextAsset>("/title.txt"));
			Assert.Throws<Exception>(() => resMan.LoadObject<TextAsset>("gone.txt"));
			Assert.Throws<Exception>(() => resMan.LoadObject<GameObject>("title.txt"));
		}

		[Fact]
		public void ContextIsPoppedWhenLoadObjectWithContextThrows()
		{
			// The temporary context is popped even though the load throws.
			Assert.Throws<Exception>(() => resMan.LoadObjectWithContext<TextAsset>(new Context("core"), "/title.txt"));
			Assert.Equal(new Context("core.ui"), resMan.currentContext);
			Assert.Equal(1, resMan.contextStackCount);
		}

		[Fact]
		public void MissingThemeIndexIsLoggedAndLeavesThemeUnloaded()
		{
			var log = LoggedErrors(() =>
			{
				resMan.LoadThemeIndex("nothere");
				// The temporary root has no index.txt.
				resMan.LoadThemeIndex("empty", AssetBundle.LoadFromFile(folder));
			});
			Assert.Contains("[ResMan] Theme not found:nothere", log);
			Assert.Contains("[ResMan] Theme index empty not found in assetbundle", log);
			Assert.False(resMan.IsThemeLoaded("nothere"));
			Assert.False(resMan.IsThemeLoaded("empty"));
		}

		[Fact]
		public void UnknownPathOrThemeGivesNothing()
		{
			Object obj;
			Assert.Null(resMan.LoadObject<Object>("nothing.txt"));
			Assert.False(resMan.TryLoadObject("nothing.txt", out obj));
			Assert.False(resMan.HasFile("nothing.txt"));
			// The theme form gives null for an unloaded theme, unlike HasFile.
			Assert.Null(resMan.LoadObjectWithTheme<Object>("extra", "title.txt"));
			Assert.False(resMan.TryLoadObjectWithTheme("extra", "title.txt", out obj));
		}

		[Fact]
		public void ThemeLoadsFromAssetBundle()
		{
			resMan.LoadThemeIndex("extra", AssetBundle.LoadFromFile(Path.Combine(folder, "bundles", "extra")));
			Assert.Equal("la", resMan.LoadObjectWithContext<TextAsset>(new Context("core.extra"), "music.txt").text);
		}

		[Fact]
		public void DebugModeReportsBrokenAssets()
		{
			var log = LoggedErrors(() =>
			{
				// The stub holds the unresolved Game.RemovedScript as a null component, which is
				// counted as one missing script.
				resMan.LoadObject<GameObject>("menu.prefab");
				// .png falls to the stub's default import, a bare Object.
				resMan.LoadObject<Object>("icon.png");
			});
			Assert.Contains("[Resman] Asset has 1 missing MonoBehvaiours in theme: core loading asset: menu.prefab", log);
			Assert.Contains("[Resman] Corrupt asset found in theme: core when loading: icon.png", log);
		}

		[Fact]
		public void DestroyInstanceWithoutInstanceThrows()
		{
			ResMan.DestroyInstance();
			Assert.False(ResMan.hasInstance);
			// The constructor's instance is gone after the first call, so the second call throws.
			Assert.Throws<Exception>(() => ResMan.DestroyInstance());
		}

		[Fact]
		public void ThemeIndexRoundTripsAndRejectsABadCount()
		{
			var data = new ThemeData();
			data.files.AddRange(new[] { "greeting.txt", "ui/menu.prefab" });
			var copy = new ThemeData();
			copy.LoadFromString(data.WriteToString());
			Assert.Equal(data.files, copy.files);

			// Without the leading count line, the first file name is read as the count.
			Assert.Throws<FormatException>(() => new ThemeData().LoadFromString("greeting.txt\nui/menu.prefab"));
		}

		[Fact]
		public void DotInFolderNameIsNoExtension()
		{
			Assert.Equal("star", ResMan.PrettyAssetName("ui/icons/star.png"));
			// The dot in "ui.v2" belongs to a folder, so it is not taken as an extension.
			Assert.Equal("star", ResMan.PrettyAssetName("ui.v2/star"));
			Assert.True(resMan.IsFolder("ui.v2/star"));
			Assert.False(resMan.IsFolder("ui.v2/star.png"));
			Assert.Equal("", new ThemeView.FileEntry("ui.v2/star").extension);
			Assert.Equal(".png", new ThemeView.FileEntry("ui.v2/star.png").extension);
		}

		[Fact]
		public void AssetAttributeListsItsThemes()
		{
			Assert.Equal("{prefix: ui/ suffix: .prefab includeThemes: core, ui excludeThemes: }", new ResManAsset("ui/", includeThemes: new[] { "core", "ui" }).ToString());
		}
	}
}
