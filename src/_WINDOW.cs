/*
 * Draws in-game UI windows into sprite renderers every frame and turns mouse and pad input into
 * choices stored in shared static state. ItemsWindowScript lists the selected board unit's carried
 * items. It slides in and out through SetDestX and the state machine in Run. In each Run,
 * BuildWindow lets DisplayItem record the row under the cursor, which the next Run turns into a
 * choice. It then writes the chosen item, action and count into ItemBuilderScript statics and
 * reports them through Run's return value. SkillNameWindowScript is a sliding attack banner,
 * StatusNameWindowScript draws a snapshot of a unit's stats, and WindowButtonScript buttons
 * register in GameScript.AllWindowButtons, track their own hover and click in Update, and are
 * polled by the windows.
 */
using UnityEngine;

public class ItemsWindowScript
{
	/// <summary>
	/// Row index taken from MouseOverOnChoice once the 0.1 s debounce allows it; -1 means no row.
	/// </summary>
	public int CurrentChoice = -1;
	/// <summary>
	/// Written by DisplayItem while drawing and read by the following Run, so hover reaches
	/// CurrentChoice one frame late.
	/// </summary>
	int MouseOverOnChoice = -1;
	/// <summary>
	/// Parallel to ButtonAction: entry i is the action that button i triggers when clicked.
	/// </summary>
	ItemBuilderScript.Action[] ActionButton = new ItemBuilderScript.Action[2];
	WindowButtonScript[] ButtonAction = new WindowButtonScript[2];
	int gamecharacterindex = -1;

	/// <summary>
	/// Sets the label, action, enabled state and visibility of the two action buttons from the type
	/// of the chosen carried item. It falls back to the Item layout (USE/GIVE) when no item is
	/// chosen or the type matches none of the four tests.
	/// </summary>
	void PrepareTextButton()
	{
		int type=0;
		if(ItemBuilderScript.Current_IndexItemCarry>=0)
		{
			ItemDataScript.Type itype=ItemDataScript.GetType(GameScript.GameCharacters[gamecharacterindex].CarryItemsID[ItemBuilderScript.Current_IndexItemCarry]);
			if(itype==ItemDataScript.Type.Item) type=0;
			if(itype==ItemDataScript.Type.Accessory) type=1;
			if(itype==ItemDataScript.Type.Gold) type=2;
			if(itype==ItemDataScript.Type.Weapon) type=3;
		}
		
		switch(type)
		{
			case 0:
				ActionButton[0]=ItemBuilderScript.Action.USE;
				ActionButton[1]=ItemBuilderScript.Action.GIVE;
				ButtonAction[0].SetLabel(AllTextScript.TXT.USE);
				ButtonAction[1].SetLabel(AllTextScript.TXT.GIVE);
				
				ButtonAction[0].SetEnabled ( true );
				ButtonAction[1].SetEnabled ( true );
				ButtonAction[0].SetDisplayed ( true );
				ButtonAction[1].SetDisplayed ( true );
			break;
			
			case 1:
				ActionButton[0]=ItemBuilderScript.Action.USE;
				ActionButton[1]=ItemBuilderScript.Action.GIVE;
				ButtonAction[0].SetLabel(AllTextScript.TXT.USE);
				ButtonAction[1].SetLabel(AllTextScript.TXT.GIVE);
				
				// Accessories show USE but cannot use it; only GIVE is active.
				ButtonAction[0].SetEnabled ( false );
				ButtonAction[1].SetEnabled ( true );
				ButtonAction[0].SetDisplayed ( true );
				ButtonAction[1].SetDisplayed ( true );
			break;
			
			case 2:
				ActionButton[0]=ItemBuilderScript.Action.GIVEx5;
				ActionButton[1]=ItemBuilderScript.Action.GIVEx10;
				ButtonAction[0].SetLabel(AllTextScript.TXT.GIVEx5);
				ButtonAction[1].SetLabel(AllTextScript.TXT.GIVEx10);
				
				ButtonAction[0].SetEnabled ( false );
				ButtonAction[1].SetEnabled ( false );
				ButtonAction[0].SetDisplayed ( true );
				ButtonAction[1].SetDisplayed ( true );
				
				// Each gold give button is enabled only when the stack covers its amount; with n=7
				// only GIVEx5 is enabled, with n=3 neither is.
				int n=GameScript.GameCharacters[gamecharacterindex].CarryItemsNB[ItemBuilderScript.Current_IndexItemCarry];
				if(n>=5) ButtonAction[0].SetEnabled ( true );
				if(n>=10) ButtonAction[1].SetEnabled ( true );
			break;
			
			case 3:
				ActionButton[0]=ItemBuilderScript.Action.EQUIP;
				ActionButton[1]=ItemBuilderScript.Action.GIVE;
				ButtonAction[0].SetLabel(AllTextScript.TXT.EQUIP);
				ButtonAction[1].SetLabel(AllTextScript.TXT.GIVE);
				
				ButtonAction[0].SetEnabled ( true );
				ButtonAction[1].SetEnabled ( true );
				ButtonAction[0].SetDisplayed ( true );
				ButtonAction[1].SetDisplayed ( true );
				// The weapon already equipped keeps its EQUIP button disabled.
				if(GameScript.GameCharacters[gamecharacterindex].CurrentWeaponIndex==ItemBuilderScript.Current_IndexItemCarry)
					ButtonAction[0].SetEnabled ( false );
				
			break;
		}
	}
	
	/// <summary>
	/// Pos is the window's top-left corner and eases toward Dest in Run.
	/// </summary>
	Vector3	Pos,Dest;
	SpriteRenderer	s;
	
	public bool	Enable;
	
	/// <summary>
	/// Input debounce timer in seconds; actions wait until it has run down to 0.
	/// </summary>
	float	DelayCpt;
	/// <summary>
	/// -1 idle and not drawn, 0 sliding in, 1 sliding out, 2 accepting input.
	/// </summary>
	public	int	State;
	
	float	TxWin,TyWin;
	
	WindowButtonScript	ButtonBack;
	
	/// <summary>
	/// Must run before SetDestX and Run: it parks the window off-screen at x=-1024 in the idle
	/// state, caches the selected unit's character index and creates the Back button. It also
	/// creates two hidden, disabled action buttons, and every one of these registers itself in
	/// GameScript.AllWindowButtons.
	/// </summary>
	public void Init(float y,SpriteRenderer sp)
	{
		Pos=Dest=new Vector3(-1024,y,1);
		s=sp;
		DelayCpt=0.1f;
		State=-1;
		
		TxWin=600;
		TyWin=400;

		ButtonBack=new WindowButtonScript(Vector3.zero,AllTextScript.TXT.BACK);
		
		gamecharacterindex=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		
		for(int n=0;n<2;n++)
		{
			ButtonAction[n]=new WindowButtonScript(Vector3.zero,string.Empty);
			ButtonAction[n].SetDisplayed ( false );
			ButtonAction[n].SetEnabled ( false );
		}
	}
	
	/// <summary>
	/// A positive x slides the window in with a sound, state 0; zero or negative slides it out,
	/// state 1, and the arrival releases its buttons.
	/// </summary>
	public	void	SetDestX(float x)
	{
		Dest.x=x;
		State=1;
		
		if(x>0)
		{
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit,0.5f,0.7f,0.25f);
			State=0;
		}
	}
	
	/// <summary>
	/// An item is selectable when the waypoint AP left covers its AP cost and the stack count is
	/// above 0. If the character's HP is 0 or less, the item must also be usable when dead.
	/// Example: 3 AP left and a cost of 4 gives false.
	/// </summary>
	bool IsValidForSelection(int n)
	{
		int gcindex=GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		ItemDataScript.ItemID iid=GameScript.GameCharacters[gcindex].CarryItemsID[n];
		
		int nb=GameScript.GameCharacters[gcindex].CarryItemsNB[n];
		
		int apneeded=ItemDataScript.GetApNeeded(iid);
		
		bool	Valid=true;
		if(GameScript.GameCharacters[gcindex].HP <= 0 && !ItemDataScript.GetCanBeUsedWhenDead(iid)) Valid=false;
		
		if(GridScript.WayPointLeftAP>=apneeded && nb>0 && Valid)
			return true;
		return false;
	}
	
	/// <summary>
	/// Draws row n at Pos+(20, 20+60n). A valid hovered row or the already chosen item is drawn in
	/// red and shifted 8 px right. Invalid rows are drawn at alpha 60 and cannot take hover.
	/// </summary>
	void DisplayItem(int n,float tx)
	{
		ItemDataScript.ItemID iid=GameScript.GameCharacters[gamecharacterindex].CarryItemsID[n];
		string name=ItemDataScript.GetName(iid);
		int apneeded=ItemDataScript.GetApNeeded(iid);
		int range=ItemDataScript.GetRange(iid);
		int nb=GameScript.GameCharacters[gamecharacterindex].CarryItemsNB[n];
		
		bool Cselect=false;
		bool CanSelect=true;
		
		// The chosen item stays highlighted even if it has since become invalid.
		if((n==CurrentChoice && IsValidForSelection(n)) || n==ItemBuilderScript.Current_IndexItemCarry) Cselect=true;
		
		Vector3 p=Pos;
		p+=new Vector3(20,20,0);
		p+=new Vector3(0,60*n,0);
			
		Color32 ColorLetter=new Color32(255,255,255,255);	
		Color32 ColorFrame=new Color32(64,32,32,160);	
		
		if(Cselect)
		{
			ColorLetter=new Color32(255,32,32,255);	
			ColorFrame=new Color32(255,32,32,160);			
		}
		
		if(!IsValidForSelection(n))
		{
			ColorLetter.a=60;
			ColorFrame.a=60;			
			CanSelect=false;
		}
		
		
		Vector3 offsel=Vector3.zero;
		if(Cselect) offsel.x=8;
		s.SetRenderingParametersIndex(1);
		s.Insert2DFace32(p+new Vector3(30,30,0)+offsel,new Vector3(0.6f,0.6f,1),
			ColorLetter,110,ItemDataScript.GetImage(iid));
	
		
		s.SetRenderingParametersIndex(0);
		s.Insert2DFont32(0,p+new Vector3(60,20,0)+offsel,new Vector3(0.8f,0.9f,1),ColorFrame,name,FontStyle.Bold);
		
		// AP cost, range and count are placed at x 370/450/530, inside the 60-wide column bands
		// that BuildWindow draws at 360/440/520.
		GameScript.AfficheDigit(s,p+new Vector3(370,40,0),apneeded,new Vector3(0.8f,0.9f,1),ColorFrame,1);
		GameScript.AfficheDigit(s,p+new Vector3(450,40,0),range,new Vector3(0.8f,0.9f,1),ColorFrame,1);
		GameScript.AfficheDigit(s,p+new Vector3(530,40,0),nb,new Vector3(0.5f,0.9f,1),ColorFrame,1);
		
		// The hover test runs only in control mode 0 and covers the full window width tx by the 60
		// px row height.
		if(GameController.DataOption.ControlMode==0)
		if(TheJoyScript.MousePosition.x>=p.x && TheJoyScript.MousePosition.x<=p.x+tx 
		&& CanSelect)
		if(TheJoyScript.MousePosition.y>=p.y && TheJoyScript.MousePosition.y<=p.y+60)
		{
			MouseOverOnChoice=n;
		}
	}
	
	/// <summary>
	/// Draws the background, column bands, edges, corners and title. It then draws one row per slot
	/// whose count is 0 or more (negative counts are skipped), and repositions the Back button and
	/// the action buttons.
	/// </summary>
	void BuildWindow(float tx,float ty)
	{
		s.SetRenderingParametersIndex(0);
		
		
		s.Insert2DSprite32Custom(Pos,tx,ty,55);// fond
		
		s.SetRenderingParametersIndex(3);
		
		s.Insert2DBox(Pos+new Vector3(349,4,0),3,ty-12,new Color(0,0,0,0.5f));
		s.Insert2DBox(Pos+new Vector3(360,0,0),60,ty,new Color(0,0,0,0.1f));
		
		s.Insert2DBox(Pos+new Vector3(429,4,0),3,ty-20,new Color(0,0,0,0.5f));
		s.Insert2DBox(Pos+new Vector3(440,0,0),60,ty,new Color(0,0,0,0.1f));
		
		s.Insert2DBox(Pos+new Vector3(509,4,0),3,ty-20,new Color(0,0,0,0.5f));
		s.Insert2DBox(Pos+new Vector3(520,0,0),60,ty,new Color(0,0,0,0.1f));
			
		
		s.SetRenderingParametersIndex(0);
		
		
		s.Insert2DSprite32Custom(Pos+new Vector3(-4,4,0),-1,ty,47);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-8,4,0),-1,ty,48);
		
		s.Insert2DSprite32Custom(Pos+new Vector3(4,-4,0),tx,-1,49);
		s.Insert2DSprite32Custom(Pos+new Vector3(8,ty-8,0),tx,-1,50);

		s.Insert2DSprite32Custom(Pos+new Vector3(-2,-2,0),-1,-1,51);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-21,-2,0),-1,-1,52);
		s.Insert2DSprite32Custom(Pos+new Vector3(-2,ty-17,0),-1,-1,53);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-17,ty-17,0),-1,-1,54);
		
		s.Insert2DSprite32Custom(Pos+new Vector3(-6,-90,0),tx+16,-1,106);// title
		
		// Clearing the hover first means a frame with no row under the cursor leaves -1, which Run
		// then takes as deselection.
		if(GameController.DataOption.ControlMode==0)
			MouseOverOnChoice=-1;
		
		for(int n=0;n<GameScript.GameCharacters[gamecharacterindex].CarryItemsID.Length;n++)
		{
			if(GameScript.GameCharacters[gamecharacterindex].CarryItemsNB[n]>=0)
				DisplayItem(n,tx);
		}
		
		
		if(ButtonBack != null) ButtonBack.SetPos(Pos+new Vector3(tx-150,ty-20,0));
		
		// Action buttons sit under GameScript.InfoItemWindow, 280 px apart, and are only placed
		// once an item has been chosen.
		Vector3 p=GameScript.InfoItemWindow.Pos+new Vector3(20,210,0);
		
		if(ItemBuilderScript.Current_IndexItemCarry>=0)
		for(int nb=0;nb<2;nb++)
		{
			if(ButtonAction[nb] != null) ButtonAction[nb].SetPos(p);
			p+=new Vector3(280,0,0);
		}
	}
	
	void RunJoy(float dt)
	{
	}
	
	/// <summary>
	/// Returns -1 for nothing, 1 when the window is exited, and 2 when an action button was
	/// pressed; in that case ItemBuilderScript holds the action and count. The idle state returns
	/// before drawing, so an idle window is invisible.
	/// </summary>
	public	int	Run(float dt)
	{
		int	re=-1;
		
		DelayCpt-=dt;
		if(DelayCpt<=0) DelayCpt=0;
		
		switch(State)
		{
			case -1:return re;
			
			case 0:
				// t=dt*16 gives frame-based easing; within 2 units the position snaps to Dest and
				// input is enabled.
				Pos=Vector3.Lerp(Pos, Dest, dt*16);
				if(Vector3.Distance(Pos,Dest)<2)
				{
					Pos=Dest;
					State=2;
					MouseOverOnChoice=-1;
				}
			break;
			
			
			case 1:
				Pos=Vector3.Lerp(Pos, Dest, dt*16);
				if(Vector3.Distance(Pos,Dest)<2)
				{
					Pos=Dest;
					State=-1;
					// Unregisters every button from the global array once the slide-out ends;
					// later Runs stay in the idle state and never reach these fields.
					ButtonBack.Remove();
					ButtonBack=null;
					for(int n=0;n<2;n++)
					{
						if(ButtonAction[n] != null)
						{
							ButtonAction[n].Remove();
							ButtonAction[n]=null;
						}
					}
				}
			break;
			
			case 2:
				RunJoy(dt);
				
				// A hover change takes precedence, so a click counts only on a frame where the
				// hovered row did not change and the debounce has elapsed.
				if(MouseOverOnChoice!=CurrentChoice && DelayCpt<=0)
				{
					CurrentChoice = MouseOverOnChoice;
					if(CurrentChoice>=0) GameController.PlayExtra2D(GameController.GCO.Sound_Change,0.5f,1f,0f);
					DelayCpt=0.1f;
				}
				else
				if(CurrentChoice>=0 && (TheJoyScript.JoyButton&(uint)16)!=0 && DelayCpt <= 0)
				{
					DelayCpt=0.1f;
					// The press is flagged in JoyRebond here, as WindowButtonScript also does when
					// it reports a click.
					TheJoyScript.JoyRebond|=TheJoyScript.JOY_A;
				
					// Clicking the row that is already chosen does nothing more.
					if(CurrentChoice!=ItemBuilderScript.Current_IndexItemCarry)
					{
						ItemBuilderScript.Current_IndexItemCarry = CurrentChoice;
					
						GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort,1,1,0);
					
						GameScript.InfoItemWindow.SetActiveItemIndex(CurrentChoice,1,250,1);
						// PrepareTextButton reads Current_IndexItemCarry, so it must run after the
						// assignment above.
						PrepareTextButton();
					}
				}

				// Bit 32 or the Back button exits. Exit is checked before the action buttons, so
				// it wins if both happen in one frame.
				bool ExitCondition=false;
				if((TheJoyScript.JoyButton&(uint)32)!=0) ExitCondition=true;
				if(ButtonBack.GetCliked()) ExitCondition=true;
				
				int IndexOfButtonAction=-1;
				if(ButtonAction[0].GetCliked()) IndexOfButtonAction=0;
				// If both buttons report a click, button 1 wins because it is tested last.
				if(ButtonAction[1].GetCliked()) IndexOfButtonAction=1;
				
				
				if(ExitCondition) 
				{
					TheJoyScript.JoyRebond|=(uint)32; // esc
					TheJoyScript.JoyRebond|=(uint)16;
					GameController.PlayExtra2D(GameController.GCO.Sound_Back,0.5f,1f,0);
					re=1;
				}
				else
				if(IndexOfButtonAction>=0)
				{
					TheJoyScript.JoyRebond|=(uint)16; 
					TheJoyScript.JoyRebond|=(uint)(1<<8);
					
					ItemBuilderScript.Current_ItemAction=ActionButton[IndexOfButtonAction];
					// The count defaults to 1; the gold give actions set it to 5 or 10.
					ItemBuilderScript.Current_ItemCarryNb=1;
					if(ItemBuilderScript.Current_ItemAction==ItemBuilderScript.Action.GIVEx10) ItemBuilderScript.Current_ItemCarryNb=10;
					if(ItemBuilderScript.Current_ItemAction==ItemBuilderScript.Action.GIVEx5) ItemBuilderScript.Current_ItemCarryNb=5;
					
					GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort,1,1,0);
					
					re=2;
				}	
				
			break;
		}
		
		// Drawn in states 0, 1 and 2, including the frame on which the slide-out ends.
		BuildWindow(TxWin,TyWin);
			
		
		return re;
	}
}


// -------------------- skill name and exp
public class SkillNameWindowScript
{
	/// <summary>
	/// The banner slides in from x=-600 to 48 at y=576 and back out to -600.
	/// </summary>
	public Vector3	Pos,Dest;
	int	CurrentAttack;
	int	FaceID;
	int	CadreSpr;
	
	
	/// <summary>
	/// The category icon is sprite 96+category. The WXP gain is read live from
	/// PHASE_play_attack.CurrentWXP at the attack index captured when the banner was shown.
	/// </summary>
	void BuildWindow(SpriteRenderer s,float tx,float ty)
	{
		int category=(int)AttackDataScript.Attacks[CurrentAttack].Category;
		string lname=AttackDataScript.Attacks[CurrentAttack].Name;
		
		s.SetRenderingParametersIndex(0);
		s.Insert2DSprite32Custom(Pos,tx,ty,64);// fond
		
		s.Insert2DSprite32Custom(Pos+new Vector3(-4,4,0),-1,ty,56);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-8,4,0),-1,ty,57);
		
		s.Insert2DSprite32Custom(Pos+new Vector3(4,-4,0),tx,-1,62);
		s.Insert2DSprite32Custom(Pos+new Vector3(4,ty-8,0),tx,-1,63);
		
		s.Insert2DSprite32Custom(Pos+new Vector3(-4,-2,0),-1,-1,58);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-34,-2,0),-1,-1,59);
		s.Insert2DSprite32Custom(Pos+new Vector3(-5,ty-30,0),-1,-1,60);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-31,ty-31,0),-1,-1,61);
		
		s.Insert2DSprite32(Pos+new Vector3(6,8,0),new Vector3(0.5f,0.5f,1),new Color32(255,255,255,255),96+category);
		s.Insert2DFont32(0,Pos+new Vector3(80,32,0),new Vector3(0.8f,0.9f,1),new Color32(255,255,255,255),lname,FontStyle.Bold);
		
		s.Insert2DFont32(0,Pos+new Vector3(290,32,0),new Vector3(0.6f,0.45f,1),new Color32(0,255,0,255),"WXP",FontStyle.Bold,true);
		s.Insert2DFont32(0,Pos+new Vector3(290,46,0),new Vector3(0.6f,0.45f,1),new Color32(0,255,0,255),"+"+PHASE_play_attack.CurrentWXP[CurrentAttackIndex].ToString(),FontStyle.Normal,true);
		
		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(Pos+new Vector3(tx-38,40,0),new Vector3(0.6f,0.6f,1),CadreSpr);
		s.SetRenderingParametersIndex(7);
		s.Insert2DFace32(Pos+new Vector3(tx-38,40,0),new Vector3(0.8f,0.8f,1),new Color32(128,128,128,200),109,FaceID);
		
	}
	
	int	CurrentAttackIndex;
	
	/// <summary>
	/// n indexes AttackDataScript.Attacks. The face and frame come from the attacking unit
	/// AttackBuilderScript.IndexBoardUnit_from; the frame is sprite 80 for Friend-side characters
	/// and 81 otherwise.
	/// </summary>
	public void ShowAttackName(int n)
	{
		Pos=new Vector3(-600,576,1);
		Dest=new Vector3(48,576,1);
		
		CurrentAttack=n;
		FaceID=CharacterDataScript.GetFace(GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex].ID);
		if(GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex].SIDE==CharacterDataScript.Side.Friend) CadreSpr=80;
		else CadreSpr=81;
		
		CurrentAttackIndex=PHASE_play_attack.CurrentAttackPlaying;
	}
	
	/// <summary>
	/// Only retargets the slide; Update keeps drawing while the banner moves off-screen.
	/// </summary>
	public void RemoveAttackName()
	{
		Dest=new Vector3(-600,576,1);
	}
	
	/// <summary>
	/// Eases with t=dt*8 and draws on every call, wherever the banner is.
	/// </summary>
	public void Update(float dt,SpriteRenderer s)
	{
		Pos=Vector3.Lerp(Pos,Dest,dt*8);
		
		BuildWindow(s,410,80);
	}
}


// ----------------------- status name
public class StatusNameWindowScript
{
	string	Sname=string.Empty;
	string	Sclass=string.Empty;
	
	/// <summary>
	/// Copies the stats of board unit cbi; Draw shows this snapshot until GetData is called again.
	/// </summary>
	public void GetData(int cbi)
	{
		int cgi=GameScript.BoardUnit[cbi].GameCharacterInstanceIndex;
		CharacterDataScript.CharacterID cid=GameScript.GameCharacters[cgi].ID;
		
		Sname=CharacterDataScript.GetName(cid);
		Sclass=CharacterDataScript.GetClassName(cid);
		
		Hp=GameScript.GameCharacters[cgi].HP;
		Max_Hp=GameScript.GameCharacters[cgi].MAX_HP;
		Level=GameScript.GameCharacters[cgi].LVL;
		Ap=GameScript.GameCharacters[cgi].AP;
		MaxAP=GameScript.GameCharacters[cgi].MAX_AP;
		MoveCostAp=GameScript.GameCharacters[cgi].MoveCostAP;
	}
	
	int	Hp;
	int	Max_Hp;
	int	Level;
	int	Ap;
	int	MaxAP;
	int	MoveCostAp;
	
	
	/// <summary>
	/// Uses the same frame sprites (47–55) as the items window, then draws the name, HP over max
	/// HP, level, max AP and the move AP cost.
	/// </summary>
	void BuildWindow(Vector3 Pos,SpriteRenderer s,float tx,float ty)
	{
		s.SetRenderingParametersIndex(0);
		
		s.Insert2DSprite32Custom(Pos,tx,ty,55);// fond
		s.Insert2DSprite32Custom(Pos+new Vector3(-4,4,0),-1,ty,47);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-8,4,0),-1,ty,48);
		s.Insert2DSprite32Custom(Pos+new Vector3(4,-4,0),tx,-1,49);
		s.Insert2DSprite32Custom(Pos+new Vector3(8,ty-8,0),tx,-1,50);
		s.Insert2DSprite32Custom(Pos+new Vector3(-2,-2,0),-1,-1,51);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-21,-2,0),-1,-1,52);
		s.Insert2DSprite32Custom(Pos+new Vector3(-2,ty-17,0),-1,-1,53);
		s.Insert2DSprite32Custom(Pos+new Vector3(tx-17,ty-17,0),-1,-1,54);
		
		
		s.SetRenderingParametersIndex(0);
		
		s.Insert2DFont32(0,Pos+new Vector3(24,20,0),new Vector3(1,1,1),new Color32(64,32,32,160),Sname,FontStyle.Bold);
		
		s.Insert2DSprite32(Pos+new Vector3(24,55,0),new Color32(64,150,32,160),73);
		s.Insert2DSprite32(Pos+new Vector3(110,46,0),new Color32(64,150,32,160),66);
		GameScript.AfficheDigit(s,Pos+new Vector3(110,68,0),Hp,new Vector3(0.5f,0.5f,1),new Color32(64,32,32,160),2);
		GameScript.AfficheDigit(s,Pos+new Vector3(124,68,0),Max_Hp,new Vector3(0.4f,0.4f,1),new Color32(64,32,32,160),0);
		
		s.Insert2DSprite32(Pos+new Vector3(180,54,0),new Color32(64,32,32,160),75);// lvl
		GameScript.AfficheDigit(s,Pos+new Vector3(225,69,0),Level,new Vector3(0.7f,0.7f,1),new Color32(64,32,32,160),1);
				
		s.Insert2DSprite32(Pos+new Vector3(26,75,0),new Color32(64,32,32,160),67);
		GameScript.AfficheDigit(s,Pos+new Vector3(72,89,0),MaxAP,new Vector3(0.5f,0.5f,1),new Color32(64,32,32,160),1);
		
		s.Insert2DSprite32(Pos+new Vector3(100,76,0),new Color32(64,32,32,160),69);// AP
		s.Insert2DSprite32(Pos+new Vector3(100,76,0)+new Vector3(70,0,0),new Color32(64,32,32,160),70);// COST AP
		GameScript.AfficheDigit(s,Pos+new Vector3(160,89,0),MoveCostAp,new Vector3(0.5f,0.5f,1),new Color32(200,0,0,160),1);

		s.SetRenderingParametersIndex(0);
	}
	
	/// <summary>
	/// The window size is fixed at 400 by 105.
	/// </summary>
	public void Draw(Vector3 Pos,SpriteRenderer s,float dt)
	{
		BuildWindow(Pos,s,400,105);
	}
}


/// <summary>
/// Each button stores itself in GameScript.AllWindowButtons at the slot given by TotalWindowButton
/// and keeps that slot as Index for Remove.
/// </summary>
public class WindowButtonScript
{
	/// <summary>
	/// Hover glow from 0 to 1 that blends the normal and highlight colours.
	/// </summary>
	float	ButtonOverLight;
	
	string	Label;
	
	int		Index;
	bool	Enabled;
	bool	Displayed;
	bool	MouseOver;
	bool	Clicked;
	
	Vector3	p=Vector3.zero;
	
	/// <summary>
	/// Unlike the text-key constructor, this one also flags JOY_A in JoyRebond, as its own comment
	/// notes.
	/// </summary>
	public WindowButtonScript(Vector3 pos,string s)
	{
		ButtonOverLight=0;
		Label=s;
		GameScript.AllWindowButtons[GameScript.TotalWindowButton]= this;
		Index=GameScript.TotalWindowButton++;
		
		Enabled=true;
		Displayed=true;
		MouseOver=false;

		p=pos;
		
		TheJoyScript.JoyRebond|=TheJoyScript.JOY_A;// memorise touch on bouton issue from phase_choice
	}
	
		
	public WindowButtonScript(Vector3 pos,AllTextScript.TXT t)
	{
		Label=AllTextScript.Get(t);
		ButtonOverLight=0;
		GameScript.AllWindowButtons[GameScript.TotalWindowButton]= this;
		Index=GameScript.TotalWindowButton++;
		
		Enabled=true;
		Displayed=true;
		MouseOver=false;

		p=pos;
	}
	
	public void SetLabel(AllTextScript.TXT t)
	{
		Label=AllTextScript.Get(t);
	}
	
	/// <summary>
	/// Changing enabled or displayed state also clears any pending click and hover, so relabelling
	/// buttons drops earlier input.
	/// </summary>
	public void SetEnabled(bool n)
	{
		Enabled=n;
		Clicked=false;
		MouseOver=false;
	}
	
	public void SetDisplayed(bool n)
	{
		Displayed=n;
		Clicked=false;
		MouseOver=false;
	}
	
	public void SetPos(Vector3 pos)
	{
		p=pos;
	}
	
	public int GetIndex()
	{
		return Index;
	}
	
	public bool GetMouseOver()
	{
		return MouseOver;
	}
	
	/// <summary>
	/// Frees only this slot; TotalWindowButton is not decremented.
	/// </summary>
	public void Remove()
	{
		GameScript.AllWindowButtons[Index]=null;
	}
	
	/// <summary>
	/// Clicked stays set after this returns true; only SetEnabled or SetDisplayed clear it.
	/// </summary>
	public bool GetCliked()
	{
		if(Clicked==true)
		{
			TheJoyScript.JoyRebond|=TheJoyScript.JOY_A;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The hit box is 130 by 50 from p. Hover is tested even when the button is hidden, but a click
	/// needs hover, enabled, displayed and bit 16. The button is drawn to
	/// GameController.SpriteOverlay only when displayed.
	/// </summary>
	public void Update(float dt)
	{
			MouseOver=false;
			if(TheJoyScript.MousePosition.x>=p.x && TheJoyScript.MousePosition.x<=p.x+130)
			if(TheJoyScript.MousePosition.y>=p.y && TheJoyScript.MousePosition.y<=p.y+50) 
			{
				MouseOver=true;
			}

			if(MouseOver && Enabled) ButtonOverLight=Mathf.Lerp(ButtonOverLight,1, dt*8);
			else ButtonOverLight=Mathf.Lerp(ButtonOverLight,0, dt*8);
			
			if(MouseOver)
			if(!Clicked && Enabled && Displayed)
			if((TheJoyScript.JoyButton&(uint)16)!=0) 
			{
				Clicked=true;
			}
			
			if(Displayed)
			{
			SpriteRenderer overlay=GameController.SpriteOverlay;
			
			Color32 NColorBar=new Color32(255,200,32,160);
			Color32 MColorBar=new Color32(255,250,128,255);
			Color32 NColorFont=new Color32(255,200,32,160);
			Color32 MColorFont=new Color32(255,250,128,255);
				
			// Disabled buttons use colours at about half the brightness of the enabled ones.
			if(!Enabled)
			{
				NColorBar=new Color32(127,100,16,160);
				MColorBar=new Color32(127,125,64,255);
				NColorFont=new Color32(127,100,16,160);
				MColorFont=new Color32(127,125,64,255);
			}
				
			overlay.SetRenderingParametersIndex(0);
			overlay.Insert2DSprite32(p,new Vector3(0.8f,0.8f,1),Color32.Lerp(NColorBar,MColorBar,ButtonOverLight),105);
			overlay.Insert2DFont32(0,p+new Vector3(65,18,0),new Vector3(0.6f,0.7f,1),Color32.Lerp(NColorFont,MColorFont,ButtonOverLight),Label,FontStyle.Bold,true);
			}
		
	}
}
