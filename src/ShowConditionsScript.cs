/*
 * Runs a full-screen mission conditions card as a static state machine driven by frame time. Init
 * stores the title, victory and defeat texts and rewinds all state, and Update is then called once
 * per frame with the elapsed time. Two gradient bands open out from y 360 and four text elements
 * fade in one after another. The card then waits for a button, and the bands close while
 * everything fades out. Update returns true only on the frame the closing finishes.
 */
using UnityEngine;

public static class ShowConditionsScript {

	static float YBand;
	static float YBandSpeed;
	static string VictoryCondition = string.Empty;
	static string DefeatCondition = string.Empty;
	static string TitleConditions = string.Empty;
	static byte CurrentLine;
	static byte ThePhase=0; // 0 = slipping in 1 = wait for press 2 = slipping out

	/// <summary>
	/// Fade level from 0 to 1 for, in order, the title, the divider, the victory block and the
	/// defeat block.
	/// </summary>
	static float[] Alpha = new float[4];
	public static void Init(string title , string victory , string defeat)
	{
		TitleConditions = title;
		VictoryCondition = victory;
		DefeatCondition = defeat;
		ThePhase = 0;
		YBand = 0.0f;
		YBandSpeed = 256f;
		Alpha[0] = Alpha[1] = Alpha[2] = Alpha[3] = 0.0f;
		CurrentLine = 0;

	}

	public static bool Update(float dt)
	{
		switch(ThePhase )
		{
		case 0:
		case 1:
		case 2:

		GameController.SpriteOverlay.SetRenderingParametersIndex(2);
		Color32[] tc = new Color32[4];
		tc[0] = new Color32(0 , 0 , 96 , 40);
		tc[1] = new Color32(0 , 0 , 96 , 40);
		tc[2] = new Color32(0 , 0 ,0 , 255);
		tc[3] = new Color32(0 , 0 , 0 , 255);
		GameController.SpriteOverlay.Insert2DBox32(new Vector3(-10, 360-YBand , 1.0f) , 1300 , YBand ,tc);
		tc[0] = new Color32(0 , 0 , 0 , 255);
		tc[1] = new Color32(0 , 0 ,0 , 255);
		tc[2] = new Color32(0 , 0 , 96 , 40);
		tc[3] = new Color32(0 , 0 , 96 , 40);	
		GameController.SpriteOverlay.Insert2DBox32(new Vector3(-10, 360 , 1.0f) , 1300 , YBand , tc);

		if(ThePhase==0)
		{
			// Speed grows by 1024 per second, so the opening accelerates: the first 1/60 s frame
			// adds about 256*0.0167*2 ≈ 8.5 px.
			YBand += YBandSpeed*dt*2f;
			YBandSpeed += dt * 1024f;
			if(YBand>370f)
				YBand = 370f;

			if(YBand >= 370)
			{
				// Each element starts fading in only once the bands are fully open, at 3 per
				// second or about a third of a second each; when all four are done the card moves
				// to phase 1.
				if(CurrentLine< 4)
				{
					Alpha[CurrentLine]+=3*dt;
					if(Alpha[CurrentLine]>=1.0f)
					{
						Alpha[CurrentLine] = 1.0f;
						CurrentLine++;
					}
					
				}else
				{
					ThePhase=1;

					TheJoyScript.JoyRebond = uint.MaxValue;

					HelpBarScript.Reset();
					HelpBarScript.SetHelpTitle(AllTextScript.TXT.CONDITION_MODE);
					HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT , AllTextScript.TXT.CONTINUE);
				}
			}
		}

		if(ThePhase==1)
		{
			// JOY_A moves on to slide-out.
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A)!=0)
			{
				ThePhase = 2;
				HelpBarScript.Reset();
			}
		}

		if(ThePhase==2)
		{
			// Closing runs at a fixed 1024 px/s and ties every alpha to YBand/370, so from fully
			// open it takes about 0.36 s.
			YBand-= 1024f * dt;

			if(YBand<0)
				YBand = 0;
			Alpha[0] = Alpha[1] = Alpha[2] = Alpha[3] = YBand/370f;		
			// The last frame still draws the bands but returns before any text is drawn.
			if(YBand<=0)
				return true;
		}
		tc[0] = new Color32(255,255,255,0);
		tc[1] = new Color32(255,255,255,(byte)(255f*Alpha[1]));
		tc[2] = new Color32(255,255,255,(byte)(255f*Alpha[1]));
		tc[3] = new Color32(255,255,255,0);	
		GameController.SpriteOverlay.Insert2DBox32(new Vector3(512 , 100 , 1.0f) , 256 , 2 ,tc);
		GameController.SpriteOverlay.Insert2DFont32(0,new Vector3(640 , 64 , 1),new Vector3(1 ,1 , 1),new Color32(255,255,255,(byte)(240f*Alpha[0])),TitleConditions,FontStyle.Bold , true);
		GameController.SpriteOverlay.Insert2DFont32(0,new Vector3(48 , 220 , 1),new Vector3(1 ,1 , 1),new Color32(0,255,0,(byte)(240f*Alpha[2])),"Victory condition :",FontStyle.Bold , false);
		GameController.SpriteOverlay.Insert2DFont32(0,new Vector3(48 , 260 , 1),new Vector3(1 ,1 , 1),new Color32(255,255,255,(byte)(240f*Alpha[2])),VictoryCondition,FontStyle.Italic , false);
		GameController.SpriteOverlay.Insert2DFont32(0,new Vector3(48 , 420 , 1),new Vector3(1 ,1 , 1),new Color32(255,0,0,(byte)(240f*Alpha[3])),"Defeat condition :",FontStyle.Bold , false);
		GameController.SpriteOverlay.Insert2DFont32(0,new Vector3(48 , 460 , 1),new Vector3(1 ,1 , 1),new Color32(255,255,255,(byte)(240f*Alpha[3])),DefeatCondition,FontStyle.Italic , false);

		break;
		}
		return false;
	}
}
