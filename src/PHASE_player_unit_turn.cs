/*
 * Inspection mode for the player's turn. The cursor moves over the grid, and the unit and item
 * under it are shown in info windows. A unit other than the selected one tints the grid and, if
 * alive, has its attack grid marked. Clicking the selected unit opens the command window.
 * NeedRedrawGrid records that the grid was tinted, so it is restored once the cursor leaves every
 * unit.
 */
using UnityEngine;

public static class PHASE_player_unit_turn {

static bool NeedRedrawGrid = false;
public static void Start ()
{
	GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_player_unit_turn;
	TurnBarScript.YDestTurnBar = -50.0f;
	GridScript.ClearWayPoint();
	GridScript.ResetGrid(70);
	// Neutral colors: only the middle color is visible, and the other two are fully transparent.
	GridScript.SetGridSelectColor(new Color32(0,0,0,0), new Color32(255,255,160,255), new Color32(0,0,0,0));
	GridScript.GetOccupiedGrid(200);
	HelpBarScript.Reset();
	HelpBarScript.SetHelpTitle(AllTextScript.TXT.INSPECTION_MODE);
	HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL,AllTextScript.TXT.CAMERA);
	HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
	GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
	GridScript.ShowCursor(true);

	int CursorX = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
	int CursorZ = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;
	int GameCharacterIndex = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
	float gridHeight = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[GameCharacterIndex].ID);
	NeedRedrawGrid = false;
	GameScript.RestorePlayerCamera();
}
public static void Update(float dt)
{
	GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
	if (GameScript.CommandWindow.Enable)
	{
		GameScript.CommandWindow.Run(dt);
	}
	// A press is used to move the cursor by ray cast; the same press is tested again below to open
	// the command window.
	if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A)>0)
	{
		TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
		GridScript.RayCastGridSelection();
	}
	GridScript.DrawGrid(dt);

	int itemIndex = -1;
	// When several items share the cursor cell, the last one found is shown.
	for (int i=0; i<GameScript.TotalBoardItem; i++)
	{
		if (GameScript.BoardItem[i].XCase==GridScript.CursorX && GameScript.BoardItem[i].ZCase==GridScript.CursorZ)
		{
			itemIndex = i;
		}
	}
	if (itemIndex>=0)
	{
		if ( !GameScript.InfoItemWindow.IsThisItemActiveIndex(itemIndex, 0))
		{
			GameScript.InfoItemWindow.SetActiveItemIndex(itemIndex,1,430,0);
		}
	}
	else
	{
		if ( !GameScript.InfoItemWindow.IsThisItemActiveIndex(-1, 0))
		{
			GameScript.InfoItemWindow.SetActiveItemIndex(-1,1,430,0);
		}
	}

	int slot = -1;
	slot = GridScript.CurrentGrid[GridScript.CursorX,GridScript.CursorZ].Occupied;
	// Occupied holds the board unit index on the cell, or a negative value when it is empty.
	if (slot>=0)
	{
		int GameCharacterInstanceIndex  = GameScript.BoardUnit[slot].GameCharacterInstanceIndex;
		int windowIndex = 1;
		// Friendly units go to window 0 in blue tones, all others to window 1 in red
		// tones.
		if (GameScript.GameCharacters[GameCharacterInstanceIndex].SIDE == CharacterDataScript.Side.Friend)
		{
			windowIndex = 0;
		}

		// The window is refreshed only when it shows a different character, so the grid is rebuilt
		// once per change and not every frame.
		if ( !GameScript.InfoWindow[windowIndex].IsThisCharacterIndexActive(GameScript.BoardUnit[slot].GameCharacterInstanceIndex))
		{
			GameScript.InfoWindow[windowIndex].SetActiveCharacterIndex(GameScript.BoardUnit[slot].GameCharacterInstanceIndex,windowIndex,430);
			NeedRedrawGrid=true;
			if (windowIndex==0)
			{
				GridScript.SetGridSelectColor(new Color32(0,0,55,200), new Color32(255,255,160,255), new Color32(128,160,255,240));
			}
			else
			{
				GridScript.SetGridSelectColor(new Color32(55,0,0,200), new Color32(255,255,160,255), new Color32(255,160,128,240));
			}
			GridScript.ResetGrid(70);
			GridScript.GetOccupiedGrid(200);
			int AP = GameScript.GameCharacters[GameCharacterInstanceIndex].AP;
			int HP = GameScript.GameCharacters[GameCharacterInstanceIndex].HP;
			int MoveAP = GameScript.GameCharacters[GameCharacterInstanceIndex].MoveCostAP;
			int orientation = GameScript.BoardUnit[slot].Orientation;

			// The attack grid is only built for a unit other than the selected one, and only if it
			// still has HP.
			bool CalculAttackDirection = (slot!=GameScript.CurrentBoardUnitSelected);
			if (CalculAttackDirection)
			{
				if (HP>0)
				{
					GridScript.GetAttackGrid(GameScript.BoardUnit[slot].XCase,GameScript.BoardUnit[slot].ZCase,slot);
				}
				GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
			}
		}
		// Switches to the other window index so the window not used for this unit is cleared.
		windowIndex^=1;
		if ( !GameScript.InfoWindow[windowIndex].IsThisCharacterIndexActive(-1))
		{
			GameScript.InfoWindow[windowIndex].SetActiveCharacterIndex(-1,windowIndex,430);
		}
	}
	else
	{
		if ( !GameScript.InfoWindow[0].IsThisCharacterIndexActive(-1))
		{
			GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
		}
		if ( !GameScript.InfoWindow[1].IsThisCharacterIndexActive(-1))
		{
			GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430);
		}
		// Restores the neutral grid once after a tint, then sets the cursor again.
		if (NeedRedrawGrid)
		{
			GridScript.ResetGrid(70);
			GridScript.SetGridSelectColor(new Color(0,0,0,0), new Color32(255,255,160,255), new Color32(0,0,0,0));
			GridScript.GetOccupiedGrid(200);
			NeedRedrawGrid = false;
			GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
		}
	}

	if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A)>0)
	{
		TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
		// The command window opens only when the cursor is on the selected unit and the ray cast
		// confirms the cursor is hit.
		if (slot==GameScript.CurrentBoardUnitSelected && GridScript.RayCastGridCursor())
		{
			PHASE_command_window.Start();
		}
	}
}


}
