/*
 * Runs the game's top-level loop from one scene object. Awake finds the cameras and main light,
 * builds a 17-source sound pool and stores itself in GCO, so that the many static helpers can
 * reach its inspector-assigned assets. Start records the screen size, sets option defaults and
 * builds a blank 2D overlay renderer. Each Update eases Time.timeScale, smooths the frame delta,
 * polls input and music, drives the current PHASE_GAME through init, wait and run stages, and
 * advances to the next phase once a requested fade to black completes. State is shared through
 * static fields: the fade colour, the sprite renderers rebuilt by the PreInstall methods, the
 * sound pool with its lock flags, and a flat DynamicObject array from which the Get...FromPool
 * methods hand out inactive objects.
 */
using UnityEngine;
using System;

/// <summary>
/// Awake overwrites GCO with whichever instance runs it, so the static helpers work against a
/// single instance in the scene.
/// </summary>
public class GameController : MonoBehaviour
{
        public static byte[] ScreenShotData;

        public static byte GameVersionCode = 0;
        /// <summary>
        /// The values are explicit. The culling mask 0x18000 in SetCameraSuperSkill has only bits
        /// 15 and 16 set, the values of PARTICLE and SUPERSKILL, so renumbering these entries
        /// changes what that mode draws.
        /// </summary>
        public enum LAYER {
        SPRITE2D=8,
        SPRITE3D=9,
        DIALOG=10,
        CUTSCENE=11,
        CUTSCENE2=12,
        SPRITE2DBACK=13,
        INVISIBLE=14,
        PARTICLE=15,
        SUPERSKILL=16,
        };


        public enum MUSIC {
         MUSIC_none,
         MUSIC_level
         };
         
        /// <summary>
        /// PreInstallSpriteOverlay(1) uses this to pick the interface texture: 0, 1 and 2 load
        /// different textures, and for any other value that texture stays null.
        /// </summary>
        public static int CurrentLanguage=0;
        public static byte ScreenShotDataStatus=0;
        
        /// <summary>
        /// Captured from Screen.width and Screen.height in Start. ApplyScreenResolution copies them
        /// into CurrentScreenX/Y and passes them to TheJoyScript.ResetScreenSize.
        /// </summary>
        public static int OriginalScreenX;
        public static int OriginalScreenY;

        public static int CurrentScreenX;
        public static int CurrentScreenY;

        /// <summary>
        /// Zeroed in Awake and set to 30 by every ApplyScreenResolution call.
        /// </summary>
        public static int ScreenResolutionChanged;
        public static int CurrentScreenResolution;

        /// <summary>
        /// True only when the device reports both render-texture and render-to-cubemap support; see
        /// Awake.
        /// </summary>
        public static bool DeviceCanRenderTexture;
        public static string GraphicDeviceVendor;
        public static int GraphicDeviceVendorID;
        public static bool IsVivente;
        

        public Shader BlendingNone_shader;
        public Shader BlendingAdditive_shader;
        public Shader BlendingSubstractive_shader;
        public Shader BlendingAlpha_shader;
        public Shader BlendingNoTextureAdditive_shader;
        public Shader BlendingNoTextureAlpha_shader;
        public Shader BlendingAlphaLit_shader;
        public Shader FontBlendingAlpha_shader;
        public Shader BlendingNoTextureAlphaAdditive_shader;
        public Shader BlendingAlphaAdditive_shader;
        public Shader BlendingAlphaAdditiveRev_shader;
        public Shader MatCapPersoLightProbeSilhouette_shader;
        public Shader MatCapPersoLightProbeDf_shader;


        public static bool AwakeFinished=false;

		public static bool BootMode=false;
		public static bool AndroidTV=false;
		/// <summary>
		/// Scale factor and pixel margins computed in Awake from AndroidTV. With overscan 1, both
		/// offsets are 0.
		/// </summary>
		public static float AndroidTVOverscan=1;
		public static float AndroidTVOverscanOffsetPixelX=0;
		public static float AndroidTVOverscanOffsetPixelY=0;

        /// <summary>
        /// While this operation is pending, Update returns right after the input and music steps.
        /// No phase stage runs, the fade does not advance and no fade box is drawn until isDone
        /// turns true.
        /// </summary>
        public static AsyncOperation FreeAsync=null;

        // Pool SFX
        public GameObject AudioSourcePrefab;
        public AudioClip P01block;
        public AudioClip E01block;
        public AudioClip Z01block;
        public AudioClip Y01block;
        public AudioClip Y02block;
        public AudioClip GameOverblock;

        public AudioClip FootStep1;
        public AudioClip FootStep2;
        public AudioClip FootStepHeavy;

        public AudioClip Sound_Fouit;
        public AudioClip Sound_Validation;
        public AudioClip Sound_Change;
        public AudioClip Sound_ValidationShort;
        public AudioClip Sound_Rocket;
        public AudioClip Sound_Barrier;
        public AudioClip Sound_Flash;
        public AudioClip Sound_Cursor;
        public AudioClip Sound_Bad;
        public AudioClip Sound_Back;

        public AudioClip Sound3D_Pickup;
        public AudioClip Sound3D_Ok;

        public AudioClip Sound_PlayerTurn;
        public AudioClip Sound_EnemyTurn;
        public AudioClip Sound_Break;

        public AudioClip Sound_Hit;
        public AudioClip Sound_ChocBoss;
        public AudioClip Sound_Fight;
        public AudioClip Sound_BodyHit;

        public AudioClip Sound_Punch1;
        public AudioClip Sound_Punch2;

        public AudioClip Sound_Metal1;
        public AudioClip Sound_Metal2;

        public AudioClip Sound_Bullet;
        public AudioClip Sound_Reload_Bullet;
        public AudioClip Sound_Bullet_Shoot;

        public AudioClip Sound_Zap;

        public AudioClip Sound_Item;
        public AudioClip Sound_Crunch;
        public AudioClip Sound_Drink;
        public AudioClip Sound_Recovery;

        public AudioClip Sound_M_Attack1;
        public AudioClip Sound_M_Attack2;
        public AudioClip Sound_M_Attack3;
        public AudioClip Sound_M_Death1;
        public AudioClip Sound_M_Eject;
        public AudioClip Sound_M_Rire;
        public AudioClip Sound_M_AttackCharge;

        public AudioClip Sound_Counter;
        public AudioClip Sound_Explosion;
        public AudioClip Sound_Surrender;
        public AudioClip Sound_Open;
        public AudioClip Sound_GameOver;

        /// <summary>
        /// Every AudioSource component on this object, gathered in Awake. The effect pool sources
        /// are separate instantiated objects.
        /// </summary>
        public static AudioSource[] AudioSourceMusic;
        public static bool AudioSourceMusicPaused;


        // Fonts
        public Font TheFont0;

        public GameObject Cursor3DPrefab;
        public GameObject BaseItemPrefab;
        public GameObject ActionBreakPrefab;

        public GameObject ArrowPointerPrefab;
        public GameObject ArrowIndicatorPrefab;
        public GameObject NumberProbabilityPrefab;
        public GameObject NumberHitValuePrefab;
        public GameObject AttributeValuePrefab;
        public GameObject AllNumbersPrefab;
        public GameObject AllLettersPrefab;

        public GameObject RingPrefab;
        public GameObject SpeedLinePrefab;
        public GameObject SmallSmokePrefab;
        public GameObject PowerUpPrefab;

        public GameObject Impact1Prefab;
        public GameObject Impact2Prefab;
        public GameObject ImpactSuperPrefab;

        public GameObject DeathHitPrefab;
        public GameObject SoulFighterPrefab;

        public GameObject DeathRootPrefab;
        public GameObject HolePrefab;
        public GameObject DebrisTerrePrefab;
        public GameObject RayLightPrefab;

        public GameObject VideoPlane;

        public Texture2D allfacetex0;
        public Texture2D allitemtex0;
        public Texture2D PointerTexture;

        public Texture2D effecttex0;

        public static Color CurrentColorFog=Color.white;

        // Game Time
        public static float DeltaTimeFloat=0;
        /// <summary>
        /// DeltaTimeFloatReal is the measured gap between frames, clamped from frame 30 on.
        /// DeltaTimeFloatAverage is its 30-frame running average. DeltaTimeFloat, the value other
        /// code reads, equals the real value for a phase's first 30 frames and the average after
        /// that.
        /// </summary>
        public static float DeltaTimeFloatReal=0;
        public static float DeltaTimeCumulativeFloat=0;
        public static float DeltaTimeFloatAverage=0;
        /// <summary>
        /// Running average of the unclamped delta. It sets the plus or minus 10% band that Update
        /// holds DeltaTimeFloatReal within.
        /// </summary>
        private static float DeltaTimeFloatAverageRaw=0;


        public static float TimeSpeed=1.15f;


        /// <summary>
        /// Frame counter bumped in LateUpdate and reset to 0 when a phase starts. Update uses it to
        /// zero the first two frames' deltas and to switch to the averaged delta at 30.
        /// </summary>
        public static int VblCounter_Display=0;
        /// <summary>
        /// Grows by 128 × DeltaTimeFloat each frame, truncated per frame. At 60 fps, 128/60 ≈ 2.13
        /// adds 2, so it rises about 120 per second.
        /// </summary>
        public static uint VblCounter_Display2=0;
        public static int OptimLightCpt;
        public static bool QuittedGame=false;


        // AudioSource Pool
        public static GameObject[] PoolAudioSource=new GameObject[17];
        /// <summary>
        /// Slots 0–15 are the shared effect channels that the allocators scan; slot 16 is reached
        /// only through PlayPauseChannel. A locked slot is passed over by GetAudioChannel until
        /// Stop3DLocked, Unlock3DLocked, UnlockAllChannel or StopAllSFX clears its flag.
        /// </summary>
        public static bool[] PoolAudioSourceLocked=new bool[17];
        /// <summary>
        /// Records which sources PauseUnpauseSFX(true) paused, so that the unpause pass touches
        /// only those.
        /// </summary>
        public static bool[] PoolAudioSourcePaused=new bool[17];


        // DynamicObject
        public static GameObject[] DynamicObject=new GameObject[1000];
        /// <summary>
        /// Number of filled DynamicObject slots, and the index the next Store/Insert call writes.
        /// It only grows until DeleteAllDynamic resets it to 0.
        /// </summary>
        public static int NbDynamicObject=0;

        /// <summary>
        /// Each Index field is read by a Get...FromPool method as the first DynamicObject slot of a
        /// run of pooled objects of one kind. The run length is the count passed to FromDynamic in
        /// that method.
        /// </summary>
        public static int IndexLight=0;
        
        public static int IndexExplo1=0;
        public static int IndexExplo2=0;

        public static int IndexArrowIndicator=0;
        public static int IndexNumberProbability=0;
        public static int IndexRing=0;
        public static int IndexSpeedLine=0;
        public static int IndexSmallSmoke=0;
        public static int IndexPowerUp=0;

        public static int IndexImpact1=0;
        public static int IndexImpact2=0;
        public static int IndexImpactSuper=0;
        public static int IndexNumberHitValue=0;

        public static int IndexAttributeValue=0;

        public static int IndexDeathHit=0;
        public static int IndexSoulFighter=0;

        public static int IndexHole=0;
        public static int IndexDebrisTerre=0;
        public static int IndexRayLight=0;

        public static int IndexRat=0;



        // DebugLine
        public Vector3 DebugPos1=Vector3.zero;
        public Vector3 DebugPos2=Vector3.zero;
        public Vector3 DebugPos3=Vector3.zero;
        public Vector3 DebugPos4=Vector3.zero;

		/// <summary>
		/// Found by name in Awake, which also saves its colour, rotation and intensity into the
		/// Original fields.
		/// </summary>
		public static GameObject MainLight;


        /// <summary>
        /// Slot chosen by the last GetAudioChannel call or forced allocation. PlayExtra2D and
        /// PlayExtra3D write to this slot, and the round-robin search starts just after it.
        /// </summary>
        public static int CurrentAudioSource;
	
	static private int AutomaticPause=0;
	public static int OptimEnemy=0;
    
    /// <summary>
    /// Cleared when a phase's Init is called. The phase code sets it true to let Update move from
    /// stage 1 to stage 2.
    /// </summary>
    public static bool InitPhaseGameDone;

    public static float OriginalScreenRatio;

        // Color Fade
        public static Color ColorFade=new Color(0, 0, 0, 0); 
        /// <summary>
        /// Alpha change per second applied to ColorFade.a in Update. A positive value fades to
        /// black and a negative one fades in; it drops to 0 once alpha hits 1 or 0. At 1.0, a
        /// fade-out from clear takes about one second.
        /// </summary>
        public static float SpeedFade=0f;
        /// <summary>
        /// Saved in Awake so that SetCameraSuperSkill(false) can restore the main camera's layers.
        /// </summary>
        public static int OriginalMainCameraCullingMask;



        // 3D
        public static GameObject TheCamera2D;
        public static GameObject TheCamera;
        public static GameObject TheCameraDialog;
        public static GameObject TheCameraCutScene;

        public static Color OriginalAmbient;
        public static Color OriginalFog;
        public static Color OriginalMainLightColor;
        public static Quaternion OriginalMainLightRotation;
        public static float OriginalMainLightIntensity;


        /// <summary>
        /// Set to this instance in Awake. Static methods read textures, the font and sound clips
        /// through it, so they need Awake to have run first.
        /// </summary>
        public static GameController GCO;
        /// <summary>
        /// Update advances phases by adding 1 to the enum value, so the declaration order is the
        /// default sequence. Exits leading to tutorial, game and end are redirected in Update.
        /// </summary>
        public enum PHASE_GAME
        {
        PHASE_boot, PHASE_logo, PHASE_demo, PHASE_opening, PHASE_title, PHASE_tutorial, PHASE_game, PHASE_ending, PHASE_end,
         };
        private static PHASE_GAME ThePhaseGame=PHASE_GAME.PHASE_boot;
        /// <summary>
        /// Stage within the current phase: 0 calls the phase's Init, 1 waits for InitPhaseGameDone,
        /// and 2 runs the phase's Update each frame. A completed exit resets it to 0.
        /// </summary>
        public static ushort TypePhaseGame=0;

	/// <summary>
	/// When true, holding Escape during stage 2 of any phase calls Application.Quit.
	/// </summary>
	public static bool EscapeIsQuit=true;


        // Option data
        public struct OptionS
        {
                public int data;
                public float MusicVolume;
                public float SfxVolume;
                public int ControlMode; 
        }; 
        /// <summary>
        /// Defaults come from Init_Debut: music 0.8 and effects 1. Every pool playback multiplies
        /// its volume by SfxVolume, so volume 0.5 at SfxVolume 0.8 plays at 0.4.
        /// </summary>
        public static OptionS DataOption;
/// <summary>
/// A phase sets this to request an exit. Update acts on it only once ColorFade.a has reached 1, so
/// every exit waits for a full fade to black.
/// </summary>
public static bool WantExit;

private float TheLastTime=0;
/// <summary>
/// Time.timeSinceLevelLoad at the previous measured frame, used to compute DeltaTimeFloatReal.
/// </summary>
private float PreviousTime=0;

/// <summary>
/// TimeScale is the value last written to Time.timeScale. DestTimeScale is the target that Update
/// steps toward by 0.1 per frame.
/// </summary>
public static float TimeScale=1;
public static float DestTimeScale=1;

public static bool TegraMode=true;


public static int MultiOptimCpt=0;




	/// <summary>
	/// Toggles only the target: 1 or above becomes 0.25, anything lower becomes 1. Update then
	/// eases TimeScale from 1 to 0.25 in about eight frames (0.9, 0.8 … 0.3, then clamped to 0.25).
	/// </summary>
	public static void SwitchSloMo()
	{
	if(DestTimeScale>=1f)
		{
		DestTimeScale=0.25f;
		}
		else
		{
		DestTimeScale=1f;
		}
	}


	/// <summary>
	/// Requires a MotionBlur component on the 2D camera found in Awake.
	/// </summary>
	public static void SetMotionBlur(bool enable)
	{
	MotionBlur motionBlurScript=TheCamera2D.GetComponent<MotionBlur>();
	motionBlurScript.enabled=enable;
	}


	/// <summary>
	/// Intensity and aberration are written even when disabling, but enabled is assigned only when
	/// it changes. Disabling also zeroes blur, so a later enable starts without the blur set by
	/// SetCameraVignettingBlur.
	/// </summary>
	public static void SetCameraVignetting(bool enable,float intensity,float aberr)
	{
	EffectVignetScript aa=TheCamera.GetComponent<EffectVignetScript>();
	aa.intensity=intensity;
	aa.chromaticAberration=aberr;
	if(enable!=aa.enabled) aa.enabled=enable;

	if(!enable)
		{
		aa.blur=0;
		}
	}

	public static void SetCameraVignettingBlur(float intensity)
	{
	EffectVignetScript aa=TheCamera.GetComponent<EffectVignetScript>();
	aa.blur=intensity;
	}
	
	public static void SetCameraDialogMotionBlur(bool enable)
	{
	MotionBlur motionBlurScript=TheCameraDialog.GetComponent<MotionBlur>();
	motionBlurScript.enabled=enable;
	}


	/// <summary>
	/// The tint is updated only when enabling, so disabling keeps the last colour.
	/// </summary>
	public static void SetCameraGlowEffect(bool enable,Color col)
	{
	GlowEffect glowScript=TheCamera.GetComponent<GlowEffect>();
	glowScript.enabled=enable;
	if(enable)
		{
		glowScript.glowTint=col;
		}
	}

	/// <summary>
	/// Enabling makes the cutscene camera draw the skybox from the origin with an identity
	/// rotation. The main camera then clears depth only and draws just the layers in mask 0x18000.
	/// Disabling restores the saved mask and solid-colour clears, turns the cutscene camera off and
	/// destroys the skybox's material. _LightProbeMul is (1,1,2,1) while enabled and goes back to
	/// (2,2,2,1), the value Awake sets.
	/// </summary>
	public static void SetCameraSuperSkill(bool enable)
	{
	if(enable)
		{
		TheCamera.camera.cullingMask=0x18000;
		TheCamera.camera.clearFlags=CameraClearFlags.Depth;
		TheCameraCutScene.camera.enabled=true;
		TheCameraCutScene.transform.position=Vector3.zero;
		TheCameraCutScene.transform.rotation=Quaternion.identity;
		TheCameraCutScene.camera.clearFlags=CameraClearFlags.Skybox;
		Skybox aa=TheCameraCutScene.GetComponent<Skybox>();
		aa.enabled=true;
		Shader.SetGlobalVector("_LightProbeMul",new Vector4(1f,1f,2f,1f));
		}
		else
		{
		TheCamera.camera.cullingMask=OriginalMainCameraCullingMask;
		TheCamera.camera.clearFlags=CameraClearFlags.SolidColor;
		TheCameraCutScene.camera.enabled=false;
		TheCameraCutScene.camera.clearFlags=CameraClearFlags.SolidColor;
		Skybox aa=TheCameraCutScene.GetComponent<Skybox>();
		Component.Destroy(aa.material);
		aa.material=null;
		aa.enabled=false;
		Shader.SetGlobalVector("_LightProbeMul",new Vector4(2f,2f,2f,1f));
		}
	}

	/// <summary>
	/// Afterwards exactly one of the main and cutscene cameras renders. Enabling rebuilds the
	/// cutscene effect renderer from scratch and applies enable_bloom. Disabling destroys that
	/// renderer and always turns bloom off.
	/// </summary>
	public static void SetCameraCutScene(bool enable,bool enable_bloom)
	{
	if(enable)
		{
		TheCameraCutScene.camera.enabled=true;
		TheCamera.camera.enabled=false;
		PreInstallSpriteEffectCutScene(false);
		TaltevelBloomScript aa=TheCameraCutScene.GetComponent<TaltevelBloomScript>();
		aa.enabled=enable_bloom;
		}
		else
		{
		TheCameraCutScene.camera.enabled=false;
		TheCamera.camera.enabled=true;
		PreInstallSpriteEffectCutScene(true);
		TaltevelBloomScript aa=TheCameraCutScene.GetComponent<TaltevelBloomScript>();
		aa.enabled=false;
		}
	}


/// <summary>
/// The Mode fields remember which content each renderer was last built with. -1000 matches no mode
/// passed in this class, so the first PreInstall call always builds.
/// </summary>
public static SpriteRenderer SpriteOverlay=null;
public static int SpriteOverlayMode=-1000;
public static SpriteRenderer SpriteEffect=null;
public static int SpriteEffectMode=-1000;
public static SpriteRenderer SpriteEffectCutScene=null;

/// <summary>
/// Unlike the other PreInstall methods it keeps no mode cache: every call destroys any existing
/// renderer, and with destroymode true it stops there. Otherwise it builds a new renderer on the
/// cutscene camera, with the same six layers as SpriteEffect and the effect texture followed by a
/// blank entry.
/// </summary>
static void PreInstallSpriteEffectCutScene(bool destroymode)
{
if(SpriteEffectCutScene!=null)
{
	// DestroyImmediate removes only the SpriteRenderer component; the camera object stays.
	GameObject.DestroyImmediate(SpriteEffectCutScene);
	SpriteEffectCutScene=null;
}

if(destroymode) return;


// The array index is the number a layer is selected by. The renderQueue values are not in index
// order (index 2 has 2004, index 3 has 2003), so the index does not tell the queue.
SpriteRenderer.RenderingParameters[] playerSpriteLayers = new SpriteRenderer.RenderingParameters[6];
playerSpriteLayers[0].blending = SpriteRenderer.Blending.Subtractive;
playerSpriteLayers[0].renderQueue= 2001;
playerSpriteLayers[0].autoResetList = true;
playerSpriteLayers[0].quadCount = 128;

playerSpriteLayers[1].blending = SpriteRenderer.Blending.AlphaAdditiveRev;
playerSpriteLayers[1].renderQueue= 2002;
playerSpriteLayers[1].autoResetList = true;
playerSpriteLayers[1].quadCount = 1024;

playerSpriteLayers[2].blending = SpriteRenderer.Blending.NoTextureAlpha;
playerSpriteLayers[2].renderQueue= 2004;
playerSpriteLayers[2].autoResetList = true;
playerSpriteLayers[2].quadCount = 1024;

playerSpriteLayers[3].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[3].renderQueue= 2003;
playerSpriteLayers[3].autoResetList = true;
playerSpriteLayers[3].quadCount = 1024;

playerSpriteLayers[4].blending = SpriteRenderer.Blending.Additive;
playerSpriteLayers[4].renderQueue= 2103;
playerSpriteLayers[4].autoResetList = true;
playerSpriteLayers[4].quadCount = 128;

playerSpriteLayers[5].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[5].renderQueue= 2005;
playerSpriteLayers[5].autoResetList = true;
playerSpriteLayers[5].quadCount = 128;


SpriteEffectCutScene=TheCameraCutScene.AddComponent<SpriteRenderer>();
SpriteEffectCutScene.Initialize(SpriteRenderer.CameraType.CameraType3DUniverseSpace,GameController.LAYER.CUTSCENE,128,playerSpriteLayers,2);
SpriteEffectCutScene.AddInfo(effectsSpriteInfo.spriteInfo,new Texture2D[1] { GCO.effecttex0 });
SpriteEffectCutScene.AddInfo(); // Blank

}

/// <summary>
/// Calling with the current mode does nothing. Otherwise the old renderer component on the main
/// camera is destroyed and a new one is built. Mode -1 adds only a blank entry, mode 1 adds the
/// effect texture and then a blank, and any other value leaves the renderer with no entries. The
/// mode is recorded last.
/// </summary>
public static void PreInstallSpriteEffect(int mode)
{
if(mode!=SpriteEffectMode)
	{
	if(SpriteEffect!=null)
		{
		GameObject.DestroyImmediate(SpriteEffect);
		SpriteEffect=null;
		}
	}
	else
	{
	return;
	}

SpriteRenderer.RenderingParameters[] playerSpriteLayers = new SpriteRenderer.RenderingParameters[6];
playerSpriteLayers[0].blending = SpriteRenderer.Blending.Subtractive;
playerSpriteLayers[0].renderQueue= 2001;
playerSpriteLayers[0].autoResetList = true;
playerSpriteLayers[0].quadCount = 128;

playerSpriteLayers[1].blending = SpriteRenderer.Blending.AlphaAdditiveRev;
playerSpriteLayers[1].renderQueue= 2002;
playerSpriteLayers[1].autoResetList = true;
playerSpriteLayers[1].quadCount = 1024;

playerSpriteLayers[2].blending = SpriteRenderer.Blending.NoTextureAlpha;
playerSpriteLayers[2].renderQueue= 2004;
playerSpriteLayers[2].autoResetList = true;
playerSpriteLayers[2].quadCount = 1024;

playerSpriteLayers[3].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[3].renderQueue= 2003;
playerSpriteLayers[3].autoResetList = true;
playerSpriteLayers[3].quadCount = 1024;

playerSpriteLayers[4].blending = SpriteRenderer.Blending.Additive;
playerSpriteLayers[4].renderQueue= 2103;
playerSpriteLayers[4].autoResetList = true;
playerSpriteLayers[4].quadCount = 128;

playerSpriteLayers[5].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[5].renderQueue= 2005;
playerSpriteLayers[5].autoResetList = true;
playerSpriteLayers[5].quadCount = 128;


SpriteEffect=TheCamera.AddComponent<SpriteRenderer>();
SpriteEffect.Initialize(SpriteRenderer.CameraType.CameraType3DUniverseSpace,GameController.LAYER.SPRITE3D,128,playerSpriteLayers,2);

if(mode==-1)
	{
	SpriteEffect.AddInfo(); // Blank
	}

if(mode==1)
	{
	SpriteEffect.AddInfo(effectsSpriteInfo.spriteInfo,new Texture2D[1] { GCO.effecttex0 });
	SpriteEffect.AddInfo(); // Blank
	}

SpriteEffectMode=mode;
}


/// <summary>
/// Uses the same caching as PreInstallSpriteEffect, but the renderer sits on the 2D camera with
/// nine layers plus a four-layer font system using TheFont0. Mode 1 adds the interface, face and
/// item textures in that order, then a blank entry.
/// </summary>
public static void PreInstallSpriteOverlay(int mode)
{
if(mode!=SpriteOverlayMode)
	{
	if(SpriteOverlay!=null)
		{
		GameObject.DestroyImmediate(SpriteOverlay);
		SpriteOverlay=null;
		}
	}
	else
	{
	return;
	}

// Update selects index 6 for the full-screen fade box; its queue, 4005, is the highest in this
// list.
SpriteRenderer.RenderingParameters[] playerSpriteLayers = new SpriteRenderer.RenderingParameters[9];
playerSpriteLayers[0].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[0].renderQueue= 4000;
playerSpriteLayers[0].autoResetList = true;
playerSpriteLayers[0].quadCount = 128;

playerSpriteLayers[1].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[1].renderQueue= 4002;
playerSpriteLayers[1].autoResetList = true;
playerSpriteLayers[1].quadCount = 64;

playerSpriteLayers[2].blending = SpriteRenderer.Blending.NoTextureAlpha;
playerSpriteLayers[2].renderQueue= 3999;
playerSpriteLayers[2].autoResetList = true;
playerSpriteLayers[2].quadCount = 64;

playerSpriteLayers[3].blending = SpriteRenderer.Blending.NoTextureAlpha;
playerSpriteLayers[3].renderQueue= 4001;
playerSpriteLayers[3].autoResetList = true;
playerSpriteLayers[3].quadCount = 64;

playerSpriteLayers[4].blending = SpriteRenderer.Blending.Additive;
playerSpriteLayers[4].renderQueue= 4002;
playerSpriteLayers[4].autoResetList = true;
playerSpriteLayers[4].quadCount = 64;

playerSpriteLayers[5].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[5].renderQueue= 4003;
playerSpriteLayers[5].autoResetList = true;
playerSpriteLayers[5].quadCount = 64;

playerSpriteLayers[6].blending = SpriteRenderer.Blending.NoTextureAlpha;
playerSpriteLayers[6].renderQueue= 4005;
playerSpriteLayers[6].autoResetList = true;
playerSpriteLayers[6].quadCount = 32;

playerSpriteLayers[7].blending = SpriteRenderer.Blending.AlphaLit;
playerSpriteLayers[7].renderQueue= 4002;
playerSpriteLayers[7].autoResetList = true;
playerSpriteLayers[7].quadCount = 64;

playerSpriteLayers[8].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers[8].renderQueue= 4004;
playerSpriteLayers[8].autoResetList = true;
playerSpriteLayers[8].quadCount = 64;


SpriteOverlay=TheCamera2D.AddComponent<SpriteRenderer>();
SpriteOverlay.Initialize(SpriteRenderer.CameraType.CameraType2D,GameController.LAYER.SPRITE2D,128,playerSpriteLayers,2);

// Four alpha layers of 256 quads each, queues 4002–4005, handed to InitFontSystem for text.
SpriteRenderer.RenderingParameters[] playerSpriteLayers7 = new SpriteRenderer.RenderingParameters[4];

playerSpriteLayers7[0].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers7[0].renderQueue= 4002;
playerSpriteLayers7[0].autoResetList = true;
playerSpriteLayers7[0].quadCount = 256;

playerSpriteLayers7[1].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers7[1].renderQueue= 4003;
playerSpriteLayers7[1].autoResetList = true;
playerSpriteLayers7[1].quadCount = 256;

playerSpriteLayers7[2].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers7[2].renderQueue= 4004;
playerSpriteLayers7[2].autoResetList = true;
playerSpriteLayers7[2].quadCount = 256;

playerSpriteLayers7[3].blending = SpriteRenderer.Blending.Alpha;
playerSpriteLayers7[3].renderQueue= 4005;
playerSpriteLayers7[3].autoResetList = true;
playerSpriteLayers7[3].quadCount = 256;

SpriteOverlay.InitFontSystem(GCO.TheFont0,playerSpriteLayers7,128);



if(mode==-1)
	{
	SpriteOverlay.AddInfo(); // Blank
	}

if(mode==1)
	{
	Texture2D Tmpi=null;
	if(CurrentLanguage==0) Tmpi=(Texture2D)Resources.Load("interfaceTexture0",typeof(Texture2D)); // English
	if(CurrentLanguage==1) Tmpi=(Texture2D)Resources.Load("interfaceTexture0j",typeof(Texture2D)); // Japanese
	if(CurrentLanguage==2) Tmpi=(Texture2D)Resources.Load("interfaceTexture0f",typeof(Texture2D)); // French
	SpriteOverlay.AddInfo(interfaceSpriteInfo.spriteInfo,new Texture2D[1] { Tmpi });
	SpriteOverlay.AddInfo(facesSpriteInfo.spriteInfo,new Texture2D[1] { GCO.allfacetex0 });
	SpriteOverlay.AddInfo(itemsSpriteInfo.spriteInfo,new Texture2D[1] { GCO.allitemtex0 });
	SpriteOverlay.AddInfo(); // Blank
	}

SpriteOverlayMode=mode;
}

/// <summary>
/// Resets the screen size to the one captured in Start. With fade true, it starts from full black
/// and fades in at 0.8 per second, which takes 1.25 seconds. It needs OriginalScreenX/Y to be set
/// already, which is why Start assigns them before calling Init_Debut.
/// </summary>
public static void ApplyScreenResolution(bool fade)
{

	if(fade)
	{
	ColorFade.a=1.0f;
	ColorFade.r=0.0f;
	ColorFade.g=0.0f;
	ColorFade.b=0.0f;
	SpeedFade=-0.8f;
	}

	TheJoyScript.ResetScreenSize(OriginalScreenX,OriginalScreenY);


	CurrentScreenX=OriginalScreenX;
	CurrentScreenY=OriginalScreenY;
	ScreenResolutionChanged=30;

}

/// <summary>
/// Called once from Start after the screen size is known. It applies the screen size without a
/// fade, sets option defaults, sets the mouse cursor with its hotspot at (16,16) and prepares new
/// game data.
/// </summary>
private void Init_Debut()
{
ApplyScreenResolution(false);
DataOption.data=0;
DataOption.MusicVolume=0.8f;
DataOption.SfxVolume=1f;
DataOption.ControlMode=0;
Cursor.SetCursor(PointerTexture,new Vector2(16f,16f),CursorMode.Auto);
GameScript.PrepareNewGameData();
}


	/// <summary>
	/// Unity runs this after Awake, so the cameras and GCO exist when the blank overlay (mode -1)
	/// is built here. For a 1280×720 screen the ratio is 1.777…
	/// </summary>
	void Start()
	{
	OriginalScreenX=Screen.width;
	OriginalScreenY=Screen.height;
	OriginalScreenRatio=(float)OriginalScreenX/(float)OriginalScreenY;
	Init_Debut();
	PreInstallSpriteOverlay(-1);
	}

	/// <summary>
	/// Requires scene objects named exactly Main Camera, Main Camera2D, Main CameraDialog,
	/// CutSceneCamera and MainLight, each with the components used here; a missing one ends Awake
	/// with a null reference. The fade starts at full black (alpha 1, speed 0), so the boot phase
	/// opens on a black screen.
	/// </summary>
	void Awake()
	{
    GCO=this;

	ScreenResolutionChanged=0;
	CurrentScreenResolution=0;


	
	Shader.SetGlobalFloat("_MinimumY",100f);
	Shader.SetGlobalFloat("_MinimumY2",100f);
	Shader.SetGlobalVector("_LightProbeMul",new Vector4(2f,2f,2f,1f));
	
	// Check for render to texture capability
	DeviceCanRenderTexture=SystemInfo.supportsRenderTextures;
	// Render-texture support alone is not enough; cubemap rendering is also required.
	if(!SystemInfo.supportsRenderToCubemap) DeviceCanRenderTexture=false;
	GraphicDeviceVendor=SystemInfo.graphicsDeviceVendor;
	
	GraphicDeviceVendorID=SystemInfo.graphicsDeviceVendorID;

	if(AndroidTV)
		{
		AndroidTVOverscan=0.92f;
		// With 0.92 overscan, each side loses 4%: 1280×0.08/2 = 51.2 and 800×0.08/2 = 32 pixels.
		AndroidTVOverscanOffsetPixelX=1280f*(1f-AndroidTVOverscan)/2f;
		AndroidTVOverscanOffsetPixelY=800f*(1f-AndroidTVOverscan)/2f;
		}
		else
		{
		AndroidTVOverscan=1;
		AndroidTVOverscanOffsetPixelX=0;
		AndroidTVOverscanOffsetPixelY=0;
		}

	FreeAsync=null;
    ColorFade.r=0; ColorFade.g=0; ColorFade.b=0; ColorFade.a=1;
	SpeedFade=0;

	OriginalAmbient=RenderSettings.ambientLight;
	OriginalFog=RenderSettings.fogColor;
    TheCamera=GameObject.Find("Main Camera");
    TheCamera2D=GameObject.Find("Main Camera2D");
    TheCameraDialog=GameObject.Find("Main CameraDialog");
    TheCameraCutScene=GameObject.Find("CutSceneCamera");

    // An event mask of 0 stops these cameras from sending mouse events to objects.
    TheCamera.camera.eventMask=0;
    TheCamera2D.camera.eventMask=0;
    TheCameraDialog.camera.eventMask=0;
    TheCameraCutScene.camera.eventMask=0;

    OriginalMainCameraCullingMask=TheCamera.camera.cullingMask;

    TheCameraDialog.camera.enabled=false;
    TheCameraCutScene.camera.enabled=false;
    

	// Main Light
    MainLight=GameObject.Find("MainLight");
    OriginalMainLightColor=MainLight.light.color;
    OriginalMainLightRotation=MainLight.transform.rotation;
    OriginalMainLightIntensity=MainLight.light.intensity;



	// Joy Init
	TheJoyScript.Init();
	
	// Init SFX pool
	for(int i=0;i<16+1;i++ )
		{
		// Each source is its own GameObject, so PlayExtra3D can move it to a sound's position.
		// Index 16 is also created here, and only PlayPauseChannel uses it.
		PoolAudioSource[i]=(GameObject)Instantiate(AudioSourcePrefab,Vector3.zero,Quaternion.identity);
		PoolAudioSourceLocked[i]=false;
		PoolAudioSourcePaused[i]=false;
		}

	Application.targetFrameRate=60;
	Screen.sleepTimeout=SleepTimeout.NeverSleep;

	AudioSourceMusic=GetComponents<AudioSource>();
	AudioSourceMusicPaused=false;
	CurrentAudioSource=0;
	
    VblCounter_Display=0;
    VblCounter_Display2=0;
	OptimLightCpt=0;

    // Starts at boot stage 0, so the first Update calls init_boot.
    ThePhaseGame=PHASE_GAME.PHASE_boot;
    TypePhaseGame=0;
    
    Shader.WarmupAllShaders();

    AwakeFinished=true;

	MusicManagerScript.Init();



	}



	/// <summary>
	/// Order within a frame: time-scale easing, delta measurement, input and music, an early return
	/// while an asset unload is pending, the three-stage phase driver, fade update and drawing,
	/// then the exit check. A phase's Update therefore runs before the fade value for this frame is
	/// advanced.
	/// </summary>
	void Update()
	{



	// Time Management
	if(DestTimeScale!=TimeScale)
	{
		// Steps of 0.1 per frame, clamped so the value lands exactly on the target. Time.timeScale
		// is written only while the two differ.
		if(TimeScale<DestTimeScale)
		{
		TimeScale+=0.1f;
		if(TimeScale>=DestTimeScale) TimeScale=DestTimeScale;
		}
		else
		{
		TimeScale-=0.1f;
		if(TimeScale<=DestTimeScale) TimeScale=DestTimeScale;
		}

	Time.timeScale=TimeScale;
	}



	if(VblCounter_Display<2) // Skip First Frame, that one is not real
		{
		DeltaTimeFloatReal=0;
		DeltaTimeFloat=0;

		DeltaTimeFloatAverage=0;
		DeltaTimeFloatAverageRaw=0;
		// Taking the reference time here means the first measured delta after warm-up spans one
		// frame, not the whole phase start.
		PreviousTime=Time.timeSinceLevelLoad;
		}
		else
		{
		float Computed=Time.timeSinceLevelLoad;

		DeltaTimeFloatReal=Computed-PreviousTime;
		PreviousTime=Computed;
		}


	// Running average with weight 1/30: new = (old × 29 + delta) / 30. Starting from 0.0167, a
	// 0.05 s frame moves it to about 0.0178.
	DeltaTimeFloatAverageRaw*=(30.0f-1f);
	DeltaTimeFloatAverageRaw+=DeltaTimeFloatReal;
	DeltaTimeFloatAverageRaw/=30f;

	// From frame 31 on, the real delta is held within 10% of that average, so a single spike is
	// capped. The 0.05 s frame above becomes 0.0178 × 1.1 ≈ 0.0196.
	if(VblCounter_Display>30)
	{
	if(DeltaTimeFloatReal>DeltaTimeFloatAverageRaw*1.1f) 
		{
		DeltaTimeFloatReal=DeltaTimeFloatAverageRaw*1.1f;
		}
	else if(DeltaTimeFloatReal<DeltaTimeFloatAverageRaw*0.9f) 
		{
		DeltaTimeFloatReal=DeltaTimeFloatAverageRaw*0.9f;
		}
	}


	// A second running average, this one of the clamped delta. It becomes DeltaTimeFloat from
	// frame 30 on, while earlier frames use the raw measurement.
	DeltaTimeFloatAverage*=(30.0f-1f);
	DeltaTimeFloatAverage+=DeltaTimeFloatReal;
	DeltaTimeFloatAverage/=30f;

	if(VblCounter_Display<30)
	{
	DeltaTimeFloat=DeltaTimeFloatReal;
	}
	else
	{
	DeltaTimeFloat=DeltaTimeFloatAverage;
	}
	
	
	

	// Joy Manage
	TheJoyScript.Run();
	
	
	// Manage MusicManager
	MusicManagerScript.Manage();
	


	// AsynLoad ?
	if(FreeAsync!=null)
	{
	    // Returning here skips every phase stage, the fade and the exit check until the unload
	    // finishes. free_boot is what starts such an operation.
	    if(FreeAsync.isDone)
	    {
	    FreeAsync=null;
	    }
	    else
	    {
	    return;
	    }
	}




	// Stage 0 calls the phase's Init once, moves to stage 1 and restarts the frame counters, so
	// the delta warm-up repeats for each phase. PHASE_end has no case and only advances the stage.
	if(TypePhaseGame==0)
	{
	InitPhaseGameDone=false;
	WantExit=false;
	switch(ThePhaseGame)
		{
		case PHASE_GAME.PHASE_boot:
		init_boot();
		break;
		case PHASE_GAME.PHASE_logo:
		MoviePlayerScript.Init("logo",null);
		break;
		case PHASE_GAME.PHASE_opening:
		MoviePlayerScript.Init("opening","ThermidorFX");
		break;
		case PHASE_GAME.PHASE_game:
		GameScript.Init();
		break;
		case PHASE_GAME.PHASE_title:
		TitleScript.Init();
		break;
		case PHASE_GAME.PHASE_tutorial:
		TutorialScript.Init();
		break;
		case PHASE_GAME.PHASE_demo:
		ShowImageScript.Init(0);
		break;
		case PHASE_GAME.PHASE_ending:
		ShowImageScript.Init(1);
		break;
		}
	TypePhaseGame++;
	VblCounter_Display=0;
	VblCounter_Display2=0;
	WantExit=false;

	}
	


	// Stage 1 lasts until the phase code sets InitPhaseGameDone; init_boot sets it immediately.
	if((TypePhaseGame==1)&&(InitPhaseGameDone)) // Wait end of init
	{
	TypePhaseGame++;
	}



	if(TypePhaseGame==2)
	{
		if (Input.GetKey (KeyCode.Escape)&&(EscapeIsQuit)) 
		{
		Application.Quit();
		}
		

		switch(ThePhaseGame)
		{
		case PHASE_GAME.PHASE_game:
		// Phase updates receive Unity's Time.deltaTime, which follows Time.timeScale, rather than
		// the smoothed DeltaTimeFloat.
		GameScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_logo:
		MoviePlayerScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_opening:
		MoviePlayerScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_boot:
		Update_boot();
		break;
		case PHASE_GAME.PHASE_title:
		TitleScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_tutorial:
		TutorialScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_demo:
		ShowImageScript.Update(Time.deltaTime);
		break;
		case PHASE_GAME.PHASE_ending:
		ShowImageScript.Update(Time.deltaTime);
		break;
		}

	}

	// Color Fade Manage
	if(Mathf.Abs(SpeedFade)>0f)
		{
		// Alpha moves by SpeedFade per second of DeltaTimeFloatReal and is clamped to 0..1.
		// Reaching either end also stops the fade.
		ColorFade.a+=SpeedFade*DeltaTimeFloatReal;
		if(ColorFade.a>1.0f)
			{
			ColorFade.a=1.0f;
			SpeedFade=0.0f;
			}
		if(ColorFade.a<0.0f)
			{
			ColorFade.a=0.0f;
			SpeedFade=0.0f;
			}
		}

	// temporary fade handler (sprite calls in postrender seem to NOT be affected by sprite layer (poor man solution: render elems in order!)
	if((ColorFade.a>0) && (SpriteOverlay!=null))
		{
		// The box is pushed every frame that alpha is above 0 and an overlay exists, after the
		// phase has run. Index 6 is the overlay layer with the highest queue.
		SpriteOverlay.SetRenderingParametersIndex(6);
	    SpriteOverlay.Insert2DBox32FullScreen(new Vector3(-10.0f,
						      -10.0f,
						      1.0f),
						      1300.0f,
						      740.0f,
						      ColorFade);
		}
		

	// An exit happens only in stage 2, once a fade-out has reached full black and the phase has
	// asked to leave. The phase's Free runs, the stage resets to 0 and the phase steps forward,
	// subject to the redirects below.
	if((ColorFade.a>=1f)&&(WantExit)&&(TypePhaseGame==2))
		{
		switch(ThePhaseGame)
			{
			case PHASE_GAME.PHASE_boot:
				free_boot();
				break;
			case PHASE_GAME.PHASE_game:
				GameScript.Free();
				break;
			case PHASE_GAME.PHASE_logo:
				MoviePlayerScript.Free();
				break;
			case PHASE_GAME.PHASE_opening:
				MoviePlayerScript.Free();
				break;
			case PHASE_GAME.PHASE_title:
				TitleScript.Free();
				break;
			case PHASE_GAME.PHASE_tutorial:
				TutorialScript.Free();
				break;
			case PHASE_GAME.PHASE_demo:
				ShowImageScript.Free();
				break;
			case PHASE_GAME.PHASE_ending:
				ShowImageScript.Free();
				break;
			}
		TypePhaseGame=0;
		// Default sequence by enum order: boot, logo, demo, opening, title. Leaving demo lands on
		// opening, which first installs the overlay and effect renderers with their textures.
		ThePhaseGame=(PHASE_GAME)((int)ThePhaseGame+1); 

		if(ThePhaseGame== PHASE_GAME.PHASE_opening)
			{
			PreInstallSpriteOverlay(1);
			PreInstallSpriteEffect(1);
			}
		// Reached after leaving ending, so the game returns to title.
		if(ThePhaseGame== PHASE_GAME.PHASE_end)
			{
			ThePhaseGame=PHASE_GAME.PHASE_title;
			return;
			}
		// Reached when leaving title: a Decided value of 3 goes to tutorial, and any other value
		// goes to game.
		if(ThePhaseGame== PHASE_GAME.PHASE_tutorial)
			{
			if(TitleScript.Decided==3)
				{
				ThePhaseGame=PHASE_GAME.PHASE_tutorial;
				}
				else
				{
				ThePhaseGame=PHASE_GAME.PHASE_game;
				}
			return;
			}
		// Reached when leaving tutorial, which goes back to title. Leaving game matches none of
		// these checks, so it continues to ending.
		if(ThePhaseGame== PHASE_GAME.PHASE_game)
			{
			ThePhaseGame=PHASE_GAME.PHASE_title;
			return;
			}
		}



	}


	void OnApplicationQuit()
	{
	}

	void OnApplicationPause(bool mode)
	{
	}




/// <summary>
/// Runs after every Update in the frame, so counters that Update reset at a phase start read 1 on
/// the next frame.
/// </summary>
void	LateUpdate()
{
VblCounter_Display++;
VblCounter_Display2+=(uint)(128.0f*DeltaTimeFloat);
}




	/// <summary>
	/// Boot has nothing to load, so it reports its init as done right away.
	/// </summary>
	void init_boot()
	{
	InitPhaseGameDone=true;
	VblCounter_Display=0;
	WantExit=false;
	}

	/// <summary>
	/// Requests an exit and a fade-out on its first run. Awake left alpha at 1, so the exit check
	/// later in the same Update already passes.
	/// </summary>
	void Update_boot()
	{
		if(!WantExit)
		{
		WantExit=true;
		SpeedFade=1.0f;
		}
	}

	/// <summary>
	/// Starts unloading unused assets. Update then delays the logo phase's Init until the unload
	/// finishes.
	/// </summary>
	void free_boot()
	{
	FreeAsync=Resources.UnloadUnusedAssets();
	}



public static uint Joy=0;
/// <summary>
/// Bit set of buttons to ignore while they are held. runjoy only clears bits from it, dropping each
/// bit as soon as that button is released.
/// </summary>
public static uint JoyRebond=0;
/// <summary>
/// Returns the currently pressed buttons minus those still flagged in JoyRebond. With JoyRebond
/// 0b01 and buttons 0b11, it returns 0b10 and JoyRebond stays 0b01. Once button 0 is released,
/// JoyRebond becomes 0 and a new press of it is reported again.
/// </summary>
public static uint runjoy()
{
	Joy=TheJoyScript.JoyButton;
	
	
	uint joy=Joy;
	Joy&=0xffffffff^JoyRebond; //Supprimer les touche maintenues du cycle precendent
	JoyRebond&=joy; //Reinitialiser les touches maintenue dans la liste
	return Joy;
}






//Return GameObject o ua enfant specifique
 public static GameObject GetChild(GameObject go,string name)
 {
 // Searches go and all its descendants, including inactive ones, and returns the first whose name
 // matches. go itself can match, because its own Transform is in the list. Returns null when
 // nothing matches.
 Component[] tt=go.GetComponentsInChildren(typeof(Transform), true);
 foreach(Transform TheChild in tt)
   {
     if(TheChild.gameObject.name==name)
        {
        return TheChild.gameObject;
       }
   }
   return null;
 }


	public static void ChangeLayer(GameObject go,int layer)
	{
	// Covers go and every descendant, including inactive ones.
	Component[] tt=go.GetComponentsInChildren(typeof(Transform), true);
      go.layer=layer;	
	foreach(Transform TheChild in tt)
		{
		TheChild.gameObject.layer=layer;
		}
	}






// For Sound
	public static void StopAllSFX()
	{
	// Resets slots 0–15 only: each is stopped, silenced, unlooped, unlocked and cleared of its
	// clip. Slot 16 is not touched.
	for(int i=0;i<16;i++)
		{
		PoolAudioSource[i].audio.Stop();
		PoolAudioSource[i].audio.loop=false;
		PoolAudioSource[i].audio.volume=0;
		PoolAudioSource[i].audio.loop=false;
		PoolAudioSourceLocked[i]=false;
		PoolAudioSource[i].audio.clip=null;
		}
	}

	/// <summary>
	/// With v true, every playing slot among 0–15 is paused and recorded. With v false, only
	/// recorded slots are handled: they resume, or with quittotitle they end stopped, and their
	/// volume is then capped at the current SfxVolume.
	/// </summary>
	public static void PauseUnpauseSFX(bool v,bool quittotitle)
	{
	if(v)
		{
		for(int i=0;i<16;i++)
			{
			if(PoolAudioSource[i].audio.isPlaying)
				{
				PoolAudioSource[i].audio.Pause();
				PoolAudioSourcePaused[i]=true;
				}
				else
				{
				PoolAudioSourcePaused[i]=false;
				}
			}
		}
		else
		{
		for(int i=0;i<16;i++)
			{
			if(PoolAudioSourcePaused[i])
				{
				if(!quittotitle)
				{
				PoolAudioSource[i].audio.Play();
				}
				else
				{
				PoolAudioSource[i].audio.Play();
				PoolAudioSource[i].audio.Stop();
				PoolAudioSource[i].audio.loop=false;
				}

				if(PoolAudioSource[i].audio.volume>DataOption.SfxVolume)
					{
					PoolAudioSource[i].audio.volume=DataOption.SfxVolume;
					}
				}
			}
		
		}
	}


	/// <summary>
	/// The first choice is the lowest slot that is neither playing nor locked. Failing that, it
	/// takes a playing slot round-robin, starting just after CurrentAudioSource and skipping locked
	/// ones; with CurrentAudioSource at 15, the search starts at 0. It returns false only when all
	/// 16 slots are locked.
	/// </summary>
	private static bool GetAudioChannel()
	{
		for(int cpt=0;cpt<16;cpt++)
		{
		if((!(PoolAudioSource[cpt].audio.isPlaying))&&(!PoolAudioSourceLocked[cpt]))
			{
			CurrentAudioSource=cpt;
			return true;
			}

		}
	// if locked channel reached, force allocation for load sound like hit!
	
		int cpt2=16;
		do {
		CurrentAudioSource++;
		CurrentAudioSource&=15;
		cpt2--;
		}while((PoolAudioSourceLocked[CurrentAudioSource])&&(cpt2>0));
		if(PoolAudioSourceLocked[CurrentAudioSource])
			{
			return false;
			}
		return true;
	}

	/// <summary>
	/// A free slot found in the first pass is marked locked before it is returned. With forceit
	/// false and no free slot, it returns -1. With forceit true, it takes the same round-robin path
	/// as GetAudioChannel and so never returns -1.
	/// </summary>
	public static int GetAudioChannelLocked(bool forceit)
	{
		for(int cpt=0;cpt<16;cpt++)
		{
		if((!(PoolAudioSource[cpt].audio.isPlaying))&&(!PoolAudioSourceLocked[cpt]))
			{
			PoolAudioSourceLocked[cpt]=true;
			return cpt;
			}

		}
	
		if(!forceit)
			{
			return -1;
			}

	// if locked channel reached, force allocation for load sound like hit!
		int cpt2=16;
		do {
		CurrentAudioSource++;
		CurrentAudioSource&=15;
		cpt2--;
		}while((PoolAudioSourceLocked[CurrentAudioSource])&&(cpt2>0));
		return CurrentAudioSource;
	}

	public static void UnlockAllChannel()
	{
		for(int cpt=0;cpt<16;cpt++)
		{
		PoolAudioSourceLocked[cpt]=false;
		}
	}


 	/// <summary>
 	/// Places the source at the camera and bypasses effects, so the sound plays without 3D
 	/// processing. It returns CurrentAudioSource; when every slot is locked, nothing is played.
 	/// </summary>
 	public static int PlayExtra2D(AudioClip n,float volume,float pitch,float pan=0f)
 	{
	if(GetAudioChannel())
	{
	PoolAudioSource[CurrentAudioSource].audio.Stop();
	PoolAudioSource[CurrentAudioSource].audio.clip=n;
	PoolAudioSource[CurrentAudioSource].audio.volume=volume*DataOption.SfxVolume;
	PoolAudioSource[CurrentAudioSource].audio.pitch=pitch;
	PoolAudioSource[CurrentAudioSource].audio.pan=pan;
	PoolAudioSource[CurrentAudioSource].transform.position=TheCamera.transform.position;
	PoolAudioSource[CurrentAudioSource].audio.bypassEffects=true;
 
 	PoolAudioSource[CurrentAudioSource].audio.Play();
	}
	return CurrentAudioSource;
	}
	
	
	
 	/// <summary>
 	/// Plays on a slot chosen by the caller, with pan 0 and no free or lock check.
 	/// </summary>
 	public static void PlayExtra2D(int voice,AudioClip n,float volume,float pitch)
 	{
	PoolAudioSource[voice].audio.Stop();
	PoolAudioSource[voice].audio.clip=n;
	PoolAudioSource[voice].audio.volume=volume*DataOption.SfxVolume;
	PoolAudioSource[voice].audio.pitch=pitch;
	PoolAudioSource[voice].audio.pan=0f;
	PoolAudioSource[voice].transform.position=TheCamera.transform.position;
	PoolAudioSource[voice].audio.bypassEffects=true;

	PoolAudioSource[voice].audio.Play();
	}

 	/// <summary>
 	/// Allocates with forceit true. A slot locked here stays locked after the sound ends, until
 	/// Stop3DLocked, Unlock3DLocked, UnlockAllChannel or StopAllSFX frees it. Unlike PlayExtra2D,
 	/// it leaves the source's position unchanged.
 	/// </summary>
 	public static int PlayExtra2DLocked(AudioClip n,float volume,float pitch,bool loop)
 	{
 	int voice=GetAudioChannelLocked(true);
 	if(voice>=0)
	 	{
		PoolAudioSource[voice].audio.Stop();
		PoolAudioSource[voice].audio.clip=n;
		PoolAudioSource[voice].audio.volume=volume*DataOption.SfxVolume;
		PoolAudioSource[voice].audio.pitch=pitch;
		PoolAudioSource[voice].audio.pan=0f;
		PoolAudioSource[voice].audio.loop=loop;
		PoolAudioSource[voice].audio.bypassEffects=true;
		PoolAudioSource[voice].audio.Play();
		}
	return voice;
	}
	



 	/// <summary>
 	/// Same allocation as PlayExtra2D, but the source moves to pos and keeps its effects. If every
 	/// slot is locked, nothing plays.
 	/// </summary>
 	public static void PlayExtra3D(Vector3 pos,AudioClip n,float volume,float pitch)
 	{
	if(GetAudioChannel())
		{
		PoolAudioSource[CurrentAudioSource].audio.Stop();
		PoolAudioSource[CurrentAudioSource].audio.clip=n;
		PoolAudioSource[CurrentAudioSource].audio.volume=volume*DataOption.SfxVolume;
		PoolAudioSource[CurrentAudioSource].audio.pitch=pitch;
		PoolAudioSource[CurrentAudioSource].transform.position=pos;
		PoolAudioSource[CurrentAudioSource].audio.bypassEffects=false;
 
 		PoolAudioSource[CurrentAudioSource].audio.Play();
 		}
 	}


 	/// <summary>
 	/// Always uses slot 16, outside the shared channels, so StopAllSFX, PauseUnpauseSFX and the
 	/// allocators never touch it.
 	/// </summary>
 	public static void PlayPauseChannel(Vector3 pos,AudioClip n,float volume,float pitch)
 	{
		PoolAudioSource[16].audio.Stop();
		PoolAudioSource[16].audio.clip=n;
		PoolAudioSource[16].audio.volume=volume*DataOption.SfxVolume;
		PoolAudioSource[16].audio.pitch=pitch;
		PoolAudioSource[16].transform.position=pos;
 		PoolAudioSource[16].audio.Play();
 	}

 	/// <summary>
 	/// A negative channel requests a new locked slot; a channel of 0 or more is reused as given, so
 	/// a caller can keep one slot across calls. The returned slot is the handle for
 	/// Update3DLockedPos, Update3DLockedPitch, Stop3DLocked and Unlock3DLocked.
 	/// </summary>
 	public static int Play3DLocked(int channel,Vector3 pos,AudioClip n,float volume,float pitch,bool isloop)
 	{
 		if(channel<0)
 		{
 		channel=GetAudioChannelLocked(true);
		}
		PoolAudioSource[channel].audio.Stop();
		PoolAudioSource[channel].audio.clip=n;
		PoolAudioSource[channel].audio.volume=volume*DataOption.SfxVolume;
		PoolAudioSource[channel].audio.pitch=pitch;
		PoolAudioSource[channel].audio.loop=isloop;
		PoolAudioSource[channel].transform.position=pos;
		PoolAudioSource[channel].audio.bypassEffects=false;
 
 		PoolAudioSource[channel].audio.Play();
 		return channel;
 	}
 	
 	public static void Stop3DLocked(int channel)
 	{
	// Negative handles are ignored, so a channel value of -1 from an allocation leads to no
	// action.
	if(channel>=0)
		{
		PoolAudioSource[channel].audio.Stop();
		PoolAudioSource[channel].audio.loop=false;
		PoolAudioSourceLocked[channel]=false;
		}
 	}

 	/// <summary>
 	/// Frees the slot for allocation without stopping it, so a looping sound keeps playing until
 	/// the slot is taken by another sound.
 	/// </summary>
 	public static void Unlock3DLocked(int channel)
 	{
	if(channel>=0)
		{
		PoolAudioSourceLocked[channel]=false;
		}
 	}
 	
 	public static void Update3DLockedPos(int channel,Vector3 pos)
 	{
		PoolAudioSource[channel].transform.position=pos;
 	}

 	/// <summary>
 	/// Volume is scaled by SfxVolume, the same way the Play methods scale it.
 	/// </summary>
 	public static void Update3DLockedPitch(int channel,float pitch,float volume)
 	{
		PoolAudioSource[channel].audio.pitch=pitch;
		PoolAudioSource[channel].audio.volume=volume*DataOption.SfxVolume;
 	}
 	
// Dynamic Object
	public static void ActiveDynamic(int n,bool active)
	{
	DynamicObject[n].SetActive(active);
	}

	/// <summary>
	/// Stores the given object itself in the next slot and returns that slot's index.
	/// </summary>
	public static int StoreDynamic(GameObject prefab)
	{
	int ptr=NbDynamicObject;
	NbDynamicObject++;
	DynamicObject[ptr]=prefab;
	return ptr;
	}

	/// <summary>
	/// Instantiates prefab at pos and q into the next slot. With active false, the new object is
	/// deactivated, which is the state FromDynamic looks for.
	/// </summary>
	public static int InsertDynamic(GameObject prefab,Vector3 pos,Quaternion q,bool active)
	{
	int ptr=NbDynamicObject;
	NbDynamicObject++;
	DynamicObject[ptr]=((GameObject)Instantiate(prefab,pos,q));
	if(!active) DynamicObject[ptr].SetActive(false);
	return ptr;
	}

	/// <summary>
	/// Same as InsertDynamic, but returns the object instead of its slot index.
	/// </summary>
	public static  GameObject GetInsertDynamic(GameObject prefab,Vector3 pos,Quaternion q,bool active)
	{
	int ptr=NbDynamicObject;
	NbDynamicObject++;
	DynamicObject[ptr]=((GameObject)Instantiate(prefab,pos,q));
	if(!active) DynamicObject[ptr].SetActive(false);
	return DynamicObject[ptr];
	}

	/// <summary>
	/// Stores a new empty GameObject with the given name in the next slot.
	/// </summary>
	public static  GameObject EmptyFromDynamic(string name,bool active)
	{
	int ptr=NbDynamicObject;
	NbDynamicObject++;

	DynamicObject[ptr]=new GameObject(name);

	if(!active) DynamicObject[ptr].SetActive(false);
	return DynamicObject[ptr];
	}

	/// <summary>
	/// Scans nb slots from start and returns the first inactive object, or null when all of them
	/// are active or nb is 0 or less. Callers activate the object they get, which keeps it out of
	/// later scans until it is deactivated.
	/// </summary>
	public static GameObject FromDynamic(int start, int nb)
	{
	GameObject obj;
	while(nb>0)
	{
	obj=DynamicObject[start];
	if(!obj.active)
		{
		return obj;
		}
	start++;
	nb--;
	}
	return null;
	}

	/// <summary>
	/// Single-slot form: returns the object only if it is inactive.
	/// </summary>
	public static GameObject FromDynamic(int index)
	{
	GameObject obj;
	obj=DynamicObject[index];
	if(!obj.active)
	{
	return obj;
	}
	return null;
	}


	public static GameObject RetrieveFromDynamic(int index)
	{
	return DynamicObject[index];
	}






	public static void DeleteAllDynamic()
	{
	// Destroys every stored object, including ones passed to StoreDynamic, and resets the count to
	// 0. The Index fields keep their values.
	for(int i=0;i<NbDynamicObject;i++)
	{
	GameObject.DestroyImmediate(DynamicObject[i]);
	DynamicObject[i]=null;
	}
	NbDynamicObject=0;	
	}









/// <summary>
/// Unlike the other pool getters, it returns a free light without activating it or setting it up.
/// </summary>
public static GameObject GetLightFromPool()
{
return FromDynamic(IndexLight,8);
}





/// <summary>
/// Every pool getter below follows the same pattern: take the first inactive object in its run,
/// activate it, then set it up. A null result means every object in the run is in use, and the
/// effect is simply not shown.
/// </summary>
public static GameObject GetArrowIndicatorFromPool(Vector3 start,Vector3 end,float ajy,Color c)
{
GameObject obj=FromDynamic(IndexArrowIndicator,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
ArrowIndicatorScript aa=obj.GetComponent<ArrowIndicatorScript>();
aa.Init(start,end,ajy,c);

return obj;
}





public static GameObject GetNumberProbabilityFromPool(Vector3 scale)
{
GameObject obj=FromDynamic(IndexNumberProbability,5);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.localScale=scale;
return obj;
}



public static GameObject GetNumberHitValueFromPool(Vector3 pos,Vector3 scale,int v,Color col)
{
GameObject obj=FromDynamic(IndexNumberHitValue,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.localScale=scale;
NumberHitValueScript aa=obj.GetComponent<NumberHitValueScript>();
aa.SetNumber(v);
aa.SetColor(col);
obj.transform.position=pos;
return obj;
}


public static GameObject GetAttributeValueFromPool(Vector3 pos,Vector3 scale,string attrib,int v)
{
GameObject obj=FromDynamic(IndexAttributeValue,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.localScale=scale;
AttributeValueScript aa=obj.GetComponent<AttributeValueScript>();
aa.SetNumber(attrib,v);
// Negative values get red, while zero and positive values get green.
if(v<0)
aa.SetColor(new Color(0.8f,0.1f,0f,1f));
else
aa.SetColor(new Color(0.1f,0.8f,0f,1f));
obj.transform.position=pos;
return obj;
}


/// <summary>
/// Shares the run at IndexAttributeValue with GetAttributeValueFromPool, so labels and values
/// compete for the same 10 objects.
/// </summary>
public static GameObject GetAttributeLabelFromPool(Vector3 pos,Vector3 scale,string attrib,Color col)
{
GameObject obj=FromDynamic(IndexAttributeValue,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.localScale=scale;
AttributeValueScript aa=obj.GetComponent<AttributeValueScript>();
aa.SetLabel(attrib);
aa.SetColor(col);
obj.transform.position=pos;
return obj;
}

public static GameObject GetRingFromPool(Vector3 pos,Color col)
{
GameObject obj=FromDynamic(IndexRing,20);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.position=pos;
RingScript aa=obj.GetComponent<RingScript>();
aa.SetColor(col);
aa.StartRing();
return obj;
}


public static GameObject GetSmallSmokeFromPool(Vector3 pos)
{
GameObject obj=FromDynamic(IndexSmallSmoke,20);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.position=pos;

ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();

return obj;
}

/// <summary>
/// Run of three objects; each is activated and reset through GoNothing without any position change.
/// </summary>
public static GameObject GetRatFromPool()
{
GameObject obj=FromDynamic(IndexRat,3);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
RatScript aa=obj.GetComponent<RatScript>();
aa.GoNothing();

return obj;
}

public static GameObject GetHoleFromPool(Vector3 pos,float delay)
{
GameObject obj=FromDynamic(IndexHole,32);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
HoleScript aa=obj.GetComponent<HoleScript>();
aa.Play(delay);

return obj;
}

public static GameObject GetRayLightFromPool(Vector3 pos,float delay)
{
GameObject obj=FromDynamic(IndexRayLight,32);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
RayLightScript aa=obj.GetComponent<RayLightScript>();
aa.Play(delay);

return obj;
}

public static GameObject GetDebrisTerreFromPool(Vector3 pos)
{
GameObject obj=FromDynamic(IndexDebrisTerre,20);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();
return obj;
}


/// <summary>
/// Also plays Sound_Flash at volume 0.6 and pitch 1.5 through the shared 2D channels.
/// </summary>
public static GameObject GetPowerUpFromPool(Vector3 pos)
{
GameObject obj=FromDynamic(IndexPowerUp,10);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();
PlayExtra2D(GCO.Sound_Flash,0.6f,1.5f);
return obj;
}


/// <summary>
/// Also plays Sound_Flash at volume 0.6 and pitch 1.10 through the shared 2D channels.
/// </summary>
public static GameObject GetSoulFighterFromPool(Vector3 pos)
{
GameObject obj=FromDynamic(IndexSoulFighter,32);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
SoulFighterScript aa=obj.GetComponent<SoulFighterScript>();
aa.Play();

PlayExtra2D(GCO.Sound_Flash,0.6f,1.10f);
return obj;
}




public static GameObject GetImpact1(Vector3 pos,Quaternion rot)
{
GameObject obj=FromDynamic(IndexImpact1,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.position=pos;
obj.transform.rotation=rot;

ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();

return obj;
}


public static GameObject GetImpact2(Vector3 pos,Quaternion rot)
{
GameObject obj=FromDynamic(IndexImpact2,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.position=pos;
obj.transform.rotation=rot;

ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();
return obj;
}


public static GameObject GetImpactSuper(Vector3 pos,Quaternion rot)
{
GameObject obj=FromDynamic(IndexImpactSuper,10);
if(obj==null)
	{
	return null;
	}
obj.SetActive(true);
obj.transform.position=pos;
obj.transform.rotation=rot;

ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();
return obj;
}



/// <summary>
/// Controls the single object at IndexSpeedLine rather than a pool. Deactivating returns early, so
/// direction and colours are set only when turning it on.
/// </summary>
public static void SetSpeedLine(bool active,int direction,Color col1,Color col2)
{
GameObject obj=DynamicObject[IndexSpeedLine];
obj.SetActive(active);
if(!active) return;
SpeedLineScript aa=obj.GetComponent<SpeedLineScript>();
aa.SetDirection(direction);
aa.SetColor(col1,col2);

}




/// <summary>
/// Run of 10 objects at IndexDeathHit, placed at pos and started through their ImpactScript.
/// </summary>
public static GameObject GetDeathHit(Vector3 pos)
{
GameObject obj=FromDynamic(IndexDeathHit,10);
if(obj==null)
	{
	return null;
	}

obj.SetActive(true);
obj.transform.position=pos;
ImpactScript aa=obj.GetComponent<ImpactScript>();
aa.Play();
return obj;
}



}
