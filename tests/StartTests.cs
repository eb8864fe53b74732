/*
 * These tests boot a fresh TestGame and click through the logo, the language circles, the opening,
 * the title menus, a tutorial lesson and the ending. They check the Player.PhaseGame string after
 * each step. The assembly attribute disables parallel test runs because the game keeps its state
 * in statics.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started the way the player starts it, from boot to the title and its menus.
public class StartTests
{
	static string Subtitle()
	{
		BindingFlags f = BindingFlags.NonPublic | BindingFlags.Static;
		string[] list = (string[])typeof(TutorialScript).GetField("ListText", f).GetValue(null);
		// ListText and CurrentList are private statics. The current subtitle is ListText indexed
		// by CurrentList.
		return list[(int)typeof(TutorialScript).GetField("CurrentList", f).GetValue(null)];
	}

	[Fact]
	public void BootShowsTheLogoAndALeftClickSkipsIt()
	{
		TestGame g = new TestGame().Run("frames 30");
		Assert.Equal("PHASE_logo", g.Player.PhaseGame);
		g.Run("click 640 360", "frames 40");
		Assert.Equal("PHASE_demo", g.Player.PhaseGame);
	}

	[Fact]
	public void TheLanguageCircleSetsTheLanguageAndAClickOutsideChangesNothing()
	{
		// 300 frames run the logo out without a click. A click at x 457, between the circles at
		// 278 and 636, neither sets a language nor leaves the demo.
		TestGame g = new TestGame().Run("frames 300", "click 457 524", "frames 60");
		Assert.Equal("PHASE_demo", g.Player.PhaseGame);
		Assert.Equal(0, GameController.CurrentLanguage);
		g.Run("click 636 524", "frames 60");
		// The French circle at 636 sets language 2 and goes on to the opening.
		Assert.Equal(2, GameController.CurrentLanguage);
		Assert.Equal("PHASE_opening", g.Player.PhaseGame);
	}

	[Fact]
	public void ALeftClickSkipsTheOpeningMovie()
	{
		TestGame g = new TestGame().Run("frames 300", "click 278 524", "frames 60");
		Assert.Equal("PHASE_opening", g.Player.PhaseGame);
		g.Run("click 640 360", "frames 90");
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
	}

	[Fact]
	public void TheTitlePlaysItsMusicAndNewGameStartsTheBattle()
	{
		TestGame g = TestGame.Title();
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
		// The title music is compared by clip reference.
		Assert.Same(GameController.GCO.Z01block, Music());
		// This click is NEW GAME, which leads into the game phase.
		g.Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_loading);
		Assert.Equal("PHASE_game", g.Player.PhaseGame);
	}

	[Fact]
	public void ATutorialLessonShowsItsSubtitlesInTheChosenLanguageUntilEscape()
	{
		TestGame g = TestGame.Title(636).Run("click 640 630", "frames 120");
		Assert.Equal("PHASE_tutorial", g.Player.PhaseGame);
		g.Run("click 640 220", "frames 900");
		// The French text confirms the lesson follows the language chosen at 636.
		Assert.Equal("Cliquez sur les cases pour déplacer votre curseur ou sélectionner des unités", Subtitle());
		// Escape leaves the lesson, and the click at (640,540) returns to the title.
		g.Run("key Escape", "frames 120", "click 640 540", "frames 120");
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
	}

	[Fact]
	public void ATutorialLessonGoesBackToTheListAtItsEnd()
	{
		TestGame g = TestGame.Title().Run("click 640 630", "frames 120", "click 640 348", "frames 570");
		Assert.Equal("Click the ATTACK button to validate", Subtitle());
		// After 300 more frames the lesson has ended. The same click that leaves the list then
		// returns to the title.
		g.Run("frames 300", "click 640 540", "frames 120");
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
	}

	[Fact]
	public void TheEndingLinkOpensThePageOfTheLanguageAndItsBackBoxReturnsToTheTitle()
	{
		TestGame g = TestGame.Title(1016).Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event);
		g.Run("frames 60", "key Escape", "frames 300");
		Assert.Equal("PHASE_ending", g.Player.PhaseGame);
		g.Run("click 600 630", "click 600 100", "frames 30");
		// The log records the opened URL, which must carry lang=ja for the Japanese circle chosen
		// at 1016.
		Assert.Matches("Application.OpenURL: \\S*&lang=ja\\s", g.Log.ToString());
		Assert.Equal("PHASE_ending", g.Player.PhaseGame);
		// The back box at (100,630) returns to the title.
		g.Run("click 100 630", "frames 120");
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
	}
}
