/*
 * Keeps a fixed pool of five on-screen notices about items and character text, one MessageData per
 * slot, whose delay field is both its countdown and its in-use flag (zero means free). The
 * Message* methods fill a slot picked by GetBestIndex after MoveAllUp shifts the entries still on
 * show, and the pickup kinds first try to merge into a matching entry. Draw, called with the frame
 * time, counts each live slot down, slides it toward posdest with Lerp, frees it, and hands it to
 * the Draw* method for its type. NbActive counts live slots and must stay in step with the delay
 * values; Reset clears both.
 */
using UnityEngine;

public static class MessageScript {

	public enum Type{
		FoundItem,
		TextMessage,
		ReceiveItem,
		EquippedItem,
	}

	public struct MessageData {
		public Type type;
		public int GameCharacterIndex; //i.e for getting face
		public ItemDataScript.ItemID iditem;

		public Vector3 pos;
		/// <summary>
		/// Target that pos eases toward in Draw; MoveAllUp shifts its y by -110, and Draw moves its
		/// x to -300 once the entry starts to leave.
		/// </summary>
		public Vector3 posdest;
		public float delay; //1 sec = move+ 2sec  fix + 1 sec anim out

		/// <summary>
		/// Item count shown in the found and received texts; a merge adds to it instead of opening
		/// a new slot.
		/// </summary>
		public int nb;

		public int FaceID;
		public int ItemImageID;

		//text

		public string CName;
		public string IName;
		public Color32 ColorCadre1;
		public Color32 ColorCadre2;

		public string Message;
		public Color32 ColorText1; //white
		public Color32 ColorText2;
	}

	/// <summary>
	/// Fixed pool of five slots; a slot is live while its delay is above zero, and when all five
	/// are live a new message overwrites the one with the lowest delay.
	/// </summary>
	static MessageData[] AllMessages=new MessageData[5];
	/// <summary>
	/// Number of slots with delay above zero; Draw returns at once when it is 0 and uses it to
	/// speed up the countdown.
	/// </summary>
	public static int NbActive=0;

	//-----------
	public static void Reset()
	{
		// Zeroing each delay marks every slot free; the other fields are left as they are and get
		// overwritten by the next Message* call.
		for (int n=0;n<AllMessages.Length;n++)
		{
			AllMessages[n].delay=0.0f;
		}
		NbActive=0;
	}

	//-----------
	public static void DrawFoundItem(int i, SpriteRenderer s, float dt)
	{
		// Builds the panel around pos: two adjoining boxes at x -120 and 0 with mirrored
		// four-color values, two sprites at x -120 and +120 (the left tinted with ColorCadre1)
		// under the character face and item image, the count text above, and an arrow in the
		// middle.
		Vector3 pos=AllMessages[i].pos;
		s.SetRenderingParametersIndex(2);

		//textured square
		Color32[] UVrect=new Color32[4];
		UVrect[0]=new Color32(0,0,0,0);
		UVrect[1]=new Color32(0,0,0,128);
		UVrect[2]=new Color32(0,0,0,0);
		UVrect[3]=new Color32(0,0,0,255);
		s.Insert2DBox32(pos+new Vector3(-120.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		UVrect[0]=new Color32(0,0,0,128);
		UVrect[1]=new Color32(0,0,0,0);
		UVrect[2]=new Color32(0,0,0,255);
		UVrect[3]=new Color32(0,0,0,0);
		s.Insert2DBox32(pos+new Vector3(0.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		//2 sprites 
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(pos+new Vector3(-120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), AllMessages[i].ColorCadre1, 39 );
		s.Insert2DSprite32(pos+new Vector3(120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), 39 );

		//2 faces
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(pos+new Vector3(-120.0f,45.0f,0.0f),new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 109 , AllMessages[i].FaceID );
		s.Insert2DFace32(pos+new Vector3(120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 110 , AllMessages[i].ItemImageID );

		//name
		s.SetRenderingParametersIndex(0);
		string str;
		str="found "+AllMessages[i].nb.ToString()+" x ";
		// Text goes 40 above pos at 0.7 scale, in the two text colors set by the Message* method.
		s.Insert2DFont32 (0,pos+new Vector3(0.0f,40.0f,0.0f), new Vector3(0.7f,0.7f,1.0f), AllMessages[i].ColorText1,AllMessages[i].ColorText2, str, FontStyle.Normal,true );

		//arrow
		s.SetRenderingParametersIndex(8); //text ox
		s.Insert2DSprite32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.5f,1.0f), 90 );
	}
	//-----------
	public static void DrawEquippedItem(int i, SpriteRenderer s, float dt)
	{
		// Same layout as DrawFoundItem, except the sprites and faces sit at x -140 and +140 and
		// the line is fixed text with no count.
		Vector3 pos=AllMessages[i].pos;
		s.SetRenderingParametersIndex(2);

		//textured square
		Color32[] UVrect=new Color32[4];
		UVrect[0]=new Color32(0,0,0,0);
		UVrect[1]=new Color32(0,0,0,128);
		UVrect[2]=new Color32(0,0,0,0);
		UVrect[3]=new Color32(0,0,0,255);
		s.Insert2DBox32(pos+new Vector3(-120.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		UVrect[0]=new Color32(0,0,0,128);
		UVrect[1]=new Color32(0,0,0,0);
		UVrect[2]=new Color32(0,0,0,255);
		UVrect[3]=new Color32(0,0,0,0);
		s.Insert2DBox32(pos+new Vector3(0.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		//2 sprites 
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(pos+new Vector3(-140.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), AllMessages[i].ColorCadre1, 39 );
		s.Insert2DSprite32(pos+new Vector3(140.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), 39 );

		//2 faces
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(pos+new Vector3(-140.0f,45.0f,0.0f),new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 109 , AllMessages[i].FaceID );
		s.Insert2DFace32(pos+new Vector3(140.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 110 , AllMessages[i].ItemImageID );

		//name
		s.SetRenderingParametersIndex(0);
		string str;
		str="is equipped with";
		s.Insert2DFont32 (0,pos+new Vector3(0.0f,40.0f,0.0f), new Vector3(0.7f,0.7f,1.0f), AllMessages[i].ColorText1,AllMessages[i].ColorText2, str, FontStyle.Normal,true );

		//arrow
		s.SetRenderingParametersIndex(8); //text ox
		s.Insert2DSprite32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.5f,1.0f), 90 );
	}
	//-----------
	public static void DrawReceiveItem(int i, SpriteRenderer s, float dt)
	{
		// Same layout as DrawFoundItem; only the text differs, reading "Received" plus nb.
		Vector3 pos=AllMessages[i].pos;
		s.SetRenderingParametersIndex(2);

		//textured square
		Color32[] UVrect=new Color32[4];
		UVrect[0]=new Color32(0,0,0,0);
		UVrect[1]=new Color32(0,0,0,128);
		UVrect[2]=new Color32(0,0,0,0);
		UVrect[3]=new Color32(0,0,0,255);
		s.Insert2DBox32(pos+new Vector3(-120.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		UVrect[0]=new Color32(0,0,0,128);
		UVrect[1]=new Color32(0,0,0,0);
		UVrect[2]=new Color32(0,0,0,255);
		UVrect[3]=new Color32(0,0,0,0);
		s.Insert2DBox32(pos+new Vector3(0.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		//2 sprites 
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(pos+new Vector3(-120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), AllMessages[i].ColorCadre1, 39 );
		s.Insert2DSprite32(pos+new Vector3(120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f), 39 );

		//2 faces
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(pos+new Vector3(-120.0f,45.0f,0.0f),new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 109 , AllMessages[i].FaceID );
		s.Insert2DFace32(pos+new Vector3(120.0f,45.0f,0.0f), new Vector3(1.0f,1.0f,1.0f),new Color32(128,128,128,255), 110 , AllMessages[i].ItemImageID );

		//name
		s.SetRenderingParametersIndex(0);
		string str;
		str="Received "+AllMessages[i].nb.ToString()+" x ";
		s.Insert2DFont32 (0,pos+new Vector3(0.0f,40.0f,0.0f), new Vector3(0.7f,0.7f,1.0f), AllMessages[i].ColorText1,AllMessages[i].ColorText2, str, FontStyle.Normal,true );

		//arrow
		s.SetRenderingParametersIndex(8); //text ox
		s.Insert2DSprite32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.5f,1.0f), 90 );
	}
	//-----------
	public static void DrawText(int i, SpriteRenderer s, float dt)
	{
		// Uses the same two boxes but a single frame and face at 0.6 scale in the middle, with the
		// stored Message text above.
		Vector3 pos=AllMessages[i].pos;
		s.SetRenderingParametersIndex(2);

		//textured square
		Color32[] UVrect=new Color32[4];
		UVrect[0]=new Color32(0,0,0,0);
		UVrect[1]=new Color32(0,0,0,128);
		UVrect[2]=new Color32(0,0,0,0);
		UVrect[3]=new Color32(0,0,0,255);
		s.Insert2DBox32(pos+new Vector3(-120.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);

		UVrect[0]=new Color32(0,0,0,128);
		UVrect[1]=new Color32(0,0,0,0);
		UVrect[2]=new Color32(0,0,0,255);
		UVrect[3]=new Color32(0,0,0,0);
		s.Insert2DBox32(pos+new Vector3(0.0f,-16.0f,0.0f), 120.0f, 116.0f, UVrect);
		

		//face
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.6f,1.0f), AllMessages[i].ColorCadre1, 39 );

		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.6f,1.0f), new Color32(128,128,128,255), 109 , AllMessages[i].FaceID );

		//text
		s.SetRenderingParametersIndex(0);
		s.Insert2DFont32 (0,pos+new Vector3(0.0f,40.0f,0.0f), new Vector3(0.7f,0.7f,1.0f), AllMessages[i].ColorText1,AllMessages[i].ColorText2, AllMessages[i].Message, FontStyle.Normal,true );

		//arrow
		s.SetRenderingParametersIndex(8); //text ox
		s.Insert2DSprite32(pos+new Vector3(0.0f,-16.0f,0.0f), new Vector3(0.6f,0.5f,1.0f), 90 );
	}

	//------------------
	public static void MoveAllUp()
	{
		for (int n=0;n<AllMessages.Length;n++)
		{
			// Entries at or below delay 1 are already leaving, so only those still in their
			// on-screen phase get their target y moved by -110 to make room for the new entry
			// arriving at y 580.
			if (AllMessages[n].delay > 1.0f)
			{
				AllMessages[n].posdest.y -=110.0f;
			}
		}
	}
	//------------------
	static int GetBestIndex()
	{
		// Because the bound starts at 100 and the test is strict, the first slot with the smallest
		// delay wins: a free slot (delay 0) if there is one, otherwise the entry nearest to
		// expiring. Delays {2.1, 0, 1.5, 0, 3} give index 1.
		int n, b=-1;
		float v=100.0f;
		for (n=0;n<AllMessages.Length;n++)
		{
			if (AllMessages[n].delay < v)
			{
				b=n;
				v=AllMessages[n].delay;
			}
		}

		return b;
	}
	//-----------
	public static void MessageFoundItem( int unitboardindex, ItemDataScript.ItemID iid, int nb)
	{
		int gamecharid=GameScript.BoardUnit[unitboardindex].GameCharacterInstanceIndex;

		//check if already same
		for (int n=0;n<AllMessages.Length;n++)
		{
			// Merges only into an entry still in its on-screen phase (delay above 1) of the same
			// type, for the same character instance and the same item.
			if (AllMessages[n].delay > 1.0f) if (AllMessages[n].type == Type.FoundItem) if (AllMessages[n].GameCharacterIndex == gamecharid) if (AllMessages[n].iditem==iid)
			{	//just add to nb
					AllMessages[n].nb+=nb;
					// Restarting the delay at 3 keeps the merged entry up for another full cycle.
					AllMessages[n].delay=3.0f;
					// Placing pos 8 left of its target lets the Lerp in Draw slide it back over
					// the next frames, so the updated entry gives a small visible jolt.
					AllMessages[n].pos.x=AllMessages[n].posdest.x-8.0f;
					return;
			}
		}

		// MoveAllUp runs before the slot is chosen; if that slot was live and got shifted, its
		// posdest is overwritten below anyway.
		MoveAllUp();
		int index=GetBestIndex();
		// Counts the slot only if it was free; taking over a live slot leaves NbActive unchanged.
		if ( AllMessages[index].delay==0.0f) NbActive++;
		AllMessages[index].type = Type.FoundItem;
		AllMessages[index].GameCharacterIndex= gamecharid;
		AllMessages[index].iditem = iid;
		AllMessages[index].nb = nb;
		AllMessages[index].FaceID = CharacterDataScript.GetFace( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].ItemImageID = ItemDataScript.GetImage( iid );
		AllMessages[index].CName = CharacterDataScript.GetName( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].IName = ItemDataScript.GetName( iid );
		// Enemy-side characters get a red frame tint, all others the cyan one.
		if ( GameScript.GameCharacters[gamecharid].SIDE == CharacterDataScript.Side.Enemy)
		{
			AllMessages[index].ColorCadre1=new Color32(224,76,76,255);
		}
		else
		{
			AllMessages[index].ColorCadre1=new Color32(102,216,216,255); //cyan
		}
		// Each new entry starts at x 1380 and slides in to x 640 at y 580.
		AllMessages[index].posdest = new Vector3(640,580,1);
		AllMessages[index].pos = new Vector3(1280+100,580,1);
		AllMessages[index].delay = 3.0f;
		AllMessages[index].ColorText1=new Color32(255,255,255,255); //white
		AllMessages[index].ColorText2=new Color32(192,192,192,255);
	}
	//-----------
	public static void MessageEquippedItem( int unitboardindex, ItemDataScript.ItemID iid)
	{
		int gamecharid=GameScript.BoardUnit[unitboardindex].GameCharacterInstanceIndex;

		// Unlike the pickup messages there is no merge step, so each call opens or takes over a
		// slot.
		MoveAllUp();
		int index=GetBestIndex();
		if ( AllMessages[index].delay==0.0f) NbActive++;
		AllMessages[index].type = Type.EquippedItem;
		AllMessages[index].GameCharacterIndex= gamecharid;
		AllMessages[index].iditem = iid;
		AllMessages[index].FaceID = CharacterDataScript.GetFace( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].ItemImageID = ItemDataScript.GetImage( iid );
		AllMessages[index].CName = CharacterDataScript.GetName( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].IName = ItemDataScript.GetName( iid );
		if ( GameScript.GameCharacters[gamecharid].SIDE == CharacterDataScript.Side.Enemy)
		{
			AllMessages[index].ColorCadre1=new Color32(224,76,76,255);
		}
		else
		{
			AllMessages[index].ColorCadre1=new Color32(102,216,216,255); //cyan
		}
		AllMessages[index].posdest = new Vector3(640,580,1);
		AllMessages[index].pos = new Vector3(1280+100,580,1);
		AllMessages[index].delay = 3.0f;
		AllMessages[index].ColorText1=new Color32(255,255,255,255); //white
		AllMessages[index].ColorText2=new Color32(192,192,192,255);
	}
	//-----------
	public static void MessageReceiveItem( int unitboardindex, ItemDataScript.ItemID iid, int nb)
	{
		int gamecharid=GameScript.BoardUnit[unitboardindex].GameCharacterInstanceIndex;

		//check if already same
		for (int n=0;n<AllMessages.Length;n++)
		{
			// Same merge rule as MessageFoundItem, matching ReceiveItem entries only.
			if (AllMessages[n].delay > 1.0f) if (AllMessages[n].type == Type.ReceiveItem) if (AllMessages[n].GameCharacterIndex == gamecharid) if (AllMessages[n].iditem==iid)
			{	//just add to nb
					AllMessages[n].nb+=nb;
					AllMessages[n].delay=3.0f;
				AllMessages[n].pos.x=AllMessages[n].posdest.x-8.0f;
					return;
			}
		}

		MoveAllUp();
		int index=GetBestIndex();
		if ( AllMessages[index].delay==0.0f) NbActive++;
		AllMessages[index].type = Type.ReceiveItem;
		AllMessages[index].GameCharacterIndex= gamecharid;
		AllMessages[index].iditem = iid;
		AllMessages[index].nb = nb;
		AllMessages[index].FaceID = CharacterDataScript.GetFace( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].ItemImageID = ItemDataScript.GetImage( iid );
		AllMessages[index].CName = CharacterDataScript.GetName( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].IName = ItemDataScript.GetName( iid );
		if ( GameScript.GameCharacters[gamecharid].SIDE == CharacterDataScript.Side.Enemy)
		{
			AllMessages[index].ColorCadre1=new Color32(224,76,76,255);
		}
		else
		{
			AllMessages[index].ColorCadre1=new Color32(102,216,216,255); //cyan
		}
		AllMessages[index].posdest = new Vector3(640,580,1);
		AllMessages[index].pos = new Vector3(1280+100,580,1);
		AllMessages[index].delay = 3.0f;
		AllMessages[index].ColorText1=new Color32(255,255,255,255); //white
		AllMessages[index].ColorText2=new Color32(192,192,192,255);
	}
	//---------
	public static void MessageText( int unitboardindex, AllTextScript.TXT t, Color32 col1, Color32 col2 )
	{
		int gamecharid=GameScript.BoardUnit[unitboardindex].GameCharacterInstanceIndex;
		
		MoveAllUp();
		int index=GetBestIndex();
		if ( AllMessages[index].delay==0.0f) NbActive++;
		AllMessages[index].type = Type.TextMessage;
		AllMessages[index].GameCharacterIndex= gamecharid;
		AllMessages[index].FaceID = CharacterDataScript.GetFace( GameScript.GameCharacters[gamecharid].ID );
		AllMessages[index].CName = CharacterDataScript.GetName( GameScript.GameCharacters[gamecharid].ID );
		// The text is looked up from the TXT key when the message is created, and the caller's two
		// colors replace the fixed white and grey used by the item messages.
		AllMessages[index].Message = AllTextScript.Get(t);
		if ( GameScript.GameCharacters[gamecharid].SIDE == CharacterDataScript.Side.Enemy)
		{
			AllMessages[index].ColorCadre1=new Color32(224,76,76,255);
		}
		else
		{
			AllMessages[index].ColorCadre1=new Color32(102,216,216,255); //cyan
		}
		AllMessages[index].posdest = new Vector3(640,580,1);
		AllMessages[index].pos = new Vector3(1280+100,580,1);
		AllMessages[index].delay = 3.0f;
		AllMessages[index].ColorText1=col1;
		AllMessages[index].ColorText2=col2;
	}
	//-----------
	public static void Draw(SpriteRenderer s, float dt)
	{
    // Nothing is counted down or drawn while no slot is live.
    if (NbActive==0) return;
		s.SetRenderingParametersIndex(0);
		// The countdown runs faster as more slots are live: with 3 live slots speed is 1.3, so a
		// fresh delay of 3.0 runs out after about 2.3 seconds of dt.
		float speed = 1.0f + (float)NbActive * 0.1f;
		for (int n=0;n<AllMessages.Length;n++)
		{
			if (AllMessages[n].delay>0.0f)
			{
				AllMessages[n].delay-=dt*speed;
				// A slot is freed when its time runs out or once it has slid past x -150 on the
				// way out; it is still drawn this frame.
				if (AllMessages[n].delay<=0.0f || AllMessages[n].pos.x<-150)
				{
					AllMessages[n].delay=0.0f;
					NbActive--;
				}
				// In the last unit of delay the target moves to x -300, so the entry slides off to
				// the left.
				if ( AllMessages[n].delay<=1.0f)
				{
					AllMessages[n].posdest.x = -300.0f;
				}
				// Covers a fraction dt*8*speed of the remaining distance each frame; at dt 0.016
				// and speed 1.1 that is about 14%.
				AllMessages[n].pos = Vector3.Lerp(AllMessages[n].pos, AllMessages[n].posdest, dt*8.0f*speed);

				switch (AllMessages[n].type)
				{


					case Type.FoundItem: DrawFoundItem( n , s, dt); break;
					case Type.EquippedItem: DrawEquippedItem( n , s, dt); break;
					case Type.ReceiveItem: DrawReceiveItem( n , s, dt); break;
					case Type.TextMessage: DrawText( n , s, dt); break;
				}
			}
			// Runs on each pass of the loop whenever Draw gets past the NbActive check, holding
			// GameScript.GameBusyCpt at 0.1 while messages are live.
			GameScript.GameBusyCpt=0.1f;
		}

		
	}


}
