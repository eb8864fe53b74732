/*
 * Drives the game with the TestGame player from a new game to the first player turn, checking each
 * step on the way: the new game's character data, the tavern's loaded units and items, the
 * cutscene advanced by left clicks or skipped by a right click, the conditions screen, the turn
 * banner and the start of Leandre's turn. The later tests start from TestGame.Battle() and check
 * cell inspection, the command window, which commands AP allows, and the camera keys. Assertions
 * read static GameScript state directly, and some read private statics through reflection, so each
 * one depends on the phase the preceding commands have reached.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

// The battle loads, its opening cutscene plays, then the conditions, the
// player's turn, inspection, the command window and the camera.
public class BattleOpeningTests
{
	/// <summary>
	/// Returns the index into GameScript.GameCharacters that BoardUnit entries store in
	/// GameCharacterInstanceIndex and that InfoWindow compares against.
	/// </summary>
	static int Character(CharacterDataScript.CharacterID id)
	{
		return GameScript.FindGameCharacters(id);
	}

	[Fact]
	public void NewGameStartsPrepareNewGameDataWithLeandreOnThePlayersSide()
	{
		// One frame after construction, the new game's characters must already exist, because the
		// assertions below read them directly.
		new TestGame().Run("frames 1");
		GameScript.GameCharacterInstance leandre = GameScript.GameCharacters[Character(CharacterDataScript.CharacterID.C_Leandre)];
		Assert.True(leandre.HP > 0);
		Assert.Equal(CharacterDataScript.Side.Friend, leandre.SIDE);
		// Slot 0 holds the gold bag and slot 1 the bread, which is the row order ItemTests clicks.
		Assert.Equal(ItemDataScript.ItemID.I_GoldBag, leandre.CarryItemsID[0]);
		Assert.Equal(ItemDataScript.ItemID.I_Bread, leandre.CarryItemsID[1]);
	}

	[Fact]
	public void TheTavernLoadsItsUnitsAndItemsThenPlaysTheCutscene()
	{
		// The title click starts the game, and Until steps through the loading until the
		// cutscene's event phase begins.
		TestGame g = TestGame.Title().Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event);
		// "state" prints each unit's character, side and cell and each board item into the log
		// that the Contains checks search.
		g.Run("state");
		string log = g.Log.ToString();
		Assert.Contains("C_Leandre side Friend cell (6,4)", log);
		Assert.Contains("C_Captain side Enemy cell (1,4)", log);
		Assert.Contains("C_Soldier side Enemy cell (0,3)", log);
		// Taking the substring from "item 0:" means the bread must appear at or after item 0's
		// entry, and the same holds for the rifle and item 1.
		Assert.Contains("I_Bread", log.Substring(log.IndexOf("item 0:")));
		Assert.Contains("I_Riffle", log.Substring(log.IndexOf("item 1:")));
		// The level counts as loaded while the event is still unfinished, so the cutscene has
		// started and is waiting on input.
		Assert.True(PHASE_loading.LevelLoaded);
		Assert.False(PHASE_event.EventFinished);
	}

	[Fact]
	public void LeftClicksAdvanceTheDialogueToTheEndOfTheCutscene()
	{
		TestGame g = TestGame.Title().Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event);
		// Each round waits 90 frames and then clicks. The loop stops as soon as the phase leaves
		// PHASE_event, so the bound of 60 only guards against a dialogue that never ends.
		for (int i = 0; i < 60 && GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_event; i++) g.Run("frames 90", "click 640 400");
		Assert.True(PHASE_event.EventFinished);
		Assert.Equal(GameScript.GamePhaseMode.PHASE_show_conditions, GameScript.GamePhase);
	}

	[Fact]
	public void ARightClickSkipsTheCutsceneAndALeftClickClosesTheConditions()
	{
		TestGame g = TestGame.Title(636).Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event)
			.Run("frames 60", "rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_show_conditions);
		Assert.True(PHASE_event.EventFinished);
		g.Run("frames 60");
		// Reads the private static DefeatCondition, the defeat text the conditions screen was
		// given for this battle.
		Assert.Equal("Leandre tombe pendant la bataille.", typeof(ShowConditionsScript).GetField("DefeatCondition", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
		// Until stops on the player turn, but pre_turn has to run first, which the log check below
		// confirms.
		g.Run("frames 150", "click 640 400").Until(GameScript.GamePhaseMode.PHASE_player_turn);
		Assert.Contains("PHASE_pre_turn", g.Log.ToString());
		// The turn banner holds for the two seconds that PHASE_player_turn gives it.
		FieldInfo banner = typeof(Text3DScript).GetField("Phase", BindingFlags.NonPublic | BindingFlags.Static);
		// Accumulates Time.deltaTime for each frame that the banner's private Phase equals 1 while
		// the phase stays PHASE_player_turn. The 1.9 to 2.1 range allows a frame or so of slack
		// either way, and the 3000-frame bound stops a hang.
		float held = 0;
		for (int i = 0; i < 3000 && GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_player_turn; i++)
		{
			g.Player.Frames(1);
			if ((byte)banner.GetValue(null) == 1) held += Time.deltaTime;
		}
		Assert.InRange(held, 1.9f, 2.1f);
		g.Until(GameScript.GamePhaseMode.PHASE_player_unit_turn);
		// The first acting unit is Leandre, and he starts with all 6 AP.
		Assert.Equal(Character(CharacterDataScript.CharacterID.C_Leandre), GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex);
		Assert.Equal(6, GameScript.GameCharacters[Character(CharacterDataScript.CharacterID.C_Leandre)].AP);
		g.Run("frames 120");
		// After 120 frames the player-turn music has replaced the cutscene's.
		Assert.Same(GameController.GCO.P01block, Music());
	}

	[Fact]
	public void ClickingACellShowsTheUnitOnItAndAnEmptyCellClearsTheWindows()
	{
		// Cell (1,4) holds the captain, so the second info window shows the captain's character
		// index.
		TestGame g = TestGame.Battle().Run("frames 60", "cell 1 4", "frames 10");
		Assert.Equal(1, GridScript.CursorX);
		Assert.Equal(4, GridScript.CursorZ);
		Assert.True(GameScript.InfoWindow[1].IsThisCharacterIndexActive(Character(CharacterDataScript.CharacterID.C_Captain)));
		// Cell (4,6) holds no unit. Both windows then report -1, and the phase stays on the unit
		// turn.
		g.Run("cell 4 6", "frames 10");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_player_unit_turn, GameScript.GamePhase);
		Assert.True(GameScript.InfoWindow[1].IsThisCharacterIndexActive(-1));
		Assert.True(GameScript.InfoWindow[0].IsThisCharacterIndexActive(-1));
	}

	[Fact]
	public void TheActingUnitsCellOpensTheCommandWindowAndARightClickClosesIt()
	{
		TestGame g = TestGame.Battle().Run("frames 60", "cell 6 4", "frames 10");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_command_window, GameScript.GamePhase);
		g.Run("rclick 640 400", "frames 10");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_player_unit_turn, GameScript.GamePhase);
	}

	[Fact]
	public void WithNoApLeftMoveAndAttackAreNotOffered()
	{
		TestGame g = TestGame.Battle();
		// With AP at 0 and turning also disallowed, the clicks on MOVE and ATTACK must leave the
		// command window open, and only STATUS changes the phase.
		GameScript.GameCharacters[Character(CharacterDataScript.CharacterID.C_Leandre)].AP = 0;
		GameScript.BoardUnit[0].CanOriente = false;
		g.Run("frames 60", "cell 6 4", "frames 30", "click 160 132", "frames 60", "click 160 176", "frames 60");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_command_window, GameScript.GamePhase);
		g.Run("click 160 264", "frames 60");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_status, GameScript.GamePhase);
	}

	[Fact]
	public void ArrowKeysTurnTheCameraByAQuarterAndRaiseIt()
	{
		TestGame g = TestGame.Battle().Run("frames 60");
		// The Dest values are the targets the camera eases toward, so they are recorded before the
		// keys are pressed.
		float rotation = GameScript.CameraIntroRotationDest, height = GameScript.CameraIntroOffsetDest.y;
		// LeftArrow adds 90 degrees to the rotation target, and UpArrow adds 1 to the height
		// target.
		g.Run("key LeftArrow", "frames 60", "key UpArrow", "frames 60");
		Assert.Equal(rotation + 90f, GameScript.CameraIntroRotationDest);
		Assert.Equal(height + 1f, GameScript.CameraIntroOffsetDest.y);
		Vector3 seen = GameController.TheCamera.transform.position - GameScript.CameraIntroCenterTarget;
		// Both offsets are flattened to the horizontal plane. An angle under 10 degrees after 60
		// frames shows that the camera itself turned, not only its target.
		Assert.True(Vector3.Angle(new Vector3(seen.x, 0, seen.z), Quaternion.Euler(0, rotation + 90f, 0) * new Vector3(GameScript.CameraIntroOffset.x, 0, GameScript.CameraIntroOffset.z)) < 10f);
		g.Run("key DownArrow", "frames 30");
		// DownArrow takes back the one unit of height that UpArrow added.
		Assert.Equal(height, GameScript.CameraIntroOffsetDest.y);
	}
}
