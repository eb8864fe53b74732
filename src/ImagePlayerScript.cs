/*
 * Plays a full-screen video made of single images. Init shows the video plane and sizes it to the
 * screen. It also loads the sound clip that shares the images' base name and turns off vsync and
 * the frame-rate cap. Update runs the state held in Etat: state 0 starts the sound and resets the
 * counters, state 1 advances a fractional frame counter and swaps in the matching image from
 * Resources, and state 2 waits while the exit fade runs. Free restores the vsync and frame-rate
 * values that Init saved, so Init must run before Free.
 */
using UnityEngine;

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */

public static class ImagePlayerScript
{
	private static int Etat = 0 ;
	private static int Index ;

	private static float Frame = 0.0f ;
	private static float FrameRate = 0.0f ;
	private static int AudioChannel ;

	private static int vsyncprevious = 0 ;
	private static int frprevious = 0 ;
	private static string BaseName = null ;
	
	private static float LastFrame = 0.0f ;

	private static bool NeedClean = false ;
	private static AudioClip SoundClip = null ;

	/// <summary>
	/// Two-slot ring that frees old images. A new image goes into the current slot, the index
	/// flips, and any image in the other slot is unloaded. Trace: image 1 goes to slot 0. Image 2
	/// goes to slot 1, then slot 0 (image 1) is unloaded. Only the image on screen stays loaded.
	/// </summary>
	private static Texture2D[] CleanArray = new Texture2D[2] ;
	private static int CleanArrayIndex = 0 ;

	public static void Init(string name, float fr)
	{
		GameController.GCO.VideoPlane.SetActive(true) ;
		GameController.InitPhaseGameDone = true ;
		GameController.VblCounter_Display = 0 ;
		GameController.WantExit = false ;
		GameController.SpeedFade = -1.0f ;
		TheJoyScript.JoyRebond = 0xFFFFFFFF ;

		GameController.TheCamera.transform.position = new Vector3(0.0f, 0.0f, 0.0f) ;
		GameController.TheCamera.transform.rotation = Quaternion.identity ;		
		
		Etat = 0 ;

		GameController.GCO.VideoPlane.transform.position = new Vector3(0.0f, 0.0f, 3.0f) ;
		// The world point of the bottom-left screen corner, at depth 3 where the plane sits, gives
		// the half-extents used to scale the plane. Only x and z are scaled; y stays 1.
		Vector3 scrtest = GameController.TheCamera.camera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 3.0f)) ;
		GameController.GCO.VideoPlane.transform.localScale = new Vector3(Mathf.Abs(scrtest.x)/5.0f, 1.0f, Mathf.Abs(scrtest.y)/5.0f) ;

		SoundClip = Resources.Load(name) as AudioClip ;
		vsyncprevious = QualitySettings.vSyncCount ;
		frprevious = Application.targetFrameRate ;
		QualitySettings.vSyncCount = 0 ;
		Application.targetFrameRate = 0 ;
		
		Frame = 0.0f ;
		BaseName = name ;
		// Playback ends once Frame passes this fixed index.
		LastFrame = 2618.0f ;
		FrameRate = fr ;
	}

	public static void Update(float dt)
	{
		if(Etat == 0){
			Etat = 1 ;
			GameController.SpeedFade = -2.0f ;

			AudioChannel = GameController.PlayExtra2D(SoundClip, 1.0f, 1.0f, 0.0f) ;
			// JOY_A is the skip button; the repeat mask and any button already held are cleared
			// so a press from the previous screen does not skip at once.
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_A ;
			TheJoyScript.JoyButton = 0 ;
			Frame = 0.0f ;
			Index = 0 ;
			NeedClean = false ;
			CleanArray[0] = CleanArray[1] = null ;
			CleanArrayIndex = 0 ;
		}
		if(Etat == 1){
			bool stop = false ;
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0){
				stop = true ;
			}
			
			if(Frame > LastFrame){
				stop = true ;
			}else{
				// This uses Time.deltaTime, not dt. Frame advances by FrameRate per second. When
				// one update covers more than one frame, the images in between are never loaded.
				// For example, FrameRate 30 and a 0.05 s update move Frame by 1.5.
				Frame += FrameRate * Time.deltaTime ;
				int f2 = (int) Frame ;
				if(f2 != Index){
					Index = f2 ;
					// Image names are the base name plus a four-digit index, e.g. Index 7 gives
					// BaseName + "0007". Index starts at 0, so the first image loaded is the one
					// for index 1.
					string texname = BaseName + Index.ToString("D4") ;
					Texture2D tex = Resources.Load(texname) as Texture2D ;
					GameController.GCO.VideoPlane.renderer.material.mainTexture = tex ;
					CleanArray[CleanArrayIndex] = tex ;
					CleanArrayIndex ^= 1 ;
					if(CleanArray[CleanArrayIndex] != null){
						Resources.UnloadAsset(CleanArray[CleanArrayIndex]) ;
						CleanArray[CleanArrayIndex] = null ;
					}
				}
			}
			
			// The WantExit test lets this block run only once. The sound is stopped and its clip
			// detached before the exit fade starts.
			if(stop == true && GameController.WantExit == false){
				GameController.Stop3DLocked(AudioChannel) ;
				GameController.PoolAudioSource[AudioChannel].audio.clip = null ;
				GameController.WantExit = true ;
				GameController.SpeedFade = 2.0f ;
				Etat = 2 ;
			}
		}
		if(Etat == 2){
		}
	}

	public static void Free()
	{
		QualitySettings.vSyncCount = vsyncprevious ;
		Application.targetFrameRate = frprevious ;
		CleanArray[0] = CleanArray[1] = null ;

		GameController.GCO.VideoPlane.renderer.material.mainTexture = null ;
		GameController.GCO.VideoPlane.SetActive(false) ;
		SoundClip = null ;
		GameController.FreeAsync = Resources.UnloadUnusedAssets() ;
	}
}

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */
