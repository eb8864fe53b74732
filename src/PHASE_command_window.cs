/*
 * Main action menu for the selected friendly unit. Start builds five entries (move, attack, item,
 * status, end) and enables each from the unit's HP, AP, CanMove and CanOriente, then slides the
 * menu in. Update passes the menu's Run result to the matching phase. The back button returns to
 * PHASE_player_unit_turn. End marks the unit as played, then looks for another friendly unit or
 * starts the enemy turn.
 */
using UnityEngine;

public static class PHASE_command_window
{
	public static void Start()
	{
		GridScript.ResetGrid(0);
		GridScript.GetCursorGrid(200);
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_command_window;
		GridScript.ShowCursor(true);
		GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);

		string[]	DrawText = new string[5];
		bool[]	DrawTextEnable = new bool[5];
		DrawText[0] = AllTextScript.Get(AllTextScript.TXT.MENU_MOVE);
		DrawText[1] = AllTextScript.Get(AllTextScript.TXT.MENU_ATTACK);
		DrawText[2] = AllTextScript.Get(AllTextScript.TXT.MENU_ITEM);
		DrawText[3] = AllTextScript.Get(AllTextScript.TXT.MENU_STATUS);
		DrawText[4] = AllTextScript.Get(AllTextScript.TXT.MENU_END);
		int	chara_index1;
		chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		// Move is enabled for a living unit that can still turn, or that has AP at least equal to
		// MoveCostAP and can still move. Example: AP 3, MoveCostAP 4, CanMove true, CanOriente
		// false leaves it disabled.
		DrawTextEnable[0] = false;
		if ( GameScript.GameCharacters[chara_index1].HP > 0 )
		{
			if ( GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanOriente == true )
				DrawTextEnable[0] = true;
			if ( GameScript.GameCharacters[chara_index1].AP >= GameScript.GameCharacters[chara_index1].MoveCostAP )
			if ( GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove == true )
				DrawTextEnable[0] = true;
		}
		// Attack needs at least one AP.
		if ( GameScript.GameCharacters[chara_index1].AP > 0 )
			DrawTextEnable[1] = true;
		else
			DrawTextEnable[1] = false;
		DrawTextEnable[2] = true;
		DrawTextEnable[3] = true;
		DrawTextEnable[4] = true;
		// Entry order must match the Run results handled in Update, 0 to 4.
		GameScript.CommandWindow.Init(DrawText,DrawTextEnable,116,GameController.SpriteOverlay);
		GameScript.CommandWindow.SetDestX(32);
		GameScript.CommandWindow.Enable = true;
		
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL,AllTextScript.TXT.CAMERA);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT,AllTextScript.TXT.BACK);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1,1,430);
	}
	public static void Update(float dt)
	{
	int	a;
		
		GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
		a = GameScript.CommandWindow.Run(dt);

		// Re-shows the unit's info window on any frame where it is not the one displayed.
		if ( GameScript.InfoWindow[0].IsThisCharacterIndexActive(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex)==false)
			GameScript.InfoWindow[0].SetActiveCharacterIndex(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex,0,430);
		GridScript.DrawGrid(dt);
		if ( (TheJoyScript.JoyButton&TheJoyScript.JOY_B) != 0 )
		{
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
			GameController.PlayExtra2D(GameController.GCO.Sound_Back,0.5f,1.0f,0.0f);
			PHASE_player_unit_turn.Start();
			GameScript.CommandWindow.SetDestX(-400);
			return;
		}
		if ( a == 0 )
		{		
			// A unit that can no longer move only gets to choose its facing.
			if ( GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove == true )
			{
				PHASE_command_move.Start();
				return;
			}
			else
			{
				PHASE_player_direction.Start();
				return;
			}
		}
		if ( a == 1 )
		{
			// Choosing attack after the unit has moved also takes away its turn option. The item
			// branch below does the same.
			if ( GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove == false )
				GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanOriente = false;
			PHASE_attack_select_target.Start();
			return;
		}
		if ( a == 2 )
		{
			if ( GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove == false )
				GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanOriente = false;
			PHASE_items_window.Start();
		}
		if ( a == 3 )
		{
			PHASE_status.Start();
			return;
		}
		if ( a == 4 )
		{
			// The unit is marked as played before the next friendly unit is searched for. A result
			// of -1 means no friendly unit is left and the enemy turn begins.
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].HasPlayedThisTurn = true;
			GameScript.FindNextUnitToMove(CharacterDataScript.Side.Friend);
			if ( GameScript.CurrentBoardUnitSelected == -1 )
			{
				GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
				PHASE_enemy_turn.Start();
				return;
			}
			else
			{
				PHASE_player_unit_turn.Start();
				return;
			}
		}
		
	}
}
