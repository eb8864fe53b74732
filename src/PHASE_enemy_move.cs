/*
 * Plays out an enemy unit's move. Start tells the character to move, clears the grid and cursor,
 * and sets CanMove to false. Update waits until the character is idle and GameBusyCpt has run out.
 * It then starts PHASE_enemy_direction and resets SystemDasScript.
 */
using UnityEngine;

public static class PHASE_enemy_move
{
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_enemy_move;
		CharacterGameScript	chscr
			= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
		chscr.GoMove();
		GridScript.ResetGrid(0);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
		GridScript.ShowCursor(false);
		// Marks the unit as having used its move.
		GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove = false;
	}
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt,true,2.0f,2.0f);
		CharacterGameScript	chscr
			= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
		if ( chscr.Etat == CharacterGameScript.State.Idle
		&&   GameScript.GameBusyCpt <= 0.0f 
		)
		{
			PHASE_enemy_direction.Start();
			SystemDasScript.Reset();
			return;
		}
	}
}
