/*
 * Plays a full-screen title card chosen from four prefabs by index. Its child letters fly in one
 * after another and then hold while letterbox bands bounce into place. On exit the bands and the
 * camera vignette close and the dialog camera is restored. All state is static, so a later Start
 * overwrites the state of any card still playing. Reset loads the prefabs, then Start builds the
 * per-letter arrays and sets up the camera. Update runs once per frame and returns the phase (0
 * fly-in, 1 hold, 2 exit, 3 done), and Free destroys any live card and drops every array and
 * prefab.
 */
using System.Xml.Serialization;
using UnityEngine;
using DestMath;

public static class Text3DScript {	

    /// <summary>
    /// The instantiated card. It is non-null from Start until the exit finishes or Free runs, and
    /// Free uses that to decide whether the camera still needs restoring.
    /// </summary>
    private static GameObject TheText=null;

    /// <summary>
    /// Slots indexed by Start's index argument, filled in Reset from the resources named there.
    /// </summary>
    private static GameObject[] PreFab = new GameObject[4];

    /// <summary>
    /// delay runs from Start through every phase and drives the letters' sine bob, while delay2
    /// only times the hold phase against DelayBeforeLeaving.
    /// </summary>
    private static float delay = 0;
	private static float delay2 = 0;
	
    /// <summary>
    /// TheLetters and the parallel arrays below share one index per letter and are sized in Start
    /// from the count of children named letter1, letter2 and so on.
    /// </summary>
    private static GameObject[] TheLetters = null;

    private static byte Phase=0;
    private static Vector3[] DestPosition = null;
    /// <summary>
    /// Per-letter interpolation factor. It starts below 1, and negative for later letters.
    /// Vector3.Lerp clamps it to 0..1, so a negative value holds the letter at its start point,
    /// which staggers the arrivals.
    /// </summary>
    private static float[] DestValue = null;
    private static float[] DestSpeed = null;
    private static Vector3[] StartPosition = null;
   private static Vector3[] StartEuler = null;

    /// <summary>
    /// Height of the letterbox bands. YBandSpeed is its velocity in a bounce that settles at 170.
    /// </summary>
    private static float YBand = 0;
    private static float YBandSpeed = 0;
    /// <summary>
    /// Set to 1 when a letter lands and decays at 5 per second. VignetValue is the strength passed
    /// to the camera vignetting: 15 during the card, eased to 0 on exit.
    /// </summary>
    private static float GlowIntensity = 0;
    private static float VignetValue = 0;
    private static Color GlowColor = Color.white;

    /// <summary>
    /// Slot 0 gets a band offset and an extra sprite. CopyPosCameraDialog keeps the camera position
    /// from before Start so teardown can put it back.
    /// </summary>
    private static int CopyIndex = 0;
    private static Vector3 CopyPosCameraDialog;

    /// <summary>
    /// Seconds since Start. OldTimeTransition holds its value at the previous GetTimeTransition
    /// call.
    /// </summary>
    private static float TimeTransition = 0f;
    private static float OldTimeTransition = 0f;

    private static float DelayBeforeLeaving = 2f;

    /// <summary>
    /// For slot 0 both bands shift up by 90. The bottom band also grows by 90, so its lower edge
    /// stays at 730.
    /// </summary>
    private static float OffsetY = 0f;

    /// <summary>
    /// A missing resource leaves its slot null through the as cast. This must run before Start, and
    /// again after Free, because Free nulls these slots.
    /// </summary>
    public static void Reset(){
        PreFab[0] = Resources.Load("GameOverPrefab") as GameObject;
        PreFab[1] = Resources.Load("PlayerTurnPrefab") as GameObject;
        PreFab[2] = Resources.Load("EnemyTurnPrefab") as GameObject;
        PreFab[3] = Resources.Load("LevelClearPrefab") as GameObject;
		TheLetters=null;
    }

    /// <summary>
    /// Only case 0 exists, and it reads the letters' placed positions, so it must follow the lookup
    /// in Start. Each placed position becomes the target, and the letter is pushed by
    /// (100,100,-400) and spun i*300 degrees about Y. DestValue 0.3-0.1i at 0.8 per second means
    /// letter 0 lands after (1-0.3)/0.8 = 0.875 s and letter 5, starting at -0.2, after 1.5 s, so
    /// each letter lands 0.125 s after the one before.
    /// </summary>
    static private void BuildAnimation(int n){
        switch(n) {
        case 0: 
        for(int i=0; i<TheLetters.Length; ++i) {
            DestPosition [i] =  TheLetters [i].transform.position + new Vector3 (0f, 0f, 0f);
            	TheLetters [i].transform.position+=new Vector3(100f,100f,-400f);
            StartEuler [i] =  new Vector3(i*0,i*300,i*0);
            TheLetters [i].transform.rotation=Quaternion.Euler(StartEuler[i]);
            StartPosition [i] = TheLetters [i].transform.position;
            DestValue [i] = 0.3f - ((float)i) * 0.1f;
            DestSpeed [i] = 0.8f;
         }
         break;
        }
    }

    /// <summary>
    /// With a zero delay the hold phase ends on its first Update with dt above 0. Start overwrites
    /// this value, so it only affects a card that has already started.
    /// </summary>
    public static void CloseNow(){
        DelayBeforeLeaving = 0;
    }

    /// <summary>
    /// index must be 0 to 3, since PreFab has four slots.
    /// </summary>
    public static void Start(int index, float delaybfleaving){
        
    CopyIndex = index;
   
	TheText = GameObject.Instantiate (PreFab[index], new Vector3 (0, 0, 100), Quaternion.Euler (0, 180, 0)) as GameObject;
        TimeTransition = 0;
        OldTimeTransition = 0;
        DelayBeforeLeaving = delaybfleaving;
        delay = 0f;

        // Counting stops at the first missing name, so letters must be numbered from 1 with no
        // gap. With zero letters, the fly-in ends on the first Update.
        int k=0;
        while (GameController.GetChild(TheText,"letter"+(k+1).ToString())!=null){
            ++k;
        }

        TheLetters = new GameObject[k];
        DestPosition =  new Vector3[k];
	StartPosition =  new Vector3[k];
        StartEuler =  new Vector3[k];
        DestValue =  new float[k];
        DestSpeed =  new float[k];

       for(k=0; k<TheLetters.Length; ++k) {
        TheLetters[k] =GameController.GetChild(TheText,"letter"+(k+1).ToString());
        }
        
        BuildAnimation (0);

        Phase = 0;
        delay = 0;
		
	// The bands start closed and grow at an initial speed of 256.
	GlowIntensity = 0f;
        YBand = 0f;
        YBandSpeed = 256f;

        GameController.TheCameraDialog.camera.enabled = true;
        GameController.TheCameraDialog.transform.rotation=Quaternion.identity;
        // Saved before slot 0 moves the camera, so the restore returns the position from before
        // Start.
        CopyPosCameraDialog = GameController.TheCameraDialog.transform.position;
        OffsetY = 0;
        if (CopyIndex == 0) {
            GameController.TheCameraDialog.transform.position = new Vector3 (0, -10, 0);
            OffsetY = 90;
        }
        VignetValue=15;
       	 GameController.SetCameraVignetting(true,VignetValue,0f);
            GameController.SetCameraVignettingBlur(20000f);

        // An index outside 0..3 has already failed at the PreFab lookup above.
        switch (index) {
            case 0: GlowColor = new Color (1, 0, 0, 1); break;
            case 2: GlowColor = new Color (0.5f, 0f, 0f, 1.0f); break;
            case 1: GlowColor = new Color (0.5f, 0f, 0.5f, 1.0f); break;
            case 3: GlowColor = new Color (1, 0.5f, 0.0f, 1.0f); break;
        }
    }


    /// <summary>
    /// Returns true when the clock passed t since the previous call, meaning Old &lt; t &lt;=
    /// TimeTransition. Every call stores the current time, so a second call before the next Update
    /// never fires. Example: previous call at 0.48, Update adds 0.033 to reach 0.513, and
    /// GetTimeTransition(0.5) returns true.
    /// </summary>
    public static bool GetTimeTransition(float t){
        bool ret=false;

        if ((OldTimeTransition < t) && (TimeTransition >= t)) {
            ret = true;
        }

        OldTimeTransition = TimeTransition;
        return ret;
    }

    /// <summary>
    /// dt is in seconds, and the return value is the phase after this step. Start must come first,
    /// because phases 0 to 2 index TheLetters. Phase 3 matches no case, so later calls only advance
    /// the timers and return 3.
    /// </summary>
    public static int Update(float dt){
        
        // Any letter still below 1 clears ret, so the fly-in ends only once every letter has
        // landed.
        bool ret = true;
        delay += dt;

        TimeTransition += dt;

        switch(Phase) {
        case 0:
        for (int i=0; i<TheLetters.Length; ++i) {

                // Records that the letter was moving before this step, so the glow flash fires
                // only on the landing frame.
                bool BeginOfAnim = false;
                if (DestValue[i] < 1) BeginOfAnim = true;
                DestValue [i] += DestSpeed [i] * dt;

                if (DestValue [i] >= 1) {
                        DestValue [i] = 1f;
            
            if (BeginOfAnim) {
                GlowIntensity = 1f;
            }

            }
            else ret = false;

		// Offsetting the sine by i puts the letters' ±1 bob out of step. sin(2t) repeats every π
		// seconds.
		float alpha=Mathf.Sin((delay+i)*2f);

        TheLetters[i].transform.position = Vector3.Lerp (StartPosition [i], DestPosition [i], DestValue [i]) + new Vector3(0,1,0)*alpha;

                 // The Euler angles are lerped componentwise, so letter i unwinds from i*300
                 // degrees about Y to 180, plus a wobble of up to 6 about Y and 2 about Z.
                 Vector3 v3 = Vector3.Lerp (StartEuler [i], new Vector3 (0f, 180f, 0f), DestValue [i])  + new Vector3(0f,6,2f)*alpha;;
                TheLetters [i].transform.rotation = Quaternion.Euler (v3);
        }


		GlowIntensity-=dt*5f;
        if (GlowIntensity < 0f) GlowIntensity = 0f;
        
        GameController.SpriteOverlay.SetRenderingParametersIndex(3);

            // Draws four boxes: the top dark band, a 2-high white line at its inner edge, the
            // bottom dark band, and its own line. Each is 1300 wide, which is 1280 plus 10 on each
            // side.
            Color32[] cc2 = new Color32[4];
            cc2[0] = new Color32(0, 0, 0, (byte)100);
            cc2[1] = new Color32(0, 0, 0, (byte)100);
            cc2[2] = new Color32(0, 0, 0, (byte)255);
            cc2[3] = new Color32(0, 0, 0, (byte)255);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 0 -10-OffsetY, 1f), 1280.0f + 20.0f, YBand, cc2);
            cc2[0] = new Color32(255, 255, 255, (byte)0);
            cc2[1] = new Color32(255, 255, 255, (byte)255);
            cc2[2] = new Color32(255, 255, 255, (byte)255);
            cc2[3] = new Color32(255, 255, 255, (byte)0);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 0 - 10 - OffsetY+YBand, 1f), 1280.0f + 20.0f, 2f, cc2);

            cc2[0] = new Color32(0, 0, 0, (byte)255);
            cc2[1] = new Color32(0, 0, 0, (byte)255);
            cc2[2] = new Color32(0, 0, 0, (byte)100);
            cc2[3] = new Color32(0, 0, 0, (byte)100);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 720.0f+10.0f - OffsetY -YBand, 1f), 1280.0f + 20.0f, YBand + OffsetY, cc2);
            cc2[0] = new Color32(255, 255, 255, (byte)0);
            cc2[1] = new Color32(255, 255, 255, (byte)255);
            cc2[2] = new Color32(255, 255, 255, (byte)255);
            cc2[3] = new Color32(255, 255, 255, (byte)0);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 720.0f + 10.0f - OffsetY - YBand, 1f), 1280.0f + 20.0f, 2f, cc2);
            // Slot 0 only: sprite 107 with a shadow at alpha 80 offset by (16,8). Its y is
            // 1068-2*YBand, so it sits at 728 when the band is 170 and slides twice as fast as the
            // band opens.
            if (CopyIndex == 0) {
                GameController.SpriteOverlay.SetRenderingParametersIndex(5);
                GameController.SpriteOverlay.Insert2DSprite32(new Vector3(640+16, 616+282-YBand+(170-YBand), 1f), new Color32(0, 0, 0, 80), 107);
                GameController.SpriteOverlay.Insert2DSprite32(new Vector3(640, 610+280-YBand+(170-YBand), 1f), 107);
            }
        // Velocity is doubled on use and gains 1024 per second. Past 170 the band clamps and
        // reflects at half speed, and anything under 64 stops it. Example: hitting at 300 gives
        // -150, it returns near 150 and goes to -75, then near 75 to -37.5, which is zeroed. Later
        // tiny overshoots are zeroed the same way, so it rests at 170.
        YBand+=YBandSpeed*dt*2f;
        YBandSpeed+=dt*1024;
        if (YBand > 170f){
            YBand = 170;
            
            if (YBandSpeed>0f){
                YBandSpeed = -YBandSpeed*0.5f;
                if (Mathf.Abs(YBandSpeed)<64f) YBandSpeed=0f;
            }
        }
					    
	    // delay2 is zeroed here so the hold time counts from the landing.
	    if (ret){
				Phase=1;
				delay2=0;
	    }		    
         break;

    case 1:

        // Letters rest at their targets with the bob, and the band bounce keeps running so a
        // bounce still settling carries on.
        for (int i = 0; i < TheLetters.Length; ++i) {
            float alpha = Mathf.Sin ((delay + i) * 2f);

            TheLetters [i].transform.position = DestPosition [i] + new Vector3 (0, 1, 0)*alpha;
            Vector3 v3 = new Vector3 (0f, 180f, 0f) +new Vector3(0,6,2)*alpha;
            TheLetters [i].transform.rotation = Quaternion.Euler (v3);
        }

            GameController.SpriteOverlay.SetRenderingParametersIndex(3);

            cc2 = new Color32[4];
            cc2[0] = new Color32(0, 0, 0, (byte)100);
            cc2[1] = new Color32(0, 0, 0, (byte)100);
            cc2[2] = new Color32(0, 0, 0, (byte)255);
            cc2[3] = new Color32(0, 0, 0, (byte)255);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 0 - 10 - OffsetY, 1f), 1280.0f + 20.0f, YBand, cc2);
            cc2[0] = new Color32(255, 255, 255, (byte)0);
            cc2[1] = new Color32(255, 255, 255, (byte)255);
            cc2[2] = new Color32(255, 255, 255, (byte)255);
            cc2[3] = new Color32(255, 255, 255, (byte)0);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 0 - 10 - OffsetY + YBand, 1f), 1280.0f + 20.0f, 2f, cc2);

            cc2[0] = new Color32(0, 0, 0, (byte)255);
            cc2[1] = new Color32(0, 0, 0, (byte)255);
            cc2[2] = new Color32(0, 0, 0, (byte)100);
            cc2[3] = new Color32(0, 0, 0, (byte)100);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 720.0f + 10.0f - OffsetY - YBand, 1f), 1280.0f + 20.0f, YBand + OffsetY, cc2);
            cc2[0] = new Color32(255, 255, 255, (byte)0);
            cc2[1] = new Color32(255, 255, 255, (byte)255);
            cc2[2] = new Color32(255, 255, 255, (byte)255);
            cc2[3] = new Color32(255, 255, 255, (byte)0);
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 720.0f + 10.0f - OffsetY - YBand, 1f), 1280.0f + 20.0f, 2f, cc2);
            if (CopyIndex == 0) {
                GameController.SpriteOverlay.SetRenderingParametersIndex(5);
                GameController.SpriteOverlay.Insert2DSprite32(new Vector3(640 + 16, 616 + 282 - YBand + (170 - YBand), 1f), new Color32(0, 0, 0, 80), 107);
                GameController.SpriteOverlay.Insert2DSprite32(new Vector3(640, 610 + 280 - YBand, 1f), 107);
            }
           YBand += YBandSpeed * dt*2f;
            YBandSpeed += dt * 1024;
            if (YBand > 170f)
            {
                YBand = 170;

                if (YBandSpeed > 0f)
                {
                    YBandSpeed = -YBandSpeed * 0.5f;
                    if (Mathf.Abs(YBandSpeed) < 64f) YBandSpeed = 0f;
                }
            }
		
        delay2 +=dt;

        // The comparison is strict, so the exit starts on the first frame after the delay, and the
        // sound plays once on that transition.
        if (delay2 > DelayBeforeLeaving) {
            delay2 = 0;
            Phase = 2;
            GameController.PlayExtra2D (GameController.GCO.Sound_Fouit, 1f, 0.5f, 0);
        }
        break;

        case 2:

        for (int i = 0; i < TheLetters.Length; ++i) {
            float alpha = Mathf.Sin ((delay + i) * 2f);

            TheLetters [i].transform.position = DestPosition [i] + new Vector3 (0, 1, 0)*alpha;
            Vector3 v3 = new Vector3 (0f, 180f, 0f) +new Vector3(0,6,2)*alpha;
            TheLetters [i].transform.rotation = Quaternion.Euler (v3);
        }

 GameController.SpriteOverlay.SetRenderingParametersIndex(3);

            // During exit the bands are fully opaque and drawn without white lines.
            Color32[] cc = new Color32[4];
            cc[0] = new Color32(0, 0, 0, (byte)(255));
            cc[1] = new Color32(0, 0, 0, (byte)(255));
            cc[2] = new Color32(0, 0, 0, (byte)(255));
            cc[3] = new Color32(0, 0, 0, (byte)(255));

        // Each frame removes a fraction of what remains; Mathf.Lerp clamps, so a dt of 1/16 s or
        // more snaps the band to 0. At 60 fps the band falls below 2 in about 15 frames and the
        // vignette below 1 in about 19, so the vignette decides the end, at about 0.32 s.
        YBand = Mathf.Lerp (YBand, 0, dt * 16);
        VignetValue = Mathf.Lerp (VignetValue, 0, dt * 8);
        GameController.SetCameraVignetting(true,VignetValue,0f);

        GameController.SpriteOverlay.Insert2DBox32 (new Vector3 (0-10, 0-10-OffsetY, 1f), 1280.0f+20.0f, YBand, cc);
            cc[0] = new Color32(0, 0, 0, (byte)(255));
            cc[1] = new Color32(0, 0, 0, (byte)(255));
            cc[2] = new Color32(0, 0, 0, (byte)(255));
            cc[3] = new Color32(0, 0, 0, (byte)(255));
            GameController.SpriteOverlay.Insert2DBox32(new Vector3(0 - 10, 720.0f + 10.0f - OffsetY - YBand, 1f), 1280.0f + 20.0f, YBand + OffsetY, cc);

   if (YBand >= 2f) GameController.TheCameraDialog.transform.RotateAround(Vector3.up,dt*5f);

        // Teardown nulls the letter entries but keeps the arrays until Free. Nulling TheText stops
        // Free from repeating the camera restore.
        if ((YBand < 2f)&&(VignetValue<1)) {
            GameObject.Destroy (TheText);
            TheText = null;
            GameController.SetCameraDialogMotionBlur (false);
            GameController.TheCameraDialog.camera.enabled = false;
            GameController.TheCameraDialog.transform.rotation=Quaternion.identity;
            GameController.TheCameraDialog.transform.position = CopyPosCameraDialog;
            for(int k=0; k<TheLetters.Length; ++k) {
                TheLetters[k] = null;
            }
		GameController.SetCameraVignetting(false,3f,3f);
		GameController.SetCameraVignettingBlur(0f);
            Phase = 3;
        }

        break;
        }
        return Phase;
    }

    /// <summary>
    /// Tears down a card still playing, then drops the prefabs and arrays. Reset is needed before
    /// the next Start, and Update must not run again before a new Start.
    /// </summary>
    public static void Free(){
        if (TheText != null) {
            GameObject.Destroy (TheText);
            TheText = null;
		GameController.SetCameraDialogMotionBlur(false);
            GameController.TheCameraDialog.camera.enabled = false;
            GameController.TheCameraDialog.transform.rotation=Quaternion.identity;
		GameController.TheCameraDialog.transform.position = CopyPosCameraDialog;
		for(int k=0; k<TheLetters.Length; ++k) {
		    TheLetters[k] = null;
		}
           GameController.SetCameraVignetting(false,3f,3f);
           GameController.SetCameraVignettingBlur(0f);
        }

        for (int i = 0; i < PreFab.Length; ++i) PreFab [i] = null;

        TheLetters = null;
        DestPosition = null;
        DestValue = null;
        StartPosition=null;
        StartEuler = null;

        DestSpeed = null;
    }
}
