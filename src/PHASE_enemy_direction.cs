/*
 * Turns the current enemy toward the AI's chosen target before its turn continues. Start keeps the
 * current facing when AIScript.AI_best_target_board_index is negative, and otherwise computes it
 * with GetOrientationPos. A unit whose HP is exactly 0 is not turned. Update waits until the
 * character is idle and GameBusyCpt has run out, or goes straight on for a dead unit, then returns
 * to PHASE_enemy_unit_turn.
 */
using UnityEngine;

public static class PHASE_enemy_direction
{
	/// <summary>
	/// Set in Start and read in Update, so a dead unit does not wait for a turn animation that was
	/// never started.
	/// </summary>
	private static	bool	IsDead = false;
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_enemy_direction;
		GridScript.ResetGrid(0);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
		int	orientation;
		orientation = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;
		if ( AIScript.AI_best_target_board_index >= 0 )
		{
			orientation = GridScript.GetOrientationPos(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,GameScript.BoardUnit[AIScript.AI_best_target_board_index].XCase,GameScript.BoardUnit[AIScript.AI_best_target_board_index].ZCase);
		}
		
		int	chara_index1;
		chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		IsDead = GameScript.GameCharacters[chara_index1].HP == 0;
		if ( IsDead == false )
		{
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = orientation;
		
			CharacterGameScript	chscr
				= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
			chscr.GoOrienteEnemy();
		}

		// Consumes any pending confirm press during the enemy's turn.
		TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
	}
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt,true,2.0f,2.0f);
		CharacterGameScript	chscr
			= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
		if ( (chscr.Etat == CharacterGameScript.State.Idle
		&&    GameScript.GameBusyCpt <= 0.0f)
		|| IsDead == true
		)
		{
			PHASE_enemy_unit_turn.Start();
			return;
		}
	}
}
