/*
 * Shows a slide-in panel of up to 16 found item stacks, four per row, for one game character.
 * Reset clears the list and parks the panel at x 2048, and AddItems appends stacks and resizes the
 * height. While CharIndex is at least 0, Update slides the panel toward the centre of the screen.
 * When it crosses x 1280 it plays a sound, turns on vignetting and creates the OK button, and it
 * draws every frame. Clicking OK calls Reset(-1), and the following Update removes the button.
 */
using UnityEngine;

public class ChestItemWindowScript
{
    private float Ty;
	public int TotalItems;
	private WindowButtonScript ButtonClose;
	/// <summary>
	/// ListID and ListNB are parallel arrays; an NB of -1 marks an empty slot.
	/// </summary>
	private ItemDataScript.ItemID[] ListID = new ItemDataScript.ItemID[16];
	private int[] ListNB = new int[16];
	/// <summary>
	/// A value of -1 means no panel is shown.
	/// </summary>
	public int CharIndex = -1;
	public Vector3 Pos = new Vector3(0,0,1);
	private float Tx = 856;


    public ChestItemWindowScript()
    {
    }


	public void Reset(int gamechar_index)
	{
		TotalItems = 0;
		CharIndex = gamechar_index;
		Ty = 112;
		// Centres the panel vertically on y 380; with Ty 112 the top is at 324.
		Pos = new Vector3(2048,380-Ty/2,1);
		for (int i=0; i<ListID.Length; i++)
		{
			ListID[i] = ItemDataScript.ItemID.I_None;
			ListNB[i] = -1;
		}
	}
	
	public void AddItems(ItemDataScript.ItemID id, int nb)
	{
		ListID[TotalItems] = id;
		ListNB[TotalItems++] = nb;
		// Rows are TotalItems/4 rounded up; for example 5 items give 2 rows, Ty = 2*80 + 112 = 272
		// and top y = 244.
		int nb_line = (TotalItems+3)/4;
		if (nb_line == 0)
			nb_line = 1;
		Ty = nb_line*80+96+16;
		// Each add also sends the panel back to x 2048, so it slides in again.
		Pos = new Vector3(2048,380-Ty/2,1);
	}


	private void BuildWindow(SpriteRenderer s, float tx, float ty)
	{
		s.SetRenderingParametersIndex(0);
		s.Insert2DSprite32Custom(Pos,tx,ty,55);
		s.Insert2DSprite32Custom(Pos + new Vector3(-4,4,0),-1,ty,47);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-8,4,0),-1,ty,48);
		s.Insert2DSprite32Custom(Pos + new Vector3(4,-4,0),tx,-1,49);
		s.Insert2DSprite32Custom(Pos + new Vector3(8,ty-8,0),tx,-1,50);
		s.Insert2DSprite32Custom(Pos + new Vector3(-2,-2,0),-1,-1,51);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-21,-2,0),-1,-1,52);
		s.Insert2DSprite32Custom(Pos + new Vector3(-2,ty-17,0),-1,-1,53);
		s.Insert2DSprite32Custom(Pos + new Vector3(tx-17,ty-17,0),-1,-1,54);
		

		s.Insert2DSprite32(Pos + new Vector3(tx*0.5f,10,0),new Vector3(0.6f,0.5f,1),90);

		s.SetRenderingParametersIndex(5);
		s.Insert2DSprite32(Pos + new Vector3(tx*0.5f,10,0),new Vector3(0.6f,0.6f,1),new Color32(102,216,216,255),39);
		s.SetRenderingParametersIndex(7);
		// The character's face is drawn at the top centre of the panel.
		s.Insert2DFace32(Pos + new Vector3(tx*0.5f,10,0),new Vector3(0.6f,0.6f,1),new Color32(128,128,128,255),109,CharacterDataScript.GetFace(GameScript.GameCharacters[CharIndex].ID));
		
		s.SetRenderingParametersIndex(0);
		if (TotalItems > 0)
			s.Insert2DFont32(0,Pos + new Vector3(tx*0.5f,60,0),new Vector3(0.8f,0.8f,1),new Color32(64,32,32,160),"Found the following",FontStyle.Bold,true);
		else
			s.Insert2DFont32(0,Pos + new Vector3(tx*0.5f,60,0),new Vector3(0.8f,0.8f,1),new Color32(64,32,32,160),"Found nothing !!!",FontStyle.Bold,true);
		
		// The item grid starts 48 in and 96 down from the panel's corner.
		Vector3 pos = Pos + new Vector3(48,96,0);
		
		int cpt_item = 0;
		// At least one row is laid out even with no items, but the cell boxes are drawn only when
		// items exist.
		int nb_line = (TotalItems+3)/4;
		if (nb_line == 0)
			nb_line = 1;
		for (int i=0; i<nb_line; i++)
		{
			for (int j=0; j<4; j++)
			{
				// Slots past TotalItems still hold -1 from Reset, so padding cells in the last row
				// draw only their box.
				int nb = ListNB[cpt_item];

				s.SetRenderingParametersIndex(3);
				if (TotalItems > 0)
					s.Insert2DBox(pos,182,60,new Color(0,0,0,0.1f));

				if (nb > 0)
				{
					s.SetRenderingParametersIndex(1);
					s.Insert2DFace32(pos+new Vector3(30,30,0),new Vector3(0.6f,0.6f,1),new Color32(255,255,255,240),110,ItemDataScript.GetImage(ListID[cpt_item]));
					s.SetRenderingParametersIndex(0);
					s.Insert2DFont32(0,pos+new Vector3(30,30,0)+new Vector3(30,-10,0),new Vector3(0.8f,0.9f,1),new Color32(64,32,32,160),"x",FontStyle.Bold,false);
					s.Insert2DFont32(0,pos+new Vector3(30,30,0)+new Vector3(45,-8,0),new Vector3(0.8f,0.9f,1),new Color32(64,32,32,160),nb.ToString(),FontStyle.Bold,false);
					s.Insert2DFont32(0,pos+new Vector3(91,-5,0),new Vector3(0.5f,0.5f,1),new Color32(64,32,32,160),ItemDataScript.GetName(ListID[cpt_item]),FontStyle.Normal,true);
				}

				pos.x += 182+8;
				cpt_item++;
			}
			// Four cells of 190 advance x by 760, which this line undoes to return to column 0
			// before moving 80 down.
			pos.x-=760;pos.y += 80;
		}
        
        if (ButtonClose != null)
			ButtonClose.SetPos(Pos + new Vector3(tx-160,ty-16,0));

           
    }

	public void Update(float dt)
	{
		// A hidden panel removes its button and draws nothing.
		if (CharIndex < 0)
		{
			if (ButtonClose != null)
			{
				ButtonClose.Remove();
				ButtonClose = null;
			}			
			return;
		}
			
		
		SpriteRenderer s = GameController.SpriteOverlay;
		
		int flag = 0;
		// flag reaches 2 only on the frame x crosses from above 1280 to at or below it, so the
		// sound, vignetting and button creation happen once per slide in.
		if (Pos.x > 1024+256)
			flag = 1;
		// The target is 640 - 428 = 212, which centres the 856-wide panel on x 640.
		Pos.x = Mathf.Lerp(Pos.x,640-Tx*0.5f,dt*8);
		if (Pos.x <= 1024+256)
			flag++;
		
		if (flag==2)
		{
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 0.5f, 0.7f, 0.25f);
			
			// Sets JOY_A, which the attack window reads as confirm.
			TheJoyScript.JoyButton |= TheJoyScript.JOY_A;
			GameController.SetCameraVignetting(true,3,3);
			GameController.SetCameraVignettingBlur(20000);
			if (ButtonClose == null)
				ButtonClose = new WindowButtonScript(Vector3.zero,AllTextScript.TXT.OK);
		}
		
		
		BuildWindow(s,Tx,Ty);
		
		// A click counts only once the panel has passed x 640.
		if (Pos.x < 640)
		{
			if (ButtonClose != null && ButtonClose.GetCliked())
			{
				Reset(-1);
				GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort, 0.5f, 1, 0);
				GameController.SetCameraVignettingBlur(0);
				GameController.SetCameraVignetting(false,3,3);
			}
		}
	}

}
