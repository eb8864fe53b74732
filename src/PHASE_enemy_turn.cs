/*
 * Opens the enemy turn. Start shows the turn text and sound, then searches for the first enemy to
 * act. If one is found, the camera is aimed at a point half the unit's minimum grid height above
 * its cell, with a randomized angle. A living unit also gets a random presentation shot. Update
 * waits for the turn text to reach state 3. It then starts that enemy's turn, ends the game when
 * the turn limit is reached, or goes to PHASE_pre_turn when no enemy can act.
 */
using UnityEngine;

public static class PHASE_enemy_turn
{
	public static void Start()
	{
		CameraCinemaScript.Stop(-1);
		GridScript.ShowCursor(false);
		GameScript.Start3DText(2,2.0f);
		GameController.PlayExtra2D(GameController.GCO.Sound_EnemyTurn,0.3f,1.0f,0.0f);
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_enemy_turn;
		TurnBarScript.YDestTurnBar = -300;
		GameScript.CameraIntroOffsetDest = GameScript.CameraIntroOffsetRom;
		// Cleared first, so a failed search leaves -1, which Update uses to tell that no enemy can
		// act.
		GameScript.CurrentBoardUnitSelected = -1;
		GameScript.FindNextUnitToMove(CharacterDataScript.Side.Enemy);
		if ( GameScript.CurrentBoardUnitSelected >= 0 )
		{
			int	x,z;
			int	chara_index1;
			float	h;
			x = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
			z = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;
			chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
			h = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[chara_index1].ID);
			GameScript.CameraGameCenterTargetDest = GameScript.CameraIntroCenterTarget = GridScript.CurrentGrid[x,z].Center+new Vector3(0.0f,h*0.5f,0.0f);
			// Points at the direction opposite the unit's facing, at 90 degrees per step, then
			// offsets by 45 either way. Example: facing 1 gives (3&3)*90 = 270, then 225 or 315.
			GameScript.CameraIntroRotationDest = (((GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation+2)&3)*90);
			if ( Random.value > 0.5f )
				GameScript.CameraIntroRotationDest += 45;
			else
				GameScript.CameraIntroRotationDest -= 45;
			
			if ( GameScript.GameCharacters[chara_index1].HP > 0 )
			{
				// Random.Range(0,100) gives 0 to 99, so the bottom-up shot is taken for 49 of the
				// 100 values.
				if ( Random.Range(0,100) > 50 )
					CameraCinemaScript.Start(GameScript.CurrentBoardUnitSelected,CameraCinemaScript.CineMode.Traveling_Presentation_Bottom_Up,32);
				else
					CameraCinemaScript.Start(GameScript.CurrentBoardUnitSelected,CameraCinemaScript.CineMode.Traveling_Presentation_Right_Left,32);
			}
		}
		// Current rotation and offset are set equal to their destinations, whether or not an enemy
		// was found.
		GameScript.CameraIntroRotation = GameScript.CameraIntroRotationDest;
		GameScript.CameraIntroOffset = GameScript.CameraIntroOffsetDest;
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None,false);
		TurnBarScript.Prepare();
	}
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt,false,1.0f,1.0f);
		if ( Text3DScript.GetTimeTransition(0.5f) )
		{
			MusicManagerScript.ChangeMood(MusicManagerScript.Mood.EnemyTurn,false);
		}
		// State 3 ends the banner. The next phase depends on whether an enemy was found in Start.
		if ( Text3DScript.Update(dt) == 3 )
		{
			if ( GameScript.CurrentBoardUnitSelected >= 0 )
			{
				PHASE_enemy_unit_turn.Start();
				return;
			}
			else
			if ( GameScript.CurrentTurn >= GameScript.MaxTurn )
			{
				GameScript.StartExit();
				return;
			}
			else
			{
				PHASE_pre_turn.Start();
				return;
			}
		}
	}
}
