/*
 * Plays a movie file from the streaming-assets folder on the video plane, with its audio track
 * played through the game's 2D sound pool. Init opens the file through WWW, shows the movie
 * texture directly, sizes the plane and turns off vsync and the frame-rate cap. Update waits in
 * state 0 until the movie is ready. It then starts the movie and its sound and switches the plane
 * to a render texture of the same size, refreshed from the movie up to 30 times a second. Once the
 * movie stops playing, whether it ended or was skipped, the exit fade starts. Free destroys both
 * textures and restores the saved settings.
 */
using UnityEngine;
using System ;
using System.IO ;


/* ************************************************** */
/* ************************************************** */
/* ************************************************** */

public static class MoviePlayer2Script
{
	private static MovieTexture MTexture = null ;
	private static int Etat = 0 ;
	private static int vsyncprevious = 0 ;
	private static int previousfr = 0 ;
	private static RenderTexture VideoTexture = null ;
	private static float Cpt = 0.0f ;
	private static int Index = 0 ;
	private static int AudioChannel ;

	public static void Init(string name)
	{
		GameController.GCO.VideoPlane.SetActive(true) ;
		GameController.InitPhaseGameDone = true ;
		GameController.VblCounter_Display = 0 ;
		GameController.WantExit = false ;
		GameController.SpeedFade = -1.0f ;
		TheJoyScript.JoyRebond = 0xFFFFFFFF ;

		GameController.TheCamera.transform.position = new Vector3(0.0f, 0.0f, 0.0f) ;
		GameController.TheCamera.transform.rotation = Quaternion.identity ;		

		// StreamingAssets demandé à u3D
		string filePath = Path.Combine(Application.streamingAssetsPath, name);
		WWW www = new WWW("file://" + filePath);
		MTexture = www.movie ;
		// This keeps the texture out of scene cleanup; Free destroys it explicitly with
		// DestroyImmediate.
		MTexture.hideFlags = HideFlags.HideAndDontSave ;

		GameController.GCO.VideoPlane.renderer.material.mainTexture = MTexture ;
		Etat = 0 ;
		GameController.GCO.VideoPlane.transform.position = new Vector3(0.0f, 0.0f, 3.0f) ;
		Vector3 scrtest = GameController.TheCamera.camera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 3.0f)) ;
		GameController.GCO.VideoPlane.transform.localScale = new Vector3(Mathf.Abs(scrtest.x)/5.0f, 1.0f, Mathf.Abs(scrtest.y)/5.0f) ;

		vsyncprevious = QualitySettings.vSyncCount ;
		previousfr = Application.targetFrameRate ;
		QualitySettings.vSyncCount = 0 ;
		Application.targetFrameRate = 0 ;
	}

	public static void Update(float dt)
	{
		if(Etat == 0 && MTexture.isReadyToPlay){
			Etat = 1 ;
			GameController.SpeedFade = -2.0f ;
			MTexture.Play() ;

			AudioChannel = GameController.PlayExtra2D(MTexture.audioClip, 1.0f, 1.0f, 0.0f) ;

			TheJoyScript.JoyRebond |= TheJoyScript.JOY_A ;
			TheJoyScript.JoyButton = 0 ;
			// The depth of 0 means no depth buffer; this target only receives copies of the movie
			// frame.
			VideoTexture = new RenderTexture(MTexture.width, MTexture.height, 0) ;
			GameController.GCO.VideoPlane.renderer.material.mainTexture = VideoTexture ;
			Cpt = 0.0f ;
			Index = 0 ;
			
		}
		if(Etat == 1){
			// Cpt counts 30 ticks per second, and a copy is made only when its integer part
			// changes. At 60 updates per second about every second update copies; at 20 per second
			// every update does.
			Cpt += 30.0f * Time.deltaTime ;
			int i = (int) Cpt ;
			if(i != Index){
				Graphics.Blit(MTexture, VideoTexture) ;
				Index = i ;
			}

			// Skipping stops the movie and its sound; the isPlaying check below then starts the exit fade.
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0){
				MTexture.Stop() ;
				GameController.PoolAudioSource[AudioChannel].audio.Stop() ;
			}
			// Etat stays 1 after this, so the WantExit test is what stops this block from firing
			// again on later updates.
			if(MTexture.isPlaying == false && GameController.WantExit == false){
				MTexture.Stop() ;
				GameController.WantExit = true ;
				GameController.SpeedFade = 2.0f ;
			}
		}
	}

	public static void Free()
	{
		QualitySettings.vSyncCount = vsyncprevious ;
		GameController.GCO.VideoPlane.renderer.material.mainTexture = null ;
		GameController.GCO.VideoPlane.SetActive(false) ;
		GameObject.DestroyImmediate(MTexture) ;
		MTexture = null ;
		GameObject.DestroyImmediate(VideoTexture) ;
		VideoTexture = null ;
		GameController.FreeAsync = Resources.UnloadUnusedAssets() ;
		Application.targetFrameRate = previousfr ;

	}
}

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */
