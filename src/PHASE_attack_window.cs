/*
 * Shows the attack list for the target chosen in PHASE_attack_select_target. Start puts the
 * target's info in window 1 and slides the attack window in to x 60. It also copies the attacker's
 * AP into GridScript.WayPointLeftAP and builds the list. In Update, result 100 writes
 * WayPointLeftAP back into the character's AP. Results 1 and 2 slide the window out, and 2 also
 * sets Choix. Once the window's State turns negative, Choix decides the next step: back to target
 * selection with the facing restored, or on to PHASE_play_attack.
 */
using UnityEngine;

public static class PHASE_attack_window
{
	/// <summary>
	/// -1 means cancelled, 1 means confirmed. It is set only when Run returns 2 and read after the
	/// window has closed.
	/// </summary>
	public static	int	Choix;
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_attack_window;
		GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1,1,430);
		// Relies on AttackBuilderScript.indexBoardUnit_to having been set by SetTarget before this
		// Start.
		GameScript.InfoWindow[1].SetActiveCharacterIndex(GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex,1,430);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.ATTACK_SELECTION_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT,AllTextScript.TXT.BACK);
		
		GridScript.SetCursor(GridScript.CursorX,GridScript.CursorZ);
		GameScript.AttackWindow.Init(190.0f,GameController.SpriteOverlay);
		GameScript.AttackWindow.SetDestX(60);
		GameScript.MpApPos = new Vector3(24.0f*4.0f,250.0f*4.0f,1.0f);
		int	chara_index1;
		chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		GridScript.WayPointLeftAP = GameScript.GameCharacters[chara_index1].AP;
		AttackBuilderScript.BuildListAttack();
		
		Choix = -1;
	}
	public static void Update(float dt)
	{
	int	a;
		
		a = GameScript.AttackWindow.Run(dt);
		if ( a == 100 )
		{
			int	chara_index1;
			chara_index1 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
			GameScript.GameCharacters[chara_index1].AP = GridScript.WayPointLeftAP;
			// Setting a to 0 keeps the 100 case out of the close branch, so the camera and grid
			// still update this frame.
			a = 0;
		}
		if ( a == 1 || a == 2 )
		{
			if ( a == 2 )
				Choix = 1;
			GameScript.AttackWindow.SetDestX(-800);
			GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430);
			// Returning here skips the camera and grid update on the frame the close starts.
			return;
		}
		GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
		GridScript.DrawGrid(dt);
		if ( GameScript.AttackWindow.State < 0 )
		{
			// Cancelled: restore the facing saved at target selection before going back there.
			if ( Choix < 0 )
			{
				GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = AttackBuilderScript.OriginalOrientationFrom;
				CharacterGameScript	chscr
					= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
				chscr.GoOriente();
				AttackBuilderScript.ResetAttackIndicators();
				PHASE_attack_select_target.Start();
			}
			else
			{
				AttackBuilderScript.ResetAttackIndicators();
				PHASE_play_attack.Start(false);
			}
			return;
		}
	}
}
