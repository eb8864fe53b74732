/*
 * Plays an .ogv movie from the streaming-assets folder on the video plane, fitted to a 16:9 area
 * of the screen. The sound is either the movie's own audio track or a separate clip from
 * Resources. Init binds the movie to the plane's shared material, sizes the plane and turns off
 * vsync and the frame-rate cap. Each Update sends a new noise offset to that material about 30
 * times a second and draws two translucent bands at the top and bottom of the overlay. It then
 * runs the state in Etat: wait until the movie is ready, then play the movie and sound until it
 * stops or is skipped, which starts the exit fade. Free restores the saved settings and drops the
 * references.
 */
using UnityEngine;
using System ;
using System.IO ;


/* ************************************************** */
/* ************************************************** */
/* ************************************************** */

public static class MoviePlayerScript
{
	private static MovieTexture MTexture = null ;
	private static int Etat = 0 ;
	private static int vsyncprevious = 0 ;
	private static int frprevious = 0 ;
	private static AudioClip SoundClip = null ;
	private static int AudioChannel ;
	private static Material mat = null ;
	private static float cpt = 0.0f ;

	public static void Init(string name, string namesound)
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
		WWW www = new WWW("file://" + filePath + ".ogv");

		MTexture = www.movie ;
		// sharedMaterial is the material asset itself, so the texture set here and the noise
		// offset set in Update are seen by every renderer that uses it.
		mat =  GameController.GCO.VideoPlane.renderer.sharedMaterial ;
		mat.mainTexture = MTexture ;
		Etat = 0 ;

		GameController.GCO.VideoPlane.transform.position = new Vector3(0.0f, 0.0f, 3.0f) ;
		int xtest = GameController.TheCamera.camera.pixelWidth ;
		int ytest = GameController.TheCamera.camera.pixelHeight ;

		Vector3 scnew = new Vector3(0.0f, 0.0f, 3.0f) ;
		// 1.77777 is the 16:9 ratio, and scnew becomes the screen corner of the largest centred
		// 16:9 area. Example 1280x1024: heightAtFullWidth is 720, which fits, so y = 512 - 360 =
		// 152. Example 2560x1080: 1440 does not fit, widthAtFullHeight is 1919, so x = 1280 - 959
		// = 321.
		int heightAtFullWidth = (int) (xtest/1.77777f) ;
		if(heightAtFullWidth <= ytest){
			scnew.y = ytest/2 - heightAtFullWidth/2 ;
		}else{
			int widthAtFullHeight = (int) (ytest * 1.77777f) ;
			if(widthAtFullHeight <= xtest){
				scnew.x = xtest/2 - widthAtFullHeight/2 ;
			}
		}

		// The camera is at the origin with no rotation. The corner's world x and y are therefore
		// minus half the area's width and height at depth 3. Doubling their absolute values scales
		// the plane to cover exactly that area.
		Vector3 scrtest = GameController.TheCamera.camera.ScreenToWorldPoint(scnew) ;
		GameController.GCO.VideoPlane.transform.localScale = 
			new Vector3(Mathf.Abs(scrtest.x)*2.0f, Mathf.Abs(scrtest.y)*2.0f, 1.0f) ;

		// A null sound name selects the audio track inside the movie.
		if(namesound == null){
			SoundClip = MTexture.audioClip ;
		}else{
			SoundClip = Resources.Load(namesound) as AudioClip ;
		}
		vsyncprevious = QualitySettings.vSyncCount ;
		frprevious = Application.targetFrameRate ;
		QualitySettings.vSyncCount = 0 ;
		Application.targetFrameRate = 0 ;
		// -1 means no sound channel is held. Both stop paths in Update test and reset it, so the
		// channel is stopped and cleared only once.
		AudioChannel = -1 ;
	}

	public static void Update(float dt)
	{
		// The noise changes at most once per call, and leftover time stays in cpt. For example, dt
		// 0.1 adds 3, and 2 carries over to later calls.
		cpt += 30.0f * dt ;
		if(cpt >= 1.0f){
			cpt -= 1.0f ;
			// Each axis gets a random value between 0 and 1.
			mat.SetVector("_OffsetNoise", 
			              new Vector4(UnityEngine.Random.Range(0.0f,1.0f), UnityEngine.Random.Range(0.0f,1.0f), 0.0f, 0.0f)) ;
		}
		GameController.SpriteOverlay.SetRenderingParametersIndex(2) ;
		Color32[] ccc = new Color32[4] ;
		ccc[0] = new Color32(0, 0, 0, 0) ;
		ccc[1] = new Color32(0, 0, 0, 0) ;
		ccc[2] = new Color32(0, 0, 0, 48) ;
		ccc[3] = new Color32(0, 0, 0, 48) ;
		// The bands are 1296 wide, running 8 past each side of 1280, and 56 tall. The top band
		// covers y -8 to 48 and the bottom band 672 to 728. Vertex alpha goes between 0 and 48 in
		// opposite order in the two bands.
		GameController.SpriteOverlay.Insert2DBox32(new Vector3(-8.0f, -8.0f, 1.0f), 8.0f+1280.0f+8.0f, 56.0f, ccc) ;

		ccc[0] = new Color32(0, 0, 0, 48) ;
		ccc[1] = new Color32(0, 0, 0, 48) ;
		ccc[2] = new Color32(0, 0, 0, 0) ;
		ccc[3] = new Color32(0, 0, 0, 0) ;
		GameController.SpriteOverlay.Insert2DBox32(new Vector3(-8.0f, 720.0f-48.0f, 1.0f), 8.0f+1280.0f+8.0f, 56.0f, ccc) ;

		if(Etat == 0 && MTexture.isReadyToPlay){
			Etat = 1 ;
			GameController.SpeedFade = -2.0f ;
			MTexture.Play() ;

			AudioChannel = GameController.PlayExtra2D(SoundClip, 1.0f, 1.0f, 0.0f) ;
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_A ;
			TheJoyScript.JoyButton = 0 ;
		}
		if(Etat == 1){
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0){
				MTexture.Stop() ;
				// The channel is stopped and its clip cleared only if one is still held; resetting
				// to -1 keeps the later end-of-movie block from stopping it twice.
				if(AudioChannel >= 0){
					GameController.PoolAudioSource[AudioChannel].audio.Stop() ;
					GameController.PoolAudioSource[AudioChannel].audio.clip = null ;
					AudioChannel = -1 ;
				}
			}
			if(MTexture.isPlaying == false && GameController.WantExit == false){
				MTexture.Stop() ;
				if(AudioChannel >= 0){
					GameController.PoolAudioSource[AudioChannel].audio.Stop() ;
					GameController.PoolAudioSource[AudioChannel].audio.clip = null ;
					AudioChannel = -1 ;
				}
				GameController.WantExit = true ;
				GameController.SpeedFade = 2.0f ;
			}
		}
	}

	public static void Free()
	{
		QualitySettings.vSyncCount = vsyncprevious ;
		Application.targetFrameRate = frprevious ;
		GameController.GCO.VideoPlane.renderer.material.mainTexture = null ;
		GameController.GCO.VideoPlane.SetActive(false) ;
		SoundClip = null ;
		MTexture = null ;
		GameController.FreeAsync = Resources.UnloadUnusedAssets() ;
	}
}

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */
