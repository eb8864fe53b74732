/*
 * Shows a detail panel for one item, either an item on the board (mode 0) or an item carried by
 * the selected unit (any other mode). Phase drives the panel: 0 hidden, 1 shown on the left, 3
 * shown on the right, 2 and 4 sliding out left or right. SetActiveItemIndex requests an item, and
 * Draw, called each frame, moves the panel and draws it. A request made while a panel is shown
 * first slides the old panel out. PreparePos then places the new one off screen on its side and
 * RefreshData caches its texts, so drawing reads only the cached strings.
 */
using UnityEngine;
using System;

public class InfoItemWindowScript {
	
	/// <summary>
	/// Holds the item index currently drawn, or -1 when none is. NextItemIndex holds the index
	/// requested to replace it after the slide-out.
	/// </summary>
	int ItemIndex = -1;
	int NextItemIndex = -1;
	int ItemMode;
	ItemDataScript.ItemID CurrentItemID;
	
	public Vector3 Pos = new Vector3(0f, 0f, 1f);
	int Phase;
	int NextPhase;
	float NextY;
	
	int ImageID;
	
	string Sname = string.Empty;
	/// <summary>
	/// Holds up to two profile lines split on '@'. BuildWindow skips the second when it is null.
	/// </summary>
	string[] Sprofile = new string[2];
	string Svalue = string.Empty;
	string Stype = string.Empty;
	string Snb = string.Empty;
	
	int CadreSpr;
	
	public InfoItemWindowScript()
	{
	}
	
	/// <summary>
	/// Copies characters from start up to the next '@' or the end of the string into Sprofile[n].
	/// It returns the index just past that '@', which is where the next segment starts.
	/// </summary>
	int getSTR(int n, int start, string str)
	{
		string ret = string.Empty;
		int Length = str.Length;
		bool searching = true;
		while(start<Length && searching)
		{
			if(str[start]=='@')
			{
				searching = false;
				start++;
			}
			else
			{
				ret += str[start];
				start++;
			}
		}
		Sprofile[n] = ret;
		return start;
	}

	/// <summary>
	/// Sets one Sprofile entry per '@'-separated segment. For example, "A@B" gives {"A","B"}, while
	/// "A" gives {"A", null}.
	/// </summary>
	void PrepareProfile(string msg)
	{
		int nb = 1;
		Sprofile[0] = Sprofile[1] = null;
		for(int i=0; i<msg.Length; i++)
			if(msg[i]=='@')
				nb++;
		int start = 0;
		for(int a=0; a<nb; a++)
			start = getSTR(a, start, msg);
	}
	
	/// <summary>
	/// A queued index matches in any mode. The displayed index matches only in its own mode.
	/// </summary>
	public bool IsThisItemActiveIndex(int index, int i_mode)
	{
		if(NextItemIndex == index || (ItemIndex == index && ItemMode == i_mode))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Mode 0 reads the board item list. Other modes read the carried items of the unit selected on
	/// the board. Language values 0, 1 and 2 fill the same fields with their own labels, and any
	/// other value leaves the previous texts in place.
	/// </summary>
	void RefreshData()
	{
		if(ItemMode == 0)
		{
			CurrentItemID = GameScript.BoardItem[ItemIndex].ID;
			CadreSpr = 39;
			
			ImageID = ItemDataScript.GetImage(CurrentItemID);
			Sname = ItemDataScript.GetName(CurrentItemID);
			Snb = "x"+GameScript.BoardItem[ItemIndex].Nb;
			// The value is the unit value times the count, and resale is half of it by integer
			// division. For example, 5 G times 3 gives 15 G with a resale of 7 G.
			int Value = ItemDataScript.GetValue(CurrentItemID) * GameScript.BoardItem[ItemIndex].Nb;
			
			if(GameController.CurrentLanguage == 0)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
				{
					Svalue = "Value: " + Value + " G (Resale: " + (Value/2) + " G)";
					// In mode 0 a negative total is shown as unknown instead of as a number.
					if(Value<0)
						Svalue = "Value: ?? (Resale: ??)";
				}
				else
					Svalue = "Value: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "Type: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
			if(GameController.CurrentLanguage == 1)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
				{
					Svalue = "価値: " + Value + " G (再販売: " + (Value/2) + " G)";
					if(Value<0)
						Svalue = "価値: ?? (再販売: ??)";
				}
				else
					Svalue = "価値: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "タイプ: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
			if(GameController.CurrentLanguage == 2)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
				{
					Svalue = "Valeur: " + Value + " G (Revente: " + (Value/2) + " G)";
					if(Value<0)
						Svalue = "Valeur: ?? (Revente: ??)";
				}
				else
					Svalue = "Valeur: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "Type: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
		}
		else
		{
			CurrentItemID = GameScript.GameCharacters[GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex].CarryItemsID[ItemIndex];
			int nb = GameScript.GameCharacters[GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex].CarryItemsNB[ItemIndex];
			
			CadreSpr = 39;
			
			ImageID = ItemDataScript.GetImage(CurrentItemID);
			Sname = ItemDataScript.GetName(CurrentItemID);
			Snb = "x"+nb;
			int Value = ItemDataScript.GetValue(CurrentItemID) * nb;
			
			if(GameController.CurrentLanguage == 0)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
					Svalue = "Value: " + Value + " G (Resale: " + (Value/2) + " G)";
				else
					Svalue = "Value: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "Type: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
			if(GameController.CurrentLanguage == 1)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
					Svalue = "価値: " + Value + " G (再販売: " + (Value/2) + " G)";
				else
					Svalue = "価値: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "タイプ: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
			if(GameController.CurrentLanguage == 2)
			{
				if(CurrentItemID != ItemDataScript.ItemID.I_GoldBag)
					Svalue = "Valeur: " + Value + " G (Revente: " + (Value/2) + " G)";
				else
					Svalue = "Valeur: " + Value + " G";

				PrepareProfile(ItemDataScript.GetProfile(CurrentItemID));
				Stype = "Type: " + ItemDataScript.GetTypeS(CurrentItemID);
			}
		}
	}

	/// <summary>
	/// Places the panel just off screen on the side it will slide in from, then reloads its texts
	/// for the new ItemIndex.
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
	/// side 0 means left and any other value means right. ItemMode takes effect at once, even while
	/// an old panel is still sliding out.
	/// </summary>
	public void SetActiveItemIndex(int index, int side, float y, int i_mode=0)
	{
		ItemMode = i_mode;
		NextItemIndex = index;
		NextY = y;
		if(side==0)
			NextPhase = 1;
		else
			NextPhase = 3;
		
		// When the panel is hidden, the request is shown at once. An index below 0 leaves it
		// hidden.
		if(Phase == 0)
		{
			ItemIndex = NextItemIndex;
			if(ItemIndex<0)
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
		ItemIndex = NextItemIndex = -1;
		Phase = 0;
	}
	
	/// <summary>
	/// Builds a tx-by-ty frame from a stretched fill, four edge pieces sized to one side each, and
	/// four fixed corners. It then draws the item icon, name, count, type, value and profile lines
	/// at fixed offsets inside the frame.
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
		s.Insert2DSprite32(Pos + new Vector3(40f, 40f, 0f), new Vector3(1f, 1f, 1f), CadreSpr);
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(Pos + new Vector3(40f, 40f, 0f), new Vector3(1f, 1f, 1f), new Color32(128, 128, 128, 255), 110, ImageID);
		s.SetRenderingParametersIndex(0);
		s.Insert2DFont32(0, Pos + new Vector3(tx/2, 28f, 0f), new Vector3(0.9f, 1f, 1f), new Color32(255, 255, 255, 240), new Color32(192, 192, 192, 240), Sname, FontStyle.Bold, true);
		s.Insert2DFont32(0, Pos + new Vector3(tx-48, 20f, 0f), new Vector3(0.9f, 0.9f, 1f), new Color32(255, 255, 255, 240), new Color32(192, 192, 192, 240), Snb, FontStyle.Normal, true);
		
		s.Insert2DFont32(0, Pos + new Vector3(tx/2, 60f, 0f), new Vector3(0.6f, 0.6f, 1f), new Color32(255, 255, 255, 200), new Color32(192, 192, 192, 200), Stype, FontStyle.Normal, true);
		s.Insert2DFont32(0, Pos + new Vector3(tx/2, 80f, 0f), new Vector3(0.6f, 0.6f, 1f), new Color32(255, 255, 255, 200), new Color32(192, 192, 192, 200), Svalue, FontStyle.Normal, true);
		
		s.Insert2DSprite32(Pos+new Vector3(tx/2f, 118f, 0f), new Vector3(0.5f, 0.4f, 1f), 90);
		
		s.Insert2DFont32(0, Pos + new Vector3(tx/2, 138f, 0f), new Vector3(0.7f, 0.7f, 1f), new Color32(255, 192, 0, 200), new Color32(255, 192, 0, 200), Sprofile[0], FontStyle.Normal, true);
		if(Sprofile[1] != null)
			s.Insert2DFont32(0, Pos + new Vector3(tx/2, 162f, 0f), new Vector3(0.7f, 0.7f, 1f), new Color32(255, 192, 0, 200), new Color32(255, 192, 0, 200), Sprofile[1], FontStyle.Normal, true);
	}
	
	public void Draw(SpriteRenderer s, float dt)
	{
		switch(Phase)
		{
		case 0:
			break;
		case 1:
			// The panel eases toward 58 and is clamped at 48 once it passes. From -500 with dt =
			// 1/60, the first frame reaches about -425.6.
			Pos.x = Mathf.Lerp(Pos.x, 58f, dt*8f);
			if(Pos.x>=48f)
				Pos.x = 48f;
			break;
		case 3:
			// The panel comes in from 1780, eases toward 772 and stops at 782 once it crosses that
			// value.
			Pos.x = Mathf.Lerp(Pos.x, 772f, dt*8f);
			if(Pos.x<=782f)
				Pos.x = 782f;
			break;
		case 2:
			// The target lies 10 px past the threshold, so the eased slide-out ends in finite
			// time.
			Pos.x = Mathf.Lerp(Pos.x, -510f, dt*16f);
			if(Pos.x<=-500f)
			{
				ItemIndex = NextItemIndex;
				if(ItemIndex<0)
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
			if(Pos.x>=1780)
			{
				ItemIndex = NextItemIndex;
				if(ItemIndex<0)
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
		
		// Nothing is drawn while no item is set, including during phase 0.
		if(ItemIndex>=0)
			BuildWindow(s, 450f, 238f);
		
	}	
}
