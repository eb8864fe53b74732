/*
 * Lets the player pick the facing of the selected unit on the grid. A valid pick turns the unit if
 * needed and always opens the command window.
 */
using UnityEngine;

public static class PHASE_player_direction {

public static void Start ()
{
	GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_player_direction;
	// The selected unit is marked as unable to move again this turn. The A bit is set in
	// JoyRebond, the same step taken after each A press.
	GridScript.ResetGrid(64);
	HelpBarScript.Reset();
	HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
	HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
	GridScript.ShowCursor(true);
	GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
	GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove = false;
	TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
}
public static void Update(float dt)
{
	GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
	GridScript.DrawGrid(dt);
	GridScript.DrawSelectDirection(dt);
	if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A) > 0)
	{
		TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
		// A negative result means no direction cell was hit, and the phase stays open.
		int touch = GridScript.RayCastGridSelectDirection();
		if (touch>=0)
		{
			GameController.PlayExtra2D(GameController.GCO.Sound_Cursor,0.8f,1.0f,0);
			// The model is only re-oriented when the chosen direction differs from its current
			// one.
			if (touch !=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation)
			{
				GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = touch;
				CharacterGameScript cgs = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
				cgs.GoOriente();
			}
			PHASE_command_window.Start();
		}
	}
}

}
