/*
 * Shows one full-screen image and handles clicks on it. Mode 0 is a language picker. Any other
 * mode shows an ending image chosen by the current language, with a link area and an exit area.
 * Init loads the image, creates a sprite renderer on the 2D camera with three parameter sets,
 * resets the fade, camera and input state and sets the music mood to None. Update redraws the
 * image on every call and, whenever JOY_A is pressed, tests the mouse position against fixed hit
 * areas. Free destroys the renderer and starts unloading unused assets.
 */
using UnityEngine;

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */

public static class ShowImageScript
{
	private static SpriteRenderer sprite2 = null ;
	
	private static Texture2D TitleScr = null ;
	private static int TheMode = 0 ;
	
	private static float Delay = 0.0f ;

	public static void Init(int mode)
	{
		TheMode = mode ;

		if(mode == 0){
			TitleScr = (Texture2D) Resources.Load("demo", typeof(Texture2D)) ;
		}else{
			// Codes 0, 1 and 2 each load their own image. For any other value TitleScr keeps what
			// it already held, which is null after Free or before the first load.
			if(GameController.CurrentLanguage == 0){
				TitleScr = (Texture2D) Resources.Load("endinge", typeof(Texture2D)) ;
			}
			if(GameController.CurrentLanguage == 1){
				TitleScr = (Texture2D) Resources.Load("endingj", typeof(Texture2D)) ;
			}
			if(GameController.CurrentLanguage == 2){
				TitleScr = (Texture2D) Resources.Load("endingf", typeof(Texture2D)) ;
			}
		}

		// Render queues are 4001, 4004 and 4003; Update only ever selects set 0.
		SpriteRenderer.RenderingParameters[] cpy = new SpriteRenderer.RenderingParameters[3] ;
		// 0=Fond alpha  1=Fond alpha add   2=Title
		cpy[0].blending = SpriteRenderer.Blending.Alpha ;
		cpy[0].renderQueue = 4000 + 1 ;
		cpy[0].autoResetList = true ;
		cpy[0].quadCount = 128 ;
		cpy[1].blending = SpriteRenderer.Blending.AlphaAdditive ;
		cpy[1].renderQueue = 4000 + 4 ;
		cpy[1].autoResetList = true ;
		cpy[1].quadCount = 64 ;
		cpy[2].blending = SpriteRenderer.Blending.Alpha ;
		cpy[2].renderQueue = 4000 + 3 ;
		cpy[2].autoResetList = true ;
		cpy[2].quadCount = 128 ;
		
		sprite2 = GameController.TheCamera2D.AddComponent<SpriteRenderer>() ;
		sprite2.Initialize(SpriteRenderer.CameraType.CameraType2D, 
		                   GameController.LAYER.SPRITE2D, 
		                   128, cpy, 2) ;
		sprite2.AddInfo(titleTextureInfo.textureInfo, 
		                new Texture2D[]{TitleScr}) ;
		GameController.InitPhaseGameDone = true ;
		GameController.VblCounter_Display = 0 ;

		GameController.WantExit = false ;
		GameController.SpeedFade = -1.0f ;
		
		TheJoyScript.JoyRebond = 0xFFFFFFFF ;
		GameController.TheCamera.transform.position = new Vector3(0.0f, 0.0f, 0.0f) ;
		GameController.TheCamera.transform.rotation = Quaternion.identity ;
		
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None, true) ;
		TheJoyScript.JoyButton = 0 ;
		TheJoyScript.JoyRebond = 0xFFFFFFFF ;

		Delay = 0.0f ;
	}

	/// <summary>
	/// The distance is truncated to an int before the test, so a point 85.9 away still counts as
	/// inside for r = 85.
	/// </summary>
	private static bool InCircle(int x, int y, int cx, int cy, int r)
	{
		float dx = cx-x ;
		float dy = cy-y ;
		int dist = (int) Mathf.Sqrt(dx*dx+dy*dy) ;
		if(dist <= r){
			return true ;
		}
		return false ;
	}
	
	public static void Update(float dt)
	{
		sprite2.SetRenderingParametersIndex(0) ;
		sprite2.InsertSCR(new Vector3(0.0f,0.0f,1.0f), 1.0f, 1.0f, 0) ;
		if(TheMode == 0){ // -+- SCENE1 -+-
			Delay += dt ;
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0 && GameController.WantExit == false){
				// JOY_A is marked in JoyRebond on each press.
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A ;
				int x = TheJoyScript.MousePosition.x ;
				int y = TheJoyScript.MousePosition.y ;
				bool ok = false ;
				// Three circles of radius 85 are centred at (278, 524), (636, 524) and (1016, 524)
				// and set CurrentLanguage to 0, 2 and 1. The centres are at least 358 apart, so a
				// click matches at most one. A click outside all three leaves ok false, and the
				// screen stays.
				if(InCircle(x, y, 160+118, 176+348, 85)){
					GameController.CurrentLanguage = 0 ;
					ok = true ;
				}
				if(InCircle(x, y, 518+118, 176+348, 85)){
					GameController.CurrentLanguage = 2 ;
					ok = true ;
				}
				if(InCircle(x, y, 898+118, 176+348, 85)){
					GameController.CurrentLanguage = 1 ;
					ok = true ;
				}
				if(ok == true && GameController.WantExit == false){
					GameController.WantExit = true ;
					// SpeedFade is 1 here, where the video players use 2 when they exit.
					GameController.SpeedFade = 1.0f ;
				}
			}
		}
		if(TheMode == 1){ // -+- SCENE2 -+- 
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0){
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A ;
				int x = TheJoyScript.MousePosition.x ;
				int y = TheJoyScript.MousePosition.y ;
				// The link area spans x 450 to 827 and y 590 to 680. The address opened depends on
				// CurrentLanguage, and nothing opens for codes other than 0 to 2.
				if((x >= 450 && x <= 450+377) && (y >= 590 && y <= 590+90)){
					// -+- URL -+-
					if(GameController.CurrentLanguage == 0){
						Application.OpenURL("http://studio.example/?portfolio=thermidor1789") ;
					}
					if(GameController.CurrentLanguage == 1){
						Application.OpenURL("http://studio.example/?portfolio=thermidor1789&lang=ja") ;
					}
					if(GameController.CurrentLanguage == 2){
						Application.OpenURL("http://studio.example/?portfolio=thermidor1789-fr&lang=fr") ;
					}
				}
				
				// -+- LOIN -+-
				if((x >= 46 && x <= 177) && (y >= 20+552 && y <= 20+552+124)){
					// The exit area spans x 46 to 177 and y 572 to 696; the WantExit test starts
					// the fade only once.
					if(GameController.WantExit == false){
						GameController.WantExit = true ;
						GameController.SpeedFade = 1.0f ;
					}
				}
			}
		}
	}

	public static void Free()
	{
		// sprite2 is the component added to the 2D camera in Init. The unload operation is handed
		// to GameController.FreeAsync.
		GameObject.DestroyImmediate(sprite2) ;
		sprite2 = null ;
		TitleScr = null ;
		GameController.FreeAsync = Resources.UnloadUnusedAssets() ;
	}
}

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */
