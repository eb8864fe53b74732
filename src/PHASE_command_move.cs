/*
 * Builds a movement path for the selected unit. Start reads its AP and per-step move cost, seeds
 * the waypoint list at the unit's cell and computes the reachable cells. Update handles the
 * confirm button. If RayCastGridSelectionMove returns 1 it appends a waypoint. Otherwise, if the
 * cursor raycast hits, it either commits the path and starts PHASE_player_move, or, with no
 * waypoints, goes to PHASE_player_direction. Back undoes one waypoint, or returns to the command
 * window when there is nothing to undo. Any path change re-sets the cursor and recomputes
 * SystemDasScript.ComputeActionBreak after the grid is drawn.
 */
using UnityEngine;

public static class PHASE_command_move
{
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_command_move;
		GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1,1,430);
		int	chara_index1;
		chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		int	chara1AP;
		int	chara1MAP;
		chara1AP = GameScript.GameCharacters[chara_index1].AP;
		chara1MAP = GameScript.GameCharacters[chara_index1].MoveCostAP;
		GridScript.ResetGrid(0);
		GridScript.SetGridSelectColor(
						new Color32(0,0,255,128),
						new Color32(255,255,160,255),
						new Color32(128,160,255,240),
						true
						);
		// Waypoints are seeded from the same cell, AP and cost that GetMoveGrid uses, so the path
		// and the reachable area agree.
		GridScript.InitWayPoint(
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,chara1AP,chara1MAP);
		GridScript.GetMoveGrid(
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,chara1AP,chara1MAP);
		
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.MOVE_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL,AllTextScript.TXT.CAMERA);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT,AllTextScript.TXT.BACK);
		
		GameScript.MpApPos = new Vector3(24.0f*4.0f,250.0f*4.0f,1.0f);
		GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
		SystemDasScript.ResetDebut(true);
	}
	public static void Update(float dt)
	{
	int	dep;
		
		GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
		// Collects path changes from both buttons so the cursor reset and action-break recompute
		// run once, after DrawGrid.
		bool	draw = false;
		if ( (TheJoyScript.JoyButton&TheJoyScript.JOY_A) != 0 )
		{
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
			dep = GridScript.RayCastGridSelectionMove();
			if ( dep == 1 )
			{
				GridScript.AddWayPoint(true);
				draw = true;
			}
			else
			if ( GridScript.RayCastGridCursor() == true )
			{
				// Zero waypoints means the player confirmed without moving, so only the facing is
				// chosen.
				if ( GridScript.TotalWayPoint > 0 )
				{
					int	chara_index1;
					chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
					// The AP left after the path is written to the character before the move
					// starts, so the cost is paid up front.
					GameScript.GameCharacters[chara_index1].AP = GridScript.WayPointLeftAP;
					PHASE_player_move.Start();
					return;
				}
				else
				{
					PHASE_player_direction.Start();
					return;
				}
			}
		}
		if ( (TheJoyScript.JoyButton&TheJoyScript.JOY_B) != 0 )
		{
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
			// False means no waypoint was left to undo, so the phase is left.
			if ( GridScript.UndoWayPoint() == false )
			{
				SystemDasScript.Reset();
				PHASE_command_window.Start();
			}
			else
			{
				draw = true;
				SystemDasScript.ResetDebut(false);
			}
			// The back sound plays both on an undo and on leaving.
			GameController.PlayExtra2D(GameController.GCO.Sound_Back,0.5f,1.0f,0.0f);
		}
		GridScript.DrawGrid(dt);
		if ( draw )
		{
			GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
			SystemDasScript.ComputeActionBreak();
		}
	}
}
