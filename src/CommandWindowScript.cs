/*
 * Draws a vertical menu of text commands in a panel that slides in from off screen, and reports
 * which enabled command the player confirms. Init stores the labels and their enabled flags and
 * parks the panel. SetDestX sets where the panel slides to. Run is called once per frame while
 * Enable is set. It eases the panel toward its destination, highlights the enabled row under the
 * mouse, and draws each row. It returns -1 until a choice is confirmed and the panel has slid back
 * out.
 */
using UnityEngine;
using System;

public class CommandWindowScript {
	
	string[] CommandList;
	bool[] CommandBool;
	float[] OffsetButton;
	int CurrentCommand;
	int Choix;
	Vector3 Pos;
	Vector3 Dest;
	public bool Enable;
	Vector3 OffsetBullet;
	
	SpriteRenderer s;
	float DelayCpt;
	
	public CommandWindowScript()
	{
	}
	
	public void Init(string[] Array, bool[] b, float y, SpriteRenderer sp)
	{
		CommandList = Array;
		CommandBool = b;
		// Holds one horizontal nudge per row, eased toward 8 px while the row is highlighted and
		// back to 0 otherwise.
		OffsetButton = new float[CommandList.Length];
		for(int q=0; q<OffsetButton.Length; q++)
			OffsetButton[q] = 0f;
		CurrentCommand = -1;
		// x -1024 keeps the panel off screen until a caller passes a positive x to SetDestX.
		Pos = Dest = new Vector3(-1024f, y, 1f);
		Enable = false;
		Choix = -1;
		OffsetBullet = new Vector3(116f, 0f, 0f);
		s = sp;
		DelayCpt = 0.1f;
	}
	
	public void SetDestX(float x)
	{
		Dest.x = x;
		// The slide sound plays only for moves to a positive x, so the exit to -400 is silent.
		if(x>0f)
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 0.5f, 0.7f, 0.25f);
	}
	
	public int Run(float dt)
	{
		if(!Enable)
			return -1;
		
		DelayCpt -= dt;
		if(DelayCpt<=0f)
			DelayCpt = 0f;
		Pos = Vector3.Lerp(Pos, Dest, dt*16f);
		
		s.SetRenderingParametersIndex(0);
		s.Insert2DSprite32(Pos, 46);
		
		int OldCommand = CurrentCommand;
		
		// Hover is tracked only until a choice is made, so the highlight stays fixed while the
		// panel leaves.
		if(Choix == -1)
		{
			// A rescan happens only after DelayCpt runs out. A hit sets it back to 0.1, which
			// stops later rows in the same pass from matching and keeps the highlight for 0.1 s
			// before the next rescan clears it.
			if(DelayCpt<=0f)
				CurrentCommand = -1;
			
			for(int n=0; n<CommandList.Length; n++)
			{
				// Row n is centred 44 px below row n-1, and its hit box is 192 by 44. For n = 2
				// the box spans Pos.y+82 to Pos.y+126, so it touches the boxes of rows 1 and 3.
				Vector3 tPos = Pos + new Vector3(128f, 16f + 44*n, 0f);
				if(DelayCpt<=0f && TheJoyScript.MousePosition.x>=tPos.x-96f && TheJoyScript.MousePosition.x<=tPos.x+96 && CommandBool[n] && TheJoyScript.MousePosition.y>=tPos.y - 22f && TheJoyScript.MousePosition.y<=tPos.y + 22f)
				{
					CurrentCommand = n;
					DelayCpt = 0.1f;
				}
			}
		}
		
		if(CurrentCommand != OldCommand && CurrentCommand>=0 && CommandBool[CurrentCommand])
			GameController.PlayExtra2D(GameController.GCO.Sound_Change, 0.5f, 1f, 0f);
		
		for(int a=0; a<CommandList.Length; a++)
		{
			Vector3 Offset = new Vector3(128f, 16f + 44*a, 0f);
			byte alpha = 100;
			if(CommandBool[a])
			{
				if(a == CurrentCommand)
				{
					OffsetButton[a] = Mathf.Lerp(OffsetButton[a], 8f, dt*4f);
					Offset.x += OffsetButton[a];
					s.Insert3DSprite32(Pos+Offset, 43);
					alpha = 240;
				}
				else
				{
					OffsetButton[a] = Mathf.Lerp(OffsetButton[a], 0f, dt*8f);
					Offset.x += OffsetButton[a];
					s.Insert3DSprite32(Pos+Offset, 44);
				}
			}
			else
			{
				s.Insert3DSprite32(Pos+Offset, 45);
				alpha = 48;
			}
			s.Insert2DFont32(0, Pos+Offset-new Vector3(0f, 8f, 0f), new Vector3(0.6f, 0.8f, 1f), new Color32(255,255,255,alpha), CommandList[a], FontStyle.Bold, true);
		}
		
		// JOY_A confirms. Dest.x >= 0 stops a second confirmation while the panel is
		// leaving.
		if(Choix<0 && (TheJoyScript.JoyButton&TheJoyScript.JOY_A)!=0 && CurrentCommand>=0 && Dest.x >= 0f)
		{
			Choix = CurrentCommand;
			SetDestX(-400f);
			GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort, 1f, 1f, 0f);
		}
		
		// After a choice, the index is returned on every call while the panel stays at or beyond x
		// -390.
		if(Choix>=0 && Pos.x <= -390f) 
			return Choix;
		
		// This branch shuts the panel off once it has slid out with no choice made.
		if(Pos.x < -390f && Dest.x <= -390f)
			Enable = false;
		
		return -1;
	}
}
