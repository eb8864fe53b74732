using UnityEngine;

/// <summary>
/// The 3D item: lying on a grid cell (dropped from above or rising from the ground), thrown to a
/// cell by the GIVE action, held in a hand, picked up by a walking unit, or, for a chest, opened
/// to hand out the items of the unit that left it. The script may sit on a child of the prefab,
/// so every motion moves the root that GameScript places on the cell.
/// </summary>
public class ItemGameScript : MonoBehaviour
{
	private const float GRAVITY = 9.8f;
	private const float RISE_TIME = 1.0f;
	private const float PICKUP_TIME = 0.4f;
	private const float CHEST_OPEN_TIME = 0.6f;
	private const float CHEST_SINK_TIME = 1.0f;

	private enum State
	{
		Nothing,
		Arrive,			// falls onto its cell and bounces
		FromGround,		// rises out of the ground to its cell
		OnGround,
		Throw,			// flies to the target cell
		Hold,			// in a unit's hand, placed by CharacterGameScript
		PickedUp,		// flies into the unit that took it, then goes
		ChestOpen,
		ChestSink
	}

	private State Etat = State.Nothing;
	private GameObject Root;

	private ItemDataScript.ItemID ID = ItemDataScript.ItemID.I_None;
	private int Nb;
	private int XCase, ZCase;
	private int Orientation;
	private int TargetUnit = -1;	// board unit receiving a thrown item, -1 for none
	private int OpenerUnit = -1;	// board unit opening the chest

	private float Cpt;
	private float Duration;
	private float Velocity;
	private float SmokeDelay;
	private Vector3 StartPos = Vector3.zero;
	private Vector3 ArrivePos = Vector3.zero;
	private Quaternion BaseRotation = Quaternion.identity;
	private Vector3 BaseScale = Vector3.one;
	private GameObject Picker;

	// contenu du coffre
	private ItemDataScript.ItemID[] ContentID;
	private int[] ContentNB;
	private int TotalContent;

	void Awake()
	{
		Root = GetRoot();
		ContentID = new ItemDataScript.ItemID[GameScript.MAX_ITEMS_PER_CHARACTER];
		ContentNB = new int[GameScript.MAX_ITEMS_PER_CHARACTER];
		TotalContent = 0;
		Etat = State.Nothing;
	}

	GameObject GetRoot()
	{
		Transform t = transform;
		while( t.parent != null )
		{
			t = t.parent;
		}
		return t.gameObject;
	}

	/// <summary>
	/// Index of this item in GameScript.BoardItem, or -1 when it is not on the board.
	/// </summary>
	int FindBoardIndex()
	{
		for( int x = 0 ; x < GameScript.TotalBoardItem ; x++ )
		{
			if( GameScript.BoardItem[ x ].GameObj3D == Root )
			{
				return x;
			}
		}
		return -1;
	}

	/// <summary>
	/// The phases wait on GameBusyCpt, so it is held while the item moves.
	/// </summary>
	void KeepGameBusy()
	{
		if( GameScript.GameBusyCpt < 0.1f )
		{
			GameScript.GameBusyCpt = 0.1f;
		}
	}

	/// <summary>
	/// StartInitItem has put the root on the cell centre; the item starts at centre + offset and
	/// falls onto it. A zero offset leaves it there at once.
	/// </summary>
	public void Init( int x , int z , Vector3 offset )
	{
		SetOnCell( x , z , offset );
		Velocity = 0.0f;

		if( offset.y > 0.0f )
		{
			Etat = State.Arrive;
		}
		else
		{
			Root.transform.position = ArrivePos;
			Etat = State.OnGround;
		}
	}

	/// <summary>
	/// Same as Init, but the item rises from centre + offset (under the ground) to the centre.
	/// </summary>
	public void InitFromGround( int x , int z , Vector3 offset )
	{
		SetOnCell( x , z , offset );
		SmokeDelay = 0.0f;
		Etat = State.FromGround;
	}

	/// <summary>
	/// The cell centre, where GameScript has put the root, is where the item arrives; it starts at
	/// centre + offset.
	/// </summary>
	void SetOnCell( int x , int z , Vector3 offset )
	{
		XCase = x;
		ZCase = z;
		ArrivePos = Root.transform.position;
		BaseRotation = Root.transform.rotation;
		StartPos = ArrivePos + offset;
		Root.transform.position = StartPos;
		Cpt = 0.0f;
	}

	/// <summary>
	/// The GIVE flight from the thrower to the target cell. A living unit on that cell catches the
	/// item and carries it; otherwise the item lands on the cell and joins the board.
	/// </summary>
	public void Throwing( ItemDataScript.ItemID id , Vector3 from , Vector3 to , int orientation , int x , int z , int nb , int targetunit )
	{
		ID = id;
		Nb = nb;
		XCase = x;
		ZCase = z;
		Orientation = orientation;
		TargetUnit = targetunit;

		StartPos = from + new Vector3( 0.0f , 1.2f , 0.0f );
		ArrivePos = to;
		if( ReceiverIsAlive() )
		{
			ArrivePos += new Vector3( 0.0f , 1.0f , 0.0f );
		}

		Duration = Vector3.Distance( StartPos , ArrivePos ) / 7.0f;
		if( Duration < 0.35f )
		{
			Duration = 0.35f;
		}

		BaseRotation = Quaternion.Euler( 0.0f , 90 * orientation , 0.0f );
		Root.transform.position = StartPos;
		Root.transform.rotation = BaseRotation;
		Cpt = 0.0f;
		Etat = State.Throw;
	}

	bool ReceiverIsAlive()
	{
		if( TargetUnit < 0 )
		{
			return false;
		}
		int iid = GameScript.BoardUnit[ TargetUnit ].GameCharacterInstanceIndex;
		return GameScript.GameCharacters[ iid ].HP > 0;
	}

	/// <summary>
	/// End of the flight. The receiver was told by the thrower to wait (GoReceiveItem); it is
	/// released with SetItemReceived.
	/// </summary>
	void EndThrowing()
	{
		if( ReceiverIsAlive() )
		{
			int iid = GameScript.BoardUnit[ TargetUnit ].GameCharacterInstanceIndex;
			GameObject receiver = GameScript.BoardUnit[ TargetUnit ].GameChara3D;

			if( GameScript.EquipeGameCharacter( iid , ID , Nb ) >= 0 )
			{
				MessageScript.MessageReceiveItem( TargetUnit , ID , Nb );
				GameController.PlayExtra3D( receiver.transform.position , GameController.GCO.Sound3D_Ok , 1.0f , 1.0f );
				Etat = State.Nothing;
				Destroy( Root );
			}
			else
			{
				// No room left: it falls at the receiver's feet.
				GameScript.AddItemToBattle( ID , Nb , XCase , ZCase , Orientation , Root );
			}

			receiver.GetComponent<CharacterGameScript>().SetItemReceived( ID );
			return;
		}

		// AddItemToBattle places the root on the cell and calls Init with no offset.
		GameScript.AddItemToBattle( ID , Nb , XCase , ZCase , Orientation , Root );
		GameController.GetSmallSmokeFromPool( ArrivePos );
	}

	/// <summary>
	/// An equipped weapon: CharacterGameScript places it in the hand every frame.
	/// </summary>
	public void InitHold()
	{
		Etat = State.Hold;
		Cpt = 0.0f;
	}

	/// <summary>
	/// A chest left by a dead unit takes every item that unit carries (gold included).
	/// </summary>
	public void FillContainer( int gamecharacterindex )
	{
		int nb_item_total = GameScript.GameCharacters[ gamecharacterindex ].CarryItemsNB.Length;
		int first = TotalContent;
		for( int x = 0 ; x < nb_item_total ; x++ )
		{
			if( GameScript.GameCharacters[ gamecharacterindex ].CarryItemsNB[ x ] > 0 && TotalContent < ContentID.Length )
			{
				ContentID[ TotalContent ] = GameScript.GameCharacters[ gamecharacterindex ].CarryItemsID[ x ];
				ContentNB[ TotalContent++ ] = GameScript.GameCharacters[ gamecharacterindex ].CarryItemsNB[ x ];
			}
		}

		// Given away after the copy, since giving a whole stack shifts the slots.
		for( int i = first ; i < TotalContent ; i++ )
		{
			GameScript.GameCharacterGiveItem( gamecharacterindex , ContentID[ i ] , ContentNB[ i ] );
		}
	}

	/// <summary>
	/// The unit has already put the item among its carried items; the item leaves the board and
	/// flies into the unit.
	/// </summary>
	public void PickedUP( GameObject picker )
	{
		int bi = FindBoardIndex();
		if( bi >= 0 )
		{
			GameScript.RemoveItemBattle( bi , false );
		}

		Picker = picker;
		StartPos = Root.transform.position;
		BaseScale = Root.transform.localScale;
		Cpt = 0.0f;
		Etat = State.PickedUp;
	}

	/// <summary>
	/// The chest opens, then gives its content to the unit on its cell. For the player's side the
	/// loot window shows what was found; the walk goes on once the chest has left the board, the
	/// window is closed and no message is left.
	/// </summary>
	public void OpenChest( int boardunit )
	{
		OpenerUnit = boardunit;
		Root.transform.position = ArrivePos;
		Root.transform.rotation = BaseRotation;
		Cpt = 0.0f;
		Etat = State.ChestOpen;
		GameController.PlayExtra3D( ArrivePos , GameController.GCO.Sound_Open , 1.0f , 1.0f );
	}

	void GiveContent()
	{
		int gci = GameScript.BoardUnit[ OpenerUnit ].GameCharacterInstanceIndex;
		bool friend = GameScript.GameCharacters[ gci ].SIDE == CharacterDataScript.Side.Friend;
		bool full = false;

		if( friend )
		{
			PHASE_player_move.ChestWindow.Reset( gci );
		}

		for( int i = 0 ; i < TotalContent ; i++ )
		{
			if( GameScript.EquipeGameCharacter( gci , ContentID[ i ] , ContentNB[ i ] ) < 0 )
			{
				full = true;
				continue;
			}

			if( friend )
			{
				PHASE_player_move.ChestWindow.AddItems( ContentID[ i ] , ContentNB[ i ] );
			}
			else
			{
				MessageScript.MessageFoundItem( OpenerUnit , ContentID[ i ] , ContentNB[ i ] );
			}
		}
		TotalContent = 0;

		if( full && friend )
		{
			MessageScript.MessageText( OpenerUnit , AllTextScript.TXT.CANNOT_CARRY_MORE_ITEMS , new Color32( 255 , 255 , 0 , 255 ) , new Color32( 255 , 0 , 0 , 255 ) );
		}

		int bi = FindBoardIndex();
		if( bi >= 0 )
		{
			GameScript.RemoveItemBattle( bi , false );
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;
		Vector3 pos;
		float t;

		switch( Etat )
		{
		case State.Arrive:
			KeepGameBusy();
			Velocity -= GRAVITY * dt;
			pos = Root.transform.position;
			pos.x = ArrivePos.x;
			pos.z = ArrivePos.z;
			pos.y += Velocity * dt;
			if( pos.y <= ArrivePos.y )
			{
				pos.y = ArrivePos.y;
				// Each bounce keeps 30% of the speed; a slow one ends the fall.
				if( Velocity > -1.0f )
				{
					Etat = State.OnGround;
				}
				else
				{
					// Cpt marks the first landing, which raises the smoke.
					if( Cpt == 0.0f )
					{
						GameController.GetSmallSmokeFromPool( ArrivePos );
						Cpt = 1.0f;
					}
					Velocity = -Velocity * 0.3f;
				}
			}
			Root.transform.position = pos;
			break;

		case State.FromGround:
			KeepGameBusy();
			Cpt += dt / RISE_TIME;
			t = Mathf.Clamp01( Cpt );
			Root.transform.position = Vector3.Lerp( StartPos , ArrivePos , 1.0f - ( 1.0f - t ) * ( 1.0f - t ) );
			SmokeDelay -= dt;
			if( SmokeDelay <= 0.0f && t < 1.0f )
			{
				SmokeDelay += 0.15f;
				GameController.GetSmallSmokeFromPool( ArrivePos + new Vector3( Random.Range( -0.4f , 0.4f ) , 0.0f , Random.Range( -0.4f , 0.4f ) ) );
			}
			if( Cpt >= 1.0f )
			{
				Root.transform.position = ArrivePos;
				Etat = State.OnGround;
			}
			break;

		case State.Throw:
			KeepGameBusy();
			Cpt += dt / Duration;
			t = Mathf.Clamp01( Cpt );
			// Parabola over the straight line, half a unit higher per two units of distance.
			float h = 0.5f + Vector3.Distance( StartPos , ArrivePos ) * 0.25f;
			Root.transform.position = Vector3.Lerp( StartPos , ArrivePos , t ) + new Vector3( 0.0f , 4.0f * h * t * ( 1.0f - t ) , 0.0f );
			Root.transform.rotation = BaseRotation * Quaternion.Euler( t * 720.0f , 0.0f , 0.0f );
			if( Cpt >= 1.0f )
			{
				Root.transform.position = ArrivePos;
				Root.transform.rotation = BaseRotation;
				Etat = State.OnGround;
				EndThrowing();
			}
			break;

		case State.PickedUp:
			Cpt += dt / PICKUP_TIME;
			t = Mathf.Clamp01( Cpt );
			Vector3 dest = StartPos;
			if( Picker != null )
			{
				dest = Picker.transform.position + new Vector3( 0.0f , 1.0f , 0.0f );
			}
			Root.transform.position = Vector3.Lerp( StartPos , dest , t ) + new Vector3( 0.0f , Mathf.Sin( t * Mathf.PI ) * 0.5f , 0.0f );
			Root.transform.localScale = BaseScale * ( 1.0f - t );
			if( Cpt >= 1.0f )
			{
				Etat = State.Nothing;
				Destroy( Root );
			}
			break;

		case State.ChestOpen:
			KeepGameBusy();
			Cpt += dt / CHEST_OPEN_TIME;
			t = Mathf.Clamp01( Cpt );
			// Shakes, with a small hop, then springs open.
			Root.transform.position = ArrivePos + new Vector3( 0.0f , Mathf.Sin( t * Mathf.PI ) * 0.15f , 0.0f );
			Root.transform.rotation = BaseRotation * Quaternion.Euler( 0.0f , Mathf.Sin( t * 40.0f ) * 8.0f * ( 1.0f - t ) , 0.0f );
			if( Cpt >= 1.0f )
			{
				Root.transform.position = ArrivePos;
				Root.transform.rotation = BaseRotation;
				GameController.GetSmallSmokeFromPool( ArrivePos );
				GiveContent();
				Cpt = 0.0f;
				SmokeDelay = 0.0f;
				Etat = State.ChestSink;
			}
			break;

		case State.ChestSink:
			KeepGameBusy();
			Cpt += dt / CHEST_SINK_TIME;
			Root.transform.position = ArrivePos - new Vector3( 0.0f , Mathf.Clamp01( Cpt ) , 0.0f );
			SmokeDelay -= dt;
			if( SmokeDelay <= 0.0f )
			{
				SmokeDelay += 0.2f;
				GameController.GetSmallSmokeFromPool( ArrivePos + new Vector3( Random.Range( -0.4f , 0.4f ) , 0.0f , Random.Range( -0.4f , 0.4f ) ) );
			}
			if( Cpt >= 1.0f )
			{
				Etat = State.Nothing;
				Destroy( Root );
			}
			break;
		}
	}
}
