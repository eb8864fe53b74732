/*
 * Shows a black loading screen until the public LevelLoaded flag is true, then starts a fade by
 * setting SpeedFade to 1. Once SpeedFade reads exactly 0, the 2D camera stops clearing, the
 * loading display is hidden and the event phase begins.
 */
using UnityEngine;

public static class PHASE_loading{
	public static bool LevelLoaded;
    static float Cpt;
    /// <summary>
    /// Makes the fade start only once after the level reports loaded.
    /// </summary>
    static bool Loaded;
    static float Rotate;

	public static void Start()
	{
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_loading;
        
        GameController.SpeedFade=-1.0f;
        Loaded=false;
        GameController.TheCamera2D.camera.clearFlags=CameraClearFlags.SolidColor;
        GameController.TheCamera2D.camera.backgroundColor=new Color(0,0,0,1);
		GameScript.DisplayLoading=true;
    }

	public static void Update(float dt)
	{
		if(LevelLoaded && Loaded==false){
		    Loaded=true;
		    GameController.SpeedFade=1.0f;
        }
	    
	    if(Loaded && GameController.SpeedFade==0.0f){
	        GameController.TheCamera2D.camera.clearFlags=CameraClearFlags.Nothing;
	        GameScript.DisplayLoading=false;
		    PHASE_event.Start();
        }
	}
}
