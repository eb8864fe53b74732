/*
 * Shows a character stat panel that slides in from the left or the right and slides out before
 * switching to another character. SetActiveCharacterIndex requests a character. When the panel is
 * hidden it appears at once; otherwise the current panel first slides out (phase 1 to 2, or 3 to
 * 4). Draw runs each frame, advances the slide and, when a slide-out ends, brings in the queued
 * character or hides the panel. RefreshData copies the character's stats into fields, so the panel
 * shows values as they were when it was prepared.
 */
using UnityEngine;

public class InfoWindowScript {
	
	/// <summary>
	/// Holds the index into GameScript.GameCharacters being drawn, or -1. The Next fields hold the
	/// request that takes effect after a slide-out.
	/// </summary>
	int CharacterIndex = -1;
	int NextCharacterIndex = -1;
	public Vector3 Pos = new Vector3(0f, 0f, 1f);
	/// <summary>
	/// Phase values: 0 hidden, 1 shown on the left, 3 shown on the right, 2 sliding out left, 4
	/// sliding out right.
	/// </summary>
	int Phase;
	int NextPhase;
	float NextY;
	int FaceID;
	int CadreSpr;
	
	string Sname = string.Empty;
	string Sclass = string.Empty;
	
	int Hp;
	int Max_Hp;
	int Level;
	int Ap;
	int MaxAP;
	int MoveCostAp;
	
	int Str;
	int Def;
	int Dex;
	int Intel;
	int Luk;
	int Sth;
	int Awr;
	int Spd;
	int Exp;
	int SoulfighterTurn;
	
	public InfoWindowScript()
	{
	}

	/// <summary>
	/// The result is true if the character is either displayed or queued. This lets callers avoid
	/// re-requesting the same character.
	/// </summary>
	public bool IsThisCharacterIndexActive(int index)
	{
		if(NextCharacterIndex == index || CharacterIndex == index)
			return true;
		
		return false;
	}
	
	public void RefreshData()
	{
		CharacterDataScript.CharacterID cid = GameScript.GameCharacters[CharacterIndex].ID;
		// The portrait frame is sprite 80 for the Friend side and 81 for any other side.
		if((GameScript.GameCharacters[CharacterIndex].SIDE == CharacterDataScript.Side.Friend))
			CadreSpr = 80;
		else
			CadreSpr = 81;
		FaceID = CharacterDataScript.GetFace(cid);
		Sname = CharacterDataScript.GetName(cid);
		Sclass = CharacterDataScript.GetClassName(cid);
		
		Hp = GameScript.GameCharacters[CharacterIndex].HP;
		Max_Hp = GameScript.GameCharacters[CharacterIndex].MAX_HP;
		Level = GameScript.GameCharacters[CharacterIndex].LVL;
		Exp = GameScript.GameCharacters[CharacterIndex].EXP;
		Ap = GameScript.GameCharacters[CharacterIndex].AP;
		MaxAP = GameScript.GameCharacters[CharacterIndex].MAX_AP;
		Str = GameScript.GameCharacters[CharacterIndex].STR;
		Def = GameScript.GameCharacters[CharacterIndex].DEF;
		Dex = GameScript.GameCharacters[CharacterIndex].DEX;
		Intel = GameScript.GameCharacters[CharacterIndex].INT;
		Luk = GameScript.GameCharacters[CharacterIndex].LUK;
		Awr = GameScript.GameCharacters[CharacterIndex].AWR;
		Spd = GameScript.GameCharacters[CharacterIndex].SPD;
		Sth = GameScript.GameCharacters[CharacterIndex].STH;
		MoveCostAp = GameScript.GameCharacters[CharacterIndex].MoveCostAP;
	}
	
	/// <summary>
	/// Places the panel just off screen on its entry side, then caches the stats of the new
	/// CharacterIndex.
	/// </summary>
	void PreparePos()
	{
		switch(Phase)
		{
		case 0:
			break;
		case 1:
			Pos.x = -500f;
			break;
		case 3:
			Pos.x = 1780f;
			break;
		}
		
		RefreshData();
	}
	
	/// <summary>
	/// side 0 slides the panel in from the left. Any other value slides it in from the right at x
	/// 782.
	/// </summary>
	public void SetActiveCharacterIndex(int n, int side, float y)
	{
		NextCharacterIndex = n;
		NextY = y;
		if(side == 0)
			NextPhase = 1;
		else
			NextPhase = 3;
		
		// An index below 0 while hidden keeps the panel hidden.
		if(Phase == 0)
		{
			CharacterIndex = NextCharacterIndex;
			if(CharacterIndex<0)
				return;
			
			Phase = NextPhase;
			Pos.y = y;
			PreparePos();
		}
		else
		{
			if(Phase == 1)
				Phase = 2;
			if(Phase == 3)
				Phase = 4;
		}
	}
	
	public void Init()
	{
		CharacterIndex = NextCharacterIndex = -1;
		Phase = 0;
	}
	
	/// <summary>
	/// Draws a tx-by-ty frame with stretched edges and fixed corners. Inside it go the portrait,
	/// name, class, HP, AP, move cost, eight stats, level, and the HP and experience bars.
	/// </summary>
	void BuildWindow(SpriteRenderer s, float tx, float ty)
	{
		s.SetRenderingParametersIndex(0);

		s.Insert2DSprite32Custom(Pos, tx, ty, 64);
		s.Insert2DSprite32Custom(Pos + new Vector3(-4f, 4f, 0f), -1f, ty, 56);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx -8f, 4f, 0f), -1f, ty, 57);
		s.Insert2DSprite32Custom(Pos + new Vector3(4f, -4f, 0f), tx, -1f, 62);
		s.Insert2DSprite32Custom(Pos + new Vector3(4f, ty -8f, 0f), tx, -1f, 63);
		s.Insert2DSprite32Custom(Pos + new Vector3(-4f, -2f, 0f), -1f, -1f, 58);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx -34f, -2f, 0f), -1f, -1f, 59);
		s.Insert2DSprite32Custom(Pos + new Vector3(-5f, ty -30f, 0f), -1f, -1f, 60);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx -31f, ty -31f, 0f), -1f, -1f, 61);
		
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(Pos + new Vector3(60f, 52f, 0f), new Vector3(0.9f, 0.9f, 1f), CadreSpr);
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(Pos + new Vector3(60f, 52f, 0f), new Vector3(1.35f, 1.35f, 1f), new Color32(128, 128, 128, 255), 109, FaceID);
		// At 0 HP, a half-transparent face image is laid over the portrait.
		if(Hp == 0)
			s.Insert2DFace32(Pos + new Vector3(60f, 52f, 0f), new Vector3(1.35f, 1.35f, 1f), new Color32(128, 128, 128, 127), 109, 63);
		s.SetRenderingParametersIndex(0);
		s.Insert2DFont32(0, Pos + new Vector3(160f, 24f, 0f), new Vector3(1f, 1f, 1f), new Color32(255, 255, 255, 240), new Color32(192, 192, 192, 240), Sname, FontStyle.Bold, false);
		s.Insert2DSprite32(Pos + new Vector3(160f, 52f, 0f), 65);
		s.Insert2DSprite32(Pos + new Vector3(400f, 52f, 0f), 66);
		s.Insert2DSprite32(Pos + new Vector3(175f, 88f, 0f), 67);
		s.Insert2DSprite32(Pos + new Vector3(300f, 88f, 0f), 69);
		s.Insert2DSprite32(Pos + new Vector3(370f, 88f, 0f), 70);
		s.Insert2DSprite32(Pos + new Vector3(165f, 104f, 0f), 71);
		s.Insert2DSprite32(Pos + new Vector3(8f, 200f, 0f), 68);
		
		s.Insert2DFont32(0, Pos + new Vector3(60, 149f, 0f), new Vector3(0.6f, 0.7f, 1f), new Color32(255, 255, 255, 200), Sclass, FontStyle.Bold, false);
		
		GameScript.AfficheDigit(s, Pos + new Vector3(402f, 74f, 0f), Hp, new Vector3(0.3f, 0.5f, 1f), new Color32(255, 255, 255, 240), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(410f, 74f, 0f), Max_Hp, new Vector3(0.3f, 0.5f, 1f), new Color32(255, 255, 255, 240), 0);
		GameScript.AfficheDigit(s, Pos + new Vector3(240f, 101f, 0f), Ap, new Vector3(0.4f, 0.5f, 1f), new Color32(255, 255, 255, 240), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(255f, 101f, 0f), MaxAP, new Vector3(0.4f, 0.5f, 1f), new Color32(255, 255, 255, 240), 0);
		s.Insert2DSprite32(Pos + new Vector3(242f, 78f, 0f), 66);
		
		GameScript.AfficheDigit(s, Pos + new Vector3(360f, 101f, 0f), MoveCostAp, new Vector3(0.4f, 0.5f, 1f), new Color32(255, 255, 0, 240), 1);
		
		GameScript.AfficheDigit(s, Pos + new Vector3(285f, 128f, 0f), Str, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(285f, 158f, 0f), Dex, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(285f, 188f, 0f), Luk, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(285f, 218f, 0f), Awr, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		
		GameScript.AfficheDigit(s, Pos + new Vector3(408f, 128f, 0f), Def, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(408f, 158f, 0f), Intel, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(408f, 188f, 0f), Sth, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		GameScript.AfficheDigit(s, Pos + new Vector3(408f, 218f, 0f), Spd, new Vector3(0.5f, 0.5f, 1f), new Color32(255, 255, 255, 200), 2);
		
		GameScript.AfficheDigit(s, Pos + new Vector3(40f, 188f, 0f), Level, new Vector3(0.6f, 0.7f, 1f), new Color32(255, 255, 255, 240), 0);
		
		// p is the filled part of a 163 px HP bar, and a dark box covers the rest. For Hp 30 of
		// Max_Hp 60, p = 81, so the box starts 118 px right of the bar sprite and is 85 px wide.
		// At full HP, p = 163 and no box is drawn.
		int p = (163 * Hp) / Max_Hp;
		if(163-p>0)
		{
			s.SetRenderingParametersIndex(3);
			s.Insert2DBox(Pos+new Vector3(160f, 52f, 0f) + new Vector3(37+p, 8f, 0f), 166-p, 16f, new Color(0f, 0f, 0f, 0.75f));
		}
		
		// Experience fills 128 px per 1000 points, so 500 points give 64 px. Any positive
		// experience shows at least 1 px, even 5 points, which would otherwise round to 0.
		int pex = Exp*128/1000;
		if(pex==0 && Exp>0)
			pex = 1;
		if(pex>0)
		{
			s.SetRenderingParametersIndex(3);
			s.Insert2DBox(Pos+new Vector3(16f, 204f, 0f), pex, 12f, new Color(1f, 0.75f, 0f, 0.8f));
		}
		s.SetRenderingParametersIndex(0);
	}

	public void Draw(SpriteRenderer s, float dt)
	{
		switch(Phase)
		{
		case 0:
			break;
		case 1:
			// The panel eases toward 58 and is clamped at 48 once it passes. The panel eases
			// toward 772 and is clamped at 782 once it passes.
			Pos.x = Mathf.Lerp(Pos.x, 58f, dt*8f);
			if(Pos.x>=48f)
				Pos.x = 48f;
			break;
		case 3:
			Pos.x = Mathf.Lerp(Pos.x, 772f, dt*8f);
			if(Pos.x<=782f)
				Pos.x = 782f;
			break;
		case 2:
			// The exit targets lie 10 px beyond the thresholds of -500 and 1780, so the eased
			// slide-out finishes in finite time.
			Pos.x = Mathf.Lerp(Pos.x, -510f, dt*16f);
			if(Pos.x<=-500f)
			{
				// The queued character replaces the current one only after the old panel is off
				// screen. A negative index hides the panel.
				CharacterIndex = NextCharacterIndex;
				if(CharacterIndex<0)
					Phase = 0;
				else
				{
					Phase = NextPhase;
					Pos.y = NextY;
					PreparePos();
				}
			}
			break;
		case 4:
			Pos.x = Mathf.Lerp(Pos.x, 1790f, dt*16f);
			if(Pos.x>=1780f)
			{
				CharacterIndex = NextCharacterIndex;
				if(CharacterIndex<0)
					Phase = 0;
				else
				{
					Phase = NextPhase;
					Pos.y = NextY;
					PreparePos();
				}
			}
			break;
		}
		
		// BuildWindow runs only while a character is set. After Init, or after a slide-out to -1,
		// nothing is drawn.
		if(CharacterIndex>=0)
			BuildWindow(s, 450f, 238f);
		
	}	
}
