/*
 * Plays the battle past the player's END into the enemy turn, then checks the enemies' order,
 * their approach, their attacks and the music. It also checks each way the battle can end (Leandre
 * falling, the turn limit, and Escape), each of which must reach the ending with the battle's
 * objects freed. The last test goes back through the title into a second new game and compares it
 * with the first. PlayUntil is the driver: it ends each player turn and clicks away each finished
 * attack, and otherwise steps one frame, until its condition holds. Frames measures phase timings
 * from the frame numbers in the player's log.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestGame;

// END, the enemy turn and its AI, enemy attacks on Leandre,
// game over, the turn limit and Escape, each end freeing the battle, the ending, the title and a
// second NEW GAME. Leandre starts on (6,4); the captain on (1,4) and the soldiers on (0,3..5).
public class EnemyTurnTests
{
	/// <summary>
	/// Looks Leandre up by character ID on each call, so it always reads the current entry in
	/// GameCharacters.
	/// </summary>
	static GameScript.GameCharacterInstance Leandre()
	{
		return GameScript.GameCharacters[GameScript.FindGameCharacters(CharacterDataScript.CharacterID.C_Leandre)];
	}

	// The frames from the nth start of one phase to the nth of another, as the player prints them.
	static int Frames(TestGame g, string from, string to, int nth)
	{
		// Captures the frame number from each "frame N: PHASE" log line. The \b keeps a phase name
		// from matching a longer name that begins with it.
		MatchCollection a = Regex.Matches(g.Log.ToString(), "frame (\\d+): " + from + "\\b"), b = Regex.Matches(g.Log.ToString(), "frame (\\d+): " + to + "\\b");
		// For example, a first loading logged at frame 100 and a first event at frame 160 give 60
		// for nth 0. It throws if either phase started fewer than nth+1 times.
		return int.Parse(b[nth].Groups[1].Value) - int.Parse(a[nth].Groups[1].Value);
	}

	// END in the acting unit's command window.
	static TestGame End(TestGame g)
	{
		GameScript.BoardUnitInstance u = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected];
		// Clicking the acting unit's own cell opens its command window, and the click at (160,308)
		// is END.
		return g.Run("frames 30", "cell " + u.XCase + " " + u.ZCase, "frames 30", "click 160 308");
	}

	// Plays on, ending each player turn and clicking each finished attack away, until done or max frames.
	static void PlayUntil(TestGame g, System.Func<bool> done, int max = 30000)
	{
		// Each iteration does one action, and End and the click run frames of their own, so max
		// bounds the actions taken rather than the exact frame count. ThePhase 6 is the state in
		// which a played attack waits for a click.
		for (int i = 0; i < max && !done(); i++)
		{
			if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_player_unit_turn) End(g);
			else if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_play_attack && PHASE_play_attack.ThePhase == 6) g.Run("click 640 600");
			else g.Player.Frames(1);
		}
		// The whole log becomes the failure message, so a stall shows which phases were reached.
		Assert.True(done(), g.Log.ToString());
	}

	[Fact]
	public void EndGivesTheEnemiesTheirTurnInSpeedOrderUnderTheirTitleAndMusicAndTheyCloseIn()
	{
		TestGame g = End(TestGame.Battle()).Until(GameScript.GamePhaseMode.PHASE_enemy_turn);
		// The enemy-turn banner is instantiated as soon as PHASE_enemy_turn begins.
		Assert.NotNull(GameObject.Find("EnemyTurnPrefab(Clone)"));
		List<int> acted = new List<int>(), walked = new List<int>();
		PlayUntil(g, delegate
		{
			// Records each board index the first time it is seen in each phase, so acted holds the
			// order in which the units took their turns.
			List<int> list = GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_enemy_unit_turn ? acted : GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_enemy_move ? walked : null;
			if (list != null && !list.Contains(GameScript.CurrentBoardUnitSelected)) list.Add(GameScript.CurrentBoardUnitSelected);
			return GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_pre_turn;
		});
		Assert.Same(GameController.GCO.E01block, Music());
		// The expected order sorts enemy units 1 to 4 by HP times SPD, largest first. For example,
		// HP 100 with SPD 10 (1000) acts before HP 80 with SPD 12 (960). HP is read after the
		// turn, when the test runs.
		List<int> bySpeed = new List<int> { 1, 2, 3, 4 };
		bySpeed.Sort(delegate(int a, int b)
		{
			GameScript.GameCharacterInstance ca = GameScript.GameCharacters[GameScript.BoardUnit[a].GameCharacterInstanceIndex];
			GameScript.GameCharacterInstance cb = GameScript.GameCharacters[GameScript.BoardUnit[b].GameCharacterInstanceIndex];
			return (cb.HP * cb.SPD).CompareTo(ca.HP * ca.SPD);
		});
		Assert.Equal(bySpeed, acted);
		// Those that walked went toward Leandre: nearer to (6,4) than where they stood.
		Assert.NotEmpty(walked);
		// Start cells are indexed by board unit: 0 is Leandre, 1 the captain, 2 to 4 the soldiers.
		// For example, unit 3 at (0,4) starts 6 cells from (6,4), so it must end nearer than 6.
		int[] startX = { 6, 1, 0, 0, 0 }, startZ = { 4, 4, 5, 4, 3 };
		foreach (int i in walked)
		{
			GameScript.BoardUnitInstance u = GameScript.BoardUnit[i];
			Assert.True(Mathf.Abs(u.XCase - 6) + Mathf.Abs(u.ZCase - 4) < Mathf.Abs(startX[i] - 6) + Mathf.Abs(startZ[i] - 4), "unit " + i + " on " + u.XCase + "," + u.ZCase);
		}
		// Every enemy, including any that neither moved nor attacked, must be marked as played.
		for (int i = 1; i <= 4; i++) Assert.True(GameScript.BoardUnit[i].HasPlayedThisTurn);
		g.Until(GameScript.GamePhaseMode.PHASE_player_unit_turn).Run("frames 120");
		// The enemy turn advanced the counter, so Leandre's second turn is turn 2.
		Assert.Equal(2, GameScript.CurrentTurn);
		Assert.Same(GameController.GCO.P01block, Music());
	}

	[Fact]
	public void AnEnemyWithLeandreInALinePlaysItsAttacksAndLowersHisHp()
	{
		TestGame g = TestGame.Battle();
		PlayUntil(g, delegate
		{
			// Stops at the first finished attack after Leandre has lost HP, so the attack examined
			// below is the one that hurt him.
			return Leandre().HP < Leandre().MAX_HP && GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_play_attack && PHASE_play_attack.ThePhase == 6;
		});
		Assert.Equal(CharacterDataScript.Side.Enemy, GameScript.GetSideCharacterBoardIndex(AttackBuilderScript.IndexBoardUnit_from));
		Assert.Equal(0, AttackBuilderScript.indexBoardUnit_to);
		// Because no earlier attack hurt him, his HP is MAX_HP minus this attack's TotalDamage.
		Assert.Equal(Leandre().MAX_HP - PHASE_play_attack.TotalDamage, Leandre().HP);
		// The click goes on with the enemy turn, then Leandre's turn comes.
		PlayUntil(g, delegate { return GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_player_unit_turn; });
	}

	[Fact]
	public void WhenLeandreHasFallenPreTurnStartsTheGameOverAndALeftClickEndsTheBattle()
	{
		TestGame g = TestGame.Battle();
		// At HP 1, any hit that lands drops Leandre to 0.
		GameScript.GameCharacters[GameScript.FindGameCharacters(CharacterDataScript.CharacterID.C_Leandre)].HP = 1;
		PlayUntil(g, delegate { return GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_game_over; });
		// The game-over line must come right after the pre_turn line in the log, so pre_turn goes
		// directly to game over.
		Assert.Matches("PHASE_pre_turn\\r?\\nframe \\d+: PHASE_game_over", g.Log.ToString());
		Assert.True(Leandre().IsDead);
		Assert.NotNull(GameObject.Find("GameOverPrefab(Clone)"));
		// After 600 frames the phase still waits in game over with its music playing, until a
		// click.
		g.Run("frames 600");
		Assert.Same(GameController.GCO.GameOverblock, Music());
		Assert.Equal(GameScript.GamePhaseMode.PHASE_game_over, GameScript.GamePhase);
		g.Run("click 640 400", "frames 300");
		Assert.Equal("PHASE_ending", g.Player.PhaseGame);
		// Reaching the ending destroys the battle room object.
		Assert.Null(GameObject.Find("TheRoom"));
	}

	[Fact]
	public void AfterTheLastTurnTheEnemyTurnEndsTheBattleAndFreesIt()
	{
		TestGame g = TestGame.Battle();
		// Setting the counter to MaxTurn, which is 10, makes the first enemy turn the last one.
		GameScript.CurrentTurn = GameScript.MaxTurn;
		Assert.Equal(10, GameScript.MaxTurn);
		PlayUntil(g, delegate { return GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_exit; });
		// Searching only from the last enemy turn shows that no pre_turn followed it, so the
		// battle went to exit.
		Assert.DoesNotContain("PHASE_pre_turn", g.Log.ToString().Substring(g.Log.ToString().LastIndexOf("PHASE_enemy_turn")));
		g.Run("frames 120");
		Assert.Equal("PHASE_ending", g.Player.PhaseGame);
		Assert.Null(GameObject.Find("TheRoom"));
		// The dynamic object pool is empty after the battle is freed.
		Assert.Equal(0, GameController.NbDynamicObject);
	}

	[Fact]
	public void EscapeEndsTheBattleAndNewGameFromTheTitlePlaysAFreshOne()
	{
		TestGame g = End(TestGame.Battle()).Until(GameScript.GamePhaseMode.PHASE_enemy_turn);
		PlayUntil(g, delegate { return GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_player_unit_turn; });
		// Escape during Leandre's turn leaves the battle directly for the ending.
		g.Run("frames 30", "key Escape", "frames 120");
		Assert.Equal("PHASE_ending", g.Player.PhaseGame);
		Assert.Null(GameObject.Find("TheRoom"));
		// The click on the ending screen leads back to the title within 400 frames.
		g.Run("click 100 630", "frames 400");
		Assert.Equal("PHASE_title", g.Player.PhaseGame);
		// The loading and the cutscene again, then the first turn with everyone where they began.
		g.Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event).Run("frames 300");
		// Loading takes the same number of frames in the second new game as in the first.
		Assert.Equal(Frames(g, "PHASE_loading", "PHASE_event", 0), Frames(g, "PHASE_loading", "PHASE_event", 1));
		Assert.Equal(GameScript.GamePhaseMode.PHASE_event, GameScript.GamePhase);
		Assert.False(PHASE_event.EventFinished);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_show_conditions)
			.Run("frames 150", "click 640 400").Until(GameScript.GamePhaseMode.PHASE_player_unit_turn);
		Assert.Equal(1, GameScript.CurrentTurn);
		// Leandre is back at 120 HP and the captain at 100/100, so nothing carries over from the
		// first battle.
		Assert.Equal(120, Leandre().HP);
		g.Run("state");
		string log = g.Log.ToString();
		// LastIndexOf limits the check to the latest state dump, the one from the fresh game.
		Assert.Contains("C_Captain side Enemy cell (1,4) facing 1 HP 100/100", log.Substring(log.LastIndexOf("turn 1/10")));
		// END works again, and the enemies get their turn.
		End(g).Until(GameScript.GamePhaseMode.PHASE_enemy_unit_turn);
	}
}
