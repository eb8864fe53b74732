/*
 * Keeps the battle-mode state of the game in static arrays and drives it frame by frame. Character
 * records live in GameCharacters, where an HP of -1000 marks a free slot. BoardUnit and BoardItem
 * are packed lists of what stands on the grid, pointing at those records and at spawned scene
 * objects. Removals shift later entries down, so the Total counters stay the end marks. Init must
 * run before Update, because it builds the info windows and effect pools that Update and the
 * overlay use, and Free tears down what Init and the battle created.
 */
using UnityEngine;
using System;

public static class GameScript
{

	/// <summary>
	/// Slot returned by GameController.InsertDynamic when Init spawns the cursor prefab;
	/// IndexActionBreak3D below is the same for the action-break prefab.
	/// </summary>
	public static int IndexCursor3D;
	public static int IndexActionBreak3D;
	
	private static float delay = 0.0f;
	
	/// <summary>
	/// Set through SetLocationName and drawn in the status area by AfficheOverlay; Init clears it.
	/// </summary>
	private static String LocationName = String.Empty;

	/// <summary>
	/// The camera orbits CameraIntroCenterTarget. The Rom fields keep the values last given to
	/// SetCameraIntroData, which MoveCameraIntroMode and the down-input limit fall back to. The
	/// Dest fields are the goals that MoveCameraGame eases toward.
	/// </summary>
	public static Vector3 CameraIntroCenterTarget = Vector3.zero;
	public static Vector3 CameraIntroCenterTargetRom = Vector3.zero; 
	public static Vector3 CameraGameCenterTargetDest = Vector3.zero;	
	
	/// <summary>
	/// Zeroed by MoveCameraIntroMode; CameraMultiplierFadeObject is set to 1 in intro mode and to 3
	/// in game mode.
	/// </summary>
	public static float CameraTransitionValue = 0.0f;
	public static Vector3 CameraIntroOffset = Vector3.zero;
	public static Vector3 CameraIntroOffsetRom = Vector3.zero; 
	public static Vector3 CameraIntroOffsetDest = Vector3.zero;	
	public static float CameraIntroRotation = 0.0f;
	public static float CameraIntroRotationDest = 0.0f;
	public static float CameraMultiplierFadeObject = 1.0f;
	/// <summary>
	/// Shake state: CameraShakeValue is the current vertical amplitude, CameraShakeCpt its phase
	/// and CameraShakeSpeed the amplitude lost per second; SetCameraShake restarts all three.
	/// </summary>
	public static float CameraShakeValue = 0.0f;
	public static float CameraShakeCpt = 0.0f;
	public static float CameraShakeSpeed = 0.0f;

	/// <summary>
	/// Written by SetCameraIntroData; nothing in this class reads them.
	/// </summary>
	public static float CameraShaderClipperMinimumY = 100.0f;
	public static float CameraShaderClipperMinimumY2 = 100.0f;	

	/// <summary>
	/// Saved copy of the player's chosen camera goal, written by BackupPlayerCamera after camera
	/// input and read by RestorePlayerCamera. SetCameraIntroData seeds it with the base offset and
	/// a yaw of 225 degrees.
	/// </summary>
	private static Vector3 CopyCameraIntroOffsetDest = Vector3.zero;
	private static float CopyCameraIntroRotationDest = 0.0f;
	
	/// <summary>
	/// While true, Update counts LoadingDelayCpt up and draws the spinning loading icon and text
	/// only after a full second, so short loads show nothing; clearing it resets the wait.
	/// </summary>
	public static bool DisplayLoading = false;
	private static float RotateLoading = 0.0f;
	private static float LoadingDelayCpt = 0.0f;
	/// <summary>
	/// Count-down timers: Update subtracts the frame time while they are positive, so they end at
	/// or just below zero.
	/// </summary>
	public static float UnitMovingCpt = 0.0f;
	public static float GameBusyCpt = 0.0f;

	/// <summary>
	/// Looping clock that Update wraps into the range 0 to just under 2 seconds.
	/// </summary>
	public static float CptDeath = 0.0f;

	/// <summary>
	/// Size of the carried-item arrays that PrepareNewGameData gives each character record.
	/// </summary>
	public const int MAX_ITEMS_PER_CHARACTER = 16;

	/// <summary>
	/// Game phases. Update runs a matching PHASE_ handler for most of them, while PHASE_none,
	/// PHASE_show_3d_text and PHASE_exit get no per-frame phase work from it.
	/// </summary>
	public enum GamePhaseMode
	{
		PHASE_none = 0,
		PHASE_loading,
		PHASE_event,
		PHASE_show_3d_text,
		PHASE_show_conditions,
		PHASE_pre_turn,
		PHASE_player_turn,
		PHASE_player_unit_turn,
		PHASE_enemy_turn,
		PHASE_enemy_unit_turn,
		PHASE_command_window,
		PHASE_attack_select_target,
		PHASE_status,
		PHASE_attack_window,
		PHASE_play_attack,
		PHASE_items_window,
		PHASE_items_select_target,
		PHASE_command_move,
		PHASE_player_move,
		PHASE_enemy_move,
		PHASE_player_direction,
		PHASE_player_use_item,
		PHASE_enemy_direction,
		PHASE_dice_board,
		PHASE_action_break_animation,
		PHASE_game_over,
		PHASE_exit
	} 

	/// <summary>
	/// Current phase, read by Update's switch and by AfficheOverlay; StartExit sets it to
	/// PHASE_exit.
	/// </summary>
	public static GameScript.GamePhaseMode GamePhase = GamePhaseMode.PHASE_none;
	public static GameScript.GamePhaseMode PreviousGamePhase = GamePhaseMode.PHASE_none;


	
	/// <summary>
	/// Marks every character record free with HP -1000 and allocates its weapon-experience and item
	/// arrays. It then creates the starting character at level 1 with 100 experience as persistent
	/// and makes it the only party member. The arrays must exist before CreateGameCharacter runs,
	/// because that method fills the item counts and equips starting items into them.
	/// </summary>
	public static void PrepareNewGameData()
	{
		for( int x = 0 ; x < GameCharacters.Length ; x++ )
		{
			GameCharacters[x].HP = -1000;
			// Seven weapon-experience counters per character, all zeroed.
			GameCharacters[x].XpWeapon = new int[7];
			for(int w = 0;w < 7;w++)
			{
				GameCharacters[ x ].XpWeapon[w] = 0;
			}
			GameCharacters[ x ].CarryItemsNB = new int[MAX_ITEMS_PER_CHARACTER];
			GameCharacters[ x ].CarryItemsID = new ItemDataScript.ItemID[MAX_ITEMS_PER_CHARACTER];
			GameCharacters[ x ].CurrentWeaponIndex = -1;
		}

		// Takes the first free record, which is index 0 here because every slot was just freed.
		CreateGameCharacter(  CharacterDataScript.CharacterID.C_Leandre , 1 , 100 , true );
		
		// The party is emptied before adding, so it holds only this character.
		TotalPlayerUnitGroup = 0;
		AddToPlayerUnitGroup( CharacterDataScript.CharacterID.C_Leandre );
	}
	
	/// <summary>
	/// Appends a character's record index to the party unless a member with the same ID is already
	/// in it. The index comes from FindGameCharacters, so it is the lowest live record with that
	/// ID.
	/// </summary>
	public static void AddToPlayerUnitGroup(  CharacterDataScript.CharacterID id )
	{
		for( int x = 0 ; x < TotalPlayerUnitGroup ; x++ )
		{
			if( GameCharacters[ PlayerUnitGroup[x] ].ID == id )
			{
				return;
			}
		}
		
		PlayerUnitGroup[ TotalPlayerUnitGroup ] = FindGameCharacters( id );
		
		TotalPlayerUnitGroup++;
	}
	
	/// <summary>
	/// Removes the party member with the given ID and shifts later members one place forward. If
	/// the ID appears more than once, only the last match goes; an absent ID changes nothing.
	/// Example: party [a, b, c] minus b gives [a, c] with a count of 2.
	/// </summary>
	public static void RemoveFromPlayerUnitGroup(  CharacterDataScript.CharacterID id )
	{
		int idx = -1;
		
		for( int x = 0 ; x < TotalPlayerUnitGroup ; x++ )
		{
			if( GameCharacters[ PlayerUnitGroup[x] ].ID == id )
			{
				idx = x;
			}
		}
		
		if( idx >= 0 )
		{
			for( int x = idx ; x < TotalPlayerUnitGroup - 1 ; x++ )
			{
				PlayerUnitGroup[ x ] = PlayerUnitGroup[ x + 1 ];
			}
			
			TotalPlayerUnitGroup--;
		}
	}
	
	/// <summary>
	/// Resets the battle scene for a new session. It clears counters and UI helpers, drops
	/// references to scene objects, builds the two info windows and fills the dynamic-object pools.
	/// It then requests the room scene additively and calls PHASE_loading.Start.
	/// </summary>
	public static void Init()
	{
		delay = 0.0f;
		
		LocationName = String.Empty;
		
		// Dynamic-object numbering restarts here, so the pool indexes below count from zero.
		GameController.NbDynamicObject = 0;
		
		Text3DScript.Reset();
		DialogScript.Reset();
		HelpBarScript.Reset();
		TurnBarScript.Reset();
		AsyncReqScript.Reset();
		MessageScript.Reset();

		// Gives the cinema camera the main camera's current field of view and near clip plane.
		CameraCinemaScript.Reset( GameController.TheCamera.camera.fieldOfView , GameController.TheCamera.camera.nearClipPlane );
		
		GameController.WantExit = false;
		GameController.VblCounter_Display = 0;

		CameraIntroRotation = CameraIntroRotationDest = 0.0f;
		
		GameController.InitPhaseGameDone = true;

		// Only the references are dropped here; this loop does not destroy the objects they
		// pointed at.
		for( int x = 0 ; x < BoardUnit.Length ; x++ )
		{
			BoardUnit[ x ].GameChara3D = null;
			BoardUnit[ x ].DialogChara3D = null;
		}
		
		for( int x = 0 ; x < BoardItem.Length ; x++ )
		{
			BoardItem[ x ].GameObj3D = null;
		}

		// Two info windows, indexes 0 and 1, both drawn every overlay frame.
		for( int x = 0 ; x < 2 ; x++ )
		{
			InfoWindow[ x ] = new InfoWindowScript();
			InfoWindow[ x ].Init();
		}
		
		InfoItemWindow = new InfoItemWindowScript();
		InfoItemWindow.Init();

		IndexCursor3D = GameController.InsertDynamic(GameController.GCO.Cursor3DPrefab, Vector3.zero, Quaternion.identity, false);
		IndexActionBreak3D = GameController.InsertDynamic(GameController.GCO.ActionBreakPrefab, Vector3.zero, Quaternion.identity, false);
		
		// Each pool's start index is read from NbDynamicObject just before its block of inserts,
		// so its members are expected at that index plus 0 up to the block size minus one. The
		// loop counts (10 arrows, 5 probability numbers, 20 rings and so on) set the pool sizes.
		GameController.IndexArrowIndicator = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.ArrowIndicatorPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexNumberProbability = GameController.NbDynamicObject;
		for( int x = 0 ; x < 5 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.NumberProbabilityPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexRing = GameController.NbDynamicObject;
		for( int x = 0 ; x < 20 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.RingPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexSpeedLine = GameController.NbDynamicObject;
		for( int x = 0 ; x < 1 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.SpeedLinePrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexSmallSmoke = GameController.NbDynamicObject;
		for( int x = 0 ; x < 20 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.SmallSmokePrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexPowerUp = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.PowerUpPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexImpact1 = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.Impact1Prefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexImpact2 = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.Impact2Prefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexImpactSuper = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.ImpactSuperPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexNumberHitValue = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.NumberHitValuePrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexAttributeValue = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.AttributeValuePrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexDeathHit = GameController.NbDynamicObject;
		for( int x = 0 ; x < 10 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.DeathHitPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexSoulFighter = GameController.NbDynamicObject;
		for( int x = 0 ; x < 32 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.SoulFighterPrefab, Vector3.zero, Quaternion.identity, false);
		}
		
		GameController.IndexHole = GameController.NbDynamicObject;
		for( int x = 0 ; x < 32 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.HolePrefab, Vector3.zero, Quaternion.identity, false);
		}

		GameController.IndexRayLight = GameController.NbDynamicObject;
		for( int x = 0 ; x < 32 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.RayLightPrefab, Vector3.zero, Quaternion.identity, false);
		}

		GameController.IndexDebrisTerre = GameController.NbDynamicObject;
		for( int x = 0 ; x < 20 ; x++ )
		{
			GameController.InsertDynamic(GameController.GCO.DebrisTerrePrefab, Vector3.zero, Quaternion.identity, false);
		}

		GameController.IndexRat = GameController.NbDynamicObject;
		for( int x = 0 ; x < 3 ; x++ )
		{
			// The rat prefab is loaded from Resources by name, while the other pools take their
			// prefabs from GameController.GCO.
			GameController.InsertDynamic( Resources.Load( "RatPrefab" ) as GameObject, Vector3.zero, Quaternion.identity, false);
		}

		SystemDasScript.Reset();
		
		// The room loads asynchronously; Free later destroys the object named TheRoom.
		Application.LoadLevelAdditiveAsync("RoomLeonceTavern");
		PHASE_loading.Start();
		
		CameraShakeValue = 0.0f;

		TotalWindowButton = 0;
		
		// Lets Update's Escape check start an exit during the battle; Free sets it back to true.
		GameController.EscapeIsQuit = false;
	}

	/// <summary>
	/// Side of the character record behind board unit cbi.
	/// </summary>
	public static CharacterDataScript.Side GetSideCharacterBoardIndex( int cbi )
	{
		int idx = BoardUnit[cbi].GameCharacterInstanceIndex;
		return GameCharacters[ idx ].SIDE;
	}
	
	/// <summary>
	/// Returns the 3D model of the nb-th board unit whose character has this ID, counting in board
	/// order from 1; an nb of 0 or less acts like 1. Example: with matching units at board slots 2
	/// and 5, nb 2 returns slot 5's model. If fewer than nb units match, it returns null.
	/// </summary>
	public static GameObject GetGameChara3D( CharacterDataScript.CharacterID id , int nb )
	{
		for( int x = 0 ; x < TotalBoardUnit ; x++ )
		{
			if(GameCharacters[ BoardUnit[x].GameCharacterInstanceIndex ].ID == id)
			{
				nb--;
				if( nb <= 0 )
				{
					return BoardUnit[x].GameChara3D;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Same search as GetGameChara3D, but returns the dialog model.
	/// </summary>
	public static GameObject GetDialogChara3D( CharacterDataScript.CharacterID id , int nb )
	{
		for( int x = 0 ; x < TotalBoardUnit ; x++ )
		{
			if(GameCharacters[ BoardUnit[x].GameCharacterInstanceIndex ].ID == id)
			{
				nb--;
				if( nb <= 0 )
				{
					return BoardUnit[x].DialogChara3D;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Empties the board of units and items by resetting their counts, and sets the turn limit; the
	/// objects of earlier entries are not touched here.
	/// </summary>
	public static void ResetBattle( int nbturn )
	{
		TotalBoardUnit = 0;
		TotalBoardItem = 0;
		CurrentTurn = 0;
		MaxTurn = nbturn;
	}

	/// <summary>
	/// Places board unit boardindex at the center of its grid cell, facing 90 degrees times its
	/// orientation around Y, and puts it into idle. A unit whose model is already active is left
	/// alone, so a second call does not reset its pose. Example: orientation 2 gives a yaw of 180
	/// degrees.
	/// </summary>
	public static void StartInitCharacter( int boardindex )
	{
		int xcase = BoardUnit[boardindex].XCase;
		int zcase = BoardUnit[boardindex].ZCase;
		
		Vector3 arrive = GridScript.CurrentGrid[ xcase , zcase ].Center;

		GameObject g = BoardUnit[ boardindex ].GameChara3D;

		if( g.activeSelf == true )
		{
			return;
		}
		
		g.SetActive( true );		
		
		g.transform.position = arrive;
		g.transform.rotation = Quaternion.Euler(0,90 * BoardUnit[ boardindex ].Orientation,0);

		CharacterGameScript cgs = g.GetComponent<CharacterGameScript>();
		cgs.SetAnimController();
		cgs.CurrentStrAnim = String.Empty;
		cgs.GoIdle(true);

	}

	/// <summary>
	/// Activates board item boardindex and places it on its cell center with the same 90-degree
	/// orientation rule as units. Mode 0 then calls Init and mode 1 calls InitFromGround, both
	/// given offset_start; any other mode only places the object.
	/// </summary>
	public static void StartInitItem( int boardindex , Vector3 offset_start , int mode)
	{
		int xcase = BoardItem[boardindex].XCase;
		int zcase = BoardItem[boardindex].ZCase;
		
		Vector3 arrive = GridScript.CurrentGrid[ xcase , zcase ].Center;
		
		GameObject g = BoardItem[ boardindex ].GameObj3D;
		g.SetActive( true );		
		
		g.transform.position = arrive;
		g.transform.rotation = Quaternion.Euler(0,90 * BoardItem[ boardindex ].Orientation,0);
		
		ItemGameScript igs = g.GetComponentInChildren<ItemGameScript>();
		if(mode == 0)
			igs.Init( xcase , zcase , offset_start );
		else if(mode == 1)
			igs.InitFromGround( xcase , zcase , offset_start );
	}
	
	/// <summary>
	/// Marks the unit's character record dead and destroys its two models. It then closes the gap
	/// by copying each later board entry one place forward and giving each moved model its new
	/// board index. Board indexes above boardindex shift down by one. BoardUnitOrder is not rebuilt
	/// here.
	/// </summary>
	public static void RemoveFromBattle( int boardindex )
	{
		GameCharacters[ BoardUnit[boardindex].GameCharacterInstanceIndex ].IsDead = true;
		
		if( BoardUnit[boardindex].GameChara3D != null)
		{
			GameObject.Destroy( BoardUnit[boardindex].GameChara3D );
			BoardUnit[boardindex].GameChara3D = null;
		}

		if( BoardUnit[boardindex].DialogChara3D != null)
		{
			GameObject.Destroy( BoardUnit[boardindex].DialogChara3D );
			BoardUnit[boardindex].DialogChara3D = null;
		}

		// The copy goes field by field, so any field added to BoardUnitInstance must be copied
		// here too.
		for( int x = boardindex ; x < TotalBoardUnit - 1 ; x++ )
		{
			BoardUnit[x].DialogChara3D = BoardUnit[x+1].DialogChara3D;
			BoardUnit[x].GameChara3D = BoardUnit[x+1].GameChara3D;
			BoardUnit[x].HasBeenSorted = BoardUnit[x+1].HasBeenSorted; 
			BoardUnit[x].CanMove = BoardUnit[x+1].CanMove;
			BoardUnit[x].CanOriente = BoardUnit[x+1].CanOriente;
			BoardUnit[x].HasPlayedThisTurn = BoardUnit[x+1].HasPlayedThisTurn; 
			BoardUnit[x].Orientation = BoardUnit[x+1].Orientation;
			BoardUnit[x].XCase = BoardUnit[x+1].XCase; 
			BoardUnit[x].ZCase = BoardUnit[x+1].ZCase; 
			BoardUnit[x].GameCharacterInstanceIndex = BoardUnit[x+1].GameCharacterInstanceIndex;
			BoardUnit[x].AI_action_index = BoardUnit[x+1].AI_action_index;
			BoardUnit[x].FirstTimeAction = BoardUnit[x+1].FirstTimeAction;
			
			
			CharacterGameScript cgs = BoardUnit[x].GameChara3D.GetComponent<CharacterGameScript>();
			cgs.SetCurrentBoardIndex(x);
		}
		
		TotalBoardUnit--;
	
		// The old last slot still held copies of references that now belong to the slot before it;
		// clearing them leaves one holder per model.
		BoardUnit[TotalBoardUnit].DialogChara3D = null;
		BoardUnit[TotalBoardUnit].GameChara3D = null;
	}
	
	/// <summary>
	/// Puts an existing character record on the board in the next free slot with a fresh AI action
	/// index, and zeroes its AP. It spawns the board and dialog models inactive; with ActiveNow,
	/// StartInitCharacter places the unit at once. The count is raised before grid occupancy is
	/// rebuilt.
	/// </summary>
	public static void AddToBattle( CharacterDataScript.CharacterID id , int xcase , int zcase , int orientation , bool ActiveNow )
	{
		int indexgamechara = FindGameCharacters( id );
		
		BoardUnit[ TotalBoardUnit ].GameCharacterInstanceIndex = indexgamechara;
		BoardUnit[ TotalBoardUnit ].XCase = xcase;
		BoardUnit[ TotalBoardUnit ].ZCase = zcase;
		BoardUnit[ TotalBoardUnit ].Orientation = orientation;
		BoardUnit[ TotalBoardUnit ].AI_action_index = AIScript.GetNewActionIndex();
		
		GameCharacters[ indexgamechara ].AP = 0;
		GameCharacters[ indexgamechara ].MAX_AP = 0;
		
		string resource_name = CharacterDataScript.GetPrefabName(id);
		// With no prefab name the unit is still counted, but it has no models.
		if( resource_name != null )
		{
			BoardUnit[ TotalBoardUnit ].GameChara3D = UnityEngine.Object.Instantiate( Resources.Load( resource_name ) as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
			BoardUnit[ TotalBoardUnit ].GameChara3D.SetActive(false);
			
			// The dialog model's resource name is the board model's name with Dialog2D in front.
			BoardUnit[ TotalBoardUnit ].DialogChara3D = UnityEngine.Object.Instantiate( Resources.Load( "Dialog2D"+resource_name ) as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
			BoardUnit[ TotalBoardUnit ].DialogChara3D.SetActive(false);
			
			CharacterGameScript cgs = BoardUnit[ TotalBoardUnit ].GameChara3D.GetComponent<CharacterGameScript>();
			cgs.SetCurrentBoardIndex( TotalBoardUnit );
			
			
			if(ActiveNow == true) 
			{
				StartInitCharacter ( TotalBoardUnit );
			}
		}
		
		TotalBoardUnit++;

		GridScript.UpdateGridOccupied();
	}

	/// <summary>
	/// Like AddToBattle, but creates a new non-persistent character record with the given level and
	/// experience, which Free releases again. When req1 is set, the already requested assets are
	/// instantiated; otherwise both prefabs load synchronously from Resources. Returns the new
	/// record index, or -1 when no record was free.
	/// </summary>
	public static int AddToBattleTemporary( CharacterDataScript.CharacterID id , int xcase , int zcase , int orientation , int lvl , int exp , bool ActiveNow , ResourceRequest req1 , ResourceRequest req2 )
	{
		int indexgamechara = -1;
		
		BoardUnit[ TotalBoardUnit ].GameCharacterInstanceIndex = indexgamechara = CreateGameCharacter(  id , lvl , exp , false );
		BoardUnit[ TotalBoardUnit ].XCase = xcase;
		BoardUnit[ TotalBoardUnit ].ZCase = zcase;
		BoardUnit[ TotalBoardUnit ].Orientation = orientation;
		BoardUnit[ TotalBoardUnit ].AI_action_index = AIScript.GetNewActionIndex();
		
		
		string resource_name = CharacterDataScript.GetPrefabName(id);
		if( resource_name != null )
		{
			// Only req1 is checked; req2 supplies the dialog model alongside it.
			if( req1 != null )
			{
				BoardUnit[ TotalBoardUnit ].GameChara3D = UnityEngine.Object.Instantiate( req1.asset as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
				BoardUnit[ TotalBoardUnit ].DialogChara3D = UnityEngine.Object.Instantiate( req2.asset as GameObject , Vector3.zero , Quaternion.identity ) as GameObject;
			}
			else
			{
				BoardUnit[ TotalBoardUnit ].GameChara3D = UnityEngine.Object.Instantiate( Resources.Load( resource_name ) as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
				BoardUnit[ TotalBoardUnit ].DialogChara3D = UnityEngine.Object.Instantiate( Resources.Load( "Dialog2D"+resource_name ) as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
			}
			
			CharacterGameScript cgs = BoardUnit[ TotalBoardUnit ].GameChara3D.GetComponent<CharacterGameScript>();
			cgs.SetCurrentBoardIndex( TotalBoardUnit );
			
			// Both models are hidden only after the board index is set; with ActiveNow,
			// StartInitCharacter then shows the board model.
			BoardUnit[ TotalBoardUnit ].GameChara3D.SetActive(false);
			BoardUnit[ TotalBoardUnit ].DialogChara3D.SetActive(false);
			
			if(ActiveNow == true) 
			{
				StartInitCharacter ( TotalBoardUnit );
			}
		}
		
		TotalBoardUnit++;
	
		GridScript.UpdateGridOccupied();
		
		return indexgamechara;
	}
	
	/// <summary>
	/// Registers a stack of nb items on a grid cell in the next item slot and spawns its model
	/// inactive, from req's asset when given or from Resources otherwise. With ActiveNow,
	/// mode_arrive 1 starts it through InitFromGround at an offset one unit below the cell. Any
	/// other value starts it through Init at 1.5 units above.
	/// </summary>
	public static void AddItemToBattle(  ItemDataScript.ItemID id , int nb , int xcase , int zcase , int orientation , bool ActiveNow , ResourceRequest req , int mode_arrive )
	{
		BoardItem[ TotalBoardItem ].ID = id;
		BoardItem[ TotalBoardItem ].XCase = xcase;
		BoardItem[ TotalBoardItem ].ZCase = zcase;
		BoardItem[ TotalBoardItem ].Orientation = orientation;
		BoardItem[ TotalBoardItem ].Nb = nb;
		
		string resource_name = ItemDataScript.GetPrefabName(id);
		if( resource_name != null )
		{
			if( req != null )
			{
				BoardItem[ TotalBoardItem ].GameObj3D = UnityEngine.Object.Instantiate( req.asset as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
			}
			else
			{
				BoardItem[ TotalBoardItem ].GameObj3D = UnityEngine.Object.Instantiate( Resources.Load( resource_name ) as GameObject , Vector3.zero , Quaternion.identity) as GameObject;
			}
			
			BoardItem[ TotalBoardItem ].GameObj3D.SetActive(false);
			
			if(ActiveNow == true) 
			{
				if( mode_arrive == 1 )
					StartInitItem( TotalBoardItem , new Vector3( 0 , -1 , 0 ) , 1 );
				else
					StartInitItem( TotalBoardItem , new Vector3( 0 , 1.5f , 0 ) , 0 );
			}
		}
		
		TotalBoardItem++;
		
		GridScript.UpdateGridOccupied();
	}

	/// <summary>
	/// Registers an item whose model already exists and places it at once through Init with no
	/// offset; the list then holds g, and RemoveItemBattle may destroy it.
	/// </summary>
	public static void AddItemToBattle(  ItemDataScript.ItemID id , int nb , int xcase , int zcase , int orientation , GameObject g )
	{
		BoardItem[ TotalBoardItem ].ID = id;
		BoardItem[ TotalBoardItem ].XCase = xcase;
		BoardItem[ TotalBoardItem ].ZCase = zcase;
		BoardItem[ TotalBoardItem ].Orientation = orientation;
		BoardItem[ TotalBoardItem ].Nb = nb;
		BoardItem[ TotalBoardItem ].GameObj3D = g;
		
		StartInitItem( TotalBoardItem , Vector3.zero , 0);
		
		TotalBoardItem++;
		
		GridScript.UpdateGridOccupied();
	}
	
	/// <summary>
	/// Frees the item's grid cell, optionally destroys its model, shifts later items forward to
	/// close the gap, and rebuilds occupancy. With delete_gameobject false the model stays in the
	/// scene and only the list entry is removed.
	/// </summary>
	public static void RemoveItemBattle( int bi , bool delete_gameobject )
	{
		// The cell is cleared from the item's own coordinates before the shift overwrites them.
		GridScript.CurrentGrid[ BoardItem[bi].XCase , BoardItem[bi].ZCase ].OccupiedItem = -1;

		if( delete_gameobject && BoardItem[ bi ].GameObj3D != null )
		{
			GameObject.Destroy( BoardItem[ bi ].GameObj3D );
			BoardItem[ bi ].GameObj3D = null;
		}
		
		
		for( int x = bi ; x < TotalBoardItem - 1 ; x++ )
		{
			BoardItem[x].GameObj3D = BoardItem[x+1].GameObj3D;
			BoardItem[x].ID = BoardItem[x+1].ID;
			BoardItem[x].Orientation = BoardItem[x+1].Orientation; 
			BoardItem[x].XCase = BoardItem[x+1].XCase; 
			BoardItem[x].ZCase = BoardItem[x+1].ZCase; 
			
			BoardItem[x].Nb = BoardItem[x+1].Nb;
			
		}
		
		TotalBoardItem--;
		
		GridScript.UpdateGridOccupied();
	}
	
	/// <summary>
	/// Slides the turn bar off screen to y -300, starts a fade from transparent black at positive
	/// speed, flags the exit and sets the exit phase, in which Update does no phase work.
	/// </summary>
	public static void StartExit()
	{
		TurnBarScript.YDestTurnBar = -300.0f;
		
		GameController.ColorFade = new Color(0.0f,0.0f,0.0f,0.0f);
		GameController.WantExit = true;
		GameController.SpeedFade = 1.0f;
		
		GamePhase = GamePhaseMode.PHASE_exit;
	}
	
	/// <summary>
	/// Clears the help bar and sets a negative fade speed before starting 3D text entry index after
	/// delay seconds.
	/// </summary>
	public static void Start3DText( int index , float delay )
	{
		HelpBarScript.Reset();
		
		GameController.SpeedFade = -1.0f;
		Text3DScript.Start( index , delay );
	} 
	
	/// <summary>
	/// Number of occupied leading entries in BoardUnit; entries at and past it are unused.
	/// </summary>
	public static int TotalBoardUnit = 0;

	/// <summary>
	/// One unit on the board: the character record it shows, per-turn flags, its two models, its
	/// grid cell and orientation in quarter turns, and its AI action slot.
	/// </summary>
	public struct BoardUnitInstance
	{
		public int GameCharacterInstanceIndex;

		public bool HasPlayedThisTurn;
		public bool HasBeenSorted;
		public bool CanMove;
		public bool CanOriente;

		public GameObject DialogChara3D;
		public GameObject GameChara3D;

		public int XCase; 
		public int ZCase;
		public int Orientation; 
		
		public int AI_action_index;
		public bool FirstTimeAction;
	}
	
	/// <summary>
	/// Room for 32 units; BoardUnitOrder holds board indexes in the order SortBoardUnit produced.
	/// </summary>
	public static BoardUnitInstance[] BoardUnit = new BoardUnitInstance[32];
	public static int[] BoardUnitOrder = new int[32];

	/// <summary>
	/// Board index chosen by FindNextUnitToMove, or -1 when no unit of the requested side was left.
	/// </summary>
	public static int CurrentBoardUnitSelected = 0;
	public static CharacterDataScript.Side CurrentSideBoardUnitSelected = CharacterDataScript.Side.Unknown;
	public static float GlobalTimeDelay = 0.0f;

	public struct BoardItemInstance
	{
		public ItemDataScript.ItemID ID;
		public GameObject GameObj3D;
		public int XCase; 
		public int ZCase;
		public int Orientation; 
		public int Nb;
	}
	
	public static int TotalBoardItem = 0;
	/// <summary>
	/// Room for 512 item stacks on the board.
	/// </summary>
	public static BoardItemInstance[] BoardItem = new BoardItemInstance[512];

	/// <summary>
	/// A character record. HP -1000 marks the slot as free, and PERSISTANT records survive Free.
	/// CarryItemsNB holds -1 for an empty slot and a count otherwise, with the matching ID in
	/// CarryItemsID; CurrentWeaponIndex is an item slot or -1.
	/// </summary>
	public struct GameCharacterInstance
	{
		public CharacterDataScript.CharacterID ID;
		
		public CharacterDataScript.Side SIDE;
		public CharacterDataScript.Type TYPE;
				
		public int AP;
		public int MAX_AP;
		
		public int HP;
		public int MAX_HP;
		
		public int LVL;
		public int EXP;
		
		public int STR;
		public int DEF;
		public int DEX;
		public int INT;
		public int LUK;
		public int STH;
		public int AWR;
		public int SPD;
		
		public int[] XpWeapon;

		public int SoulfighterTurn;
		
		public bool PERSISTANT;
		
		public int MoveCostAP;
		
		public int[] CarryItemsNB;
		public ItemDataScript.ItemID[] CarryItemsID;

		public int CurrentWeaponIndex;
		
		public bool IsDead;
	}
	
	/// <summary>
	/// 256 records shared by the party, board units and temporary characters.
	/// </summary>
	public static GameCharacterInstance[] GameCharacters = new GameCharacterInstance[256];
	
	/// <summary>
	/// Up to six record indexes forming the player's party.
	/// </summary>
	public static int[] PlayerUnitGroup = new int[6];
	public static int TotalPlayerUnitGroup = 0;

	public static int CurrentTurn = 0;
	public static int MaxTurn = 0;
	
	/// <summary>
	/// Screen position of the remaining-AP panel; it starts at y 1000, and AfficheOverlay eases y
	/// toward 640 during the move, attack and item windows.
	/// </summary>
	public static Vector3 MpApPos = new Vector3(96,1000,1);

	public static CommandWindowScript CommandWindow = new CommandWindowScript();
	public static AttackWindowScript AttackWindow = new AttackWindowScript();
	public static ItemsWindowScript ItemsWindow = new ItemsWindowScript();

	public static InfoWindowScript[] InfoWindow = new InfoWindowScript[2];
	public static InfoItemWindowScript InfoItemWindow = null;
		
	/// <summary>
	/// Adds a turn's AP gain and caps the total. The gain is the character's base AP plus SPD/50,
	/// and the cap is the gain plus half of it, both in integer division. Example: base 4 and SPD
	/// 120 give a gain of 6 and a cap of 9, so AP 5 becomes 11, then 9. MAX_AP is set to the
	/// result, and the move cost is refreshed from the base data.
	/// </summary>
	public static void CalculStatData( ref GameCharacterInstance g )
	{
		int bapp = CharacterDataScript.GetBaseAP( g.ID );
		int ap_gain = bapp + g.SPD / 50;
		int ap_cap = ap_gain + ( ap_gain / 2 );
		
		g.AP += ap_gain;
		
		if( g.AP > ap_cap )
		{
			g.AP = ap_cap;
		}
		
		g.MAX_AP = g.AP;
		
		g.MoveCostAP = CharacterDataScript.GetBaseMovCostAP( g.ID );
	}

	/// <summary>
	/// Returns the first item slot holding this ID with a count of 0 or more, or -1; empty slots at
	/// -1 are skipped even if an old ID is left in them.
	/// </summary>
	public static int IsGameCharacterEquippedWith(  int index , ItemDataScript.ItemID id )
	{
		int nb_item_total = GameCharacters[ index ].CarryItemsNB.Length;
		for( int x = 0 ; x < nb_item_total ; x++ )
		{
			if( GameCharacters[index].CarryItemsNB[ x ] >= 0 && GameCharacters[ index ].CarryItemsID[ x ] == id )
			{
				return x;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Gold and container items are always accepted, and so is an ID already held. Otherwise a free
	/// slot must exist from slot 1 onward, because slot 0 is not counted. nb plays no part in the
	/// check.
	/// </summary>
	public static bool CanGameCharacterCarry( int index , ItemDataScript.ItemID id , int nb )
	{
		if( ItemDataScript.GetType( id ) == ItemDataScript.Type.Gold )
		{
			return true;
		}
		
		if( ItemDataScript.GetType( id ) == ItemDataScript.Type.Container )
		{
			return true;
		}
		
		if(IsGameCharacterEquippedWith( index , id) >= 0)
		{
			return true;
		}
		
		int nb_item_total = GameCharacters[ index ].CarryItemsNB.Length;
		for( int x = 1 ; x < nb_item_total ; x++ )
		{
			if( GameCharacters[ index ].CarryItemsNB[ x ] < 0 )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Takes up to nb of an item from the record, clamped to the amount held, and does nothing if
	/// the item is not held. Slot 0 keeps its entry even at zero. In any other slot, reaching zero
	/// removes the stack: later slots move up one, the weapon index follows its item, and the last
	/// slot is emptied. Example: with the weapon in slot 3, emptying slot 2 moves the weapon and
	/// its index to 2.
	/// </summary>
	public static void GameCharacterGiveItem( int index , ItemDataScript.ItemID id , int nb )
	{
		int idx = IsGameCharacterEquippedWith( index , id );
		if( idx < 0 )
		{
			return;
		}
		
		if( nb > GameCharacters[ index ].CarryItemsNB[ idx ] )
		{
			nb = GameCharacters[ index ].CarryItemsNB[ idx ];
		}
		
		GameCharacters[ index ].CarryItemsNB[ idx ] -= nb;
		
		if( idx == 0 )
		{
			return;
		}
		
		if( GameCharacters[ index ].CarryItemsNB[ idx ] == 0 )
		{
			// The stack holding the selected weapon is gone, so no weapon stays selected.
			if( idx == GameCharacters[ index ].CurrentWeaponIndex )
			{
				GameCharacters[ index ].CurrentWeaponIndex = -1;
			}
			
			int nb_item_total = GameCharacters[ index ].CarryItemsNB.Length;
			for( int x = idx ; x < nb_item_total - 1 ; x++ )
			{
				GameCharacters[ index ].CarryItemsID[ x ] = GameCharacters[ index ].CarryItemsID[ x + 1 ];
				GameCharacters[ index ].CarryItemsNB[ x ] = GameCharacters[ index ].CarryItemsNB[ x + 1 ];
				
				if( GameCharacters[ index ].CurrentWeaponIndex == x + 1 )
				{
					GameCharacters[ index ].CurrentWeaponIndex = x;
				}
			}
			
			GameCharacters[ index ].CarryItemsNB[ nb_item_total - 1 ] = -1;
			GameCharacters[ index ].CarryItemsID[ nb_item_total - 1 ] = ItemDataScript.ItemID.I_None;
		}
	}
	
	/// <summary>
	/// Adds nb of an item to the stack that already holds it, or else to the first empty slot,
	/// whose count is set to 0 first. Slot 0 is capped at 999999 and other slots at 999. Returns
	/// the slot used, or -1 when the item is not held and every slot is taken. Example: 995 in slot
	/// 4 plus 10 gives 999.
	/// </summary>
	public static int EquipeGameCharacter( int index , ItemDataScript.ItemID id , int nb )
	{
		int idx = IsGameCharacterEquippedWith( index , id );
		if( idx < 0 )
		{
			int nb_item_total = GameCharacters[ index ].CarryItemsNB.Length;
			for( int x = 0 ; x < nb_item_total ; x++ )
			{
				if( idx < 0 )
				{
					if( GameCharacters[ index ].CarryItemsNB[ x ] < 0 )
					{
						idx = x;
					}
				}
			}
		}
		
		if( idx < 0 )
		{
			return -1;
		}
		
		if( GameCharacters[ index ].CarryItemsNB[ idx ] < 0 )
		{
			GameCharacters[ index ].CarryItemsNB[ idx ] = 0;
			GameCharacters[ index ].CarryItemsID[ idx ] = id;
		}
		
		GameCharacters[ index ].CarryItemsNB[ idx ] += nb;
		
		if( idx > 0 )
		{
			if( GameCharacters[ index ].CarryItemsNB[ idx ] > 999 )
			{
				GameCharacters[ index ].CarryItemsNB[ idx ] = 999;
			}
		}
		else
		{
			if( GameCharacters[ index ].CarryItemsNB[ idx ] > 999999 )
			{
				GameCharacters[ index ].CarryItemsNB[ idx ] = 999999;
			}
		}
		
		return idx;
	}
	
	
	/// <summary>
	/// Claims the first free record, fills its base attributes, raises HP by level, empties its
	/// items and gives it 5 gold bags and 1 bread. With every slot emptied first, the gold bag
	/// lands in slot 0 and the bread in slot 1. Returns -1 when no record is free.
	/// </summary>
	public static int CreateGameCharacter( CharacterDataScript.CharacterID id , int lvl , int exp , bool persist )
	{
		int index = -1;
		
		for( int x = 0 ; x < GameCharacters.Length && index < 0 ; x++ )
		{
			if( GameCharacters[ x ].HP == -1000 )
			{
				index = x;
			}
		}
		
		if( index >= 0 )
		{
			GameCharacters[ index ].ID = id;
			GameCharacters[ index ].LVL = lvl;
			GameCharacters[ index ].EXP = exp;
			GameCharacters[ index ].AP = 0;
			GameCharacters[ index ].MAX_AP = 0;
			GameCharacters[ index ].PERSISTANT = persist;
			
			CharacterDataScript.FillBaseAttribute( ref GameCharacters[ index ] );

			// Bonus HP is (lvl - 1) * MAX_HP / 5 in integer steps, added to both MAX_HP and HP.
			// Example: level 3 with MAX_HP 120 gives 240, then 48, then 40, so MAX_HP becomes 160;
			// level 1 adds nothing.
			int hdiff = lvl - 1;
			hdiff *= GameCharacters[ index ].MAX_HP;
			hdiff /= 5;
			hdiff /= 10;
			hdiff *= 10;//fait des bons multiples de 10
			GameCharacters[ index ].MAX_HP += hdiff;
			GameCharacters[ index ].HP += hdiff;
			
			GameCharacters[ index ].IsDead = false;
			int nb_item_total = GameCharacters[ index ].CarryItemsNB.Length;
			for( int y = 0 ; y < nb_item_total ; y++ )
			{
				GameCharacters[ index ].CarryItemsNB[ y ] = -1;
			}
			
			GameCharacters[ index ].CurrentWeaponIndex = -1;
			
			GameCharacters[ index ].SoulfighterTurn = -1;
			
			EquipeGameCharacter( index , ItemDataScript.ItemID.I_GoldBag , 5 );
			EquipeGameCharacter( index , ItemDataScript.ItemID.I_Bread , 1 );
		}
		
		return index;
	}
	
	/// <summary>
	/// Lowest live record index with this ID, or -1; when temporary records share an ID, the
	/// earliest one wins.
	/// </summary>
	public static int FindGameCharacters( CharacterDataScript.CharacterID id )
	{
		for( int x = 0 ; x < GameCharacters.Length ; x++ )
		{
			if( GameCharacters[ x ].HP != -1000 && GameCharacters[ x ].ID == id )
			{
				return x;
			}
		}
		
		return -1;
	}
	

	/// <summary>
	/// Adds v to the attribute named by att. HP stays between 0 and MAX_HP, and the other listed
	/// stats stay between 1 and 1000. It then shows the change at pos and plays the recovery sound
	/// when v is positive. An unknown name changes no stat but still shows the value. Example: STR
	/// 995 plus 20 becomes 1000.
	/// </summary>
	public static void ModifyAttributeGameCharacter( Vector3 pos , int index , string att , int v )
	{
		if(att.Equals( "AWR" ) ) { GameCharacters[ index ].AWR += v; if ( GameCharacters[ index ].AWR > 1000 ) { GameCharacters[ index ].AWR = 1000; } if ( GameCharacters[ index ].AWR < 1 ) { GameCharacters[ index ].AWR = 1; } }
		if(att.Equals( "DEF" ) ) { GameCharacters[ index ].DEF += v; if ( GameCharacters[ index ].DEF > 1000 ) { GameCharacters[ index ].DEF = 1000; } if ( GameCharacters[ index ].DEF < 1 ) { GameCharacters[ index ].DEF = 1; } }
		if(att.Equals( "DEX" ) ) { GameCharacters[ index ].DEX += v; if ( GameCharacters[ index ].DEX > 1000 ) { GameCharacters[ index ].DEX = 1000; } if ( GameCharacters[ index ].DEX < 1 ) { GameCharacters[ index ].DEX = 1; } }
        if(att.Equals( "HP" ) )  
        {
            GameCharacters[ index ].HP += v; 
            if ( GameCharacters[ index ].HP > GameCharacters[ index ].MAX_HP ) 
            { 
                GameCharacters[ index ].HP = GameCharacters[ index ].MAX_HP; 
            } 
            if ( GameCharacters[ index ].HP < 0 ) 
            { 
                GameCharacters[ index ].HP = 0; 
            } 
        }
		if(att.Equals( "INT" ) ) { GameCharacters[ index ].INT += v; if ( GameCharacters[ index ].INT > 1000 ) { GameCharacters[ index ].INT = 1000; } if ( GameCharacters[ index ].INT < 1 ) { GameCharacters[ index ].INT = 1; } }
		if(att.Equals( "LUK" ) ) { GameCharacters[ index ].LUK += v; if ( GameCharacters[ index ].LUK > 1000 ) { GameCharacters[ index ].LUK = 1000; } if ( GameCharacters[ index ].LUK < 1 ) { GameCharacters[ index ].LUK = 1; } }
		if(att.Equals( "SPD" ) ) { GameCharacters[ index ].SPD += v; if ( GameCharacters[ index ].SPD > 1000 ) { GameCharacters[ index ].SPD = 1000; } if ( GameCharacters[ index ].SPD < 1 ) { GameCharacters[ index ].SPD = 1; } }
		if(att.Equals( "STH" ) ) { GameCharacters[ index ].STH += v; if ( GameCharacters[ index ].STH > 1000 ) { GameCharacters[ index ].STH = 1000; } if ( GameCharacters[ index ].STH < 1 ) { GameCharacters[ index ].STH = 1; } }
		if(att.Equals( "STR" ) ) { GameCharacters[ index ].STR += v; if ( GameCharacters[ index ].STR > 1000 ) { GameCharacters[ index ].STR = 1000; } if ( GameCharacters[ index ].STR < 1 ) { GameCharacters[ index ].STR = 1; } }
		
		GameController.GetAttributeValueFromPool( pos , new Vector3( 1, 1, 1) , att , v );
		
		if( v > 0 )
		{
			GameController.PlayExtra3D( pos , GameController.GCO.Sound_Recovery , 1.0f , 1.0f );
		}
	}
	
	/// <summary>
	/// The unit at cbi must have a board model.
	/// </summary>
	public static void DisableSilhouette( int cbi ) 
	{ 
		CharacterGameScript cgs = BoardUnit[ cbi ].GameChara3D.GetComponent<CharacterGameScript>();
		cgs.DisableSilhouette();
	}
	
	public static void DisableAllSilhouette()
	{
		for( int x = 0 ; x < TotalBoardUnit ; x++ )
		{
			DisableSilhouette( x );
		}
	}
	
	public static void EnableSilhouette( int cbi , Color col )
	{
		CharacterGameScript cgs = BoardUnit[ cbi ].GameChara3D.GetComponent<CharacterGameScript>();
		cgs.ActiveSihouette( col );
	}

	/// <summary>
	/// Only a name given for the language in use is kept, so callers can pass each language's name
	/// in turn and the matching one stays.
	/// </summary>
	public static void SetLocationName( String name , int lang )
	{
		if( lang != GameController.CurrentLanguage )
		{
			return;
		}
		
		LocationName = name;
	}

	public static void BackupPlayerCamera()
	{
		CopyCameraIntroOffsetDest = CameraIntroOffsetDest;
		CopyCameraIntroRotationDest = CameraIntroRotationDest;
	}
	
	/// <summary>
	/// Returns the camera goal to the last saved player choice; after SetCameraIntroData with no
	/// input since, that is the base offset at a 225-degree yaw.
	/// </summary>
	public static void RestorePlayerCamera()	
	{
		CameraIntroOffsetDest = CopyCameraIntroOffsetDest;
		CameraIntroRotationDest = CopyCameraIntroRotationDest;
	}

	/// <summary>
	/// Sets the orbit center, offset and yaw at once and records them as the base Rom values,
	/// clears any shake, and stores the two clipper heights.
	/// </summary>
	public static void SetCameraIntroData( Vector3 center , Vector3 offset , float rot , float clippery , float clippery2 )
	{
		CameraIntroCenterTarget = center;
		CameraIntroCenterTargetRom = center;
		CameraIntroOffset = offset;
		CameraIntroOffsetRom = offset;
		CameraIntroOffsetDest = offset;		
		CameraIntroRotation = rot;
		CopyCameraIntroRotationDest = 225.0f;
		CopyCameraIntroOffsetDest = CameraIntroOffsetRom;
		
		CameraShakeValue = 0.0f;
		
		CameraShaderClipperMinimumY = clippery;
		CameraShaderClipperMinimumY2 = clippery2;
	}

	
	/// <summary>
	/// Draws v as up to seven digit sprites, each with sprite index 23 plus the digit. Leading
	/// zeros are skipped, but the last digit is always drawn, so 0 shows one zero. Widths come from
	/// the sprite sizes scaled by scale.x. Justification 1 centers on pos, 2 ends at pos, and any
	/// other value starts at pos. Example: 1205 walks the digits 0,0,0,1,2,0,5 and draws 1, 2, 0,
	/// 5.
	/// </summary>
	public static void AfficheDigit( SpriteRenderer s , Vector3 pos , int v , Vector3 scale , Color32 col , int justification )
	{
		int[] det = new int[7];
		float[] size = new float[7];
		float total = 0;
		int div = 1000000;
		bool we_should_display = false;
		int tot = 0;
		Vector4 info = Vector4.zero;
		
		for(int i = 0 ; i < 7; i++)
		{
			int f = v / div;
			
			if( f > 0 || we_should_display || i == 6)
			{
				s.GetSpriteInfoSize(ref info , 23 + f);
				size[ tot ] = info.z * scale.x;
				total += size[tot];

				det[ tot ] = f;
                
				tot++;
				
				we_should_display = true;
			}
			
			// The digit just taken is stripped, so the next, smaller divisor sees only the rest.
			v = v - f * div;
			
			div /= 10;
		}
		if( justification == 1 ) { pos.x -= total * 0.5f; }
		if( justification == 2 ) { pos.x -= total; }
	
		for(int i = 0 ; i < tot ; i++)
		{			
			s.Insert2DSprite32( pos , scale , col , 23 + det[ i ] );
			pos.x += size[i];
		}
	}
	
	/// <summary>
	/// Same as AfficheDigit for up to five digits, followed by one more sprite, index 36.
	/// </summary>
	public static void AfficheDigitPercentage( SpriteRenderer s , Vector3 pos , int v , Vector3 scale , Color32 col , int justification )
	{
		int[] det = new int[6];
		float[] size = new float[6];
		float total = 0;
		int div = 10000;
		bool we_should_display = false;
		int tot = 0;
		Vector4 info = Vector4.zero;
		
		for(int i = 0 ; i < 5; i++)
		{
			int f = v / div;
			
			if( f > 0 || we_should_display || i == 4)
			{
				s.GetSpriteInfoSize(ref info , 23 + f);
				size[ tot ] = info.z * scale.x;
				total += size[tot];

				det[ tot ] = f;

				tot++;
				
				we_should_display = true;
			}
			
			v = v - f * div;
			
			div /= 10;
		}
		

		// The extra sprite is stored as 13, so the draw loop's 23 + det gives 36 again; the arrays
		// hold six entries to fit it after five digits.
		s.GetSpriteInfoSize(ref info , 36 );
		size[ tot ] = info.z * scale.x;
		total += size[tot];
		
		det[ tot ] = 13;
		
		tot++;	
		
		if( justification == 1 ) { pos.x -= total * 0.5f; }
		if( justification == 2 ) { pos.x -= total; }
	
		for(int i = 0 ; i < tot ; i++)
		{			
			s.Insert2DSprite32( pos , scale , col , 23 + det[ i ] );
			pos.x += size[i];
		}
	}
	
	
	/// <summary>
	/// Draws the 2D overlay, or nothing during the action-break animation. The status panel and
	/// turn bar are hidden once the status phase is past its first step. Dialog, messages, info
	/// windows and the help bar are drawn in every other phase, in that order.
	/// </summary>
	private static void AfficheOverlay( float dt )
	{
		if( GamePhase == GamePhaseMode.PHASE_action_break_animation )
		{
			return;
		}
		
		bool we_should_display_4_status_window = true;
		bool we_should_display_4_turnbar = true;
		if( GamePhase == GamePhaseMode.PHASE_status && PHASE_status.Phase > 0 )
		{
			we_should_display_4_turnbar = we_should_display_4_status_window = false;
		}
		
		SpriteRenderer s = GameController.SpriteOverlay;
		s.SetRenderingParametersIndex(0);
		
		if( we_should_display_4_status_window == true )
		{
			s.Insert2DSprite32(new Vector3(0,0,1),0);
			Color32 c = new Color32(64,32,32,160);
		
			s.Insert2DFont32((byte)0 , new Vector3(155,24,  1) , new Vector3(0.9f, 0.9f , 1.0f) , c ,LocationName ,  FontStyle.BoldAndItalic, true);
		}
		
		if( GamePhase == GamePhaseMode.PHASE_command_move || GamePhase == GamePhaseMode.PHASE_attack_window || GamePhase == GamePhaseMode.PHASE_items_window )
		{
			// Each frame the panel's y moves a dt*8 fraction of the remaining distance toward 640.
			MpApPos.y = Mathf.Lerp( MpApPos.y , 640 , dt * 8.0f );
			
			// Converting Color to Color32 clamps each channel to 1, so these values give opaque
			// white, and red below when no AP is left.
			Color32 v = new Color(255,255,255,255);
			
			if(GridScript.WayPointLeftAP == 0)
			{
				v = new Color(255,0,0,255);
			}
			
			
			s.Insert2DSprite32(MpApPos , 79);
			
			AfficheDigit(s , MpApPos + new Vector3(25,12,0) , GridScript.WayPointLeftAP , new Vector3( 0.7f,0.8f,1 ) , v , 1);		
		}
		
		DialogScript.Draw(s,dt);
		MessageScript.Draw(s,dt);
		
		if( we_should_display_4_turnbar == true )
		{
			TurnBarScript.Draw(s,dt);
		}
		
		InfoWindow[ 0 ].Draw( s , dt );
		InfoWindow[ 1 ].Draw( s , dt );
		InfoItemWindow.Draw( s , dt );
		HelpBarScript.Draw(s,dt);
	}
	
	/// <summary>
	/// Intro orbit: the yaw grows by one degree per second of dt, the offset eases toward the base
	/// offset, and the camera looks at the center. The goal offset is also forced to the base, so
	/// game mode starts from it.
	/// </summary>
	public static void MoveCameraIntroMode( float dt )
	{
		CameraIntroRotation += dt;
		CameraIntroOffset = Vector3.Lerp( CameraIntroOffset , CameraIntroOffsetRom , dt * 8.0f );
		CameraIntroOffsetDest = CameraIntroOffsetRom;

		GameController.TheCamera.transform.position = CameraIntroCenterTarget + ( Quaternion.Euler(0.0f , CameraIntroRotation , 0.0f) * CameraIntroOffset );
		GameController.TheCamera.transform.rotation = Quaternion.LookRotation( CameraIntroCenterTarget - GameController.TheCamera.transform.position );
		GameController.SpriteEffect.PreUpdateCachedMatrix();
		
		CameraTransitionValue = 0.0f;
		CameraMultiplierFadeObject = 1.0f;
	}
	
	/// <summary>
	/// Starts a shake of amplitude value, which MoveCameraGame lowers by speed per second, and
	/// restarts its phase.
	/// </summary>
	public static void SetCameraShake( float value , float speed )
	{
		CameraShakeValue = value;
		CameraShakeSpeed = speed;
		CameraShakeCpt = 0.0f;
	}

	/// <summary>
	/// Divides the amplitude by the distance from the camera, with the distance held at 1 or more
	/// and the result never below half of value. Example: value 2 at distance 10 gives 0.2, raised
	/// to 1; at distance 1.5 it gives about 1.33.
	/// </summary>
	public static void SetCameraShake3D( Vector3 pos , float value , float speed )
	{
		float d = Vector3.Distance( pos , GameController.TheCamera.transform.position );
		if( d < 1 )
		{
			d = 1;
		}
		
		float v = value / d;
		if( v < value * 0.5f )
		{
			v = value * 0.5f;
		}
		
		SetCameraShake( v , speed );	
	}
	
	/// <summary>
	/// Moves the game camera. When the cinema camera takes this frame, nothing else happens.
	/// Otherwise yaw, offset and center ease toward their goals, shake is added, and the result
	/// goes to the camera directly or through the cinema transition. With control, joystick input
	/// changes the goals, but only when no transition ran this frame.
	/// </summary>
	public static void MoveCameraGame( float dt , bool control , float speedrotate , float speedmove )
	{
		if( CameraCinemaScript.Update(dt) == true )
		{
			GameController.SpriteEffect.PreUpdateCachedMatrix();
			return;
		}
		
		CameraMultiplierFadeObject = 3.0f;
		CameraIntroRotation = Mathf.Lerp( CameraIntroRotation , CameraIntroRotationDest , dt * speedrotate );
		CameraIntroOffset = Vector3.Lerp( CameraIntroOffset , CameraIntroOffsetDest , dt * 8.0f );
		CameraIntroCenterTarget = Vector3.Lerp( CameraIntroCenterTarget , CameraGameCenterTargetDest , dt * 2.0f * speedmove );

		Vector3 cpos = CameraIntroCenterTarget + ( Quaternion.Euler(0.0f , CameraIntroRotation , 0.0f) * CameraIntroOffset );
		Quaternion crot = Quaternion.LookRotation( CameraIntroCenterTarget - cpos );

		if( CameraShakeValue > 0.0f )
		{
			 // The shake is vertical only. Its amplitude decays linearly at CameraShakeSpeed per
			 // second, and the phase advances 180 per second in radians.
			 cpos.y += CameraShakeValue * Mathf.Cos( CameraShakeCpt );
			 CameraShakeCpt += 180.0f * dt;
			 CameraShakeValue -= dt * CameraShakeSpeed;
			 
			 if( CameraShakeValue < 0.0f )
			 {
				CameraShakeValue = 0.0f;
			 }
		}
		
		bool transition_done = true;

		
		if( CameraCinemaScript.CameraTransitionInProgress >= 0.0f )
		{
			CameraCinemaScript.InterpolateCamera(  cpos ,  crot );
			transition_done = false;
		}
		else
		{
		
			GameController.TheCamera.transform.position = cpos;
			GameController.TheCamera.transform.rotation = crot;
		}
		
		//controle de la camera en jeu
		if( control == true && transition_done )
		{
			bool we_have_pressed = false;
			
			// A new quarter turn is taken only when the yaw is within 20 degrees of its goal, so
			// held input cannot stack several turns.
			if( Mathf.Abs( CameraIntroRotation - CameraIntroRotationDest ) < 20.0f )
			{
				if( ( TheJoyScript.JoyButton & TheJoyScript.JOY_LEFT ) != 0 )
				{
					we_have_pressed = true;
					CameraIntroRotationDest += 90.0f;
					TheJoyScript.JoyRebond |= TheJoyScript.JOY_LEFT;
				}
				
				if( ( TheJoyScript.JoyButton & TheJoyScript.JOY_RIGHT ) != 0 )
				{
					we_have_pressed = true;
					CameraIntroRotationDest -= 90.0f;
					TheJoyScript.JoyRebond |= TheJoyScript.JOY_RIGHT;
				}
			}
			
			if( ( TheJoyScript.JoyButton & TheJoyScript.JOY_UP ) != 0 )
			{
				we_have_pressed = true;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_UP;
				
				// Up raises the goal offset by 1 and pulls it 0.25 along z, as long as the new
				// height stays under 10.
				if( CameraIntroOffsetDest.y + 1.0f < 10.0f )
				{
					 CameraIntroOffsetDest.z -= 0.25f;
					 CameraIntroOffsetDest.y += 1.0f;
				} 
			}
			
			if( ( TheJoyScript.JoyButton & TheJoyScript.JOY_DOWN ) != 0 )
			{
				we_have_pressed = true;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_DOWN;
				
				// Down reverses that step while the height stays above the base height, and
				// otherwise snaps back to the base offset. Example: with base y 4 and goal y 5.5,
				// the step to 4.5 is taken; from 4.5, 3.5 is not above 4, so the goal snaps to the
				// base.
				if( CameraIntroOffsetDest.y - 1.0f > CameraIntroOffsetRom.y )
				{
					 CameraIntroOffsetDest.z += 0.25f;
					 CameraIntroOffsetDest.y -= 1.0f;
				}
				else
				{
					CameraIntroOffsetDest = CameraIntroOffsetRom;
				}
			}
			
			// Any input saves the new goal, so RestorePlayerCamera can return to it.
			if( we_have_pressed )
			{
				BackupPlayerCamera();
			}
		}

		GameController.SpriteEffect.PreUpdateCachedMatrix();
	}

	
	/// <summary>
	/// Fills BoardUnitOrder with board indexes by descending score 1 + HP * SPD, picking the best
	/// unsorted unit on each pass. Ties go to the lower board index, because only a strictly larger
	/// score wins. Example: HP 40 with SPD 20 scores 801 and comes before HP 50 with SPD 10 at 501.
	/// </summary>
	public static void SortBoardUnit()
	{
		int tbo = 0;
		
		for(int x = 0 ; x < TotalBoardUnit ; x++)
		{
			BoardUnit[ x ].HasBeenSorted = false;
		}
		
		while( tbo < TotalBoardUnit )
		{
			int maxs = 0;
			int besti = -1;
			
			for(int x = 0 ; x < TotalBoardUnit ; x++)
			{
				if( !BoardUnit[ x ].HasBeenSorted )
				{					
					int idx = BoardUnit[ x ].GameCharacterInstanceIndex;
					
					int s = ( 1 + GameCharacters[ idx ].HP * GameCharacters[ idx ].SPD );
					
					if( s > maxs )
					{
						maxs = s;
						besti = x;
					}		
				}
			}
			
			if( besti >= 0 )
			{
				BoardUnitOrder[ tbo++ ] = besti;
				BoardUnit[ besti ].HasBeenSorted = true;
			}
		}
	}

	/// <summary>
	/// Picks the first unit in BoardUnitOrder on side ss that has not played this turn and marks it
	/// for its first action; SortBoardUnit must have filled the order for the current board.
	/// </summary>
	public static void FindNextUnitToMove( CharacterDataScript.Side ss )
	{
		CurrentBoardUnitSelected = -1;
		
		for(int x = 0 ; x < TotalBoardUnit ; x++)
		{
			int idx = BoardUnitOrder[ x ];
			
			int idxgame = BoardUnit[ idx ].GameCharacterInstanceIndex;
			
			if( GameCharacters[ idxgame ].SIDE == ss )
			{
				if( BoardUnit[ idx ].HasPlayedThisTurn == false )
				{
					if( CurrentBoardUnitSelected < 0 )
					{
						CurrentBoardUnitSelected = idx;
					}
				}
			}
		}
		
		// With no match, the previously selected side is left as it was.
		if( CurrentBoardUnitSelected < 0 )
		{
			return;
		}
		
		CurrentSideBoardUnitSelected = GameCharacters[ BoardUnit[ CurrentBoardUnitSelected ].GameCharacterInstanceIndex ].SIDE;
		
		BoardUnit[ CurrentBoardUnitSelected ].FirstTimeAction = true;
	}
	
	private static int debugv = 0;
	
    /// <summary>
    /// Registered window buttons; Update removes any entry that has become null.
    /// </summary>
    public const int MAX_WINDOW_BUTTONS = 32;
	public static WindowButtonScript[] AllWindowButtons = new WindowButtonScript[ MAX_WINDOW_BUTTONS ];
	public static int TotalWindowButton = 0;

	/// <summary>
	/// Per-frame entry: ticks the timers, runs async requests, draws the overlay, runs the current
	/// phase, updates SystemDasScript and the window buttons, draws the loading indicator, and
	/// starts the exit on Escape.
	/// </summary>
	public static void Update( float dt )
	{
		if( UnitMovingCpt > 0.0f )
		{
			UnitMovingCpt -= dt;
		}
		
		if( GameBusyCpt > 0.0f )
		{
			GameBusyCpt -= dt;
		}
		
		CptDeath += dt;
		
		if( CptDeath >= 2.0f )
		{
			CptDeath -= 2.0f;
		}
		
		AsyncReqScript.Run();
		AfficheOverlay(dt);
		
		switch( GamePhase )
		{
		case GamePhaseMode.PHASE_loading:
			PHASE_loading.Update(dt);
			break;		
		case GamePhaseMode.PHASE_event:
			PHASE_event.Update(dt);
			break;				
		case GamePhaseMode.PHASE_show_conditions:
			PHASE_show_condition.Update(dt);
			break;				
		case GamePhaseMode.PHASE_pre_turn:
			PHASE_pre_turn.Update(dt);
			break;				
		case GamePhaseMode.PHASE_player_turn:
			PHASE_player_turn.Update(dt);
			break;				
		case GamePhaseMode.PHASE_player_unit_turn:
			PHASE_player_unit_turn.Update(dt);
			break;				
		case GamePhaseMode.PHASE_command_window:
			PHASE_command_window.Update(dt);
			break;						
		case GamePhaseMode.PHASE_command_move:
			PHASE_command_move.Update(dt);
			break;						
		case GamePhaseMode.PHASE_attack_select_target:
			PHASE_attack_select_target.Update(dt);
			break;				
		case GamePhaseMode.PHASE_attack_window:
			PHASE_attack_window.Update(dt);
			break;				
		case GamePhaseMode.PHASE_status:
			PHASE_status.Update(dt);
			break;				
		case GamePhaseMode.PHASE_play_attack:
			PHASE_play_attack.Update(dt);
			break;				
		case GamePhaseMode.PHASE_items_window:
			PHASE_items_window.Update(dt);
			break;				
		case GamePhaseMode.PHASE_items_select_target:
			PHASE_items_select_target.Update(dt);
			break;				
		case GamePhaseMode.PHASE_player_move:
			PHASE_player_move.Update(dt);
			break;
		case GamePhaseMode.PHASE_player_direction:
			PHASE_player_direction.Update(dt);
			break;
		case GamePhaseMode.PHASE_player_use_item:
			PHASE_player_use_item.Update(dt);
			break;
		case GamePhaseMode.PHASE_enemy_turn:
			PHASE_enemy_turn.Update(dt);
			break;				
		case GamePhaseMode.PHASE_enemy_unit_turn:
			PHASE_enemy_unit_turn.Update(dt);
			break;				
		case GamePhaseMode.PHASE_enemy_move:
			PHASE_enemy_move.Update(dt);
			break;				
		case GamePhaseMode.PHASE_enemy_direction:
			PHASE_enemy_direction.Update(dt);
			break;				
		case GamePhaseMode.PHASE_dice_board:
			PHASE_dice_board.Update(dt);
			break;						
		case GamePhaseMode.PHASE_action_break_animation:	
			PHASE_action_break_animation.Update(dt,GameController.SpriteOverlay);
			break;				
		case GamePhaseMode.PHASE_game_over:	
			PHASE_game_over.Update(dt);
			break;				
		case GamePhaseMode.PHASE_exit:	
			break;				
		}
		
		SystemDasScript.Update(dt);

		int x = 0;
		// x moves on only past live buttons. On a null slot the rest shift down and the same x is
		// checked again, so a run of nulls is cleared in one pass.
		while( x < TotalWindowButton )
		{
			if( AllWindowButtons[ x ] != null )
			{
				AllWindowButtons[ x ].Update( dt );
				x++;
			}
			else
			{
				for(int y = x ; y < TotalWindowButton - 1 ; y++ )
				{
					// After the shift, the trailing slot is left null.
					AllWindowButtons[ y ] = null;
					AllWindowButtons[ y ] = AllWindowButtons[ y + 1 ];
					AllWindowButtons[ y + 1 ] = null;
				}
				
				if( TotalWindowButton > 0 )
				{
					TotalWindowButton--;
				}
			}
		}
		
		if(DisplayLoading)
		{
			LoadingDelayCpt += dt;

			if( LoadingDelayCpt >= 1.0f )
			{
				SpriteRenderer s = GameController.SpriteOverlay;
				RotateLoading += dt;
				s.SetRenderingParametersIndex(0);
				// The icon turns 90 degrees per second of display time.
				s.Insert2DSprite32( new Vector3(  640 , 340 , 1 ) , RotateLoading * 90.0f , 92 );			
				s.Insert2DFont32((byte)0 , new Vector3(640,400,1) , new Vector3(1, 1 , 1) , new Color32(255,255,255,255) ,"Loading now..." ,  FontStyle.Bold, true);		
			}
		}
		else
		{
			LoadingDelayCpt = 0.0f;
		}
		
		// Escape starts the exit only while EscapeIsQuit is false, and only once.
		if (Input.GetKey (KeyCode.Escape) && !GameController.EscapeIsQuit && !GameController.WantExit ) 
		{
		    StartExit();
		}
		
	}
	
	/// <summary>
	/// Tears the battle down. It frees subsystems and pooled objects, destroys every unit and item
	/// model at once, and frees non-persistent character records. It then removes the room, resets
	/// camera effects, lightmaps and window buttons, and starts unloading unused assets.
	/// </summary>
	public static void Free()
	{
		PHASE_status.Free();
		SystemDasScript.Free();
		GameController.StopAllSFX();
		GameController.DeleteAllDynamic();
		Text3DScript.Free();
		GridScript.Free();
		AsyncReqScript.Free();
		DiceBoardScript.Free();

		// DestroyImmediate removes the objects right away, before the unused-asset unload at the
		// end.
		for( int x = 0 ; x < BoardUnit.Length ; x++ )
		{
			if( BoardUnit[ x ].DialogChara3D != null)
			{
				GameObject.DestroyImmediate( BoardUnit[ x ].DialogChara3D );
				BoardUnit[ x ].DialogChara3D = null;
			}
			
			if( BoardUnit[ x ].GameChara3D != null)
			{
				GameObject.DestroyImmediate( BoardUnit[ x ].GameChara3D );
				BoardUnit[ x ].GameChara3D = null;
			}
		}
		
		for( int x = 0 ; x < BoardItem.Length ; x++ )
		{
			if( BoardItem[ x ].GameObj3D != null)
			{
				GameObject.DestroyImmediate( BoardItem[ x ].GameObj3D );
				BoardItem[ x ].GameObj3D = null;
			}
		}
		
		// Persistent records keep their data, while every record drops its weapon selection.
		for( int x = 0 ; x < GameCharacters.Length ; x++ )
		{
			if( GameCharacters[ x ].HP != -1000 && !GameCharacters[ x ].PERSISTANT )
			{
				GameCharacters[ x ].HP = -1000;
			}
			GameCharacters[ x ].CurrentWeaponIndex = -1;
		}
		
		GameObject roomleoncetavern = GameObject.Find("TheRoom");
		GameObject.DestroyImmediate( roomleoncetavern );
		// The room is gone: the next battle's loading waits for its own room again.
		PHASE_loading.LevelLoaded = false;
		
		// Turns off the dialog camera, and the bloom and vignetting on the main camera.
		GameController.TheCameraDialog.camera.enabled = false;
		
		TaltevelBloomScript cb = GameController.TheCamera.GetComponent<TaltevelBloomScript>();
		cb.enabled = false;
		
		GameController.SetCameraVignetting(false, 3.0f , 3.0f );
		
		for(int x = 0 ; x < 2 ; x++)
		{
			InfoWindow[ x ] = null;
		}
		
		InfoItemWindow = null;

		// The room's lightmaps and light probes are dropped with it.
		LightmapSettings.lightmaps = null;
		LightmapSettings.lightProbes = null;
		
		UnitMovingCpt = 0.0f;
		
		for(int x = 0;x<AllWindowButtons.Length;x++)
		{
			AllWindowButtons[ x ] = null;
		}
		
		TotalWindowButton = 0;
		
		// Turns off Update's Escape exit check until Init clears the flag again.
		GameController.EscapeIsQuit = true;
		
		// The unload request is kept in GameController.FreeAsync, so its progress can be followed.
		GameController.FreeAsync = Resources.UnloadUnusedAssets();
	}
	


}
