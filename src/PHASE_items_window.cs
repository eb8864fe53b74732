/*
 * Runs the item window for the selected unit and routes the chosen item action. Start resets the
 * item-builder indices and Choix, copies the unit's AP into WayPointLeftAP and slides the window
 * in. In Update, status 1 or 2 slides the window out, and 2 records a choice. Once State turns
 * negative, it returns to the command window if nothing was chosen. Otherwise it targets the
 * unit's own tile, computes range and AP, and starts target selection for give or use actions, or
 * the use-item phase for equip.
 */
using UnityEngine;

public static class PHASE_items_window{
    /// <summary>
    /// -1 while no item action is chosen; set to 1 when the window reports status 2.
    /// </summary>
    public static int Choix;
    
	public static void Start()
	{
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_items_window;
        GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430.0f);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1, 1, 430.0f, 0);
        GridScript.ResetGrid(0);
        HelpBarScript.Reset();
        HelpBarScript.SetHelpTitle(AllTextScript.TXT.ITEMS_SELECTION_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT, AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT, AllTextScript.TXT.BACK);
        GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
        GridScript.ShowCursor(true);
        GameScript.ItemsWindow.Init(190.0f, GameController.SpriteOverlay);
        GameScript.ItemsWindow.SetDestX(60.0f);
        GameScript.MpApPos=new Vector3(96.0f, 1000.0f, 1.0f);
		int i_char=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
        GridScript.WayPointLeftAP=GameScript.GameCharacters[i_char].AP;
		ItemBuilderScript.Current_IndexItemCarry=-1;
		ItemBuilderScript.IndexBoardUnit_from=-1;
		ItemBuilderScript.indexBoardUnit_to=-1;
		Choix=-1;
    }

	public static void Update(float dt)
	{
        int status=GameScript.ItemsWindow.Run(dt);
        // While closing, the camera and grid are not updated or drawn for that frame.
        if(status==1 || status==2){
	        if(status==2)Choix=1;
            GameScript.ItemsWindow.SetDestX(-800.0f);
			GameScript.InfoItemWindow.SetActiveItemIndex(-1, 1, 250.0f, 0);
	        return;
        }
        
		GameScript.MoveCameraGame(dt, true, 2.0f, 1.0f);
		GridScript.DrawGrid(dt);
	    
	    if(GameScript.ItemsWindow.State<0){
		    if(Choix<0){
		    	PHASE_command_window.Start();
	    	}else{
			    // The target defaults to the unit's own tile before range and AP needed are
			    // computed.
			    ItemBuilderScript.SetTarget(GameScript.CurrentBoardUnitSelected, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
				ItemBuilderScript.CalculMaximumRangeAndApNeeded();
	    		switch(ItemBuilderScript.Current_ItemAction){
			    case ItemBuilderScript.Action.GIVE:
			    case ItemBuilderScript.Action.GIVEx5:
			    case ItemBuilderScript.Action.GIVEx10:
			        // Give actions exclude the user and accept any tile, while use includes the
			        // user but only tiles with characters.
			        PHASE_items_select_target.Start(false, false);
			        break;
			    case ItemBuilderScript.Action.USE:
			        PHASE_items_select_target.Start(true, true);
			        break;
			    case ItemBuilderScript.Action.EQUIP:
			        PHASE_player_use_item.Start();
			        break;
			    }
		    }
		    return;
	    }
	}
}
