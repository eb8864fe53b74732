/*
 * Runs one enemy unit's turn as a game phase. Start asks the AI to pick a target and an action,
 * aims the camera at the acting unit, and sets up the red silhouette, facing and info windows for
 * that action; if the action cannot be prepared, it sets AI_skip. Update runs every frame. It
 * blinks the grid path, calls Start again after a skip, and moves to the next enemy unit once
 * AI_next_turn is set. Otherwise it waits until GlobalTimeDelay reaches one second, then hands off
 * to the move, direction, attack or item phase. Start must run first, because it zeroes the delay
 * and CptF that Update reads.
 */
using UnityEngine;

public static class PHASE_enemy_unit_turn{
    /// <summary>
    /// Time since an attack was prepared. It is zeroed in Start's Attack case and advanced in
    /// Update's Attack case to drive the sine pulse of the overlay sprite.
    /// </summary>
    static float CptF;
	public static void Start()
    {
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_enemy_unit_turn;
        TurnBarScript.YDestTurnBar=-50.0f;
        HelpBarScript.Reset();
        HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
        GridScript.ClearWayPoint();
        GridScript.ResetGrid(0);
        SystemDasScript.ResetDebut(true);
        // Called before any AIScript action field is read below.
        AIScript.FindBestPossibleTarget();
		// The camera is retargeted only while AI_hp is positive and the game-over check fails.
		if(AIScript.AI_hp>0 && !PHASE_pre_turn.CheckGameOverCondition()){
			int X=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
			int Z=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;
			int i_char=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
			float Y2=CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[i_char].ID);
			// The camera aims at the tile centre raised by half the character's minimum grid Y;
			// for example, Y2 = 2 gives a point 1 unit above the centre.
			GameScript.CameraGameCenterTargetDest=GridScript.CurrentGrid[X,Z].Center+new Vector3(0.0f, Y2*0.5f, 0.0f);
			// The intro target jumps only when the new destination is more than 5 units away;
			// nearer destinations leave CameraIntroCenterTarget unchanged.
			if(Vector3.Distance(GameScript.CameraGameCenterTargetDest, GameScript.CameraIntroCenterTarget)>5.0f){
				GameScript.CameraIntroCenterTarget=GameScript.CameraGameCenterTargetDest;
			}
		}
		// Zeroes the timer that every branch of Update compares against 1 second before handing
		// off.
		GameScript.GlobalTimeDelay=0.0f;
		// A pass prepares no highlight or sound; Update sees AI_next_turn on its next frame and
		// moves on to the next unit.
		if(AIScript.AI_next_turn)return;
		bool flash=false;
		int OriginalOrientation=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;
		// Only the unit's first action flashes the red silhouette and cursor sound.
		// FirstTimeAction is cleared right after, so a Start rerun after a skip does not flash
		// again unless the chosen action sets flash itself.
		if(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].FirstTimeAction){
			GameScript.DisableAllSilhouette();
			GameScript.EnableSilhouette(GameScript.CurrentBoardUnitSelected, new Color(1.0f, 0.0f, 0.0f, 0.9f));
			flash=true;
		}
		GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].FirstTimeAction=false;
        switch(AIScript.AI_current_action){
	        case AIScript.Action.Move:
	            {
		            // CanMove is cleared by Update's Move case, so a second Move for the same unit
		            // becomes a skip, and Update calls Start to choose again.
		            if(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove==false){
		            	AIScript.AI_skip=true;
		            }else{
			            // With no target index, the AI picks a position to move to instead.
			            if(AIScript.AI_best_target_board_index<0){
		            		AIScript.FindBestPositionToMove();
		            	}
			            GameScript.DisableAllSilhouette();
			            GameScript.EnableSilhouette(GameScript.CurrentBoardUnitSelected, new Color(1.0f, 0.0f, 0.0f, 0.9f));
			            flash=true;
		            }
	            }
	            break;
	            
	        case AIScript.Action.Attack:
	            {
		            if(AIScript.PrepareForAttack()==false){
		            	AIScript.AI_skip=true;
		            }else{
						// The attacker is turned toward the target's tile, and GoOriente applies
						// that facing to its 3D model before the attack phase starts.
						int orientation=GridScript.GetOrientation(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].XCase, GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].ZCase);
						GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation=orientation;
						CharacterGameScript scr2 = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameChara3D.GetComponent<CharacterGameScript>();
						scr2.GoOriente();
						CptF=0.0f;
			            // Window 1 shows the target and window 0 the attacker; Update's Attack
			            // case clears both before PHASE_play_attack starts.
			            GameScript.InfoWindow[1].SetActiveCharacterIndex(GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex, 1, 430.0f);
			            GameScript.DisableAllSilhouette();
			            GameScript.EnableSilhouette(AttackBuilderScript.indexBoardUnit_to, new Color(1.0f, 0.0f, 0.0f, 0.9f));
			            
			            GameScript.InfoWindow[0].SetActiveCharacterIndex(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex, 0, 430.0f);
			            AttackBuilderScript.SetAttackIndicators(GameScript.CurrentBoardUnitSelected, AttackBuilderScript.indexBoardUnit_to);
		        		GameController.PlayExtra2D(GameController.GCO.Sound_Flash, 1.0f, 1.0f, 0.0f);
		            }
	            }
	            break;

	        case AIScript.Action.EquipWeapon:
				if(AIScript.PrepareForWeaponEquip()==false){
					AIScript.AI_skip=true;
				}else{
		            GameScript.EnableSilhouette(GameScript.CurrentBoardUnitSelected, new Color(1.0f, 0.0f, 0.0f, 0.9f));
		            flash=true;
		        }
	            break;

	        case AIScript.Action.UseFood:
				if(AIScript.PrepareForUseFood()==false){
		            AIScript.AI_skip=true;
		        }else{
		            GameScript.EnableSilhouette(GameScript.CurrentBoardUnitSelected, new Color(1.0f, 0.0f, 0.0f, 0.9f));
		            flash=true;
		        }
	            break;

	        case AIScript.Action.NextTurn:
	            break;
        }
		// At most one cursor sound plays per Start, whichever branches set flash.
		if(flash)GameController.PlayExtra2D(GameController.GCO.Sound_Cursor, 1.0f, 0.9f, 0.0f);
    }
	
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt, true, 2.0f, 1.0f);
		
		// The timer is capped at 2 so it stays bounded while a phase waits; every hand-off below
		// tests for 1.
		GameScript.GlobalTimeDelay+=dt;
        if(GameScript.GlobalTimeDelay>=2.0f){
            GameScript.GlobalTimeDelay=2.0f;
        }
        float gtiu=GameScript.GlobalTimeDelay % 0.25f;
        // The colour blinks on bit 3 of the display counter: counts 0–7 of each 16-frame cycle
        // draw the path white, and 8–15 draw it red.
        if((GameController.VblCounter_Display&15)<8){
            gtiu=0.0f;
        }else{
            gtiu=1.0f;
        }
        GridScript.DrawGridPathOnly(dt, Color32.Lerp(new Color32(255, 255, 255, 255), new Color32(255, 0, 0, 255), gtiu));
        
        // A skipped action reruns Start for the same unit so the AI can choose again.
        if(AIScript.AI_skip){
        	Start();
	        return;
        }
        
        // The unit is marked as played and the next enemy is searched for. A value of -1 means
        // none is left: the game exits once CurrentTurn has reached MaxTurn, and otherwise a new
        // pre-turn begins.
        if(AIScript.AI_next_turn){
			GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].HasPlayedThisTurn=true;
        	GameScript.FindNextUnitToMove(CharacterDataScript.Side.Enemy);
		    if(GameScript.CurrentBoardUnitSelected==-1){
		    	if(GameScript.CurrentTurn>=GameScript.MaxTurn){
		    		GameScript.StartExit();
		    	}else{
		    		PHASE_pre_turn.Start();
		    	}
		    }else{
	        	Start();
	        }
	        return;
        }
        
        switch(AIScript.AI_current_action) {
	        case AIScript.Action.Move:
				// Cleared at once, so if this unit re-enters the phase, a repeated Move is turned
				// into a skip by Start.
				GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].CanMove=false;
				// When a path exists, the unit's AP becomes the AP left after the path and the
				// move phase starts; without a path, only the facing phase runs.
				if(GridScript.TotalWayPoint>0){
			        if(GameScript.GlobalTimeDelay>=1.0f){
			            GameScript.DisableAllSilhouette();
			            int gl_char=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
			            GameScript.GameCharacters[gl_char].AP=GridScript.WayPointLeftAP;
			            PHASE_enemy_move.Start();
			        }
			    }else{
			        if(GameScript.GlobalTimeDelay>=1.0f){
			            GameScript.DisableAllSilhouette();
			            PHASE_enemy_direction.Start();
			        }
			    }
			break;
			
			// After one second, AI_next_turn is set, and the branch above handles it on the next
			// frame.
			case AIScript.Action.NextTurn:
		    	if(GameScript.GlobalTimeDelay>=1.0f){
		            GameScript.DisableAllSilhouette();
		            AIScript.AI_next_turn=true;
		        }
			break;

	        case AIScript.Action.Attack:
	            // Brightness is 200 + 55·sin(4·CptF), so it swings between 145 and 255 and starts
	            // at 200 when CptF is 0.
	            CptF+=dt;
                SpriteRenderer fo_scr=GameController.SpriteOverlay;
                fo_scr.SetRenderingParametersIndex(7);
                byte sc_cursor=(byte)(200.0f+55.0f*Mathf.Sin(CptF*4.0f));
                fo_scr.Insert2DSprite32(new Vector3(640.0f, 550.0f, 1.0f), new Vector3(0.75f, 0.8f, 1.0f), new Color32(sc_cursor, sc_cursor, sc_cursor, 255), 77);
	            // After one second, the unit's AP is set from WayPointLeftAP, and the indicators
	            // and both info windows are cleared before the attack plays.
	            if(GameScript.GlobalTimeDelay>=1.0f){
		            int gl_char=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
                    GameScript.GameCharacters[gl_char].AP=GridScript.WayPointLeftAP;
		            AttackBuilderScript.ResetAttackIndicators();
		            GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 1, 430.0f);
		            GameScript.InfoWindow[1].SetActiveCharacterIndex(-1, 1, 430.0f);
			        PHASE_play_attack.Start(false);
		        }
	            break;
	            
	        // Both item actions wait one second, then continue in the same use-item phase.
	        case AIScript.Action.EquipWeapon:
	        case AIScript.Action.UseFood:
                if(GameScript.GlobalTimeDelay>=1.0f){
                    GameScript.DisableAllSilhouette();
		            PHASE_player_use_item.Start();
                }
	            break;
        }
	}
}
