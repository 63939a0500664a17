/*
 * Makes the tests act as Unity's editor when it is not playing. It loads the editor assembly so
 * that ResMan can reach ResManEditorUtility by reflection, and it clears ResMan.Instance before
 * each test. The tests check that reading Instance creates one on demand, that a game instance is
 * replaced once play stops, and that _EditorCreate refuses to run when an instance exists or while
 * playing.
 */
using System;
using System.Reflection;
using ResourceMan;
using UnityEngine;
using Xunit;

namespace ResourceMan.Tests
{
	//acts as Unity's editor, which loads the editor assembly and is not playing
	public class EditorTests
	{
		public EditorTests()
		{
			// Without this assembly in the domain, ResMan could not find the editor utility that
			// creates the instance.
			Assembly.Load("ResManEditor");
			Application.isEditor = true;
			Application.isPlaying = false;
			// Instance is static, so each test starts with no instance.
			ResMan.Instance = null;
		}

		[Fact]
		public void ReadingInstanceWithNoneCreatesOne()
		{
			var instance = ResMan.Instance;
			Assert.NotNull(instance);
			Assert.Same(instance, ResMan.Instance);
		}

		[Fact]
		public void GameInstanceIsReplacedOncePlayStops()
		{
			Application.isPlaying = true;
			var game = new ResMan(false);
			ResMan.Instance = game;
			// Play stops after the game instance is set, so the next read of Instance must give a
			// new editor instance.
			Application.isPlaying = false;

			Assert.NotNull(ResMan.Instance);
			Assert.NotSame(game, ResMan.Instance);
		}

		[Fact]
		public void EditorCreateThrowsWithAnInstanceOrWhilePlaying()
		{
			ResMan.Instance = new ResMan(false);
			Assert.Throws<Exception>(() => ResMan._EditorCreate());

			ResMan.Instance = null;
			Application.isPlaying = true;
			Assert.Throws<Exception>(() => ResMan._EditorCreate());
		}
	}
}
