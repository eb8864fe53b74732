/*
 * These tests drive Leandre's MOVE command the way the player does, through TestGame's commands:
 * start a battle, open his command window, pick MOVE, click cells to lay waypoints, then click the
 * last waypoint again to walk. Assertions read GridScript's static waypoint counters, GameScript's
 * board arrays and current phase, and MessageScript's private message list through reflection.
 * Every test builds a fresh battle, but the state lives in statics, so the tests depend on running
 * one at a time. StartTests disables parallel runs with an assembly attribute.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// MOVE with waypoints, picking up, a chest's loot window, the facing, and the action
// break with its dice, from Leandre's turn as the player reaches it. Leandre stands on (6,4) with 6 AP
// (a step costs 1); the captain on (1,4) and the soldiers on (0,3..5) face +x.
public class MoveTests
{
	/// <summary>
	/// Board unit 0 is looked up again on each call, so asserts see his current AP and items rather
	/// than a snapshot.
	/// </summary>
	static GameScript.GameCharacterInstance Leandre()
	{
		return TestGame.Unit(0);
	}

	static int Carried(ItemDataScript.ItemID id)
	{
		GameScript.GameCharacterInstance c = Leandre();
		// CarryItemsID and CarryItemsNB are parallel arrays, so the count is read from the first
		// slot whose ID matches. An item he does not carry yields 0.
		for (int k = 0; k < c.CarryItemsID.Length; k++) if (c.CarryItemsID[k] == id) return c.CarryItemsNB[k];
		return 0;
	}

	// His command window, then MOVE.
	static TestGame Move(TestGame g)
	{
		// The 60 frames let the command window settle before the MOVE click. The 30 frames after
		// it come before the first cell click.
		return g.Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_command_window)
			.Run("frames 60", "click 160 132").Until(GameScript.GamePhaseMode.PHASE_command_move).Run("frames 30");
	}

	static TestGame Cells(TestGame g, params string[] cells)
	{
		// After each cell click, 30 frames pass so the cursor and waypoint are updated before the
		// next click.
		foreach (string c in cells) g.Run("cell " + c, "frames 30");
		return g;
	}

	static bool FoundItemShown(ItemDataScript.ItemID id)
	{
		// AllMessages is private and static, so it is read by reflection.
		FieldInfo f = typeof(MessageScript).GetField("AllMessages", BindingFlags.NonPublic | BindingFlags.Static);
		foreach (MessageScript.MessageData m in (MessageScript.MessageData[])f.GetValue(null))
		{
			// A message counts as showing only while its delay is above 0, so the check must run
			// before the message times out.
			if (m.delay > 0 && m.type == MessageScript.Type.FoundItem && m.iditem == id) return true;
		}
		return false;
	}

	[Fact]
	public void WaypointsShowTheApLeftAndTheLastClickedAgainWalksOntoTheBreadAndTakesIt()
	{
		TestGame g = Cells(Move(TestGame.Battle()), "6 6");
		// From (6,4) to (6,6) is 2 steps, so 6 - 2 = 4 AP remain for further waypoints.
		Assert.Equal(1, GridScript.TotalWayPoint);
		Assert.Equal(4, GridScript.WayPointLeftAP);
		Cells(g, "8 7");
		Assert.Equal(2, GridScript.TotalWayPoint);
		// From (6,6) to (8,7) is 2 + 1 = 3 steps, so 4 - 3 = 1 AP is left.
		Assert.Equal(1, GridScript.WayPointLeftAP);
		// Laying waypoints spends nothing yet. AP drop only once he walks.
		Assert.Equal(6, Leandre().AP);
		// Clicking the last waypoint again starts the walk.
		g.Run("cell 8 7");
		// The loop stops as soon as the bread count leaves 1, within 600 frames. This lets the
		// FoundItem message be checked while its delay is still running.
		for (int i = 0; i < 600 && Carried(ItemDataScript.ItemID.I_Bread) == 1; i++) g.Run("frames 1");
		Assert.True(FoundItemShown(ItemDataScript.ItemID.I_Bread));
		g.Until(GameScript.GamePhaseMode.PHASE_player_direction);
		Assert.Equal(8, GameScript.BoardUnit[0].XCase);
		Assert.Equal(7, GameScript.BoardUnit[0].ZCase);
		// The walk cost 5 steps, and 6 - 5 = 1.
		Assert.Equal(1, Leandre().AP);
		Assert.Equal(2, Carried(ItemDataScript.ItemID.I_Bread));
		// Only the rifle remains on the board, so the bread was removed from the board as it was
		// picked up.
		Assert.Equal(1, GameScript.TotalBoardItem);
		Assert.Equal(ItemDataScript.ItemID.I_Riffle, GameScript.BoardItem[0].ID);
		Assert.DoesNotContain("PHASE_dice_board", g.Log.ToString());
	}

	[Fact]
	public void ARightClickUndoesTheLastWaypointAndWithNoneLeftGoesBackToTheCommandWindow()
	{
		TestGame g = Cells(Move(TestGame.Battle()), "6 6", "8 7");
		// The first right click drops the waypoint at (8,7). The cursor returns to (6,6) and the 3
		// AP come back.
		g.Run("rclick 640 400", "frames 30");
		Assert.Equal(1, GridScript.TotalWayPoint);
		Assert.Equal(4, GridScript.WayPointLeftAP);
		Assert.Equal(6, GridScript.CursorX);
		Assert.Equal(6, GridScript.CursorZ);
		g.Run("rclick 640 400", "frames 30");
		Assert.Equal(0, GridScript.TotalWayPoint);
		Assert.Equal(6, GridScript.WayPointLeftAP);
		Assert.Equal(GameScript.GamePhaseMode.PHASE_command_move, GameScript.GamePhase);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(6, Leandre().AP);
		// No walk took place, so he can still move.
		Assert.True(GameScript.BoardUnit[0].CanMove);
	}

	[Fact]
	public void ACellOutOfReachOrAWallIsNotAddedButTheFarthestInReachIs()
	{
		// (9,0) is 3 + 4 = 7 steps from (6,4), which is more than 6 AP.
		TestGame g = Cells(Move(TestGame.Battle()), "9 0");
		Assert.Equal(0, GridScript.TotalWayPoint);
		Assert.Equal(6, GridScript.WayPointLeftAP);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		// 9 AP, as the second turn gives when the first spent none: the wall (0,1) is 9 steps away,
		// and so is (1,0), which many shortest paths reach.
		GameScript.GameCharacters[GameScript.BoardUnit[0].GameCharacterInstanceIndex].AP = 9;
		// The command window is open again, so MOVE is picked as in Move().
		g.Run("frames 30", "click 160 132").Until(GameScript.GamePhaseMode.PHASE_command_move).Run("frames 30");
		Cells(g, "0 1");
		Assert.Equal(0, GridScript.TotalWayPoint);
		// (1,0) is 5 + 4 = 9 steps away, exactly the 9 AP, so it is added and leaves 0.
		Cells(g, "1 0");
		Assert.Equal(1, GridScript.TotalWayPoint);
		Assert.Equal(0, GridScript.WayPointLeftAP);
		// The wall cell is not on the recorded path to (1,0).
		Assert.False(GridScript.IsIntoWayPoint(0, 1));
	}

	[Fact]
	public void WithNoPathTheUnitsCellLeadsToTheArrowTilesWhichSetItsFacing()
	{
		// With no waypoints, clicking his own cell skips the walk and goes straight to the facing
		// phase. His starting orientation is 3.
		TestGame g = Move(TestGame.Battle()).Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_player_direction);
		Assert.Equal(3, GameScript.BoardUnit[0].Orientation);
		// (6,8) is not one of the arrow tiles, so the phase does not change.
		g.Run("frames 30", "cell 6 8", "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_player_direction, GameScript.GamePhase);
		g.Run("cell 6 5").Until(GameScript.GamePhaseMode.PHASE_command_window).Run("frames 60");
		Assert.Equal(0, GameScript.BoardUnit[0].Orientation);
		// The model's yaw is compared to 0 degrees at one decimal place.
		Assert.Equal(0.0f, GameScript.BoardUnit[0].GameChara3D.transform.rotation.eulerAngles.y, 1);
		// Setting the facing ends his movement even though no AP were spent.
		Assert.False(GameScript.BoardUnit[0].CanMove);
		Assert.Equal(6, Leandre().AP);
	}

	[Fact]
	public void WalkingOntoAChestOpensItsLootWindowAndItsOkButtonClosesIt()
	{
		TestGame g = TestGame.Battle();
		// A chest rises where a soldier fell and takes his items, as CharacterGameScript.RemoveDead
		// does.
		AsyncReqScript.AddItemToBattle(ItemDataScript.ItemID.I_Chest, 1, 6, 6, 0, 1);
		// The 90 frames give the chest time to appear before it is filled.
		g.Run("frames 90");
		// The chest is found through the OccupiedItem index of cell (6,6) into BoardItem. It is
		// then filled from the character of board unit 2.
		GameScript.BoardItem[GridScript.CurrentGrid[6, 6].OccupiedItem].GameObj3D.GetComponentInChildren<ItemGameScript>().FillContainer(GameScript.BoardUnit[2].GameCharacterInstanceIndex);
		Cells(Move(g), "6 6").Run("cell 6 6");
		// The window is open once CharIndex is no longer negative.
		for (int i = 0; i < 600 && PHASE_player_move.ChestWindow.CharIndex < 0; i++) g.Run("frames 1");
		Assert.Equal(GameScript.BoardUnit[0].GameCharacterInstanceIndex, PHASE_player_move.ChestWindow.CharIndex);
		Assert.Equal(2, PHASE_player_move.ChestWindow.TotalItems);
		g.Run("frames 120");
		// While the window is open, the walk phase is held.
		Assert.Equal(GameScript.GamePhaseMode.PHASE_player_move, GameScript.GamePhase);
		// OK sits at the window's bottom right: (640-856/2+856-160, 380+192/2-16) for one row.
		g.Run("click 970 485");
		Assert.Equal(-1, PHASE_player_move.ChestWindow.CharIndex);
		g.Until(GameScript.GamePhaseMode.PHASE_player_direction);
		// After OK, the chest's contents are in his carried items: 10 gold bags, and one more
		// bread on top of the 1 he had.
		Assert.Equal(10, Carried(ItemDataScript.ItemID.I_GoldBag));
		Assert.Equal(2, Carried(ItemDataScript.ItemID.I_Bread));
		// The chest has left the cell, so the cell holds no item index.
		Assert.Equal(-1, GridScript.CurrentGrid[6, 6].OccupiedItem);
	}

	[Fact]
	public void AWatchedCellStopsTheWalkForTheDiceAndALowThrowEndsInTheWatchersAttack()
	{
		// The path (3,4) then (3,3) makes (3,4) the watched cell. The dice check is set up while
		// the waypoints are laid, before any walk.
		TestGame g = Cells(Move(TestGame.Battle()), "3 4", "3 3");
		Assert.True(SystemDasScript.Active);
		Assert.Equal(3, SystemDasScript.XCase);
		Assert.Equal(4, SystemDasScript.ZCase);
		Assert.Equal(62, SystemDasScript.DestValue);
		Assert.Equal(1, SystemDasScript.HighestAwarenessIndexBoardUnit);
		// The throw is seeded; the value needed is raised above any throw (two dice make 0..99), so
		// the branch does not rest on the seed.
		SystemDasScript.DestValue = 100;
		// Clicking the last waypoint starts the walk. It halts on the watched cell for the throw.
		g.Run("cell 3 3").Until(GameScript.GamePhaseMode.PHASE_dice_board);
		// The battle room object is absent while the dice board shows, and it is back by the
		// action break.
		Assert.Null(GameObject.Find("TheRoom"));
		g.Until(GameScript.GamePhaseMode.PHASE_action_break_animation);
		Assert.False(DiceBoardScript.Result());
		Assert.NotNull(GameObject.Find("TheRoom"));
		// He stays on the watched cell (3,4) instead of reaching (3,3).
		Assert.Equal(3, GameScript.BoardUnit[0].XCase);
		Assert.Equal(4, GameScript.BoardUnit[0].ZCase);
		g.Until(GameScript.GamePhaseMode.PHASE_play_attack);
		Assert.Equal(1, AttackBuilderScript.IndexBoardUnit_from);
		Assert.Equal(0, AttackBuilderScript.indexBoardUnit_to);
		// Up to 1200 frames are run until the attack phase reaches step 6, after the hit lands.
		for (int i = 0; i < 1200 && PHASE_play_attack.ThePhase != 6; i++) g.Run("frames 1");
		Assert.True(Leandre().HP < Leandre().MAX_HP);
		// The click ends the attack, and control returns to Leandre's command window.
		g.Run("frames 30", "click 640 600").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(0, GameScript.CurrentBoardUnitSelected);
	}

	[Fact]
	public void AThrowAtOrAboveTheValueLetsTheWalkGoOn()
	{
		TestGame g = Cells(Move(TestGame.Battle()), "3 4", "3 3");
		// A value of 0 is met by any throw, so the walk must go on.
		SystemDasScript.DestValue = 0;
		g.Run("cell 3 3").Until(GameScript.GamePhaseMode.PHASE_dice_board).Until(GameScript.GamePhaseMode.PHASE_player_move);
		Assert.True(DiceBoardScript.Result());
		g.Until(GameScript.GamePhaseMode.PHASE_player_direction);
		Assert.Equal(3, GameScript.BoardUnit[0].XCase);
		Assert.Equal(3, GameScript.BoardUnit[0].ZCase);
		Assert.Equal(Leandre().MAX_HP, Leandre().HP);
		Assert.DoesNotContain("PHASE_action_break_animation", g.Log.ToString());
		// The check is switched off once it has been passed.
		Assert.False(SystemDasScript.Active);
	}
}
