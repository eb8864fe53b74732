/*
 * Runs a dice roll that a unit must beat, as a pause inside another phase. Start saves the current
 * phase and builds the prompt from the target's name and the value to beat. It then starts
 * DiceBoardScript and shows both units' info. Update throws the dice once the board is waiting and
 * the fade has ended. When the board reports it is finished, the result is read, the board is
 * freed and the music mood is restored for the side that is acting. On failure, the current unit's
 * move is cancelled and an action-break animation starts from
 * SystemDasScript.HighestAwarenessIndexBoardUnit. On success, a recovery sound plays and the saved
 * phase resumes.
 */
using UnityEngine;

public static class PHASE_dice_board
{
	public static void Start(int value_to_beat,CharacterDataScript.Side side,int indexboardunit_from,int indexboardunit_to)
	{
		// Saved so that a successful roll can return to exactly the interrupted phase.
		GameScript.PreviousGamePhase = GameScript.GamePhase;
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_dice_board;
		HelpBarScript.Reset();
		
		string	infostring;
		infostring = string.Empty;
		infostring = CharacterDataScript.GetName(GameScript.GameCharacters[GameScript.BoardUnit[indexboardunit_to].GameCharacterInstanceIndex].ID)+AllTextScript.Get(AllTextScript.TXT.DICE1)+value_to_beat+AllTextScript.Get(AllTextScript.TXT.DICE2);
		DiceBoardScript.Init(value_to_beat,indexboardunit_from,indexboardunit_to,infostring);
		// Consumes the confirm press that led here, so it does not act on the dice board.
		TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
		
		GameScript.InfoWindow[0].SetActiveCharacterIndex(GameScript.BoardUnit[indexboardunit_from].GameCharacterInstanceIndex,0,430);
		GameScript.InfoWindow[1].SetActiveCharacterIndex(GameScript.BoardUnit[indexboardunit_to].GameCharacterInstanceIndex,1,430);
	}
	public static void Update(float dt)
	{
		// The dice are thrown only while the board's Mode is 0 and the fade speed is exactly zero.
		if ( DiceBoardScript.Mode == 0 )
		if ( GameController.SpeedFade == 0.0f )
		{
			DiceBoardScript.ThrowDices();
		}
		if ( DiceBoardScript.Update(dt,GameController.SpriteOverlay) )
		{
			bool	result;
			// The result must be read before Free releases the board.
			result = DiceBoardScript.Result();
			DiceBoardScript.Free();
			SystemDasScript.CancelActionBreak();
			GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
			GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430);
			if ( GameScript.CurrentSideBoardUnitSelected == CharacterDataScript.Side.Enemy )
				MusicManagerScript.ChangeMood(MusicManagerScript.Mood.EnemyTurn,true);
			else
				MusicManagerScript.ChangeMood(MusicManagerScript.Mood.PlayerTurn,true);
			if ( result == false )
			{
				CharacterGameScript	chscr
					= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
				chscr.CancelMove();
				// Only a friendly unit gets its camera and grid cursor back. Enemy turns leave
				// them as they are.
				if ( GameScript.CurrentSideBoardUnitSelected == CharacterDataScript.Side.Friend )
				{
					GameScript.RestorePlayerCamera();
					GridScript.ShowCursor(true);
					GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
				}
				PHASE_action_break_animation.Start(SystemDasScript.HighestAwarenessIndexBoardUnit,GameScript.CurrentBoardUnitSelected);
			}
			else
			{
				GameController.PlayExtra3D(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.transform.position,GameController.GCO.Sound_Recovery,0.8f,1.0f);
				GameScript.GamePhase = GameScript.PreviousGamePhase;
			}
		}
	}
}
