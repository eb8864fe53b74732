/*
 * Plays the selected unit's move. It then waits for the unit to stop and for any chest item window
 * to close before moving on to choosing a facing.
 */
using UnityEngine;

public static class PHASE_player_move {

public static ChestItemWindowScript ChestWindow = new ChestItemWindowScript();

public static void Start ()
{
	GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_player_move;
	CharacterGameScript cgs = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
	cgs.GoMove();
	GridScript.ResetGrid(0);
	HelpBarScript.Reset();
	HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
	GridScript.ShowCursor(false);
	// CanMove is cleared at the start, so the unit cannot move twice in a turn.
	GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove = false;

	// A CharIndex of -1 means no chest window is open; Update waits for it to be negative again.
	ChestWindow.Reset(-1);
}
public static void Update(float dt)
{
	GameScript.MoveCameraGame(dt,true,2.0f,2.0f);
	CharacterGameScript cgs = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
	if (cgs.Etat == CharacterGameScript.State.Idle && GameScript.GameBusyCpt<=0 && ChestWindow.CharIndex<0)
	{
		PHASE_player_direction.Start();
		SystemDasScript.Reset();
	}
	// The chest window is still updated on the frame the phase switches.
	ChestWindow.Update(dt);
}
}
