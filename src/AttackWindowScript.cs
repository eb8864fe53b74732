/*
 * Drives a sliding window that lists the attacks the selected board unit can use and lets the
 * player queue up to five of them. Init parks it off screen, and SetDestX starts a slide in
 * (positive x, which also builds the buttons) or a slide out. Run is called each frame. It steps a
 * state machine (-1 hidden, 0 sliding in, 2 interactive, 1 sliding out), handles input and moves
 * the queued-attack rows. It then calls BuildWindow, which draws everything and records the
 * hovered row that the next Run reads. Run returns -1 to continue, 100 when the queue changed, 1
 * for back with an empty queue, or 2 to confirm.
 */
using UnityEngine;

public class AttackWindowScript
{
	private SpriteRenderer s;
	private Vector3 Pos;
	private Vector3 Dest;
	public bool Enable;
	/// <summary>
	/// Countdown in seconds that limits hover changes and A presses to one per 0.1 s; Run clamps it
	/// at zero.
	/// </summary>
	private float DelayCpt;
	public int State;
	private float TxWin;
	private float TyWin;
	private WindowButtonScript ButtonCancel;
	private WindowButtonScript ButtonAttack;
	/// <summary>
	/// Index into AttackBuilderScript.ListPossibleAttackID of the highlighted row, or -1 for none.
	/// </summary>
	public int CurrentChoice = -1;
	/// <summary>
	/// Row under the mouse found by the last BuildWindow pass, or -1; only set when ControlMode is
	/// 0.
	/// </summary>
	private int MouseOverOnChoice = -1;
	/// <summary>
	/// Slots 0-4 hold the current offsets of the five queued-attack rows and slots 5-9 hold their
	/// targets; Run eases each slot i toward slot i+5.
	/// </summary>
	private Vector3[] ArrayPosSkills = new Vector3[10];
	
	
	
	public AttackWindowScript()
	{
	}
	

	
	public void Init(float y, SpriteRenderer sp)
	{
		// x -1024 places the window off screen to the left, ready to slide in.
		Pos = Dest = new Vector3(-1024,y,1);
		s = sp;
		DelayCpt = 0.1f;
		// State -1 makes Run return at once without drawing.
		State = -1;
		TxWin = 600;
		TyWin = 400;
		
		for (int i=0; i<5; i++)
		{
			// Current and target offsets both start at x 4000, so DisplayAttackSelected skips
			// these rows until something is queued.
			ArrayPosSkills[i] = ArrayPosSkills[5+i] = new Vector3(4000,0,1);
		}

	}
	
	public void SetDestX(float x)
	{
		// Every call sets the target and defaults to state 1 (slide out); only a positive x
		// switches to state 0 and builds new buttons with labels for language 1 or 2, falling back
		// to English otherwise.
		Dest.x = x;
		State = 1;
		if (x > 0)
		{
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 0.5f, 0.7f, 0.25f);
			
			State = 0;
			
            string str_back = "BACK";
            string str_attack = "ATTACK";
            if (GameController.CurrentLanguage == 1)
            {
                str_attack = "アタック";
                str_back = "戻る";
            }
            if (GameController.CurrentLanguage == 2)
            {
                str_back = "RETOUR";
                str_attack = "ATTAQUER";
            }
			ButtonAttack = new WindowButtonScript(Vector3.zero,str_attack);
			ButtonCancel = new WindowButtonScript(Vector3.zero,str_back);
		}
	}

	
	/// <summary>
	/// Draws queued attack n at Pos plus its animated offset, raised 50 units; for example entry n
	/// = 2 targets (600, 100) and settles at Pos + (600, 50), to the right of the 600-wide list.
	/// </summary>
	private void DisplayAttackSelected(int n, float tx)
	{
        Vector3 pos = Pos;
        pos += ArrayPosSkills[n]-new Vector3(0,50,0);
		// Skips rows still parked at x 4000 or still sliding in from TxWin + 1500.
		if (pos.x > 1280) return;
		
		s.Insert2DSprite32(pos,104);
		string l = AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[n]].Name;
		int attack_category_id = (int)AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[n]].Category;
		s.Insert2DSprite32(pos+new Vector3(55,11,0),new Vector3(0.3f,0.3f,1),new Color32(255,255,255,160),96+attack_category_id);
		s.Insert2DFont32(0,pos+new Vector3(165,22,0),new Vector3(0.8f,0.8f,1),new Color32(255,200,32,240),l,FontStyle.BoldAndItalic,true);

	}
	
	/// <summary>
	/// An attack is selectable only if the remaining waypoint AP covers its cost and its range
	/// reaches the current target distance; for example 3 AP left against a cost of 4 fails, so
	/// rows grey out as picks use up AP.
	/// </summary>
	private bool IsValidForSelection(int n)
	{
		int attack = AttackBuilderScript.ListPossibleAttackID[n];
		int ap_needed = AttackDataScript.Attacks[attack].ApNeeded;
		int valid_range = AttackDataScript.Attacks[attack].Range;		
		if (GridScript.WayPointLeftAP >= ap_needed && valid_range >= AttackBuilderScript.CurrentRangeBetweenTarget)
			return true;
		return false;
	}
	
	private void DisplayAttack(int n, float tx)
	{
		int attack = AttackBuilderScript.ListPossibleAttackID[n];
		int category_id = (int)AttackDataScript.Attacks[attack].Category;
		string l = AttackDataScript.Attacks[attack].Name;
		int ap_needed = AttackDataScript.Attacks[attack].ApNeeded;
		int valid_range = AttackDataScript.Attacks[attack].Range;
		int minimum_xp = AttackDataScript.Attacks[attack].MinimumXP;
		int hit_value = AttackDataScript.Attacks[attack].HitValue;
		int hit_number = AttackDataScript.Attacks[attack].HitNumber;
		int gc_index = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		// minimum_xp is reused as the percentage of the weapon XP requirement reached, capped at
		// 100; for example XP 30 against a requirement of 120 gives 30*100/120 = 25 by integer
		// division.
		if (GameScript.GameCharacters[gc_index].XpWeapon[category_id] >= minimum_xp)
			minimum_xp = 100;
		else
			minimum_xp = GameScript.GameCharacters[gc_index].XpWeapon[category_id]*100/minimum_xp;
		
		bool selected = false;
		bool valid = true;
		if (n == CurrentChoice && IsValidForSelection(n))
			selected = true;
		Vector3 pos_list = Pos;
        pos_list += new Vector3(20, 20, 0);
        // Rows stack 60 units apart from (20, 20) inside the window, so row 3 sits at Pos + (20,
        // 200).
        pos_list += new Vector3(0, 60 * n, 0);
		Color32 col_first = new Color32(255,255,255,255);
		Color32 col_second = new Color32(64,32,32,160);
		if (selected)
		{
			col_first = new Color32(255,32,32,255);
			col_second = new Color32(255,32,32,160);
		}
		// Invalid rows draw at alpha 60 and cannot become the hover target.
		if (!IsValidForSelection(n))
		{
			col_first.a = 60;
			col_second.a = 60;
			valid = false;
		}
		
		Vector3 scroll_pos = Vector3.zero;
		if (selected)
			scroll_pos.x = 8;
		
		s.Insert2DSprite32(pos_list+new Vector3(6,0,0)+scroll_pos,new Vector3(0.4f,0.4f,1),col_first,96+category_id);
		s.Insert2DFont32(0,pos_list+new Vector3(60,20,0)+scroll_pos,new Vector3(0.8f,0.9f,1),col_second,l,FontStyle.Bold,false);
	
		// The four number columns show AP cost, range, XP percentage and the product
		// hit_value*hit_number (for example 12 and 3 show 36).
		GameScript.AfficheDigit(s,pos_list+new Vector3(357,40,0),ap_needed,new Vector3(0.6f,0.9f,1),col_second,1);
		GameScript.AfficheDigit(s,pos_list+new Vector3(417,40,0),valid_range,new Vector3(0.6f,0.9f,1),col_second,1);
		GameScript.AfficheDigitPercentage(s,pos_list+new Vector3(481,40,0),minimum_xp,new Vector3(0.5f,0.9f,1),col_second,1);
		GameScript.AfficheDigit(s,pos_list+new Vector3(541,40,0),hit_value*hit_number,new Vector3(0.6f,0.9f,1),col_second,1);
		if (GameController.DataOption.ControlMode == 0)
		{
            // The hit box is tx wide and 60 high, which matches the row spacing.
            if (TheJoyScript.MousePosition.x >= pos_list.x && TheJoyScript.MousePosition.x <= pos_list.x + tx && valid &&
            TheJoyScript.MousePosition.y >= pos_list.y && TheJoyScript.MousePosition.y <= pos_list.y+60)
				MouseOverOnChoice = n;
        }
	}
	
	private void BuildWindow(float tx, float ty)
	{
		s.SetRenderingParametersIndex(0);
		// Draws the stretched background, then thin dark separators and faint bands (a steps by
		// 11, then by band width plus 9) behind the number columns near x 357, 417, 481 and 541.
		s.Insert2DSprite32Custom(Pos,tx,ty,55);
		s.SetRenderingParametersIndex(3);
		float a = 349;  // magique x
		s.Insert2DBox(Pos + new Vector3(a,4,0),3,ty-12,new Color(0,0,0,0.5f));
		a += 11;
		s.Insert2DBox(Pos + new Vector3(a,0,0),35,ty,new Color(0,0,0,0.1f));
		a += 44;
		s.Insert2DBox(Pos + new Vector3(a,4,0),3,ty-20,new Color(0,0,0,0.5f));
		a += 11;
		s.Insert2DBox(Pos + new Vector3(a,0,0),45,ty,new Color(0,0,0,0.1f));
		a += 54;
		s.Insert2DBox(Pos + new Vector3(a,4,0),3,ty-20,new Color(0,0,0,0.5f));
		a += 11;
		s.Insert2DBox(Pos + new Vector3(a,0,0),40,ty,new Color(0,0,0,0.1f));
		a += 49;
		s.Insert2DBox(Pos + new Vector3(a,4,0),3,ty-12,new Color(0,0,0,0.5f));
		a += 11;
		s.Insert2DBox(Pos + new Vector3(a,0,0),40,ty,new Color(0,0,0,0.1f));
		s.SetRenderingParametersIndex(0);
		s.Insert2DSprite32Custom(Pos + new Vector3(-4,4,0),-1,ty,47);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-8,4,0),-1,ty,48);
		s.Insert2DSprite32Custom(Pos + new Vector3(4,-4,0),tx,-1,49);
		s.Insert2DSprite32Custom(Pos + new Vector3(8,ty-8,0),tx,-1,50);
		s.Insert2DSprite32Custom(Pos + new Vector3(-2,-2,0),-1,-1,51);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-21,-2,0),-1,-1,52);
		s.Insert2DSprite32Custom(Pos + new Vector3(-2,ty-17,0),-1,-1,53);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-17,ty-17,0),-1,-1,54);
		s.Insert2DSprite32Custom(Pos + new Vector3(-6,-89,0),tx+16,-1,103);		
		// Cleared before the rows redraw, so it stays -1 unless a valid row is under the mouse
		// this frame.
		MouseOverOnChoice = -1;
		for (int i=0; i<AttackBuilderScript.TotalAttackPossible; i++)
			DisplayAttack(i,tx);
		if (State == 2)
		for (int i=0; i<5; i++)
			DisplayAttackSelected(i,tx);
		// The buttons exist only after a slide-in has started, hence the null checks; they sit at
		// the bottom right, 130 apart.
		if (ButtonCancel != null)
			ButtonCancel.SetPos(Pos + new Vector3(tx-275,ty-20,0));
		if (ButtonAttack != null)
			ButtonAttack.SetPos(Pos + new Vector3(tx-145,ty-20,0));
	}
	
	public int Run(float dt)
	{
		int ret = -1;  // Continue
		DelayCpt -= dt;
		if (DelayCpt <= 0)
			DelayCpt = 0;
		switch(State)
		{
		case -1:
			return ret;
		case 0:
			// A lerp factor of dt*16 covers about 27% of the remaining gap per frame at 60 fps;
			// the window snaps once within 2 units.
			Pos = Vector3.Lerp(Pos,Dest,dt*16);
			if (Vector3.Distance(Pos,Dest) < 2)
			{
				Pos = Dest;
				// Arrival switches to state 2, where input is read.
				State = 2;
				MouseOverOnChoice = -1;
			}
			break;
		case 1:
			Pos = Vector3.Lerp(Pos,Dest,dt*16);
			if (Vector3.Distance(Pos,Dest) < 2)
			{
				Pos = Dest;
				// Finishing the slide out hides the window and removes both buttons; the next
				// slide in creates new ones.
				State = -1;				
				if (ButtonAttack != null)
				{
					ButtonAttack.Remove();
					ButtonAttack = null;
				}
				if (ButtonCancel != null)
				{
					ButtonCancel.Remove();
					ButtonCancel = null;
				}
			}
			break;
		case 2:
			// A hover change takes priority over an A press in the same frame, and both wait for
			// DelayCpt; the sound plays only when moving onto a row, not when leaving one.
			if (MouseOverOnChoice != CurrentChoice && DelayCpt <= 0)
			{
				CurrentChoice = MouseOverOnChoice;
				
				if (CurrentChoice >= 0)
					GameController.PlayExtra2D(GameController.GCO.Sound_Change, 0.5f, 1, 0);
				DelayCpt = 0.1f;
			}
			else
			if (CurrentChoice >= 0 && (TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0 && DelayCpt <= 0)
			{
				DelayCpt = 0.1f;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
				// The queue is capped at five; a further press only plays the rejection sound.
				if (AttackBuilderScript.TotalAttackSelected < 5)
				{
					GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort, 1, 1, 0);
					
					int n = AttackBuilderScript.TotalAttackSelected;
					// The new entry n starts 1500 to the right of the list column and glides to
					// (TxWin, n*50); for example n = 1 goes from (2100, 50) to (600, 50).
					ArrayPosSkills[n] = new Vector3(TxWin+1500,n*50,1);
					ArrayPosSkills[n+5] = new Vector3(TxWin,n*50,1);
					AttackBuilderScript.AddAttackSelected(CurrentChoice);
					// Picking an attack spends its AP at once; a back press refunds it below.
					GridScript.WayPointLeftAP -= AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[CurrentChoice]].ApNeeded;
					ret = 100;
				}
				else
				{
					GameController.PlayExtra2D(GameController.GCO.Sound_Bad, 1, 1, 0);
				}
			}
				
			
			// Back is tested before attack, so when both are pressed in the same frame back wins.
			bool back = false;
			if ((TheJoyScript.JoyButton & TheJoyScript.JOY_B) != 0)
				back = true;
			if (ButtonCancel.GetCliked())
				back = true;
			
			bool att = false;
			if ((TheJoyScript.JoyButton & TheJoyScript.JOY_START) != 0)
				att = true;
			if (ButtonAttack.GetCliked())
				att = true;
	
	
			if (back)
			{
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
				
				GameController.PlayExtra2D(GameController.GCO.Sound_Back, 0.5f, 1, 0);
				
				// Back pops the last queued attack. After the decrement, n indexes the removed
				// entry, whose current offset is set to TxWin and its target to TxWin + 1500 so it
				// slides out to the right, and its AP is refunded. With nothing queued, back
				// returns 1.
				if (AttackBuilderScript.TotalAttackSelected > 0)
				{
					AttackBuilderScript.TotalAttackSelected--;
					int n = AttackBuilderScript.TotalAttackSelected;
					ArrayPosSkills[n+5] = new Vector3(TxWin+1500,n*50,1);
					ArrayPosSkills[n] = new Vector3(TxWin,n*50,1);
					GridScript.WayPointLeftAP += AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[AttackBuilderScript.TotalAttackSelected]].ApNeeded;
					// The button keeps its click until re-enabled: drop it, so one click removes one attack.
					ButtonCancel.SetEnabled(true);
					ret = 100;
				}
				else
					ret = 1;
			}
			else
			if (att)
			{
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_START;

				
				// Confirming with an empty queue only plays the rejection sound and leaves ret at
				// -1.
				if (AttackBuilderScript.TotalAttackSelected == 0)
				{
					GameController.PlayExtra2D(GameController.GCO.Sound_Bad, 1, 1, 0);
				}
				else
				{
					GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort, 1, 1, 0);
					ret = 2;
				}
			}
				
			
			break;
		}
		// Runs in every state except -1, which has already returned, easing at dt*8.
		for (int i=0; i<5; i++)
		{
			ArrayPosSkills[i] = Vector3.Lerp(ArrayPosSkills[i],ArrayPosSkills[i+5],dt*8);			
		}

		if (ButtonAttack != null)
		{
			// The Attack button is enabled only while at least one attack is queued.
			if (AttackBuilderScript.TotalAttackSelected > 0)
				ButtonAttack.SetEnabled(true);
			else
				ButtonAttack.SetEnabled(false);
		}
			
		
		// Drawing comes after the state update; it also refreshes MouseOverOnChoice for the next
		// Run.
		BuildWindow(TxWin,TyWin);
		return ret;
	}
}
