/*
 * Lets the selected unit choose an enemy to attack. Start looks for targets from the unit's cell
 * in three directions, using its current facing. It saves that facing, both here and in
 * AttackBuilderScript, and warns the player when none of the three searches finds a target. Update
 * runs each frame and reads the cell under the cursor. While an enemy is under it, the attacker
 * turns to face that enemy, the enemy's info is shown and an overlay pulses. When the cursor
 * leaves, the original facing comes back. Confirming on the hovered unit calls
 * AttackBuilderScript.SetTarget and opens PHASE_attack_window, and back returns to
 * PHASE_command_window.
 */
using UnityEngine;

public static class PHASE_attack_select_target
{
	/// <summary>
	/// Board index of the enemy under the cursor, or -1 when there is none. Update compares each
	/// new occupant with it, so the turning, silhouette and indicator work runs only when the
	/// hovered unit changes.
	/// </summary>
	public static	int	indexboardselected;
	/// <summary>
	/// Facing at Start. Update puts it back on the unit whenever the hover is lost.
	/// </summary>
	private static	int	OriginalOrientation;
	/// <summary>
	/// Time that drives the pulse. It is reset in Start and only advances while an enemy is
	/// hovered.
	/// </summary>
	private static	float	CptF;
	public static void Start()
	{
		GameScript.DisableAllSilhouette();
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_attack_select_target;
		GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1,1,430);
		GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
		GridScript.ResetGrid(70);
		GridScript.SetGridSelectColor(
						new Color32(255,0,0,200),
						new Color32(255,255,160,255),
						new Color32(255,160,128,240),
						false
						);
		AttackBuilderScript.CalculMaximumRange(GameScript.CurrentBoardUnitSelected);
		OriginalOrientation = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;
		// Kept in AttackBuilderScript as well, so the back button here and PHASE_attack_window can
		// restore the same facing.
		AttackBuilderScript.OriginalOrientationFrom = OriginalOrientation;
		// -1 means no target has been chosen yet. SetTarget fills it in before PHASE_attack_window
		// reads it.
		AttackBuilderScript.indexBoardUnit_to = -1;
		
		// Becomes true if any of the three searches reports a target. Facings wrap with &3, so
		// facing 0 searches directions 3, 0 and 1. The opposite direction, (facing+2)&3, is never
		// searched.
		bool	a = false;
		a |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,(OriginalOrientation-1)&3,AttackBuilderScript.MaximumRange,GameScript.CurrentSideBoardUnitSelected);
		a |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,OriginalOrientation,AttackBuilderScript.MaximumRange,GameScript.CurrentSideBoardUnitSelected);
		a |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,(OriginalOrientation+1)&3,AttackBuilderScript.MaximumRange,GameScript.CurrentSideBoardUnitSelected);
		
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.TARGET_SELECTION_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL,AllTextScript.TXT.CAMERA);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT,AllTextScript.TXT.BACK);
		// Clearing the hover here makes the first enemy hovered after Start count as a change.
		indexboardselected = -1;
		CptF = 0.0f;
		// With no target the phase still stays active, so the player can only back out.
		if ( !a )
		{
			MessageScript.MessageText(
					GameScript.CurrentBoardUnitSelected,
					AllTextScript.TXT.NO_TARGET_IN_RANGE,
					new Color32((byte)255,(byte)255,(byte)0,255),
					new Color32((byte)255,(byte)0,(byte)0,255)
					);
			GameController.PlayExtra2D(GameController.GCO.Sound_Bad,1.0f,1.0f,0.0f);
		}
	}
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt,true,2.0f,1.0f);
		GridScript.DrawGrid(dt);
		// JOY_A is the select button; setting it in JoyRebond consumes the press so it does not
		// fire again next frame.
		if ( (TheJoyScript.JoyButton&TheJoyScript.JOY_A) != 0 )
		{
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
			GridScript.RayCastGridSelection();
			// After the raycast, the press selects only if the cursor cell still matches the
			// hovered enemy's cell.
			if ( indexboardselected >= 0 )
			if ( GridScript.CursorX == GameScript.BoardUnit[indexboardselected].XCase
			&&   GridScript.CursorZ == GameScript.BoardUnit[indexboardselected].ZCase
			)
			{
				AttackBuilderScript.SetTarget(GameScript.CurrentBoardUnitSelected,indexboardselected);
				PHASE_attack_window.Start();
				return;
			}
		}
		// JOY_B is the back button: restore the facing saved when the phase started and return to
		// the command menu.
		if ( (TheJoyScript.JoyButton&TheJoyScript.JOY_B) != 0 )
		{
			GameScript.DisableAllSilhouette();
			GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430);
			GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
			// Undoes the turn made while hovering, before PHASE_command_window takes over.
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = AttackBuilderScript.OriginalOrientationFrom;
			CharacterGameScript	chscr
				= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
			chscr.GoOriente();
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
			PHASE_command_window.Start();
			GameController.PlayExtra2D(GameController.GCO.Sound_Back,0.5f,1.0f,0.0f);
			AttackBuilderScript.ResetAttackIndicators();
			return;
		}
		// Stays -1 unless the cursor cell is at full line intensity and does not use the alternate
		// select colour. Only such cells give an occupant index.
		int	a = -1;
		if ( GridScript.CurrentGrid[GridScript.CursorX,GridScript.CursorZ].LineIntensity >= 255
		&&   GridScript.CurrentGrid[GridScript.CursorX,GridScript.CursorZ].UseAlternateSelectColor == false
		)
		{
			a = GridScript.CurrentGrid[GridScript.CursorX,GridScript.CursorZ].Occupied;
		}
		if ( a >= 0 )
		{
			// A unit on the attacker's own side is treated like an empty cell: a is set back to
			// -1, which lets the clearing block further down run.
			if ( GameScript.GameCharacters[GameScript.BoardUnit[a].GameCharacterInstanceIndex].SIDE !=
				GameScript.CurrentSideBoardUnitSelected )
			{
				if ( a != indexboardselected )
				{
					indexboardselected = a;
					GameScript.InfoWindow[1].SetActiveCharacterIndex(GameScript.BoardUnit[indexboardselected].GameCharacterInstanceIndex,1,430);
					GameScript.DisableAllSilhouette();
					GameScript.EnableSilhouette(indexboardselected,new Color(1.0f,0.0f,0.0f,0.9f));
					if ( !GameScript.InfoWindow[0].IsThisCharacterIndexActive(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex) )
						GameScript.InfoWindow[0].SetActiveCharacterIndex(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex,0,430);
					// Orientation from the attacker's cell toward the target's cell. It is stored
					// on the unit, and GoOriente then turns the 3D character to match.
					int	orientation = GridScript.GetOrientation(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase,GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase,GameScript.BoardUnit[indexboardselected].XCase,GameScript.BoardUnit[indexboardselected].ZCase);
					GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = orientation;
					CharacterGameScript	chscr
						= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
					chscr.GoOriente();
					AttackBuilderScript.SetAttackIndicators(GameScript.CurrentBoardUnitSelected,indexboardselected);
					GameController.PlayExtra2D(GameController.GCO.Sound_Flash,1.0f,1.0f,0.0f);
				}
			}
			else
			{
				a = -1;
			}
		}
		if ( a >= 0 )
		{
			CptF +=  dt;
			SpriteRenderer	spr = GameController.SpriteOverlay;
			spr.SetRenderingParametersIndex(7);
			// The sine swings the grey level between 145 and 255. At CptF = 0 it is 200, and one
			// full cycle takes about 1.57 s (2π/4).
			byte	color = (byte)(200+55*Mathf.Sin(CptF*4.0f));
			spr.Insert2DSprite32(new Vector3(640.0f,550.0f,1.0f),new Vector3(0.75f,0.8f,1.0f),new Color32(color,color,color,255),77);
		}
		// Runs only when nothing valid is hovered but an enemy was hovered before. It clears both
		// info windows, restores the saved facing, and removes the indicators and silhouettes.
		if ( a < 0 )
		if ( indexboardselected >= 0 )
		{
			GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430);
			GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430);
			indexboardselected = -1;
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation = OriginalOrientation;
			CharacterGameScript	chscr
				= GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
			chscr.GoOriente();
			AttackBuilderScript.ResetAttackIndicators();
			GameScript.DisableAllSilhouette();
		}
	}
}
