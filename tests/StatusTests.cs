/*
 * These tests open STATUS from Leandre's command window, click cells, and watch PHASE_status's
 * static Phase and StatusScene. They also check whether the battle room object exists and what the
 * ambient light is, both while the status scene shows and after a right click closes it.
 */
using UnityEngine;
using Xunit;

// The status screen, opened from STATUS in Leandre's command window.
public class StatusTests
{
	// Leandre's turn, his command window, then STATUS: the friendly units are lit for picking.
	static TestGame Status()
	{
		// After 60 frames to settle the window, the click at (160,264) picks STATUS.
		return TestGame.Battle().Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_command_window)
			.Run("frames 60", "click 160 264", "frames 30");
	}

	[Fact]
	public void StatusShowsLeandresPortraitInItsSceneAndRightClickGoesBack()
	{
		TestGame g = Status();
		// The portrait and the ambient light are captured before opening, so the close can be
		// checked against them.
		GameObject portrait = GameScript.BoardUnit[0].DialogChara3D;
		Color ambient = RenderSettings.ambientLight;
		g.Run("cell 6 4", "frames 120");
		Assert.Equal(2, PHASE_status.Phase);
		Assert.Null(GameObject.Find("TheRoom"));
		Assert.True(PHASE_status.StatusScene.activeSelf);
		// The status scene brings its own ambient light.
		Assert.Equal(PHASE_status.StatusScene.GetComponent<SetLightmapScript>().AmbientColor, RenderSettings.ambientLight);
		Assert.True(portrait.activeSelf);

		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.NotNull(GameObject.Find("TheRoom"));
		Assert.Null(PHASE_status.StatusScene);
		Assert.False(portrait.activeSelf);
		Assert.Equal(ambient, RenderSettings.ambientLight);
		// Both phase values 1 and 100 must appear in the log on the way through.
		Assert.Contains("PHASE_status 1", g.Log.ToString());
		Assert.Contains("PHASE_status 100", g.Log.ToString());
	}

	[Fact]
	public void EnemyOrEmptyCellDoesNotOpenAndRightClickReturnsToTheCommandWindow()
	{
		TestGame g = Status();
		// The enemy cell and the empty cell are each clicked twice. Neither opens the screen, and
		// Phase stays 0.
		g.Run("cell 1 4", "frames 10", "cell 1 4", "frames 10", "cell 4 4", "frames 10", "cell 4 4", "frames 60");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_status, GameScript.GamePhase);
		Assert.Equal(0, PHASE_status.Phase);
		Assert.Null(PHASE_status.StatusScene);
		Assert.NotNull(GameObject.Find("TheRoom"));

		g.Run("rclick 640 400", "frames 10");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_command_window, GameScript.GamePhase);
	}
}
