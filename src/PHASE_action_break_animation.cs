/*
 * Plays the short cut-scene for an action break between two board units, then starts the attack
 * phase. Start switches the game phase and loads the big faces of both units' characters plus an
 * extra sprite sheet. It also creates a sprite renderer on the 2D camera with four rendering
 * parameter sets and turns on the cut-scene camera and speed lines. Update draws black letterbox
 * bars through the renderer it is given and runs ThePhase: in phase 0 one face slides in, shaking,
 * with footsteps, for 2 seconds. In phase 1 both faces sit at the screen edges while effect
 * sprites shrink and slide in with timed sounds. After 3 seconds of phase 1, Free tears the scene
 * down and PHASE_play_attack starts.
 */
using UnityEngine;

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */

public static class PHASE_action_break_animation
{
	/// <summary>
	/// -1 when idle; 0 and 1 are the animation steps.
	/// </summary>
	public static int ThePhase = -1 ;

	static SpriteRenderer BigFace = null ;
	static float cpt1 = 0.0f ;
	static Vector3 Pos1 = new Vector3(0.0f, 0.0f, 0.0f) ;
	static Vector3 Pos2 = new Vector3(0.0f, 0.0f, 0.0f) ;
	static Vector3 Scale1 = new Vector3(0.0f, 0.0f, 0.0f) ;
	static Vector3 Scale2 = new Vector3(0.0f, 0.0f, 0.0f) ;

	/// <summary>
	/// CptStep times the footsteps. cpt1 is the time spent in the current phase, and Cpt2 and Cpt3
	/// drive the effect sprites. Sound1, Sound2 and Sound4 keep their cues to one play each.
	/// </summary>
	static float CptStep = 0.0f ;
	static float Cpt2 = 0.0f ;
	static float Cpt3 = 0.0f ;
	static bool Sound1 = false ;
	static bool Sound2 = false ;
	static bool Sound3 = false ;
	static bool Sound4 = false ;

	private static void Free()
	{
		// Destroys the component added in Start, switches off the speed line and the cut-scene
		// camera, and puts ThePhase back to -1.
		GameObject.DestroyImmediate(BigFace) ;
		BigFace = null ;

		GameController.SetSpeedLine(false, 0, Color.white, Color.white) ;
		GameController.SetCameraCutScene(false, false) ;
		ThePhase = -1 ;
	}

	public static void Start(int indexboardunit_from, int indexboardunit_to)
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_action_break_animation ;
		HelpBarScript.Reset() ;
		ThePhase = 0 ;
		
		// Each face is looked up by character ID, found through the board unit's character
		// instance index, and loaded as "bf" plus the number, e.g. number 12 gives "bf12".
		int bigFaceNum1 = CharacterDataScript.GetBigFaceNumber(GameScript.GameCharacters[GameScript.BoardUnit[indexboardunit_from].
		                                                                                  GameCharacterInstanceIndex].ID) ;
		int bigFaceNum2 = CharacterDataScript.GetBigFaceNumber(GameScript.GameCharacters[GameScript.BoardUnit[indexboardunit_to].
		                                                                                  GameCharacterInstanceIndex].ID) ;
		
		Texture2D Face2DTexture1 = Resources.Load("bf" + bigFaceNum1.ToString()) as Texture2D ;
		Texture2D Face2DTexture2 = Resources.Load("bf" + bigFaceNum2.ToString()) as Texture2D ;
		Texture2D Face2DTexture3 = Resources.Load("actionbreakTexture0") as Texture2D ;
		
		// Param COMMUNS des Renderers
		SpriteRenderer.RenderingParameters[] CommonParameters = new SpriteRenderer.RenderingParameters[4] ;
		// 0=Lignes foncées Alpha
		CommonParameters[0].blending = SpriteRenderer.Blending.Alpha ;
		CommonParameters[0].renderQueue = 3000 + 0 ;
		CommonParameters[0].autoResetList = true ;
		CommonParameters[0].quadCount = 8 ;
		// 1=Lignes noires Alpha
		CommonParameters[1].blending = SpriteRenderer.Blending.Alpha ;
		CommonParameters[1].renderQueue = 3000 + 1 ;
		CommonParameters[1].autoResetList = true ;
		CommonParameters[1].quadCount = 16 ;
		// 2=Une photo Alpha
		CommonParameters[2].blending = SpriteRenderer.Blending.Alpha ;
		CommonParameters[2].renderQueue = 3000 + 2 ;
		CommonParameters[2].autoResetList = true ;
		CommonParameters[2].quadCount = 16 ;
		// 3=Flash Decor
		CommonParameters[3].blending = SpriteRenderer.Blending.AlphaAdditive ;
		CommonParameters[3].renderQueue = 3000 + 3 ;
		CommonParameters[3].autoResetList = true ;
		CommonParameters[3].quadCount = 16 ;
		
		// Generate BigFace
		BigFace = GameController.TheCamera2D.AddComponent<SpriteRenderer>() ;
		BigFace.Initialize(SpriteRenderer.CameraType.CameraType2D, GameController.LAYER.SPRITE2D, 32, CommonParameters, 2) ;
		// The face textures are added first and second and the extra sheet third. Insert2DTexture
		// picks the faces by 0 and 1; Insert2DSprite uses indices 2 to 4.
		BigFace.AddInfo(facesSpriteInfo.spriteInfo, new Texture2D[]{Face2DTexture1}) ;
		BigFace.AddInfo(facesSpriteInfo.spriteInfo, new Texture2D[]{Face2DTexture2}) ;
		BigFace.AddInfo(actionbreakSpriteInfo.spriteInfo, new Texture2D[]{Face2DTexture3}) ;

		GameController.SetCameraCutScene(true, true) ;
		GameController.TheCameraCutScene.transform.position = Vector3.zero ;
		GameController.TheCameraCutScene.transform.rotation = Quaternion.identity ;
		GameController.SetSpeedLine(true, 3, Color.white, Color.white) ;

		cpt1 = 0.0f ;
		CptStep = 0.0f ;
		
		// The face starts at x -256 with scale 0.55.
		Pos1 = new Vector3(-256.0f, 360.0f, 1.0f) ;
		Scale1 = new Vector3(0.55f, 0.55f, 1.0f) ;
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.TensionFast, true) ;

		GameController.PlayExtra2D(GameController.GCO.Sound_Barrier, 1.0f, 0.5f, 0.0f) ;
	}

	/// <summary>
	/// Plays the heavy footstep sound with a random value between 0.5 and 1 as its third argument,
	/// so successive steps vary.
	/// </summary>
	static void PlayStep(Vector3 pos)
	{
		pos.x *= 0.5f ;
		pos = GameController.TheCamera.camera.transform.TransformPoint(pos) ;
		GameController.PlayExtra2D(GameController.GCO.FootStepHeavy, 0.5f, Random.Range(0.5f, 1.0f), 0.0f) ;
	}

	public static void Update(float dt, SpriteRenderer s)
	{
		//UPDATE LetterBoxing
		s.SetRenderingParametersIndex(1) ;
		Color32[] coul = new Color32[4] ;
		coul[0] = new Color32(0,0,0, 255) ;
		coul[1] = new Color32(0,0,0, 255) ;
		coul[2] = new Color32(0,0,0, 255) ;
		coul[3] = new Color32(0,0,0, 255) ;
		s.Insert2DBox32(new Vector3(-8.0f, -8.0f, 1.0f), 8.0f+1280.0f+8.0f, 104.0f, coul) ;
		coul[0] = new Color32(0,0,0, 255) ;
		coul[1] = new Color32(0,0,0, 255) ;
		coul[2] = new Color32(0,0,0, 255) ;
		coul[3] = new Color32(0,0,0, 255) ;
		s.Insert2DBox32(new Vector3(-8.0f, 720.0f-96.0f, 1.0f), 8.0f+1280.0f+8.0f, 104.0f, coul) ;
		
		switch(ThePhase){
		case 0:
			BigFace.SetRenderingParametersIndex(0) ;
			// A point on the unit sphere with z dropped, times 8, gives an offset of at most 8
			// units, so the face jitters every frame.
			Vector3 vv = Random.onUnitSphere ;
			vv.z = 0.0f ;
			vv *= 8.0f ;
			BigFace.Insert2DTexture(Pos1 + vv, Scale1, new Color32(255,255,255,255), 0, 1024.0f, false) ;
			Pos1.x += dt * 400.0f ;
			// The growth is slow: over the 2 seconds of phase 0 the scale only reaches 0.55 + 2 ×
			// 0.02 = 0.59, below the 0.7 cap.
			Scale1.x += dt * 0.02f ;
			Scale1.y += dt * 0.02f ;
			if(Scale1.x > 0.7f){
				Scale1.x = 0.7f ;
				Scale1.y = 0.7f ;
			}
			// x is held at half the drawn width minus 10. At scale 0.55 the width is 563.2, so the
			// limit is 271.6, reached from -256 at 400 units/s after about 1.3 s.
			float t2 = 1024.0f * Scale1.x ;
			if(Pos1.x > t2/2.0f - 10.0f){
				Pos1.x = t2/2.0f - 10.0f ;
			}

			cpt1 += dt ;
			if(cpt1 > 2.0f){
				ThePhase = 1 ;
				cpt1 = 0.0f ;

				GameController.SetSpeedLine(true, 2, Color.white, Color.white) ;
				// Phase 1 starts with a white flash through ColorFade and SpeedFade -1, and motion
				// blur on. Cpt2 = 1 and Cpt3 = 1000 are the values at which their sprites are not
				// drawn.
				Scale1 = new Vector3(0.58f, 0.58f, 1.0f) ;
				GameController.SpeedFade = -1.0f ;
				GameController.ColorFade.r = 1.0f ;
				GameController.ColorFade.g = 1.0f ;
				GameController.ColorFade.b = 1.0f ;
				GameController.ColorFade.a = 1.0f ;
				GameController.SetMotionBlur(true) ;
				GameController.PlayExtra2D(GameController.GCO.Sound_Flash, 1.0f, 1.0f, 0.0f) ;
				Cpt2 = 1.0f ;
				Cpt3 = 1000.0f ;
				Sound1 = false ;
				Sound2 = false ;
				Sound3 = false ;
				Sound4 = false ;
			}

			// One footstep plays every 0.2 s. Subtracting 0.2 instead of resetting keeps the
			// leftover time, so the rhythm holds when dt varies.
			CptStep += dt ;
			if(CptStep > 0.2f){
				PlayStep(Pos1) ;
				CptStep -= 0.2f ;
			}
			break ;
		case 1:
			BigFace.SetRenderingParametersIndex(0) ;
			Vector3 v3 = Random.onUnitSphere ;
			v3.z = 0.0f ;
			v3 *= 8.0f ;
			Pos1 = new Vector3(500.0f, 360.0f, 1.0f) ;
			// The phase 0 clamp is applied on both sides at scale 0.58: t5 = 593.92. The left face
			// moves from 500 to 286.96, and the right face from 780 to 1290 - 296.96 = 993.04.
			// Both get the same shake offset; the right one passes true as its last argument.
			float t5 = 1024.0f * Scale1.x ;
			if(Pos1.x > t5/2.0f - 10.0f){
				Pos1.x = t5/2.0f - 10.0f ;
			}
			BigFace.Insert2DTexture(Pos1+v3, Scale1, new Color32(255,255,255,255), 0, 1024.0f, false) ;
			
			Pos1 = new Vector3(780.0f, 360.0f, 1.0f) ;
			if(Pos1.x < 1290.0f-t5/2.0f){
				Pos1.x = 1290.0f-t5/2.0f ;
			}
			BigFace.Insert2DTexture(Pos1+v3, Scale1, new Color32(255,255,255,255), 1, 1024.0f, true) ;
			
			cpt1 += dt ;
			BigFace.SetRenderingParametersIndex(1) ;
			if(Cpt2 < 1.0f){
				// As Cpt2 falls from 1 to 0, this sprite shrinks from scale (2, 3) to (1, 1) and
				// its alpha rises from 0 to 1.
				Vector3 ss = new Vector3(1.0f+Cpt2, 1.0f+Cpt2*2.0f, 1.0f) ;
				Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f-Cpt2) ;
				BigFace.Insert2DSprite(new Vector3(1280.0f*0.5f, 360.0f, 1.0f), ss, c, 2) ;
			}
			BigFace.SetRenderingParametersIndex(2) ;
			if(Cpt3 < 1000.0f){
				BigFace.SetRenderingParametersIndex(3) ;
				// Each sliding sprite is drawn twice: at full scale with the additive set 3, then
				// at 0.95 with the alpha set 2. Their x is offset by ±(100 + Cpt3) and y by ∓50,
				// so Cpt3 falling to 0 brings them in from both sides.
				BigFace.Insert2DSprite(new Vector3(1280.0f*0.5f - 100.0f - Cpt3, 360.0f - 50.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), 
				                       new Color(1.0f, 1.0f, 1.0f, 1.0f), 3) ;
				BigFace.Insert2DSprite(new Vector3(1280.0f*0.5f + 100.0f + Cpt3, 360.0f + 50.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), 
				                       new Color(1.0f, 1.0f, 1.0f, 1.0f), 4) ;
				BigFace.SetRenderingParametersIndex(2) ;
				BigFace.Insert2DSprite(new Vector3(1280.0f*0.5f - 100.0f - Cpt3, 360.0f - 50.0f, 1.0f), new Vector3(0.95f, 0.95f, 1.0f), 
				                       new Color(1.0f, 1.0f, 1.0f, 1.0f), 3) ;
				BigFace.Insert2DSprite(new Vector3(1280.0f*0.5f + 100.0f + Cpt3, 360.0f + 50.0f, 1.0f), new Vector3(0.95f, 0.95f, 1.0f), 
				                       new Color(1.0f, 1.0f, 1.0f, 1.0f), 4) ;
			}
			if(cpt1 > 1.0f){
				if(cpt1 < 3.0f){
					// A Lerp factor of dt × 12 is 0.2 at 60 updates per second, keeping 80% each
					// update. Cpt2 then drops below 0.1 after about 11 updates (0.8^11 ≈ 0.086),
					// and the impact sound plays once.
					Cpt2 = Mathf.Lerp(Cpt2, 0.0f, dt * 12.0f) ;
					if(Cpt2 < 0.1f && Sound4 == false){
						GameController.PlayExtra2D(GameController.GCO.Sound_ChocBoss, 1.0f, 1.0f, 0.0f) ;
						Sound4 = true ;
					}
				}else{
					// The phase ends as soon as cpt1 exceeds 3, so these else branches run only on
					// the update that crosses 3. They run one extra time if cpt1 lands exactly on
					// 3.
					Cpt2 = Mathf.Lerp(Cpt2, 1.5f, dt * 12.0f) ;
				}
				if(Sound1 == false){
					GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 1.0f, 0.6f, 0.0f) ;
					Sound1 = true ;
				}
			}
			// The sliding sprites start half a second after the centre sprite.
			if(cpt1 > 1.5f){
				if(cpt1 < 3.0f){
					Cpt3 = Mathf.Lerp(Cpt3, 0.0f, dt * 10.0f) ;
				}else{
					Cpt3 = Mathf.Lerp(Cpt3, 1010.0f, dt * 10.0f) ;
				}
				if(Sound2 == false){
					GameController.PlayExtra2D(GameController.GCO.Sound_Flash, 1.0f, 1.2f, 0.0f) ;
					Sound2 = true ;
				}
			}
			// The order here: the scene is torn down, a white flash and the break sound are
			// triggered, the possible attacks are built, and only then does the attack phase
			// start.
			if(cpt1 > 3.0f){
				Free() ;
				GameController.SpeedFade = -1.0f ;
				GameController.ColorFade.r = 1.0f ;
				GameController.ColorFade.g = 1.0f ;
				GameController.ColorFade.b = 1.0f ;
				GameController.ColorFade.a = 1.0f ;
				GameController.PlayExtra2D(GameController.GCO.Sound_Break, 1.0f, 1.0f, 0.0f) ;
				SystemDasScript.BuildPossibleAttack() ;
				PHASE_play_attack.Start(true) ;
				GameController.SetMotionBlur(false) ;
			}
			break ;
		case 100:
			break ;
		}
	}
}

/* ************************************************** */
/* ************************************************** */
/* ************************************************** */
