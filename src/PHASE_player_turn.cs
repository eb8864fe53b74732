/*
 * Opens a player turn. It bumps the turn counter, clears each unit's per-turn flags, recomputes
 * its stats, selects the first friendly unit and aims the camera at it. Update waits for the turn
 * banner text to finish and then hands over to unit selection.
 */
using UnityEngine;
using System;

public static class PHASE_player_turn {

public static void Start ()
{
	CameraCinemaScript.Stop(-1.0f);
	GameScript.Start3DText(1,2f);
	GameController.PlayExtra2D(GameController.GCO.Sound_PlayerTurn,0.3f,1,0);
	GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_player_turn;
	TurnBarScript.YDestTurnBar = -300.0f;
	GameScript.RestorePlayerCamera();

	GameScript.CurrentTurn++;
	GameScript.SortBoardUnit();
	TurnBarScript.Prepare();
	// Every board unit, friend or not, gets its move, facing and played flags reset, and its
	// derived stats recomputed.
	for (int i=0; i<GameScript.TotalBoardUnit; i++)
	{
		GameScript.BoardUnit[i].HasPlayedThisTurn = false;
		GameScript.BoardUnit[i].CanMove = true;
		GameScript.BoardUnit[i].CanOriente = true;

		int UnitCharacterIndex = GameScript.BoardUnit[i].GameCharacterInstanceIndex;
		GameScript.CalculStatData(ref GameScript.GameCharacters[UnitCharacterIndex]);
	}
	GameScript.CurrentBoardUnitSelected = -1;
	GameScript.CommandWindow.Enable = false;
	// The lines after index BoardUnit with CurrentBoardUnitSelected, so they rely on this call
	// leaving a valid index in place of the -1 set above.
	GameScript.FindNextUnitToMove(CharacterDataScript.Side.Friend);

	int CursorX = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
	int CursorZ = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;
	int GameCharacterIndex = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
	float gridHeight = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[GameCharacterIndex].ID);
	// Centers the camera on the selected unit's cell, raised by half the character's minimum grid
	// height. The intro rotation and offset snap to their targets.
	GameScript.CameraGameCenterTargetDest = GameScript.CameraIntroCenterTarget = GridScript.CurrentGrid[CursorX,CursorZ].Center+new Vector3(0,gridHeight*0.5f,0);
	GameScript.CameraIntroRotation = GameScript.CameraIntroRotationDest;
	GameScript.CameraIntroOffset = GameScript.CameraIntroOffsetDest;

	// Random.Range with ints excludes 100, so the bottom-up shot is chosen for 51..99 (49%) and
	// the right-left shot otherwise.
	if (UnityEngine.Random.Range(0,100)>50)
	{
		CameraCinemaScript.Start(GameScript.CurrentBoardUnitSelected, CameraCinemaScript.CineMode.Traveling_Presentation_Bottom_Up,32.0f);
	}
	else
	{
		CameraCinemaScript.Start(GameScript.CurrentBoardUnitSelected, CameraCinemaScript.CineMode.Traveling_Presentation_Right_Left,32.0f);
	}
}
public static void Update(float dt)
{
	GameScript.MoveCameraGame(dt,false,1.0f,1.0f);
	if (Text3DScript.GetTimeTransition(0.5f))
	{
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.PlayerTurn,false);
	}
	int state = Text3DScript.Update(dt);
	// State 3 of the 3D text update is the point where unit selection starts.
	if (state==3)
	{
		PHASE_player_unit_turn.Start();
	}
}
}
