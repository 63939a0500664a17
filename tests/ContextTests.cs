/*
 * Checks that a Context built from a dotted string equals one built from separate theme names, and
 * that the order of names matters. It also checks whole-name containment, the string form,
 * rejection of padded names, and rebuilding after serialization. The assembly attribute turns off
 * parallel test runs, because these test classes share static state: ResMan.Instance, the
 * Application flags, Resources.root and Console.Error.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using ResourceMan;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ResourceMan.Tests
{
	public class ContextTests
	{
		[Fact]
		public void ContextFromStringEqualsContextFromThemes()
		{
			var context = new Context("core.ui");
			Assert.Equal(new Context("core", "ui"), context);
			Assert.Equal(new Context("core", "ui").GetHashCode(), context.GetHashCode());
			// The same themes in another order make a different context.
			Assert.NotEqual(new Context("ui.core"), context);
			Assert.True(context.Contains("ui"));
			// Contains matches whole theme names only, so the prefix "cor" is not found.
			Assert.False(context.Contains("cor"));
			Assert.Equal("core.ui", context.ToString());
		}

		[Fact]
		public void ThemeNameWithSurroundingWhitespaceThrows()
		{
			// A trailing space in a theme name throws rather than being trimmed.
			Assert.Throws<Exception>(() => new Context("core", "ui "));
		}

		[Fact]
		public void DeserializedContextEqualsOriginal()
		{
			//Unity's serializer sets the serialized fields without calling a constructor
			var context = (Context)RuntimeHelpers.GetUninitializedObject(typeof(Context));
			// Only the two private serialized fields are set, as Unity's serializer would set
			// them.
			var fields = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(Context).GetField("themeOrder", fields).SetValue(context, new System.Collections.Generic.List<string> { "core", "ui" });
			typeof(Context).GetField("toString", fields).SetValue(context, "core.ui");
			// After OnAfterDeserialize, the object must equal and hash like a constructed one,
			// even though only themeOrder and toString were set.
			context.OnAfterDeserialize();

			Assert.Equal(new Context("core.ui"), context);
			Assert.Equal(new Context("core.ui").GetHashCode(), context.GetHashCode());
		}
	}
}
