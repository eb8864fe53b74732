/*
 * Lets the player pick the tile and unit that receive an item. Start scans from the selected unit
 * in four directions within ItemBuilderScript.MaximumRange to mark target tiles, warns when none
 * are found, and resets the selection fields. Update tracks the hovered tile each frame. Moving
 * onto a new highlighted tile validates it: an occupant must be able to carry the item. A valid
 * tile gets indicators and a yellow silhouette. Pressing A again on that validated tile commits
 * the target and starts the use-item phase, while B returns to the items window. The static fields
 * carry the selection between frames.
 */
using UnityEngine;

public static class PHASE_items_select_target{
	/// <summary>
	/// The unit's facing when the phase starts; it decides the order of the four direction scans.
	/// </summary>
	static int OriginalOrientation;
	static int XCaseSelection;
    static int ZCaseSelection;
    static bool SelectionIsOk;
    static bool F_Include_HimSelf;
    static bool F_Character_Only;
    static bool F_Dead_Possible;
	/// <summary>
	/// Board index of the unit with the yellow silhouette, or -1; comparing against it avoids
	/// redrawing the silhouette every frame.
	/// </summary>
	static int CurrentPersoSelected;

	public static void Start(bool include_himself, bool character_only)
	{
	    GameScript.DisableAllSilhouette();
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_items_select_target;
        
        F_Include_HimSelf=include_himself;
        F_Character_Only=character_only;
        
		GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
        GridScript.ResetGrid(70);
       	GridScript.SetGridSelectColor(new Color32(255, 200, 50, 200), new Color32(255, 255, 160, 255), new Color32(200, 200, 0, 200), true);
        OriginalOrientation=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;
        
        bool found=false;
        // The scans begin one step left of the facing and wrap with &3. For example, facing 0
        // scans directions 3, 0, 1 and 2. The results are OR-ed, so found is true if any direction
        // yields a target.
        found|=GridScript.GetTargetItemGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (OriginalOrientation-1)&3, ItemBuilderScript.MaximumRange, GameScript.CurrentSideBoardUnitSelected, F_Include_HimSelf, F_Character_Only);
        found|=GridScript.GetTargetItemGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (OriginalOrientation+0), ItemBuilderScript.MaximumRange, GameScript.CurrentSideBoardUnitSelected, F_Include_HimSelf, F_Character_Only);
        found|=GridScript.GetTargetItemGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (OriginalOrientation+1)&3, ItemBuilderScript.MaximumRange, GameScript.CurrentSideBoardUnitSelected, F_Include_HimSelf, F_Character_Only);
        found|=GridScript.GetTargetItemGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (OriginalOrientation+2)&3, ItemBuilderScript.MaximumRange, GameScript.CurrentSideBoardUnitSelected, F_Include_HimSelf, F_Character_Only);
        HelpBarScript.Reset();
        HelpBarScript.SetHelpTitle(AllTextScript.TXT.ITEMS_TARGET_SELECTION_MODE);
        HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL, AllTextScript.TXT.CAMERA);
        HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT, AllTextScript.TXT.SELECT);
        HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT, AllTextScript.TXT.BACK);

        if(found==false){
            MessageScript.MessageText(GameScript.CurrentBoardUnitSelected, AllTextScript.TXT.NO_TARGET_IN_RANGE, new Color32(255,255,0,255), new Color32(255,0,0,255));
            GameController.PlayExtra2D(GameController.GCO.Sound_Bad, 1.0f, 1.0f, 0.0f);
        }
        // -1 makes the first highlighted tile hovered count as a new selection.
        XCaseSelection=-1;
        ZCaseSelection=-1;
        SelectionIsOk=false;
        ItemBuilderScript.indexBoardUnit_to=-1;
        CurrentPersoSelected=-1;
 		GridScript.ShowCursor(true);
	}
	
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt, true, 2.0f, 1.0f);
		GridScript.DrawGrid(dt);

	    if((TheJoyScript.JoyButton&TheJoyScript.JOY_A)!=0){
            TheJoyScript.JoyRebond|=TheJoyScript.JOY_A;
            GridScript.RayCastGridSelection();
            // A press commits only when the raycast cursor lands on the tile already validated by
            // hovering; a press elsewhere just moves the cursor, and the code below validates that
            // tile.
            if(XCaseSelection>=0 && GridScript.CursorX==XCaseSelection && GridScript.CursorZ==ZCaseSelection && SelectionIsOk){
                ItemBuilderScript.SetTarget(GameScript.CurrentBoardUnitSelected, XCaseSelection, ZCaseSelection);
		        // Both windows and the indicators are cleared before leaving, so nothing from this
		        // phase remains on screen.
		        GameScript.InfoWindow[1].SetActiveCharacterIndex(-1, 1, 430.0f);
		        GameScript.InfoItemWindow.SetActiveItemIndex(-1, 0, 430.0f, 1);
		        ItemBuilderScript.ResetItemsIndicators();
	            GameScript.DisableAllSilhouette();
		        PHASE_player_use_item.Start();
		        return;
            }
        }
	    
	    // B cancels back to the items window and clears the windows, indicators and silhouettes.
	    if((TheJoyScript.JoyButton&TheJoyScript.JOY_B)!=0){
	        GameScript.InfoWindow[1].SetActiveCharacterIndex(-1, 1, 430.0f);
		    GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430.0f);
            TheJoyScript.JoyRebond|=TheJoyScript.JOY_B;
	        PHASE_items_window.Start();
	        GameController.PlayExtra2D(GameController.GCO.Sound_Back, 0.5f, 1.0f, 0.0f);
	        ItemBuilderScript.ResetItemsIndicators();
            GameScript.DisableAllSilhouette();
			return;
	    }

        int xs=-1;
        int zs=-1;
        // Only tiles drawn at full line intensity and not in the alternate colour count as
        // selectable; any other tile clears the selection below.
        if(GridScript.CurrentGrid[GridScript.CursorX, GridScript.CursorZ].LineIntensity>=255 && GridScript.CurrentGrid[GridScript.CursorX, GridScript.CursorZ].UseAlternateSelectColor==false){
             xs=GridScript.CursorX;
             zs=GridScript.CursorZ;
        }
        if(xs>=0){
            // Work happens only when the hovered tile changes, so the sound, message and
            // indicators fire once per tile.
            if(xs!=XCaseSelection || zs!=ZCaseSelection){
                SelectionIsOk=true;
                // A negative value means the tile is empty; otherwise it is a board unit index.
                int new_perso=GridScript.CurrentGrid[xs,zs].Occupied;
                if(new_perso>=0){
                    // An occupant that cannot carry Current_ItemCarryNb more of item TheID makes
                    // the tile invalid.
                    if(GameScript.CanGameCharacterCarry(GameScript.BoardUnit[new_perso].GameCharacterInstanceIndex, ItemBuilderScript.TheID, ItemBuilderScript.Current_ItemCarryNb)==false){
                        SelectionIsOk=false;
                    }
	                if(SelectionIsOk && CurrentPersoSelected!=new_perso){
			           GameScript.DisableAllSilhouette();
			           GameScript.EnableSilhouette(new_perso, new Color(1.0f, 1.0f, 0.0f, 0.9f));
			           CurrentPersoSelected=new_perso;
		            }
                }else{
	                // An empty tile stays valid; only the silhouette of a previously hovered unit
	                // is removed.
	                if(CurrentPersoSelected>=0){
		                CurrentPersoSelected=-1;
		                GameScript.DisableAllSilhouette();
	                }
                }
                
                XCaseSelection=xs;
                ZCaseSelection=zs;
                if(SelectionIsOk){
	                ItemBuilderScript.SetTarget(GameScript.CurrentBoardUnitSelected, xs, zs);
	                ItemBuilderScript.SetItemsIndicators(GameScript.CurrentBoardUnitSelected, xs, zs);
	        		GameController.PlayExtra2D(GameController.GCO.Sound_Flash, 1.0f, 1.0f, 0.0f);
                }else{
                    // This branch is reached only for an occupant that cannot carry the item, so
                    // the message appears above that unit.
                    MessageScript.MessageText(new_perso, AllTextScript.TXT.CANNOT_CARRY_MORE_ITEMS, new Color32(255,255,0,255), new Color32(255,0,0,255));
                    GameController.PlayExtra2D(GameController.GCO.Sound_Bad, 1.0f, 1.0f, 0.0f);
                    ItemBuilderScript.indexBoardUnit_to=-1;
		            ItemBuilderScript.ResetItemsIndicators();
                }
            } 
        }else{
            // Resetting X alone is enough: the change test above uses ||, and the commit test
            // requires XCaseSelection >= 0.
            XCaseSelection=-1;
		    ItemBuilderScript.ResetItemsIndicators();
            if(CurrentPersoSelected>=0){
	            CurrentPersoSelected=-1;
	            GameScript.DisableAllSilhouette();
            }
        }
        
        // Window 1 follows indexBoardUnit_to every frame; the value is -1 at start or after a
        // rejected tile.
        if(GameScript.InfoWindow[1].IsThisCharacterIndexActive(ItemBuilderScript.indexBoardUnit_to)==false){
            GameScript.InfoWindow[1].SetActiveCharacterIndex(ItemBuilderScript.indexBoardUnit_to, 1, 430.0f);
		} 
	}
}
