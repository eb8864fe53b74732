/*
 * Animates and drives one character on the grid battle board, mirroring the shared board state
 * held in GameScript, GridScript, AttackBuilderScript and PHASE_play_attack. Go* entry methods set
 * Etat, usually reset MoveCpt and fire an animator trigger through GoAnimation. Update then runs
 * the matching state case each frame until it hands control back with GoIdle or another Go* call.
 * NewEvent receives the attack animation's named events. It applies damage, camera, layer and
 * sound effects, then pushes the target into GoImpact, GoEject, GoDeath or GoMissAttack. Around
 * that loop the class swaps renderer materials, steers the head look-at through the animator IK
 * pass and keeps the held weapon glued to the hand bones.
 */
using System;
using UnityEngine;
using Dest.Math;

public class CharacterGameScript : MonoBehaviour
{
    /// <summary>
    /// Lerp factor multiplier for the turning states: the turn lerp uses MoveCpt * SPEED_L, so with
    /// SPEED_ROTATE 2 the factor reaches 1 after 0.25 s, while the state itself ends when MoveCpt
    /// reaches 1, after 0.5 s.
    /// </summary>
    private const float SPEED_L = 2f;
    private const float SPEED_ROTATE = 2f;
    /// <summary>
    /// Spline arc-length units per second added to MoveCpt in the Move state; GoMove picks Run for
    /// paths of more than two cells, otherwise Walk.
    /// </summary>
    private const float SPEED_RUN = 3f;
    private const float SPEED_WALK = 1.3f;
    /// <summary>
    /// Stays -1 until SetCurrentBoardIndex is called; SearchBestLookingAtTarget fades the look out
    /// while it is negative, but most other methods index GameScript.BoardUnit with it directly.
    /// </summary>
    private int CurrentBoardIndex = -1; // index vers le tableau des characters sur le board
    private Animator anim; // composant animator
    private AnimatorOverrideController OverwriteController; // Pour changer l'anim par défaut d'une autre. Ceci permet de programmer directement cette dernière.
    /// <summary>
    /// Once true, SetAnimController returns immediately, so the override controller is built only
    /// once per character.
    /// </summary>
    private bool AnimatorControllerSet = false; // uniquement à false au démarrage.
    /// <summary>
    /// True only while SetAnimController is swapping controllers; Update returns at its first line
    /// while it is set.
    /// </summary>
    private bool AnimatorControllerSetInProgress = false; // uniquement à false au démarrage.
    /// <summary>
    /// GoAnimation ignores a request whose name equals this value, so callers that need the same
    /// animation to restart first clear it to string.Empty.
    /// </summary>
    public string CurrentStrAnim = string.Empty; // current name of animation
    /// <summary>
    /// Name of the animation before the last GoAnimation call; the item pickup pause uses it to
    /// resume the walk or run afterwards.
    /// </summary>
    private string PreviousCurrentStrAnim = string.Empty;
    /// <summary>
    /// Target speed chosen by GoAnimation; Update eases CurrentAnimatorSpeed toward it and writes
    /// the eased value into anim.speed.
    /// </summary>
    private float AnimatorSpeed;
    private float CurrentAnimatorSpeed;
    /// <summary>
    /// Footsteps per second: 2 for Walk, 4 for Run, 0 otherwise; SoundWalkCpt accumulates it and a
    /// footstep plays each time it passes 1.
    /// </summary>
    private float SoundWalk;
    private float SoundWalkCpt;
    /// <summary>
    /// Low bit picks FootStep1 or FootStep2; it flips with a 50% chance after each step.
    /// </summary>
    private byte StepType;
    /// <summary>
    /// Used by the DelayBeforeTakingItem state: 0 while picking up, 1 while waiting for an opened
    /// chest to be dealt with.
    /// </summary>
    private int SubPhase; // Chest phase
    
    #region environnement settings
   
    public CharacterGameScript.State Etat;
    /// <summary>
    /// Filled by GoMove with one entry per crossed cell, start and end included; the Move state
    /// walks CurrentPathIndex through them.
    /// </summary>
    private int[] PathXCase, PathZCase; // list of all the case crossed
    private int CurrentPathIndex; // the index we are in the *paths* table
    /// <summary>
    /// Counter shared by every state with a per-state meaning: arc length along the spline in Move,
    /// seconds or scaled seconds in the timed states, and jumps to 100 or 1000 that mark a second
    /// sub-phase.
    /// </summary>
    private float MoveCpt; // move param
    /// <summary>
    /// Either SPEED_RUN or SPEED_WALK, set by GoMove.
    /// </summary>
    private float MoveSpeed;
    /// <summary>
    /// Stage counter for the RemoveDead state: 0 opening, 1 sinking, 2 waiting for the dropped
    /// chest.
    /// </summary>
    private int LocalFlag; // moyen pour synchroniser des trucs différents. Mais au départ c'pour poser un par anim les toutes dernières animations.
    /// <summary>
    /// Seconds until the next burst of debris and smoke in RemoveDead; refilled by a random 0.05 to
    /// 0.2 s each time it drops below zero.
    /// </summary>
    private float SmokeDelay;
    /// <summary>
    /// Created in Awake, rebuilt by GoMove and destroyed through its gameObject in OnDestroy.
    /// </summary>
    private CubicSpline3 Spline; // smooth movement
    /// <summary>
    /// Total arc length returned by ParametrizeByArcLength; MoveCpt is clamped to it and reaching
    /// it ends the move.
    /// </summary>
    private float _splineLength; // how long in world units
    private float PreviousAnimSpeed;
    /// <summary>
    /// Reset before a new trigger is set, so a trigger that was never consumed cannot fire later.
    /// </summary>
    private string PreviousAnimTrigger; // name of previous anim trigger used.
    /// <summary>
    /// Look-at IK weight: Update integrates viewTargetSpeed into it and OnAnimatorIK clamps it to
    /// the 0..1 range.
    /// </summary>
    private float viewTargetWeight;
    /// <summary>
    /// Positive fades the look in, negative fades it out, zero holds it; most action states force
    /// it to -2.
    /// </summary>
    private float viewTargetSpeed;
    private Vector3 viewTarget = Vector3.zero;
    public Vector3 DebugQinHand = Vector3.zero;
	public float VoiceFreq = 1f; // hight pitch voice for young character, standard pitch voice for elders

    #endregion

    #region Graphic settings
    /// <summary>
    /// Point the soul object floats toward: slightly above the body while waiting, below the ground
    /// when leaving.
    /// </summary>
    private Vector3 SoulFighterDest = Vector3.zero;
    #endregion
    
    #region Material

    /// <summary>
    /// Cell being crossed during Move; CancelMove and the two pause states snap the body back to
    /// its center.
    /// </summary>
    private int MovingtoX, MovingtoZ, MovingtoOrientation;
    /// <summary>
    /// Counts down from 0.5 in DelayBeforeActionBreak but counts up from 0 in
    /// DelayBeforeTakingItem.
    /// </summary>
    private float BeforeActionBreakCpt; // when we stop.
    /// <summary>
    /// Facing saved before a throw or receive turn, so the character can turn back once the item
    /// exchange is over.
    /// </summary>
    private int OriginalOrientation; // when we stop
    /// <summary>
    /// Equal to the attacker's own position unless the attack has GetClose, in which case it is the
    /// cell next to the foe.
    /// </summary>
    private Vector3 AttackDestination = Vector3.zero;
    private Vector3 SmokeFeetPosition = Vector3.zero; // where to put a small smoke
    private Vector3 MissAttackDestination = Vector3.zero; // last position to go when missing a hit.
    /// <summary>
    /// GoDeath resets it to 1 and each ChocGround event during the death animation multiplies it by
    /// 0.8, so later body thumps are softer.
    /// </summary>
    private float ChocGroundIntensity = 1f;
    private float UnityBugCpt = 0.1f;

    #endregion

    #region Item Settings
    /// <summary>
    /// Stays null until ItemSetTheReq delivers the loaded request; the throw and equip states wait
    /// for it to become non-null.
    /// </summary>
    private ResourceRequest TheReq; // ressource request en cours de l'arme chargée auprès d'asynchron loader
    /// <summary>
    /// I_None until SetItemReceived is called; ThrowItem_Phase2 keeps the game busy until then.
    /// </summary>
    private ItemDataScript.ItemID ItemReceived;
    public ItemDataScript.ItemID CurrentWeapon; // current weapon in use ( uih But combat uniquement )
    public GameObject CurrentWeapon3D; // item in hand.
    /// <summary>
    /// Set by GetOurHands when a weapon is spawned and cleared by RemoveWeapon; the weapon only
    /// follows the hands while both are set.
    /// </summary>
    public GameObject LeftHand, RightHand;

    public void SetCurrentBoardIndex(int cbi) { CurrentBoardIndex = cbi; } // à modifier aussi dans GameScript
    #endregion
    #region Death
    private GameObject SoulFighter, SoulFighterTurnObj;
    private bool SoulFighterGoAway = false;
    private GameObject DeathRoot;
    #endregion
    /// <summary>
    /// Number of the last Impact animation played, so GoImpact never picks the same one twice in a
    /// row.
    /// </summary>
    private int LastImpact = 0; // Pour ne pas faire deux fois le même impact.
    private int LastSoundImpact = 0;
    #region Silhouette
    /// <summary>
    /// The three arrays are parallel to the SkinnedMeshRenderer list taken in Awake; every swap
    /// below indexes them by renderer position, so the renderer children must stay the same.
    /// </summary>
    private Material[] MaterialSilhouette; // liste des matériaux Silhouette
    private Material[] MaterialOriginal; // liste des matériaux originaux
    private Material[] MaterialDoubleFace; // liste des matériaux double face
    private bool ModeSilhouette, ModeDoubleFace;

    /// <summary>
    /// Called with the silhouette on, it puts back the double-face materials if that mode is still
    /// flagged, otherwise the originals.
    /// </summary>
    public void DisableSilhouette()
    {
        if (ModeSilhouette == false) return;
        SkinnedMeshRenderer[] rens = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < rens.Length; ++i)
        {
            if (ModeDoubleFace) rens[i].material = MaterialDoubleFace[i];
            else rens[i].material = MaterialOriginal[i];
        }
        ModeSilhouette = false;
    }

    /// <summary>
    /// Tints each silhouette copy and applies it. A second call while the silhouette is already on
    /// returns early, so it does not change the color.
    /// </summary>
    public void ActiveSihouette(Color col)
    {
        if (MaterialSilhouette == null) return;
        if (ModeSilhouette) return;
        SkinnedMeshRenderer[] rens = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < rens.Length; ++i)
        {
            MaterialSilhouette[i].color = col;
            rens[i].material = MaterialSilhouette[i];
        }
        ModeSilhouette = true;
    }

    /// <summary>
    /// The mode flag is recorded even while the silhouette is showing, so a later DisableSilhouette
    /// comes back to double-face instead of the originals.
    /// </summary>
    public void ActiveDoubleFace()
    {
        ModeDoubleFace = true;
        if (ModeSilhouette) return;
        SkinnedMeshRenderer[] rens = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < rens.Length; ++i) rens[i].material = MaterialDoubleFace[i];
    }

    /// <summary>
    /// Same as ActiveDoubleFace in reverse: the flag always changes, but the materials are only
    /// swapped when no silhouette is covering them.
    /// </summary>
    public void DisableDoubleFace()
    {
        ModeDoubleFace = false;
        if (ModeSilhouette) return;
        SkinnedMeshRenderer[] rens = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < rens.Length; ++i) rens[i].material = MaterialOriginal[i];

    }
    #endregion
    #region Sound
    public void PlaySoundAttackCharge()
    {

        // Pitch is a random 0.8 to 1.0 times VoiceFreq; with VoiceFreq 1.2 it falls between 0.96
        // and 1.2.
        float Freq = UnityEngine.Random.Range(0.8f, 1.0f) * VoiceFreq;
        GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_AttackCharge, 1.0f, Freq);
    }

    public void PlaySoundAttack()
    {

        float Freq = UnityEngine.Random.Range(0.8f, 1.0f) * VoiceFreq;
        // Range with int bounds returns 0, 1 or 2. A repeat of the last value is bumped to the
        // next one modulo 3, e.g. last 2 and draw 2 gives 0, so the same attack cry never plays
        // twice running.
        int Imp = UnityEngine.Random.Range(0, 3);
        if (Imp == LastSoundImpact)
        {
            Imp++;
            Imp %= 3;
        }
        LastSoundImpact = Imp;

        if (Imp == 0) GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Attack1, 1.0f, Freq);
        if (Imp == 1) GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Attack2, 1.0f, Freq);
        if (Imp == 2) GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Attack3, 1.0f, Freq);
    }

    public void PlaySoundEject()
    {
        float Freq = UnityEngine.Random.Range(0.8f, 1.0f) * VoiceFreq;
        GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Eject, 1.0f, Freq);
    }

    public void PlaySoundRire()
    {
        float Freq = UnityEngine.Random.Range(0.8f, 1.0f) * VoiceFreq;
        GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Rire, 1.0f, Freq);
    }

    public void PlaySoundDeath()
    {
        float Freq = UnityEngine.Random.Range(0.8f, 1.0f) * VoiceFreq;
        GameController.PlayExtra3D(transform.position, GameController.GCO.Sound_M_Death1, 1.0f, Freq);
    }
    #endregion
    /// <summary>
    /// Handles the named events raised from the animation clips. Each name is tested on its own
    /// rather than through else-if, and the impact names set Really, which funnels them into the
    /// shared damage code at the end.
    /// </summary>
    public void NewEvent(string eventname)
    {
        bool Really = false;
        int WhatImpact = 0;
		if (eventname.Equals("SloMo"))
		{
			GameController.SwitchSloMo();
		}

        // Only on a hit (CurrentAttackResult 1) does the super-skill presentation start: reverb on
        // the camera, speed lines, and both fighters moved to the SUPERSKILL layer with
        // double-face materials.
        if (eventname.Equals("SpeedLineUp") && PHASE_play_attack.CurrentAttackResult == 1) 
        {
            // la camera prend le relais sur l'affichage

            // set audio effect to camera
            AudioReverbFilter Au;
            // Expects an AudioReverbFilter on the camera; the End event switches it back off.
            Au = GameController.TheCamera.GetComponent<AudioReverbFilter>();
            Au.reverbPreset = AudioReverbPreset.Arena;
            Au.enabled = true;
            
            CameraCinemaScript.Stop(-1f);
            GameController.SetCameraSuperSkill(true);
            GameController.SetSpeedLine(true, 0, new Color(1f, 1f, 1f, 1f), new Color(0f, 0f, 0f, 1f));
            // The super-skill layer is set on both attacker and target so that the camera setup can
            // treat them separately from the rest of the board.
            GameController.ChangeLayer(gameObject, (int)GameController.LAYER.SUPERSKILL);
            ActiveDoubleFace();

            int IndexOpp = AttackBuilderScript.indexBoardUnit_to;
            GameObject Opp = GameScript.BoardUnit[IndexOpp].GameChara3D;
            CharacterGameScript CGS2 = Opp.GetComponent<CharacterGameScript>();
            GameController.ChangeLayer(CGS2.gameObject, (int)GameController.LAYER.SUPERSKILL);
            CGS2.ActiveDoubleFace();
            CameraCinemaScript.Start(AttackBuilderScript.IndexBoardUnit_from, AttackBuilderScript.indexBoardUnit_to, CameraCinemaScript.CineMode.SuperAttack, 32f, true, true);	
            GameController.PlayExtra2D( GameController.GCO.Sound_Flash, 1f, 1f, 0f );
            PlaySoundAttackCharge();
        }

        // Undoes the SpeedLineUp setup on both fighters (layer 0 and original materials) and hands
        // the camera to the landing shot on the attacker.
        if (eventname.Equals("SpeedLineNone"))
        {
            CameraCinemaScript.Stop(-1f);
            CameraCinemaScript.Start(AttackBuilderScript.IndexBoardUnit_from, CameraCinemaScript.CineMode.SuperAttackLanding, 24f, true, false);	
            GameController.SetCameraSuperSkill(false);
            GameController.SetSpeedLine(false, 0, Color.white, Color.white);
            GameController.ChangeLayer(gameObject, 0);
            DisableDoubleFace();

            int IndexOpp = AttackBuilderScript.indexBoardUnit_to;
            GameObject Opp = GameScript.BoardUnit[IndexOpp].GameChara3D;
            CharacterGameScript CGS2 = Opp.GetComponent<CharacterGameScript>();
            GameController.ChangeLayer(CGS2.gameObject, 0);
            CGS2.DisableDoubleFace();
        }
        
        // What End means depends on the current state: it closes an attack, returns a hit or
        // ejected unit to idle, or finishes a death animation.
        if (eventname.Equals("End"))
        {
            if (Etat == State.Attack)
            {
                GoEndAttack();
                // Check for the ImpactLast
                if (PHASE_play_attack.SuperSkillAttack)
                {
                    PlaySoundRire();

                    // reset audioreverb
                    AudioReverbFilter Au;
                    Au = GameController.TheCamera.GetComponent<AudioReverbFilter>();
                    Au.reverbPreset = AudioReverbPreset.Off;
                    Au.enabled = false;

                    CameraCinemaScript.Stop(0.4f);

                    int indexFoe = AttackBuilderScript.indexBoardUnit_to;
                    int IndexGameCharacteristics = GameScript.BoardUnit[indexFoe].GameCharacterInstanceIndex;
                    GameObject FoeObj = GameScript.BoardUnit[indexFoe].GameChara3D;
                    CharacterGameScript TargetCGS = FoeObj.GetComponent<CharacterGameScript>();

                    // A super-skill attack never kills inside the impact code, because that branch
                    // always takes the impact path for super skills. The kill is applied here
                    // instead, with impact type 0 since WhatImpact is still its initial value.
                    if (PHASE_play_attack.SuperSkillAttack && PHASE_play_attack.CurrentAttackPlaying >= AttackBuilderScript.TotalAttackSelected - 1 && GameScript.GameCharacters[IndexGameCharacteristics].HP <= 0)
                    {
                        GameScript.SetCameraShake3D(transform.position, 1f, 1f);
                        TargetCGS.GoDeath(WhatImpact); // WhatImpact here must be 0 since no last special impact ...
                    }
                }
            }

            if (Etat == State.Impact || Etat == State.Eject)
            {
                // Snaps to the board cell center to clear any leftover push-back from the impact
                // before going back to idle.
                int XCase = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                int ZCase = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                transform.position = GridScript.CurrentGrid[XCase, ZCase].Center;
                GoIdle(true);
            }

            if (Etat == State.DeadInProgress)
            {
                // Characters that can come back to life wait as a floating soul with a turn
                // counter starting at 1; the rest go straight into the removal sequence.
                if (CharacterDataScript.CanBackToLife(GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].ID))
                {
                    Etat = State.WaitingDead;
                    SoulFighter = GameController.GetSoulFighterFromPool(transform.position);
                    SoulFighterDest = transform.position + new Vector3(0f, 0.75f, 0f);
                    GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].SoulfighterTurn = 1;
                    BuildSoulfighterTurnObj(false);
                    SoulFighterGoAway = false;
                }
                else GoRemoveDead();
            }
        }

        if (eventname.Equals("ChocGround"))
        {
            // While dying, the stored intensity is used and then decays, so thumps play at 1, 0.8,
            // 0.64 and so on; any other state plays at 1.
            float Intens = ChocGroundIntensity;
			
            if( Etat == State.DeadInProgress ) ChocGroundIntensity *= 0.8f;
			else Intens = 1f;

            GameController.GetSmallSmokeFromPool( transform.position );
		 	// One smoke at the feet plus three more scattered within half a unit on X and Z.
		 	for (int i = 0; i < 3; i++)
		  	{
		  		GameController.GetSmallSmokeFromPool( transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, UnityEngine.Random.Range(-0.5f, 0.5f)) );				
		  	}
			
            GameController.PlayExtra3D( transform.position, GameController.GCO.FootStepHeavy, Intens, UnityEngine.Random.Range(0.8f, 1.0f) * Intens);
			GameScript.SetCameraShake3D( transform.position, 0.2f * Intens, 1f );
        }

        if (eventname.Equals("Fouit"))
        {
            GameController.PlayExtra2D( GameController.GCO.Sound_Fouit, 0.5f, UnityEngine.Random.Range(0.7f, 1.0f), 0f);
        }

        if (eventname.Equals("LoadBullet"))
        {
            GameController.PlayExtra3D( transform.position, GameController.GCO.Sound_Reload_Bullet, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
        }

        if (eventname.Equals("BulletShoot"))
        {
            GameController.PlayExtra3D( transform.position, GameController.GCO.Sound_Bullet_Shoot, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            // The shot effect only plays when the held weapon has a RifleShootingScript child.
            RifleShootingScript RSS = CurrentWeapon3D.GetComponentInChildren<RifleShootingScript>();
            if( RSS != null ) RSS.Play();
        }

        // WhatImpact selects PlayImpact's sound set: 0 punch, 1 metal, 2 bullet. GoImpact turns 3
        // into the Eject animation played at a fixed speed.
        if (eventname.Equals("RightFeetImpact")) { Really = true; WhatImpact = 0; }
        if (eventname.Equals("RightHandImpact")) { Really = true; WhatImpact = 0; }
        if (eventname.Equals("SwordImpact")) { Really = true; WhatImpact = 1; }
        if (eventname.Equals("BulletImpact")) { Really = true; WhatImpact = 2; }
        if (eventname.Equals("LastImpact")) { Really = true; WhatImpact = 3; } // 3 veut dire le dernier Impact d'une attaque forte.

        if (Really)
        {
            // CurrentAttackResult 1 means the hit lands; any other value is treated as a miss and
            // runs the dodge code below.
            if (PHASE_play_attack.CurrentAttackResult == 1)
            {
                // Camera shake strength is the hit divided by 50, capped at 1, then multiplied by
                // 5 for super skills. A hit of 20 gives 0.4 (2.0 in a super skill); a hit of 80 is
                // capped to 1 (5 in a super skill).
                float Factor = PHASE_play_attack.CurrentAttackHit;
                Factor /= 50f;

                if (Factor > 1f) Factor = 1f;
                if (PHASE_play_attack.SuperSkillAttack) Factor *= 5f;

                int indexFoe = AttackBuilderScript.indexBoardUnit_to;
                int IndexGameCharacteristics = GameScript.BoardUnit[indexFoe].GameCharacterInstanceIndex;
                GameObject FoeObj = GameScript.BoardUnit[indexFoe].GameChara3D;
                CharacterGameScript TargetCGS = FoeObj.GetComponent<CharacterGameScript>();
                // Damage is applied on the impact frame and HP is clamped at 0, so several impact
                // events in one attack stack their damage.
                PHASE_play_attack.TotalDamage += PHASE_play_attack.CurrentAttackHit;
                GameController.GetAttributeValueFromPool(FoeObj.transform.position + new Vector3(0f, 1.5f, 0f), new Vector3(1f, 1f, 1f), "HP", -PHASE_play_attack.CurrentAttackHit);
                GameScript.GameCharacters[IndexGameCharacteristics].HP -= PHASE_play_attack.CurrentAttackHit;
                if (GameScript.GameCharacters[IndexGameCharacteristics].HP < 0) GameScript.GameCharacters[IndexGameCharacteristics].HP = 0;

                // Special case death
                if (WhatImpact == 3 && PHASE_play_attack.SuperSkillAttack && PHASE_play_attack.CurrentAttackPlaying >= AttackBuilderScript.TotalAttackSelected - 1 && GameScript.GameCharacters[IndexGameCharacteristics].HP <= 0) WhatImpact = 0; // Pas de dernier Impact dans le cas où l'ennemi est finalement tué.


                // Check alive or dead.?
                if (GameScript.GameCharacters[IndexGameCharacteristics].HP > 0 || PHASE_play_attack.CurrentAttackPlaying < AttackBuilderScript.TotalAttackSelected - 1 || PHASE_play_attack.SuperSkillAttack)
                {
                    GameScript.SetCameraShake3D(transform.position, Factor, 1f);

                    // CanBeEjected is random, so the same final hit can either eject or just
                    // stagger the target.
                    if( TargetCGS.CanBeEjected() )
                    {
                        TargetCGS.GoEject(indexFoe, WhatImpact);
                        PlaySoundRire();
                    }
                    else TargetCGS.GoImpact(indexFoe, WhatImpact);

                }
                else // die.
                {
                    GameScript.SetCameraShake3D(transform.position, 1f, 1f);
                    TargetCGS.GoDeath(WhatImpact);
                }
            }
            else
            {
                // On a miss the attacker ends its attack at once, the target dodges sideways, and
                // a yellow MISS label plus whoosh and zap sounds play at the target.
                GoEndAttack();
                int indexFoe = AttackBuilderScript.indexBoardUnit_to;
                int IndexGameCharacteristics = GameScript.BoardUnit[indexFoe].GameCharacterInstanceIndex;
                GameObject FoeObj = GameScript.BoardUnit[indexFoe].GameChara3D;
                CharacterGameScript TargetCGS = FoeObj.GetComponent<CharacterGameScript>();
                TargetCGS.GoMissAttack();
                GameController.PlayExtra2D( GameController.GCO.Sound_Fouit, 0.75f, UnityEngine.Random.Range(0.7f, 1.0f), 0f);
                GameController.GetAttributeLabelFromPool(FoeObj.transform.position + new Vector3(0f, 1.5f, 0f), new Vector3(1f, 1f, 1f), "MISS", new Color(1f, 1f, 0f, 1f));
                GameController.PlayExtra3D( FoeObj.transform.position + new Vector3(0f, 1f, 0f), GameController.GCO.Sound_Zap, 1f,UnityEngine.Random.Range(0.8f, 1.0f));
            }
        }
    }

    /// <summary>
    /// Chooses the head look-at point and starts fading the weight in at speed 2, or out at speed
    /// -1 when nothing qualifies. The focused foe is preferred when the player is choosing a target
    /// or the AI is attacking. Otherwise the point is a distance-weighted average of living
    /// opponents nearby.
    /// </summary>
    void SearchBestLookingAtTarget()
    {
        if (CurrentBoardIndex < 0) // POur tous ceux qui arrivent à la porte de l'équipe, là où les indices d'équipes n'ont pas encore été construits.
        {
            if (viewTargetWeight > 0f && viewTargetSpeed >= 0)
            {
                viewTargetSpeed = -1f;
            }
            return;
        }

        int ID = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
        CharacterDataScript.Side MeSide = GameScript.GameCharacters[ID].SIDE;
        CharacterDataScript.Side fightSide = CharacterDataScript.Side.Friend;
        // Any side other than Friend looks at Friend units.
        if (MeSide == CharacterDataScript.Side.Friend) fightSide = CharacterDataScript.Side.Enemy;
        Vector3 MyPos = transform.position;
        Vector3 MyDir = transform.forward;

        Vector3 Target = Vector3.zero;
        float Weight = 0f;

        // regarder un peu en l'air aussi

        if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_attack_select_target && GameScript.CurrentBoardUnitSelected == CurrentBoardIndex && PHASE_attack_select_target.indexboardselected >= 0) // Il regarde forcément l'ennemi qu'il est entrain de cibler.
        {
            Vector3 Pos = GameScript.BoardUnit[PHASE_attack_select_target.indexboardselected].GameChara3D.transform.position;

            Vector3 v = Pos - MyPos;
            // Vector3.Angle is unsigned, so angle < 80 accepts targets inside a 160-degree cone in
            // front of the character.
            float angle = Vector3.Angle(v, MyDir);

            // dans le cas ou l'adversaire ne soit pas en face de nous ( probablement car choisi sur la zone d'influence ), on cant le regard.
            if (angle < 80f) 
            {
                float GridMiny = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[GameScript.BoardUnit[PHASE_attack_select_target.indexboardselected].GameCharacterInstanceIndex].ID); // les adversaires de grande taille on en tient compte.
                // Raises the look point to 70% of the target's grid minimum height, so taller
                // units are looked at higher up.
                Pos.y += GridMiny * 0.7f;

                Target += Pos;
                Weight += 1f;
            }
        }

        // Only the attacker of an AI attack uses this branch, and only while its target is still
        // alive.
        if ( GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_enemy_unit_turn && AIScript.AI_current_action == AIScript.Action.Attack && AttackBuilderScript.IndexBoardUnit_from == CurrentBoardIndex && AttackBuilderScript.indexBoardUnit_to >= 0 ) // Il regarde forcément l'ennemi qu'il est entrain de cibler (attaque uniquement) mais faut check s'il est pas déjà mort.
        {
            Vector3 Pos = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameChara3D.transform.position;
            int InstanceID = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;
            if (GameScript.GameCharacters[InstanceID].HP > 0)
            {
                Vector3 v = Pos - MyPos;
                float angle = Vector3.Angle(v, MyDir);

                // dans le cas ou l'adversaire ne soit pas en face de nous ( probablement car choisi sur la zone d'influence ), on cant le regard.
                if (angle < 80f)
                {
                    float GridMiny = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex].ID); // les adversaires de grande taille on en tient compte.
                    Pos.y += GridMiny * 0.7f; // les adversaires de grande taille on en tient compte.
                    Target += Pos;
                    Weight += 1f;
                }
            }
        }

        // Each opponent closer than 10 units and in the front cone adds weight 1/(1+distance).
        // Units at 1 and 4 units weigh 0.5 and 0.2, so the look point is (0.5*P1 + 0.2*P2)/0.7,
        // pulled toward the nearer one.
        if (Weight <= 0f) // Sinon fait un scan des autres trucs ... ?
        {
            for (int t = 0; t < GameScript.TotalBoardUnit; ++t) // on regarde aussi les persos environnants qu'on aimerait bien regarder.
            {
                ID = GameScript.BoardUnit[t].GameCharacterInstanceIndex;
                if (GameScript.GameCharacters[ID].SIDE == fightSide && GameScript.GameCharacters[ID].HP > 0)
                {
                    Vector3 Pos = GameScript.BoardUnit[t].GameChara3D.transform.position;
                    float distance = Vector3.Distance(Pos, MyPos);
                    if (distance < 10f) // 10 world unit plus direct on regarde pas le gars. (sorte de fog).
                    {
                        // Me dans son HemiSphère.
                        Vector3 v = Pos - MyPos;
                        float angle = Vector3.Angle(v, MyDir);

                        // dans le cas ou l'adversaire ne soit pas en face de nous ( probablement car choisi sur la zone d'influence ), on cant le regard.
                        if (angle < 80f)
                        {
                            float GridMiny = CharacterDataScript.GetGridMinimumY(GameScript.GameCharacters[GameScript.BoardUnit[t].GameCharacterInstanceIndex].ID); // les adversaires de grande taille on en tient compte.
                            Pos.y += GridMiny * 0.7f; // les adversaires de grande taille on en tient compte.
                            float Weightadd = 1f / (1f + distance);
                            Target += Pos * Weightadd;
                            Weight += Weightadd;
                        }
                    }
                }
            }
        }

        if (Weight <= 0f)
        {
            if (viewTargetWeight > 0f && viewTargetSpeed >= 0)
            {
                viewTargetSpeed = -1f;
            }

            return;
        }

        // In the two targeted branches Weight is exactly 1, so this division leaves the target's
        // raised position unchanged.
        Target /= Weight;

        viewTarget = Target;

        viewTargetSpeed = 2f;
    }

    // place your animation calls here 
    // this function will be called every time an animation is "running" 
    // you can use the bool value that controls that the current 
    // animation is playing
    void OnAnimatorIK(int layerIndex)
    {
        // Does nothing once the weight is zero and not changing, so a fully faded look leaves the
        // animator alone. Otherwise it stops the fade when it hits 1 or 0 before applying the
        // target and weight.
        if (Mathf.Abs(viewTargetSpeed) > 0f || viewTargetWeight > 0f)
        {
            if (viewTargetSpeed > 0f && viewTargetWeight >= 1f)
            {
                viewTargetSpeed = 0f;
                viewTargetWeight = 1f;
            }
            if (viewTargetSpeed < 0f && viewTargetWeight <= 0f)
            {
                viewTargetSpeed = 0f;
                viewTargetWeight = 0f;
            }
            anim.SetLookAtPosition(viewTarget);
            anim.SetLookAtWeight(viewTargetWeight);
        }
    }

    /// <summary>
    /// Wraps the current controller in an AnimatorOverrideController so GoAttack can swap the
    /// "Punch" clip at runtime. The state and normalized time of each layer are saved and replayed
    /// around the swap, so the running animation continues rather than restarting.
    /// </summary>
    public void SetAnimController()
    {
        if (AnimatorControllerSet) return;
        AnimatorControllerSetInProgress = true;
        // 1) Save current state on each layer
        // 2) Set Currentranimator
        // 3) After a little update.
        // 4) Play animation on each layer from saved states.
        // 5) Update a little more.

        anim.Update(0.5f);

        AnimatorStateInfo[] CurrentState = new AnimatorStateInfo[anim.layerCount];
        AnimatorTransitionInfo[] CurrentTransition = new AnimatorTransitionInfo[anim.layerCount];

        for (int i = 0; i < anim.layerCount; ++i)
        {
            CurrentState[i] = anim.GetCurrentAnimatorStateInfo(i);
        }

        OverwriteController = new AnimatorOverrideController();
        OverwriteController.runtimeAnimatorController = anim.runtimeAnimatorController;
        anim.runtimeAnimatorController = OverwriteController;
        // Extra Update calls step the animator so the replayed states take effect in the same
        // frame.
        anim.Update(0.5f);

        for (int i = 0; i < anim.layerCount; ++i)
        {
            anim.Play(CurrentState[i].nameHash, i, CurrentState[i].normalizedTime);
        }
        anim.Update(0.5f);
        
        AnimatorControllerSetInProgress = false;
        AnimatorControllerSet = true;
    }

	// Use this for initialization
	void Awake()
    {
        anim = GetComponent<Animator>();

        AnimatorSpeed = CurrentAnimatorSpeed = anim.speed;
        SkinnedMeshRenderer[] rens = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (rens == null) MaterialSilhouette = MaterialOriginal = MaterialDoubleFace = null;
        else
        {
            MaterialSilhouette = new Material[rens.Length];
            MaterialOriginal = new Material[rens.Length];
            MaterialDoubleFace = new Material[rens.Length];

            for (int i = 0; i < rens.Length; ++i)
            {
                MaterialOriginal[i] = rens[i].sharedMaterial;
                MaterialSilhouette[i] = new Material(rens[i].sharedMaterial);
                MaterialSilhouette[i].shader = GameController.GCO.MatCapPersoLightProbeSilhouette_shader;
                // For example, an original in queue 2000 gets a silhouette copy in queue 2001.
                MaterialSilhouette[i].renderQueue = MaterialOriginal[i].renderQueue + 1;
                MaterialDoubleFace[i] = new Material(rens[i].sharedMaterial);
                MaterialDoubleFace[i].shader = GameController.GCO.MatCapPersoLightProbeDf_shader;
            }
        }

        ModeSilhouette = false;
        ModeDoubleFace = false;

        SoundWalk = 0f;
        SoundWalkCpt = 0f;
        Etat = State.Nothing;
        Spline = CubicSpline3.Create();
        CurrentStrAnim = string.Empty;
        viewTargetWeight = viewTargetSpeed = 0f;
        CurrentBoardIndex = -1; // pour être sur qu'il ne sera pas comptabilisé
        // Starting at "Idle" means a first GoAnimation("Idle", ...) is ignored as a repeat.
        CurrentStrAnim = "Idle";
        // Only acts if a weapon object already exists, in which case it also clears the hand
        // references and CurrentWeapon.
        RemoveWeapon();
        SoulFighter = null;
        SoulFighterTurnObj = null;
        DeathRoot = null;
        check_action_grid_result = 0;
    }

    /// <summary>
    /// Releases everything this component created: material copies, the spline object, the
    /// turn-number mesh, the weapon and the override controller. The original controller is put
    /// back on the animator before the override is destroyed.
    /// </summary>
    void OnDestroy()
    {
        DisableSilhouette();
        if (MaterialSilhouette != null) { for (int i = 0; i < MaterialSilhouette.Length; ++i) { Destroy(MaterialSilhouette[i]); MaterialSilhouette[i] = null; } MaterialSilhouette = null; }
        if (MaterialDoubleFace != null) { for (int i = 0; i < MaterialDoubleFace.Length; ++i) { Destroy(MaterialDoubleFace[i]); MaterialDoubleFace[i] = null; } MaterialDoubleFace = null; }
        if (Spline != null) { Destroy(Spline.gameObject); Spline = null; }
        BuildSoulfighterTurnObj(true);
        RemoveWeapon();
        if (AnimatorControllerSet)
        {
            anim.runtimeAnimatorController = OverwriteController.runtimeAnimatorController;
            OverwriteController.runtimeAnimatorController = null;
            Destroy(OverwriteController);
            OverwriteController = null;
        }

        SoulFighter = null;
    }

    /// <summary>
    /// In fight mode it also sets GameScript.UnitMovingCpt to 0.5. While that counter stays above
    /// zero, Update keeps calling SearchBestLookingAtTarget.
    /// </summary>
    public void GoIdle(bool fightmode)
    {
        Etat = State.Idle;
        if (fightmode) GameScript.UnitMovingCpt = 0.5f;
        // A speed below 1 is randomized by GoAnimation, so 0.9 yields a speed between 0.9 and 1.
        if (!fightmode) GoAnimation("Idle", 0.9f);
        else GoAnimation("BattleIdle", 0.9f);
    }

    /// <summary>
    /// The EndAttack state then slides the body back to its cell center. It finishes once MoveCpt
    /// reaches 0.5, about 0.25 s at the doubled rate.
    /// </summary>
    public void GoEndAttack()
    {
        Etat = State.EndAttack;
        GoAnimation("BattleIdle", 0.9f);
        MoveCpt = 0f;
    }

    /// <summary>
    /// Plays attack n using the clip in r, copied into the override controller's "Punch" slot, so
    /// SetAnimController must have run first. It also hides a held weapon the attack does not use
    /// and computes where the attacker should lunge.
    /// </summary>
    public void GoAttack(ResourceRequest r, int n, bool fromaction_break)
    {
        // 1) update animation controller
        Etat = State.Attack;
        AnimationClip Clip = Instantiate(r.asset as AnimationClip) as AnimationClip;

        AnimatorStateInfo[] CurrentState = new AnimatorStateInfo[anim.layerCount];
        AnimatorTransitionInfo[] CurrentTransition = new AnimatorTransitionInfo[anim.layerCount];

        for (int i = 0; i < anim.layerCount; ++i)
        {
            CurrentState[i] = anim.GetCurrentAnimatorStateInfo(i);
        }

        // Assigning a clip to an override slot disturbs the running states, so each layer is
        // replayed from the state saved just above.
        OverwriteController["Punch"] = Clip;
        anim.Update(0f);

        for (int i = 0; i < anim.layerCount; ++i)
        {
            anim.Play(CurrentState[i].nameHash, i, CurrentState[i].normalizedTime);
        }

        // 2) play it !
        // 3) find best candidate animation in function of item in hand or in function of normal.
        CurrentStrAnim = string.Empty;
        GoAnimation("Attack", AttackDataScript.Attacks[n].Speed);
        GameScript.GameBusyCpt = 0.5f;
        MoveCpt = 0f;

        // The EndAttack state shows the weapon again once the chain ends or the next attack uses
        // it.
        if (CurrentWeapon != ItemDataScript.ItemID.I_None && CurrentWeapon != AttackDataScript.Attacks[n].ItemId)
        {
            Renderer R = CurrentWeapon3D.GetComponentInChildren<Renderer>();
            R.enabled = false;
        }

        AttackDestination = transform.position;
        SmokeFeetPosition = transform.position;

        // Specific Attack.
        if (AttackDataScript.Attacks[n].GetClose)
        {
            int xFoe = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].XCase;
            int zFoe = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].ZCase;
            int xMe = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].XCase;
            int zMe = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].ZCase;

            if (xMe == xFoe)
            {
                if (zFoe < zMe) zFoe++;
                else zFoe--;
            }
            else if (zMe == zFoe)
            {
                if (xFoe < xMe) xFoe++;
                else xFoe--;
            }

            AttackDestination = GridScript.CurrentGrid[xFoe, zFoe].Center;
        }
    }

    /// <summary>
    /// Starts a dodge to the side. The offset is the attacker's forward direction scaled to 0.5
    /// units, turned 90 degrees left or right at random and added to this character's position.
    /// </summary>
    public void GoMissAttack()
    {
        Etat = State.MissAttack;
        MoveCpt = 0f;
        int IndexBoardAttacker = AttackBuilderScript.IndexBoardUnit_from;
        // TransformDirection turns the local vector into a world direction without adding the
        // attacker's position, which is why the own position is added afterwards.
        MissAttackDestination = GameScript.BoardUnit[IndexBoardAttacker].GameChara3D.transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
        if (UnityEngine.Random.value > 0.5f) MissAttackDestination = Quaternion.Euler(0f, 90f, 0f) * MissAttackDestination;
        else MissAttackDestination = Quaternion.Euler(0f, -90f, 0f) * MissAttackDestination;
        MissAttackDestination += transform.position;

        SmokeFeetPosition = transform.position;

    }

    /// <summary>
    /// Plays the hit sounds and spark effect at a point between both fighters. The point is 70%
    /// target and 30% attacker, or 90/10 for bullets. For example, the target at the origin and the
    /// attacker at z=2 give z=0.6, then the point is raised 1 to 1.5 units.
    /// </summary>
    private void PlayImpact(int impact_type)
    {
        int IndexBoardAttacker = AttackBuilderScript.IndexBoardUnit_from;
        float PowerPos = 0.7f, PowerFoe = 0.3f;
        if (impact_type == 2)
        {
            PowerPos = 0.9f;
            PowerFoe = 0.1f;
        }
        Vector3 Pos = transform.position * PowerPos + GameScript.BoardUnit[IndexBoardAttacker].GameChara3D.transform.position * PowerFoe;
        Pos.y += UnityEngine.Random.Range(1f, 1.5f);

        GameController.PlayExtra3D(Pos, GameController.GCO.Sound_BodyHit, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));

        // Marks bullet impacts so they never use the super-skill impact effect, even during a
        // super skill.
        int Super = 0;

        if (impact_type == 0)
        {
            if (UnityEngine.Random.value > 0.5f) GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Punch1, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            else GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Punch2, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
        }
        if (impact_type == 1)
        {
            if (UnityEngine.Random.value > 0.5f) GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Metal1, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            else GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Metal2, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
        }
        if (impact_type == 2)
        {
            Super = 1;
            if (UnityEngine.Random.value > 0.5f) GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Bullet, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            else GameController.PlayExtra3D(Pos, GameController.GCO.Sound_Bullet, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
        }

        // Impact en face attaquant
        if (PHASE_play_attack.SuperSkillAttack && Super == 0) GameController.GetImpactSuper(Pos, GameScript.BoardUnit[IndexBoardAttacker].GameChara3D.transform.rotation);
        else if (UnityEngine.Random.value > 0.5f) GameController.GetImpact1(Pos, transform.rotation);
        else GameController.GetImpact2(Pos, transform.rotation);
    }

    /// <summary>
    /// Ejection needs all of the following: the last attack of the chain, no super skill, and a 20%
    /// roll, since values below 0.8 return false. The target must also not stand on an item. The
    /// next cell in the attacker's facing (0 +Z, 1 +X, 2 -Z, 3 -X) must lie inside the grid, must
    /// not be type 1, and must hold no unit or item.
    /// </summary>
    public bool CanBeEjected()
    {
        // Cases permettant d'Ejecter
        if (PHASE_play_attack.CurrentAttackPlaying < AttackBuilderScript.TotalAttackSelected - 1) return false;
        if (PHASE_play_attack.SuperSkillAttack ) return false; // Pas d'éjection sur super attack
        if (UnityEngine.Random.value < 0.8f) return false;

        int xme = GameScript.BoardUnit[CurrentBoardIndex].XCase;
        int zme = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
        int attackerIndex = AttackBuilderScript.IndexBoardUnit_from;
        int attackerOrient = GameScript.BoardUnit[attackerIndex].Orientation;
        int nowXCase, nowZCase;

        if (GridScript.CurrentGrid[xme, zme].OccupiedItem >= 0) return false;

        nowXCase = xme;
        nowZCase = zme;

        if (attackerOrient == 0) nowZCase++;
        if (attackerOrient == 1) nowXCase++;
        if (attackerOrient == 2) nowZCase--;
        if (attackerOrient == 3) nowXCase--;

        if (nowXCase < 0 || nowZCase < 0) return false;
        if (nowXCase >= GridScript.GridTX || nowZCase >= GridScript.GridTZ) return false;
        if (GridScript.CurrentGrid[nowXCase, nowZCase].Type == 1) return false;
        if (GridScript.CurrentGrid[nowXCase, nowZCase].Occupied >= 0 || GridScript.CurrentGrid[nowXCase, nowZCase].OccupiedItem >= 0) return false;
        return true;
    }

    /// <summary>
    /// Repeats CanBeEjected's step in the attacker's facing without re-checking it, so it relies on
    /// that check having passed. The board cell changes immediately and the Eject state then slides
    /// the body to the new center over about one second.
    /// </summary>
    public void GoEject(int cbi, int impact_type)
    {
        Etat = State.Eject;
        CurrentStrAnim = string.Empty;
        // A negative speed makes GoAnimation use exactly 0.7, with no randomizing.
        GoAnimation("Eject", -0.7f);
        MoveCpt = 0f;

        // found new position
        int IndexBoardAttacker = AttackBuilderScript.IndexBoardUnit_from;
        int rotation = GameScript.BoardUnit[IndexBoardAttacker].Orientation;

        int xme = GameScript.BoardUnit[CurrentBoardIndex].XCase;
        int zme = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
        int nowXCase, nowZCase;

        nowXCase = xme;
        nowZCase = zme;

        if (rotation == 0) nowZCase++;
        if (rotation == 1) nowXCase++;
        if (rotation == 2) nowZCase--;
        if (rotation == 3) nowXCase--;

        PlayImpact(impact_type);
        PlaySoundAttack();
        PlaySoundEject();

        // The ejected unit ends up facing the attacker: an attacker facing 1 (+X) gives (1+2)&3 =
        // 3 (-X).
        int NewOrientation = (rotation + 2) & 3; // opposite view.

        // Apply change
        GameScript.BoardUnit[CurrentBoardIndex].XCase = nowXCase;
        GameScript.BoardUnit[CurrentBoardIndex].ZCase = nowZCase;
        GameScript.BoardUnit[CurrentBoardIndex].Orientation = NewOrientation;
        GridScript.UpdateGridOccupied();

        // Drop Item using Set Drop system
        if (CurrentWeapon != ItemDataScript.ItemID.I_None)
        {
            AsyncReqScript.AddItemToBattle(CurrentWeapon, 1, xme, zme, NewOrientation, 0);
            GameScript.GameCharacterGiveItem(GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex, CurrentWeapon, 1);
            CheckNoMoreWeapon(false);
        }
    }

    /// <summary>
    /// Plays one of Impact1 to Impact4 while avoiding the last one. Range(1,5) returns 1 to 4, and
    /// a repeat moves to the next number, wrapping 5 back to 1. The body is pushed 0.2 to 0.3 units
    /// along the attacker's forward; the Impact state then eases it back to the cell center.
    /// </summary>
    public void GoImpact(int cbi, int impact_type)
    {
        Etat = State.Impact;
        CurrentStrAnim = string.Empty;
        int ImpactNumber = UnityEngine.Random.Range(1, 5);
        if (ImpactNumber == LastImpact)
        {
            ImpactNumber++;
            if (ImpactNumber == 5) ImpactNumber = 1;
        }
        string AnimIndex = "Impact" + ImpactNumber.ToString();
        LastImpact = ImpactNumber;
		float Speed = 1f;
		// A last impact from a strong attack reuses the Eject animation at a fixed 0.5 speed with
		// the plain punch sounds.
		if( impact_type == 3 ) { impact_type = 0; AnimIndex = "Eject"; Speed = -0.5f; }
        GoAnimation(AnimIndex, Speed);
        MoveCpt = 0f;

        int IndexBoardAttacker = AttackBuilderScript.IndexBoardUnit_from;
        transform.position += GameScript.BoardUnit[IndexBoardAttacker].GameChara3D.transform.TransformDirection(new Vector3(0f, 0f, UnityEngine.Random.Range(0.2f, 0.3f)));
        PlayImpact(impact_type);
        PlaySoundAttack();
    }

    /// <summary>
    /// Destroys any existing turn counter first, so it doubles as the delete call. When building,
    /// it clones the child of AllNumbersPrefab named after the current SoulfighterTurn, so
    /// SoulFighter must already exist.
    /// </summary>
    public void BuildSoulfighterTurnObj(bool delete)
    {
        if (SoulFighterTurnObj != null)
        {
            Destroy(SoulFighterTurnObj);
            SoulFighterTurnObj = null;
        }

        if (delete) return;

        GameObject Obj = GameController.GetChild(GameController.GCO.AllNumbersPrefab,GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].SoulfighterTurn.ToString());
        SoulFighterTurnObj = Instantiate(Obj, SoulFighter.transform.position, Quaternion.identity) as GameObject;
        SoulFighterTurnObj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        SoulFighterTurnObj.renderer.material.color = new Color(0.1f, 0.5f, 1f, 1f);
    }

    /// <summary>
    /// Starts the removal sequence. It drops the turn counter, sets SoulfighterTurn to -1 and sends
    /// the soul below the ground at eight times the float speed. It also spawns the death-root
    /// object playing "begin" at quarter speed, then the hole and light-ray effects.
    /// </summary>
    public void GoRemoveDead()
    {
        BuildSoulfighterTurnObj(true);
        GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].SoulfighterTurn = -1;
        SoulFighterDest = transform.position - new Vector3(0f, 1f, 0f);
        SoulFighterGoAway = true;
        Etat = State.RemoveDead;
        DeathRoot = Instantiate(GameController.GCO.DeathRootPrefab,transform.position + new Vector3(0.25f, 0f, -0.35f), Quaternion.identity) as GameObject;
        DeathRoot.animation["begin"].speed = 0.25f;
        DeathRoot.animation.Play("begin");
        LocalFlag = 0;
        MoveCpt = 0f;

        GameController.GetHoleFromPool(transform.position, 6f);
        GameController.GetRayLightFromPool(transform.position, 4f);
        SmokeDelay = 0f;
        GameController.PlayExtra2D( GameController.GCO.Sound_Surrender, 1f, 1f, 0f);
    }

    /// <summary>
    /// Final state: the body is moved to the INVISIBLE layer and the character is flagged dead.
    /// </summary>
    public void GoOver()
    {
        Etat = State.Over;
        MoveCpt = 0f;
        GameController.ChangeLayer(gameObject, (int)GameController.LAYER.INVISIBLE);
        GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].IsDead = true;
    }

    /// <summary>
    /// True for an in-grid cell that is type 1, holds an item or has an action break; out-of-grid
    /// coordinates count as uninteresting.
    /// </summary>
    bool SingleInterst(int x, int z)
    {
        if (x < 0) return false;
        if (z < 0) return false;
        if (x >= GridScript.GridTX) return false;
        if (z >= GridScript.GridTZ) return false;

        if (GridScript.CurrentGrid[x, z].Type == 1) return true;
        if (GridScript.CurrentGrid[x, z].OccupiedItem >= 0) return true;
        if (GridScript.GridHasActionBreak(x, z)) return true;
        return false;
    }

    /// <summary>
    /// A cell is of interest if it or any of its four direct neighbours is; GoMove keeps such cells
    /// as spline points.
    /// </summary>
    bool OfInterest(int x, int z)
    {
        if (SingleInterst(x, z)) return true;
        if (SingleInterst(x + 1, z)) return true;
        if (SingleInterst(x - 1, z)) return true;
        if (SingleInterst(x, z - 1)) return true;
        if (SingleInterst(x, z + 1)) return true;

        return false;
    }

    /// <summary>
    /// Turns toward the target cell from ItemBuilderScript and asks for the item asset.
    /// ThrowItem_Phase1 waits for ItemSetTheReq before throwing.
    /// </summary>
    public void GoThrowItem()
    {
        Etat = State.ThrowItem_Phase1;
        MoveCpt = 0f;
        OriginalOrientation = GameScript.BoardUnit[CurrentBoardIndex].Orientation;
        GameScript.BoardUnit[CurrentBoardIndex].Orientation = GridScript.GetOrientation(GameScript.BoardUnit[CurrentBoardIndex].XCase, GameScript.BoardUnit[CurrentBoardIndex].ZCase, ItemBuilderScript.XCase_to, ItemBuilderScript.ZCase_to);
        TheReq = null;
        AsyncReqScript.LoadItem();
    }

    /// <summary>
    /// Applies the item at once. Each of the nine attribute slots with a positive value raises, in
    /// order, AWR, DEF, DEX, HP, INT, LUK, SPD, STH, STR. For example R[3] = 20 adds 20 HP; zero or
    /// negative slots are skipped.
    /// </summary>
    public void GoUseItem()
    {
        // TEXT
        string SpecialText = string.Empty;
        // INT

        int CharacterInstanceIndex = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
        Vector3 PosTop = transform.position + new Vector3(0f, 1.5f, 0f);
        ItemDataScript.Type TA = ItemDataScript.GetType(ItemBuilderScript.TheID);
        GameController.PlayExtra2D( GameController.GCO.Sound_Item, 0.7f, 1f, 0f);

        if (TA == ItemDataScript.Type.Drink)
        {
            GameController.PlayExtra3D(PosTop,GameController.GCO.Sound_Drink, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            MessageScript.MessageText(CurrentBoardIndex, AllTextScript.TXT.HAD_SOME_DELICIOUS_DRINKS, new Color32(255, 255, 0, 255), new Color32(255, 255, 0, 255));
        }

        if (TA == ItemDataScript.Type.Food)
        {
            GameController.PlayExtra3D(PosTop, GameController.GCO.Sound_Crunch, 1.0f, UnityEngine.Random.Range(0.8f, 1.0f));
            MessageScript.MessageText(CurrentBoardIndex, AllTextScript.TXT.HAD_SOME_DELICIOUS_FOOD, new Color32(255, 255, 0, 255), new Color32(255, 255, 0, 255));
        }
		
		int[] R = new int[9];
        ItemDataScript.GetAttribute(ItemBuilderScript.TheID, ref R);
		
        for (int i = 0; i < 9; ++i)
        {
            if (R[i] > 0)
            {
                int MyAtt = R[i];
                if (i == 0) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "AWR", MyAtt);
                if (i == 1) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "DEF", MyAtt);
                if (i == 2) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "DEX", MyAtt);
                if (i == 3) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "HP", MyAtt);
                if (i == 4) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "INT", MyAtt);
                if (i == 5) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "LUK", MyAtt);
                if (i == 6) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "SPD", MyAtt);
                if (i == 7) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "STH", MyAtt);
                if (i == 8) GameScript.ModifyAttributeGameCharacter(PosTop, CharacterInstanceIndex, "STR", MyAtt);
            }
        }
		
        GameScript.GameBusyCpt = 1.25f;
    }

    /// <summary>
    /// Called by the thrower with the opposite of its facing, so the receiver turns to face it.
    /// </summary>
    public void GoReceiveItem(int orientation)
    {
        ItemReceived = ItemDataScript.ItemID.I_None;
        Etat = State.ThrowItem_Phase2;
        MoveCpt = 0f;
        OriginalOrientation = GameScript.BoardUnit[CurrentBoardIndex].Orientation;
        GameScript.BoardUnit[CurrentBoardIndex].Orientation = orientation;
    }

    public void ItemSetTheReq(ResourceRequest r)
    {
        TheReq = r;
    }

    public void SetItemReceived(ItemDataScript.ItemID item)
    {
        ItemReceived = item;
    }

    /// <summary>
    /// Nothing is cleared when no 3D weapon exists, so CurrentWeapon keeps its value in that case.
    /// </summary>
    void RemoveWeapon()
    {
        if (CurrentWeapon3D != null)
        {
            Destroy(CurrentWeapon3D);
            CurrentWeapon3D = null;
            CurrentWeapon = ItemDataScript.ItemID.I_None;
            LeftHand = RightHand = null;
        }
    }

    /// <summary>
    /// Reads the weapon id from the character's carry list at
    /// ItemBuilderScript.Current_IndexItemCarry and records that slot as the current weapon. The 3D
    /// model appears later in the EquipeWeapon state, once the asset request arrives.
    /// </summary>
    public void GoEquipWeapon()
    {
        RemoveWeapon();

        int IndexGameCharacteristics = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;

        CurrentWeapon = GameScript.GameCharacters[IndexGameCharacteristics].CarryItemsID[ItemBuilderScript.Current_IndexItemCarry];
        GameScript.GameCharacters[IndexGameCharacteristics].CurrentWeaponIndex = ItemBuilderScript.Current_IndexItemCarry;

        CurrentStrAnim = string.Empty;
        GoAnimation("BattleIdle", 0.9f);
        Etat = State.EquipeWeapon;
        TheReq = null;
        MoveCpt = 0f;
        AsyncReqScript.LoadItem();
    }

    /// <summary>
    /// Death1 to Death6 are chosen at random, since the upper bound is exclusive. A speed of 1.5 is
    /// at least 1, so GoAnimation uses it unchanged.
    /// </summary>
    public void GoDeath( int impact_type )
    {
        RemoveWeapon();
        Etat = State.DeadInProgress;
        MoveCpt = 0f;
        string AnimIndex = "Death" + UnityEngine.Random.Range(1,7).ToString();
        GoAnimation(AnimIndex,1.5f);
        ChocGroundIntensity = 1f;
        GameController.GetDeathHit(transform.position + new Vector3(0f, 1f, 0f)); // big gore explosion !

        PlayImpact(impact_type);
        PlaySoundDeath();
    }

    /// <summary>
    /// Removes the 3D weapon once the character's CurrentWeaponIndex is -1; update_animation also
    /// restarts BattleIdle so the two-hand flag is refreshed.
    /// </summary>
    public void CheckNoMoreWeapon(bool update_animation)
    {
        if (CurrentWeapon == ItemDataScript.ItemID.I_None) return;
        int IndexGameCharacteristics = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
        if (GameScript.GameCharacters[IndexGameCharacteristics].CurrentWeaponIndex == -1)
        {
            RemoveWeapon();
            if ( update_animation)
            {
                CurrentStrAnim = string.Empty;
                GoAnimation("BattleIdle", 0.9f);
            }
        }
    }

    /// <summary>
    /// Flattens GridScript.AllWayPoint into PathXCase/PathZCase. Each waypoint contributes all
    /// cells but its last, and the final cell is appended once. Lists of 3 and 2 cells give
    /// (3-1)+(2-1)+1 = 4 entries. It also builds the movement spline and starts Run or Walk.
    /// </summary>
    public void GoMove()
    {
        CurrentPathIndex = 0;
        MoveCpt = 0f;

        // Recherche le nombre de cases
        int TotalCase = 0;
        for (int i = 0; i < GridScript.TotalWayPoint; ++i)
        {
            TotalCase += GridScript.AllWayPoint[i].xcaselist.Count - 1;
        }
        ++TotalCase; // on part de la première case

        // Crée les deux listes de cases.
        PathXCase = new int[TotalCase];
        PathZCase = new int[TotalCase];

        TotalCase = 0;
        int CaseX, CaseZ;
        int CaseX2 = 0, CaseZ2 = 0;

        int LocalTotal;
        Spline.Clear();
        bool fire = true;

        for (int i = 0; i < GridScript.TotalWayPoint; ++i)
        {
            // Ecrit les deux listes de cases.
            LocalTotal = GridScript.AllWayPoint[i].xcaselist.Count;
            for (int j = 0; j < LocalTotal - 1; ++j)
            {
                CaseX = GridScript.AllWayPoint[i].xcaselist[j];
                CaseZ = GridScript.AllWayPoint[i].zcaselist[j];
                CaseX2 = GridScript.AllWayPoint[i].xcaselist[j + 1];
                CaseZ2 = GridScript.AllWayPoint[i].zcaselist[j + 1];

                // fire alternates on every cell, so every other cell becomes a spline point for a
                // smoother curve. Cells next to obstacles, items or action breaks are added anyway
                // so the path stays close to the grid there.
                if (fire || OfInterest(CaseX, CaseZ)) Spline.AddVertexLast(GridScript.CurrentGrid[CaseX, CaseZ].Center);
                PathXCase[TotalCase] = CaseX;
                PathZCase[TotalCase++] = CaseZ;
                fire = !fire; // un seul point sur deux.
            }
        }

        PathXCase[TotalCase] = CaseX2;
        PathZCase[TotalCase++] = CaseZ2;
        // The last cell is always a spline point, so the spline ends exactly on the destination
        // center.
        Spline.AddVertexLast(GridScript.CurrentGrid[CaseX2, CaseZ2].Center);

        _splineLength = Spline.ParametrizeByArcLength( TotalCase );

        Etat = State.Move;
        // Paths longer than two cells use Run at SPEED_RUN; shorter ones Walk at SPEED_WALK.
        if (PathXCase.Length > 2) // dash
        {
            GoAnimation("Run", 1.0f);
            MoveSpeed = SPEED_RUN;
        }
        else
        {
            GoAnimation("Walk", 1.0f);
            MoveSpeed = SPEED_WALK;
        }
    }



    /// <summary>
    /// The Oriente state turns toward the facing the caller already wrote into the board unit, then
    /// calls GoIdle(true).
    /// </summary>
    public void GoOriente()
    {
        MoveCpt = 0f;
        Etat = State.Oriente;
    }

    public void GoOrienteEnemy() // mais sans changer l'état du joueur.
    {
        MoveCpt = 0f;
        Etat = State.OrienteEnemy;
    }

    /// <summary>
    /// In the container case (bit 2), the bit is cleared and BattleIdle plays; GoAnimation itself
    /// stores the movement animation as the previous one. For a plain item (bit 1), the bit is
    /// cleared with XOR and the movement animation keeps playing. Bit 4 survives either way, so an
    /// action break on the same cell follows the pickup.
    /// </summary>
    public void GoDelayBeforeTakingItem()
    {
        Etat = State.DelayBeforeTakingItem;
        BeforeActionBreakCpt = 0f;
        SubPhase = 0;

        if ((check_action_grid_result & 2) != 0) // protection pour l'item.
        {
            check_action_grid_result ^= 2;
            GoAnimation("BattleIdle", 0.9f);
        }
        else
        {
            PreviousCurrentStrAnim = CurrentStrAnim;
            PreviousAnimSpeed = AnimatorSpeed;
            check_action_grid_result ^= 1;
        }
    }

    /// <summary>
    /// Compares the rotated forward with the four axis directions and returns the index of the best
    /// dot product. For example yaw 100 degrees is closest to 90 (cos 10 is about 0.98), giving 1.
    /// </summary>
    int FindClosestOrientation(Quaternion q)
    {
        Vector3 v = q * new Vector3(0f, 0f, 1f);

        float d = 0f;
        int found = 0;
        for (int a = 0; a < 360; a += 90)
        {
            Quaternion test = Quaternion.Euler(0f, a, 0f);
            Vector3 vtest = test * new Vector3(0f, 0f, 1f);
            float result = Vector3.Dot(v, vtest);
            if (result > d)
            {
                d = result;
                found = a;
            }
        }
        return found / 90;
    }

    /// <summary>
    /// Stops a move on the cell currently being crossed. The board position is set to
    /// MovingtoX/MovingtoZ and the facing snaps to the nearest quarter turn. Setting MoveCpt to the
    /// spline length marks the path as finished, and the camera target follows.
    /// </summary>
    public void CancelMove()
    {
        GameScript.BoardUnit[CurrentBoardIndex].XCase = MovingtoX;
        GameScript.BoardUnit[CurrentBoardIndex].ZCase = MovingtoZ;
        GridScript.UpdateGridOccupied();
        GameScript.BoardUnit[CurrentBoardIndex].Orientation = FindClosestOrientation(transform.rotation); // Ne pas utiliser Euler car bloque au max dans les 180 degrés.
        transform.position = GridScript.CurrentGrid[MovingtoX, MovingtoZ].Center;
        transform.rotation = Quaternion.Euler(0f, GameScript.BoardUnit[CurrentBoardIndex].Orientation * 90, 0f);
        MoveCpt = _splineLength;
        Etat = State.Idle;

        CharacterDataScript.CharacterID ID = GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].ID;
        float GridMiny = CharacterDataScript.GetGridMinimumY(ID);

        GameScript.CameraGameCenterTargetDest = transform.position + new Vector3(0f, GridMiny * 0.5f, 0f);
    }

    /// <summary>
    /// Fires the trigger "Go" + str. A negative speed is used as its absolute value, a speed under
    /// 1 is randomized between it and 1, and 1 or more is used as is. So -0.7 gives 0.7, 0.9 gives
    /// 0.9 to 1, and 1.5 gives 1.5. Update eases the animator toward this speed.
    /// </summary>
    public void GoAnimation(string str, float speed)
    {
        if (str == CurrentStrAnim) return;
        PreviousCurrentStrAnim = CurrentStrAnim;
        PreviousAnimSpeed = AnimatorSpeed;
        CurrentStrAnim = str;
        if (speed < 0) speed = -speed;
        else if (speed < 1f) speed = UnityEngine.Random.Range(speed, 1f);
        AnimatorSpeed = speed;

        if (PreviousAnimTrigger != null) anim.ResetTrigger(PreviousAnimTrigger);
        PreviousAnimTrigger = "Go" + str;

        // The two-hand flag is set before the trigger so the animator can choose the matching
        // variant in the same transition.
        anim.SetBool("Has2HandWeapon", ItemDataScript.Get2HandsWeapon(CurrentWeapon));

        anim.SetTrigger(PreviousAnimTrigger);
        if (str == "Walk")
        {
            SoundWalk = 2f;
            SoundWalkCpt = 0f;
            StepType = 0;
        }
        else if (str == "Run")
        {
            SoundWalk = 4f;
            SoundWalkCpt = 0f;
            StepType = 0;
        }
        else SoundWalk = SoundWalkCpt = 0f;
    }

    /// <summary>
    /// Bit 1 is a plain item and bit 2 a container, both meaning a pickup pause; bit 4 means an
    /// action break. CheckActionGrid sets the bits and the states clear each one with XOR once it
    /// is handled.
    /// </summary>
    int check_action_grid_result = 0; // 0,1 = ACTION 2 = Temp Lock 4 = ACTIONBREAK

    /// <summary>
    /// Rewrites the low bits from the cell's item, then ORs in the action-break bit. A container on
    /// an action-break cell gives 2 | 4 = 6.
    /// </summary>
    void CheckActionGrid(int x, int z)
    {
        if (GridScript.CurrentGrid[x, z].OccupiedItem >= 0)
        {
            check_action_grid_result = 1;
            int IndexItem = GridScript.CurrentGrid[x, z].OccupiedItem;
            ItemDataScript.ItemID ID = GameScript.BoardItem[IndexItem].ID;
            if (ItemDataScript.GetType(ID) == ItemDataScript.Type.Container)
            {
                check_action_grid_result = 2;
            }
        }
        else check_action_grid_result = 0; // 0 *autre actionbreak*  - 1 *obtiens un autre objet*  - 2 on launch la detection d'objet et tt et tt !
        if (GridScript.GridHasActionBreak(x, z))
        {
            check_action_grid_result |= 4;
        }
    }

    void GetOurHands()
    {
        // Looks up the hand bones by name; the weapon-follow code at the end of Update needs both.
        LeftHand = GameController.GetChild(gameObject, "mixamorig:LeftHand");
        RightHand = GameController.GetChild(gameObject, "mixamorig:RightHand");
    }

    public void ShowWeaponAgain()
    {
        if (CurrentWeapon != ItemDataScript.ItemID.I_None)
        {
            Renderer R = CurrentWeapon3D.GetComponentInChildren<Renderer>();
            R.enabled = true;
        }
    }

    /// <summary>
    /// Per-frame driver. In order it advances the look weight, eases the animator speed and
    /// refreshes the look target while units move. It then stops during the dice and action-break
    /// phases. Otherwise it floats the soul, plays footsteps, runs the state machine, then draws
    /// the shadow and places the weapon.
    /// </summary>
    void Update ()
    {
		if( AnimatorControllerSetInProgress ) return;
		
		float Dtime = GameController.DeltaTimeFloat;
        float Quaver = 0f;

        bool ShadowRender = true;

        viewTargetWeight += Dtime * viewTargetSpeed;

        if (AnimatorSpeed != CurrentAnimatorSpeed)
        {
            // Eases at a rate of 4 per second and snaps once within 0.1. For example, from 0.5
            // toward 1.0 it converges over a fraction of a second.
            CurrentAnimatorSpeed = Mathf.Lerp(CurrentAnimatorSpeed, AnimatorSpeed, Dtime * 4f);
            if (Mathf.Abs(CurrentAnimatorSpeed - AnimatorSpeed) < 0.1f) CurrentAnimatorSpeed = AnimatorSpeed;
            anim.speed = CurrentAnimatorSpeed;
        }


        if (GameScript.UnitMovingCpt > 0f && Etat != State.Nothing)
        {
            SearchBestLookingAtTarget();
        }

        // Returning here skips the soul, footsteps, state updates, shadow and weapon placement
        // during these two phases, while speed easing and look-at still run.
        if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_dice_board || GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_action_break_animation) return; // toute animation par code de déplacement de body est stoppé.
		
        // The soul lerps toward its destination, eight times faster when leaving. Once within
        // 0.05, a leaving soul is deactivated and released; a waiting one gets a new random point
        // within 0.25 of the spot 0.75 above the body.
        if (SoulFighter != null)
        {
            Vector3 LocalPos = SoulFighter.transform.position;

            float CurSpeed = Dtime;
            if (SoulFighterGoAway) CurSpeed *= 8f;

            SoulFighter.transform.position = Vector3.Lerp(LocalPos, SoulFighterDest, CurSpeed);
            if (Vector3.Distance(LocalPos, SoulFighterDest) < 0.05f)
            {
                if (SoulFighterGoAway)
                {
                    SoulFighter.SetActive(false);
                    SoulFighter = null;
                }
                else SoulFighterDest = transform.position + new Vector3(0f, 0.75f, 0f) + UnityEngine.Random.insideUnitSphere * 0.25f;
            }
        }

        // At the run rate of 4 and 60 frames per second, the counter grows by about 0.067 per
        // frame, giving a footstep about every 15 frames.
        if (SoundWalk > 0f)
        {
            SoundWalkCpt += SoundWalk * Dtime;
            if (SoundWalkCpt >= 1f)
            {
                SoundWalkCpt -= 1f;
                if ((StepType & 1) == 0) GameController.PlayExtra3D(transform.position, GameController.GCO.FootStep1, UnityEngine.Random.Range(0.85f, 1.0f), UnityEngine.Random.Range(0.8f, 1.0f) );
                else GameController.PlayExtra3D(transform.position, GameController.GCO.FootStep2, UnityEngine.Random.Range(0.85f, 1.0f), UnityEngine.Random.Range(0.8f, 1.0f) );
                if (UnityEngine.Random.value > 0.5f) StepType ^= 1;
            }
        }

        switch (Etat)
        {
            case State.Nothing:
                break;
            case State.Idle:
                break;
            // Advances CurrentPathIndex once the next cell's center is closer than the current
            // one's. Only on entering a new cell is that cell checked for items and action breaks.
            case State.Move:
                int x = MovingtoX = PathXCase[CurrentPathIndex];
                int z = MovingtoZ = PathZCase[CurrentPathIndex];

                Vector3 vsave = transform.position;
                GameScript.UnitMovingCpt = 0.5f;

                // Cleared every frame, so only a check made this frame on a freshly entered cell
                // can stop the move below.
                check_action_grid_result = 0;

                // Augmente le num du bazar ?
                if (CurrentPathIndex < PathXCase.Length - 1)
                {
                    float distanceshow = Vector3.Distance(GridScript.CurrentGrid[x, z].Center, vsave);
                    float distancenextshow = Vector3.Distance(GridScript.CurrentGrid[PathXCase[CurrentPathIndex + 1], PathZCase[CurrentPathIndex + 1]].Center, vsave);

                    if (distancenextshow < distanceshow)
                    {
                        CurrentPathIndex++;
                        x = MovingtoX = PathXCase[CurrentPathIndex];
                        z = MovingtoZ = PathZCase[CurrentPathIndex];
                        CheckActionGrid(x, z);
                    }
                }

                // Pour les Items.
                if ((check_action_grid_result & 1) != 0 || (check_action_grid_result & 2) != 0) GoDelayBeforeTakingItem();
                else if ((check_action_grid_result & 4) != 0)
                {
                    Etat = State.DelayBeforeActionBreak;
                    BeforeActionBreakCpt = 0.5f;
                    check_action_grid_result ^= 4;
                }
                else
                {
                    // MoveCpt is the distance travelled along the arc-length spline. The body
                    // faces the spline tangent, smoothed at 16 per second.
                    MoveCpt += Dtime * MoveSpeed;
                    PositionTangent pt;
                    Spline.EvalPositionTangentParametrized(Mathf.Clamp(MoveCpt, 0, _splineLength), out pt);
                    Quaternion q = Quaternion.LookRotation(pt.Tangent);
                    vsave = pt.Position;
                    Vector3 qq = q.eulerAngles;
                    transform.rotation = Quaternion.Lerp(transform.rotation, q, Dtime * 16f);

                    // At the end of the spline the board cell becomes the last path cell. The
                    // facing comes from the step between the last two cells, so the path needs at
                    // least two entries.
                    if (MoveCpt >= _splineLength)
                    {
                        x = MovingtoX = PathXCase[PathXCase.Length - 1];
                        z = MovingtoZ = PathZCase[PathZCase.Length - 1];
                        int xp = PathXCase[PathXCase.Length - 2];
                        int zp = PathZCase[PathXCase.Length - 2];
                        GameScript.BoardUnit[CurrentBoardIndex].XCase = x;
                        GameScript.BoardUnit[CurrentBoardIndex].ZCase = z;
                        GridScript.UpdateGridOccupied();
                        GameScript.BoardUnit[CurrentBoardIndex].Orientation = GridScript.GetOrientation(xp, zp, x, z);
                        transform.rotation = Quaternion.Euler(0f, GameScript.BoardUnit[CurrentBoardIndex].Orientation * 90, 0f);
                        MoveCpt = _splineLength;
                        GoIdle(true);
                    }

                    // While moving, the look weight is held near 0.5 so the head only partly
                    // follows its target.
                    if (viewTargetWeight > 0.5f)
                    {
                        viewTargetWeight = 0.5f;
                        viewTargetSpeed = 1f;
                    }

                    transform.position = vsave;
                    CharacterDataScript.CharacterID ID = GameScript.GameCharacters[GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex].ID;
                    float GridMiny = CharacterDataScript.GetGridMinimumY(ID);
                    // The camera target follows the body, raised by half of the unit's grid
                    // minimum height.
                    GameScript.CameraGameCenterTargetDest = vsave + new Vector3(0f, GridMiny * 0.5f, 0f);

                }
                break;
            case State.Oriente:
                GameScript.UnitMovingCpt = 0.5f;
                MoveCpt += Dtime * SPEED_ROTATE;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt * SPEED_L));
                if (MoveCpt >= 1f)
                {
                    GoIdle(true);
                }
                break;
            // The item is thrown once the turn has run for 0.5 s and the asset request has
            // arrived. MoveCpt jumps to 100 to mark it as done. After the game is no longer busy,
            // the saved facing is restored and Oriente turns the character back.
            case State.ThrowItem_Phase1:
                viewTargetSpeed = -2f;
                MoveCpt += Dtime * SPEED_ROTATE;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt * SPEED_L));
                if (MoveCpt >= 1f)
                {
                    if (TheReq != null)
                    {
                        GameObject ItemGO = Instantiate(TheReq.asset as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
                        ItemGameScript IGS = ItemGO.GetComponentInChildren<ItemGameScript>();
                        Vector3 a = transform.position;
                        Vector3 b = GridScript.CurrentGrid[ItemBuilderScript.XCase_to, ItemBuilderScript.ZCase_to].Center;
                        IGS.Throwing(ItemBuilderScript.TheID, a, b, GameScript.BoardUnit[CurrentBoardIndex].Orientation, ItemBuilderScript.XCase_to, ItemBuilderScript.ZCase_to, ItemBuilderScript.Current_ItemCarryNb, ItemBuilderScript.indexBoardUnit_to);
                        TheReq = null;
                        MoveCpt = 100f;
                        GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 1.0f, 1.0f, 0f);
                        GameScript.GameCharacterGiveItem(GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex, ItemBuilderScript.TheID, ItemBuilderScript.Current_ItemCarryNb);
                        CheckNoMoreWeapon(true);

                        // Si l'ennemi est vivant on lui dit de recevoir rapidou.
                        if (ItemBuilderScript.indexBoardUnit_to >= 0)
                        {
                            int iid = GameScript.BoardUnit[ItemBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;
                            if (GameScript.GameCharacters[iid].HP > 0)
                            {
                                CharacterGameScript CGS = GameScript.BoardUnit[ItemBuilderScript.indexBoardUnit_to].GameChara3D.GetComponent<CharacterGameScript>();
                                CGS.GoReceiveItem((GameScript.BoardUnit[CurrentBoardIndex].Orientation + 2) & 3);
                            }
                        }

                    }

                    if (MoveCpt >= 100f && GameScript.GameBusyCpt <= 0f)
                    {
                        GameScript.BoardUnit[CurrentBoardIndex].Orientation = OriginalOrientation;
                        GoOriente();
                    }
                }
                break;
            case State.ThrowItem_Phase2:
                viewTargetSpeed = -2f;
                MoveCpt += Dtime * SPEED_ROTATE;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt * SPEED_L));

                // The game stays busy until SetItemReceived is called; the receiver then turns
                // back once the busy counter runs out.
                if (ItemReceived == ItemDataScript.ItemID.I_None) GameScript.GameBusyCpt = 0.5f;

                if (MoveCpt >= 1f && ItemReceived != ItemDataScript.ItemID.I_None && GameScript.GameBusyCpt <= 0f)
                {
                    GameScript.BoardUnit[CurrentBoardIndex].Orientation = OriginalOrientation;
                    GoOriente();
                }
                break;
            // Runs in plain seconds. At 0.5 s with the asset loaded, the weapon is spawned with a
            // power-up effect at the hands and MoveCpt jumps to 100. The state then ends one
            // second later at 101 with an equip message.
            case State.EquipeWeapon:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.5f;
                MoveCpt += Dtime;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt * SPEED_L));
                if (TheReq != null && MoveCpt >= 0.5f)
                {
                    CurrentWeapon3D = Instantiate(TheReq.asset as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
                    ItemGameScript IGS = CurrentWeapon3D.GetComponentInChildren<ItemGameScript>();
                    IGS.InitHold(); // fixe qq truc comme la portée de l'arme et tt et tt.
                    GetOurHands();

                    bool _2Hands = ItemDataScript.Get2HandsWeapon(CurrentWeapon);

                    if (_2Hands) GameController.GetPowerUpFromPool((LeftHand.transform.position + RightHand.transform.position) * 0.5f);
                    else GameController.GetPowerUpFromPool(RightHand.transform.position);

                    TheReq = null;
                    MoveCpt = 100f;
                }

                if (MoveCpt >= 101f)
                {
                    GoIdle(true);
                    MessageScript.MessageEquippedItem(CurrentBoardIndex, CurrentWeapon);
                }
                break;
            // Eases toward AttackDestination at 8 per second and drops a smoke puff at the
            // midpoint whenever the feet have moved more than 0.2 units. Holding the rifle sets
            // Quaver to 0.75.
            case State.Attack:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.25f;

                MoveCpt += Dtime * 2f;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0.0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt));
                Vector3 vv = transform.position = Vector3.Lerp(transform.position, AttackDestination, Dtime * 8f);

                if (Vector3.Distance(vv, SmokeFeetPosition) > 0.2f)
                {
                    GameController.GetSmallSmokeFromPool((vv + SmokeFeetPosition) * 0.5f);
                    SmokeFeetPosition = vv;
                }
                if (CurrentWeapon == ItemDataScript.ItemID.I_Riffle) Quaver = 0.75f;
                break;
            // MoveCpt grows at 2 per second and drives both the turn and the return to the cell
            // center, so the recovery completes in 0.5 s.
            case State.Impact:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.25f;
                MoveCpt += Dtime * 2f;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0.0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt));
                x = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                z = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                transform.position = Vector3.Lerp(transform.position, GridScript.CurrentGrid[x, z].Center, Mathf.Clamp01(MoveCpt));
                break;
            // Same as Impact at half the rate, so the slide to the new cell takes one second.
            case State.Eject:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.25f;
                MoveCpt += Dtime * 1f;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0.0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt));
                x = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                z = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                transform.position = Vector3.Lerp(transform.position, GridScript.CurrentGrid[x, z].Center, Mathf.Clamp01(MoveCpt));
                break;
            case State.EndAttack:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.25f;
                MoveCpt += Dtime * 2f;
                x = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                z = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                Vector3 vvv = transform.position = Vector3.Lerp(transform.position, GridScript.CurrentGrid[x, z].Center, Mathf.Clamp01(MoveCpt));

                if (Vector3.Distance(vvv, SmokeFeetPosition) > 0.2f)
                {
                    GameController.GetSmallSmokeFromPool((vvv + SmokeFeetPosition) * 0.5f);
                    SmokeFeetPosition = vvv;
                }

                if (MoveCpt >= 0.5f)
                {
                    PHASE_play_attack.AttackInProgress = false;
                    GoIdle(true);

                    // Shows the hidden weapon again if the chain is over or the next selected
                    // attack uses this weapon.
                    int NextAttack = PHASE_play_attack.CurrentAttackPlaying + 1;

                    if (CurrentWeapon != ItemDataScript.ItemID.I_None)
                    {
                        Renderer R = CurrentWeapon3D.GetComponentInChildren<Renderer>();

                        if (NextAttack >= AttackBuilderScript.TotalAttackSelected) R.enabled = true;
                        else if (CurrentWeapon == AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[NextAttack]].ItemId) R.enabled = true;
                    }
                }
                break;
            // Keeps the game busy while the death animation plays; the End event then moves to
            // WaitingDead or RemoveDead.
            case State.DeadInProgress:
                viewTargetSpeed = -2f;
                GameScript.GameBusyCpt = 0.25f;
                x = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                z = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                vvv = transform.position = Vector3.Lerp(transform.position, GridScript.CurrentGrid[x, z].Center, Mathf.Clamp01(MoveCpt));
                break;
            // The turn counter rides 0.4 units above the soul. LookRotation points it away from
            // the camera and the extra 180-degree turn flips it to face the camera.
            case State.WaitingDead:
                viewTargetSpeed = -2f;
                if (SoulFighterTurnObj != null && SoulFighter != null)
                {
                    SoulFighterTurnObj.transform.position = SoulFighter.transform.position + new Vector3(0f, 0.4f, 0f);
                    SoulFighterTurnObj.transform.rotation = Quaternion.LookRotation(SoulFighterTurnObj.transform.position - GameController.TheCamera.transform.position) * Quaternion.Euler(0f, 180f, 0f);
                }
                break;
            // Removal runs in three stages. Stage 0 spends 1.5 s with debris, then the root idles
            // and any item on the cell is removed. Stage 1 sinks and spins the body after 0.5 s
            // and requests a chest at 2.5 s, about one unit of sinking. Stage 2 waits for the
            // chest to appear, fills it for this character and calls GoOver.
            case State.RemoveDead:
                viewTargetSpeed = -2f;
                bool HasPos = false;
                // Holds the busy counter at 0.5 or more for the whole sequence.
                if (GameScript.GameBusyCpt < 0.5f) GameScript.GameBusyCpt = 0.5f;

                if (LocalFlag == 0)
                {
                    MoveCpt += Dtime;
                    HasPos = true;
                    if (MoveCpt >= 1.5f)
                    {
                        DeathRoot.animation.Play("idle");
                        LocalFlag = 1;
                        MoveCpt = 0f;

                        int ItemIndex = GridScript.CurrentGrid[GameScript.BoardUnit[CurrentBoardIndex].XCase, GameScript.BoardUnit[CurrentBoardIndex].ZCase].OccupiedItem;
                        if (ItemIndex >= 0) GameScript.RemoveItemBattle(ItemIndex, true);
                    }
                }
                if (LocalFlag == 1)
                {
                    MoveCpt += Dtime;
                    if (MoveCpt > 0.5f)
                    {
                        HasPos = true;
                        // The body is sinking into the ground here, so its drop shadow is not
                        // drawn.
                        ShadowRender = false;
                        Vector3 newpos = transform.position;
                        newpos.y -= Dtime * 0.5f;
                        transform.position = newpos;
                        newpos = DeathRoot.transform.position;
                        newpos.y -= Dtime * 0.5f;
                        DeathRoot.transform.position = newpos;
                        DeathRoot.transform.RotateAround(Vector3.up, Dtime * 0.3f);
                        transform.RotateAround(Vector3.up, Dtime * 0.3f);
                    }

                    if (MoveCpt >= 2.5f)
                    {
                        Destroy(DeathRoot);
                        DeathRoot = null;

                        // drop a chest !
                        AsyncReqScript.AddItemToBattle(ItemDataScript.ItemID.I_Chest, 1, GameScript.BoardUnit[CurrentBoardIndex].XCase, GameScript.BoardUnit[CurrentBoardIndex].ZCase, GameScript.BoardUnit[CurrentBoardIndex].Orientation, 1);
                        LocalFlag = 2;
                    }

                }

                if (LocalFlag == 2)
                {
                    int xchara = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                    int zchara = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                    int ItemIndex = GridScript.CurrentGrid[xchara, zchara].OccupiedItem;
                    if (ItemIndex >= 0)
                    {
                        ItemDataScript.ItemID ID = GameScript.BoardItem[ItemIndex].ID;
                        if (ID == ItemDataScript.ItemID.I_Chest )
                        {
                            ItemGameScript IGS = GameScript.BoardItem[ItemIndex].GameObj3D.GetComponentInChildren<ItemGameScript>();
                            int ci = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
                            IGS.FillContainer(ci);
                            GoOver();
                        }
                    }
                }

                // While debris runs, a random burst every 0.05 to 0.2 s lands within half a unit
                // of the cell, with smoke, a light shake and a low explosion sound.
                if (HasPos)
                {
                    SmokeDelay -= Dtime;
                    if (SmokeDelay < 0)
                    {
                        Vector3 v = GridScript.CurrentGrid[GameScript.BoardUnit[CurrentBoardIndex].XCase, GameScript.BoardUnit[CurrentBoardIndex].ZCase].Center;
                        v += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, UnityEngine.Random.Range(-0.5f, 0.5f));
                        SmokeDelay += UnityEngine.Random.Range(0.05f, 0.2f);
                        GameController.GetDebrisTerreFromPool(v);
                        GameController.GetSmallSmokeFromPool(v);

                        GameScript.SetCameraShake3D(v, 0.1f, 2f);
						GameController.PlayExtra3D( v, GameController.GCO.Sound_Explosion, 0.5f, UnityEngine.Random.Range(0.7f, 0.8f));
                    }
                }
                break;
            case State.Over:
                viewTargetSpeed = -2f;
                break;
            // MoveCpt below 1000 is the dodge, above it the return. The dodge lerps with an
            // ever-growing factor, which the Lerp clamps to 1, until the attacker's attack ends.
            // MoveCpt then jumps to 1000, the body eases back to its cell over 1/8 s, and the
            // state goes idle at 1001.
            case State.MissAttack:
                GameScript.GameBusyCpt = 0.25f;
                // MissAttackDestination
                Vector3 v2 = Vector3.zero;
                if (MoveCpt < 1000f)
                {
                    MoveCpt += Dtime * 8f;
                    transform.position = v2 = Vector3.Lerp(transform.position, MissAttackDestination, MoveCpt);

                    if (!PHASE_play_attack.AttackInProgress)
                    {
                        MoveCpt = 1000f;
                        GameController.PlayExtra2D(GameController.GCO.Sound_Fouit, 0.75f, UnityEngine.Random.Range(0.7f, 1.0f), 0f);
                    }
                }
                else
                {
                    x = GameScript.BoardUnit[CurrentBoardIndex].XCase;
                    z = GameScript.BoardUnit[CurrentBoardIndex].ZCase;
                    MoveCpt += Dtime * 8f;
                    transform.position = v2 = Vector3.Lerp(transform.position, GridScript.CurrentGrid[x, z].Center, Mathf.Clamp01(MoveCpt - 1000f));
                    if (MoveCpt >= 1001f)
                    {
                        GoIdle(true);
                    }
                }

                if (Vector3.Distance(v2, SmokeFeetPosition) > 0.2f)
                {
                    GameController.GetSmallSmokeFromPool((v2 + SmokeFeetPosition) * 0.5f);
                    SmokeFeetPosition = v2;
                }

                break;
            case State.OrienteEnemy:
                GameScript.UnitMovingCpt = 0.5f;
                MoveCpt += Dtime * SPEED_ROTATE;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 90 * GameScript.BoardUnit[CurrentBoardIndex].Orientation, 0f), Mathf.Clamp01(MoveCpt * SPEED_L));

                if (MoveCpt >= 1f)
                {
                    GoIdle(true);
                }
                break;
            // Holds the body on the current cell center and nearest quarter-turn facing. After 0.5
            // s, once the game is not busy, MoveCpt is resynced to the closest spline sample and
            // the dice board phase starts. Move resumes when Update runs past that phase.
            case State.DelayBeforeActionBreak:

                // double orientation and move of each other
                Vector3 ve = GridScript.CurrentGrid[MovingtoX, MovingtoZ].Center; // delay move for action break.
                int NewRot = FindClosestOrientation(transform.rotation);
                transform.position = Vector3.Lerp(transform.position, ve, Dtime * 8f);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, NewRot * 90, 0f), Dtime * 8f);

                BeforeActionBreakCpt -= Dtime;
                if (BeforeActionBreakCpt <= 0f && GameScript.GameBusyCpt <= 0f)
                {
                    // Better rotation.
                    Vector3 CurrentPos = transform.position;
                    // Samples the spline at 100 even steps, e.g. a length of 5 gives one sample
                    // every 0.05 units, and keeps the closest one.
                    float SplineByPass = _splineLength / 100f;      // on teste 100 fois la distance
                    float Best = 1000000f;
                    for (int y = 0; y < 100; ++y)
                    {
                        PositionTangent pt;
                        Spline.EvalPositionTangentParametrized(Mathf.Clamp(y * SplineByPass, 0, _splineLength), out pt);
                        float actiondist = Vector3.Distance(pt.Position, CurrentPos);
                        if (actiondist < Best)
                        {
                            Best = actiondist;
                            MoveCpt = Mathf.Clamp(y * SplineByPass, 0, _splineLength);
                        }
                    }
                    int CurrentInstanceIndex = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
                    CharacterDataScript.Side _ChaSide = GameScript.GameCharacters[CurrentInstanceIndex].SIDE;
                    PHASE_dice_board.Start(SystemDasScript.DestValue, _ChaSide, SystemDasScript.HighestAwarenessIndexBoardUnit, CurrentBoardIndex);
                    Etat = State.Move;
                }
                break;
            // After 0.25 s a carryable item is either taken at once or, for a container, opened
            // with SubPhase 1 awaiting the chest. Items the character cannot carry are left in
            // place, with a message shown only for friendly units.
            case State.DelayBeforeTakingItem:

                Vector3 vi = GridScript.CurrentGrid[MovingtoX, MovingtoZ].Center;
                NewRot = FindClosestOrientation(transform.rotation);
                transform.position = Vector3.Lerp(transform.position, vi, Dtime * 8f);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, NewRot * 90, 0f), Dtime * 8f);

                BeforeActionBreakCpt += Dtime;
                bool Remove = false;

                // phase where he takes the item.
                if (SubPhase == 0 && BeforeActionBreakCpt >= 0.25f)
                {
                    int AltIndex = GridScript.CurrentGrid[MovingtoX, MovingtoZ].OccupiedItem;

                    int CharaInstanceIndex = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
                    ItemDataScript.ItemID ID = GameScript.BoardItem[AltIndex].ID;

                    bool CanCarry = GameScript.CanGameCharacterCarry( CharaInstanceIndex, ID, GameScript.BoardItem[AltIndex].Nb);

                    ItemGameScript IGS = GameScript.BoardItem[AltIndex].GameObj3D.GetComponentInChildren<ItemGameScript>();

                    if (CanCarry)
                    {
                        if (ItemDataScript.GetType(ID) != ItemDataScript.Type.Container)
                        {
                            int NbItemEquiped = GameScript.EquipeGameCharacter(CharaInstanceIndex, ID, GameScript.BoardItem[AltIndex].Nb);
                            MessageScript.MessageFoundItem(CurrentBoardIndex, ID, GameScript.BoardItem[AltIndex].Nb);
                            IGS.PickedUP(gameObject);
                            GameController.PlayExtra3D(transform.position, GameController.GCO.Sound3D_Pickup, 1f, 1f);
                            Remove = true;
                        }
                        else
                        {
                            IGS.OpenChest(CurrentBoardIndex);
							SubPhase = 1;
                        }
                    }
                    else
                    {
                        if (GameScript.GameCharacters[CharaInstanceIndex].SIDE == CharacterDataScript.Side.Friend)
                        {
                            MessageScript.MessageText(CurrentBoardIndex, AllTextScript.TXT.CANNOT_CARRY_MORE_ITEMS, new Color32(255, 255, 0, 255), new Color32(255, 0, 0, 255));
                        }
                        Remove = true;
                    }
                }

                // The chest pause ends only when the cell has no item left, no message is showing
                // and the chest window is closed.
                if (SubPhase == 1) // attends fermeture chest
                {
                    int AltIndex = GridScript.CurrentGrid[MovingtoX, MovingtoZ].OccupiedItem;
                    if (AltIndex < 0 && MessageScript.NbActive == 0 && PHASE_player_move.ChestWindow.CharIndex < 0)
                    {
                        Remove = true;
                    }
                }
                
                // re double orientation and move of each other
                if (Remove)
                {
                    Vector3 CurrentPos = transform.position;
                    float SplineByPass = _splineLength / 100f;      // on teste 100 fois la distance
                    float Best = 1000000f;
                    for (int y = 0; y < 100; ++y)
                    {
                        PositionTangent pt;
                        Spline.EvalPositionTangentParametrized(Mathf.Clamp(y * SplineByPass, 0, _splineLength), out pt);
                        float actiondist = Vector3.Distance(pt.Position, CurrentPos);
                        if (actiondist < Best)
                        {
                            Best = actiondist;
                            MoveCpt = Mathf.Clamp(y * SplineByPass, 0, _splineLength);
                        }
                    }
                    Etat = State.Move;
                    GoAnimation(PreviousCurrentStrAnim, PreviousAnimSpeed);

                    if ((check_action_grid_result & 4) != 0)
                    {
                        Etat = State.DelayBeforeActionBreak;
                        BeforeActionBreakCpt = 0.5f;
                        check_action_grid_result ^= 4;
                    }
                }
                break;
        }

        // Shadow is drawn every frame except while the body sinks during removal.
        if (ShadowRender)
        {
            GameController.SpriteEffect.SetRenderingParametersIndex(0);
            GameController.SpriteEffect.Insert3DSpriteShadow(transform.position, 0.9f, 0, 0.4f, 0.035f);
        }

        #region weapon
        // A two-handed weapon sits midway between points 0.08 units along each hand's local Y. It
        // points from the right hand to the left, blends toward the body's facing by Quaver, then
        // gets the item's in-hand offset rotation. One-handed weapons follow the right hand
        // directly.
        if (CurrentWeapon3D != null && LeftHand != null && RightHand != null)
        {
            bool _2Hands = ItemDataScript.Get2HandsWeapon(CurrentWeapon);

            if (_2Hands)
            {
                Vector3 a1 = RightHand.transform.TransformPoint(0.0f, 0.08f, 0.0f);
                Vector3 b1 = LeftHand.transform.TransformPoint(0.0f, 0.08f, 0.0f);
                Vector3 c1 = (a1 + b1) * 0.5f;
                CurrentWeapon3D.transform.position = c1;
                Quaternion n1 = Quaternion.LookRotation(b1 - a1);
                if (Quaver > 0f) n1 = Quaternion.Lerp(n1, transform.rotation, Quaver);
                CurrentWeapon3D.transform.rotation = n1 * ItemDataScript.GetQinHand(CurrentWeapon);
            }
            else
            {
                Vector3 a1 = RightHand.transform.TransformPoint(0.0f, 0.08f, 0.0f);
                CurrentWeapon3D.transform.position = a1;
                CurrentWeapon3D.transform.rotation = RightHand.transform.rotation * ItemDataScript.GetQinHand(CurrentWeapon);
            }
        }
        #endregion
    }

    /// <summary>
    /// States run by Update; each Go* method selects one, and the End animation event or a state's
    /// own timer moves on to the next.
    /// </summary>
    public enum State
    {
        Nothing,
        Idle,
        Move,
        Oriente,
        OrienteEnemy,
        DelayBeforeActionBreak,
        DelayBeforeTakingItem,
        ThrowItem_Phase1,
        ThrowItem_Phase2,
        EquipeWeapon,
        Attack,
        EndAttack,
        Impact,
        Eject,
        MissAttack,
        DeadInProgress,
        WaitingDead,
        RemoveDead,
        Over
    }
}
