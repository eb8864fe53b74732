/*
 * Draws the turn bar: current and maximum turn, a side icon, and small faces for the units of the
 * side being played. Reset parks the bar at y -300, and callers raise YDestTurnBar to bring it in.
 * Prepare stores each unit's face and HP and sets its starting animation values, so it must run
 * before Draw. Draw is called each frame to ease the bar toward its target and draw it. It then
 * calls AfficheTurnBarFaces, which moves each face toward a slot chosen by whether the unit has
 * played or is selected.
 */
using UnityEngine;

public static class TurnBarScript
{
    private static Vector3 PosTurnBar = new Vector3(400,-300,1);
    public static float YDestTurnBar = -300;
    /// <summary>
    /// These arrays are indexed by board-unit index, not by turn order.
    /// </summary>
    private static Vector3[] TurnBarSmallFacesPos = new Vector3[32];
    private static float[] TurnBarSmallFacesScale = new float[32];
    private static int[] TurnBarSmallFacesID = new int[32];
    /// <summary>
    /// HP as read in Prepare; a face stored with 0 gets an extra translucent overlay.
    /// </summary>
    private static int[] TurnBarSmallFacesHP = new int[32];
	
	public static void Reset()
	{
		YDestTurnBar = -300;
        PosTurnBar.y = YDestTurnBar;
	}	
	
	public static void Prepare()
	{
		for (int i=0; i<GameScript.TotalBoardUnit; i++)
		{
			int idx = GameScript.BoardUnitOrder[i];
			// Each face starts at scale 0.70 at (600, 108) relative to the bar and glides to its
			// slot.
			TurnBarSmallFacesScale[idx] = 0.70f;
			TurnBarSmallFacesPos[idx] = new Vector3(600,108,0);
			int gamechar_idx = GameScript.BoardUnit[idx].GameCharacterInstanceIndex;
			TurnBarSmallFacesID[idx] = CharacterDataScript.GetFace(GameScript.GameCharacters[gamechar_idx].ID);
			TurnBarSmallFacesHP[idx] = GameScript.GameCharacters[gamechar_idx].HP;
		}

	}
	
	private static void AfficheTurnBarFaces(SpriteRenderer s, float dt)
	{
		// Only faces on the currently selected side are drawn; the enemy side uses a red
		// background.
		CharacterDataScript.Side side = CharacterDataScript.Side.Friend;
		Color32 col_bg = new Color32(102,216,216,255);
		if (GameScript.CurrentSideBoardUnitSelected == CharacterDataScript.Side.Enemy)
		{
			side = CharacterDataScript.Side.Enemy;
			col_bg = new Color32(224,76,76,255);
		}
		// Next free slot for waiting units, starting at 420 and 70 apart in BoardUnitOrder; for
		// example the third waiting unit that is not selected lands at 560.
		float cx = 420;
		
		for (int i=0; i<GameScript.TotalBoardUnit; i++)
		{
			int idx = GameScript.BoardUnitOrder[i];
			int gamechar_idx = GameScript.BoardUnit[idx].GameCharacterInstanceIndex;
			if (GameScript.GameCharacters[gamechar_idx].SIDE == side)
			{
				Vector3 pos = TurnBarSmallFacesPos[idx];
				byte c = 128;
				// A unit that has played heads toward x 168 while shrinking to 0 and dimming; once
				// its scale is 0.1 or less it is neither moved nor drawn.
				if (GameScript.BoardUnit[idx].HasPlayedThisTurn && TurnBarSmallFacesScale[idx] > 0.1f)
				{
					pos.x = 168;
					TurnBarSmallFacesScale[idx] = Mathf.Lerp(TurnBarSmallFacesScale[idx],0,dt*8);
					c = 64;
				}
				
				if (!GameScript.BoardUnit[idx].HasPlayedThisTurn)
				{
					
					if (GameScript.CurrentBoardUnitSelected == idx)
					{
						pos.x = 320;
						TurnBarSmallFacesScale[idx] = Mathf.Lerp(TurnBarSmallFacesScale[idx],1.0f,dt*4);
						// The brightness pulse folds the counter's low 7 bits into a triangle from
						// 0 to 63 and halves it, so c runs from 128 to 159.
						byte i2 = (byte)(GameController.VblCounter_Display2 & 127);
						if (i2 >= 64) i2 = (byte)(127-i2);
						c = (byte)(128 + (i2 >> 1));
					}
					else
					{
						pos.x = cx;
						cx += 70;
						TurnBarSmallFacesScale[idx] = Mathf.Lerp(TurnBarSmallFacesScale[idx],0.70f,dt*4);
					}
					
				}
				
				if (TurnBarSmallFacesScale[idx] > 0.1f)
				{
					// Position eases only while the face is visible.
					TurnBarSmallFacesPos[idx] = Vector3.Lerp(TurnBarSmallFacesPos[idx],pos,dt*4);
					s.SetRenderingParametersIndex(5);
					s.Insert2DSprite32(PosTurnBar + TurnBarSmallFacesPos[idx],new Vector3(TurnBarSmallFacesScale[idx],TurnBarSmallFacesScale[idx],1),col_bg,39);
					s.SetRenderingParametersIndex(7);
					s.Insert2DFace32(PosTurnBar + TurnBarSmallFacesPos[idx],new Vector3(TurnBarSmallFacesScale[idx],TurnBarSmallFacesScale[idx],1),new Color32(c,c,c,255),109,TurnBarSmallFacesID[idx]);
                    if (TurnBarSmallFacesHP[idx] == 0)
                    {
                        s.Insert2DFace32(PosTurnBar + TurnBarSmallFacesPos[idx], new Vector3(TurnBarSmallFacesScale[idx], TurnBarSmallFacesScale[idx], 1), new Color32(127, 127, 127, 127), 109, 63);
                        
                    }

				}
				
			}
		}
	}
	
	
	public static void Draw(SpriteRenderer s, float dt)
	{
		// A parked bar (above y -200 with its target at or below -300) is skipped entirely;
		// raising YDestTurnBar lets it ease back in.
		if (PosTurnBar.y < -200 && YDestTurnBar <= -300)
			return;
		
		PosTurnBar.y = Mathf.Lerp(PosTurnBar.y,YDestTurnBar,dt*4);
		s.Insert2DSprite32(PosTurnBar,38);
		
		// The side icon switches with the side currently selected.
		if (GameScript.CurrentSideBoardUnitSelected == CharacterDataScript.Side.Enemy)
			s.Insert2DSprite32(PosTurnBar + new Vector3(172,68,0),42);
		else
			s.Insert2DSprite32(PosTurnBar + new Vector3(172,68,0),41);
		
		GameScript.AfficheDigit(s,PosTurnBar + new Vector3(168,128,0),GameScript.CurrentTurn,new Vector3(0.7f,0.8f,1),new Color32(255,255,255,255),1);
		GameScript.AfficheDigit(s,PosTurnBar + new Vector3(224,130,0),GameScript.MaxTurn,new Vector3(0.8f,1,1),new Color32(255,255,255,255),1);		
		AfficheTurnBarFaces(s,dt);

	}
	
}
