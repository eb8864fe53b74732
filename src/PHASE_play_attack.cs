/*
 * Runs one attack sequence as a frame-driven state machine kept in ThePhase: each selected attack
 * loads its motion, is resolved by CalculAttackResolution and is then played by the attacker's
 * CharacterGameScript. After the last attack it awards weapon XP (WXP), and character XP when the
 * target died, then hands control to the next phase. Start must run first, because it resets the
 * counters, the phase and FromActionBreak that Update and the resolution read. Update runs every
 * frame. Besides the switch it drives the camera cuts, the attack name window and a total-damage
 * counter that rolls up toward TotalDamage.
 */
using UnityEngine;
using System;

public static class PHASE_play_attack
{
/// <summary>
/// Index into AttackBuilderScript.ListSelectedAttackID of the attack being played; phase 2 advances
/// it.
/// </summary>
public static int CurrentAttackPlaying = 0;
public static bool AttackInProgress = false;

/// <summary>
/// WXP earned by each selected attack, one slot per attack in ListSelectedAttackID order.
/// CurrentWXPCategory holds the weapon category each amount is credited to.
/// </summary>
public static int[] CurrentWXP = new int[5];
public static int[] CurrentWXPCategory = new int[5];

/// <summary>
/// Motion request handed in through SetTheReq. Phase 1 waits until it is non-null, then consumes it
/// and clears it so the next attack waits for a fresh one.
/// </summary>
static ResourceRequest TheReq = null;
public static void SetTheReq(ResourceRequest r)
{
	TheReq = r;
}

/// <summary>
/// 0 load the attack, 1 wait and launch, 2 wait for the attack to finish, 3 show WXP or start the
/// XP award, 4 transfer XP, 5 wait for the death animation, 6 wait for confirm.
/// </summary>
public static int ThePhase = 0;

/// <summary>
/// CurrentTotalDamage is the displayed value that climbs toward TotalDamage each frame. Phase 2
/// will not advance until the two are equal. This class never raises TotalDamage; it only resets
/// it.
/// </summary>
public static int CurrentTotalDamage = 0;
public static int TotalDamage = 0;
/// <summary>
/// 1 when the current attack hits and 0 when it misses. CurrentAttackHit is the damage value from
/// CalculAttackResolution.
/// </summary>
public static int CurrentAttackResult = 0;
public static int CurrentAttackHit = 0;

static Vector3 Pos_TotalDamageBar = Vector3.zero;
public static int TotalWXP = 0;
public static int TotalXP = 0;
public static bool IsDead = false;

public static bool SuperSkillAttack = false;
public static bool SuperAttackSkyBoxLoaded = false;

/// <summary>
/// Countdown in seconds to the next camera cut during phases 0 and 1; Start sets it to zero so a
/// cut happens on the first frame.
/// </summary>
static float ChangeCameraCpt = 0f;

static SkillNameWindowScript AttackNameWindow = new SkillNameWindowScript();

public static void SetTheReqSuperAttackSybox(ResourceRequest r)
{
}

/// <summary>
/// Handle returned by PlayExtra2DLocked for the looping counter sound in phase 3; phase 4 passes it
/// to Stop3DLocked.
/// </summary>
static int ChannelLocked = 0;
/// <summary>
/// True when the attack was started with from_action_break. Such attacks never miss, switch the
/// music mood and give the turn to the target's side afterwards.
/// </summary>
static bool FromActionBreak = false;
/// <summary>
/// Resets per-sequence state. The damage bar starts at x=1500 and slides in toward x=620 in Update.
/// </summary>
public static void Start(bool from_action_break)
{
	AttackBuilderScript.CheckForSuperAttack();
	GameScript.DisableAllSilhouette();
	GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_play_attack;
	GridScript.ResetGrid(0);
	HelpBarScript.Reset();
	HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
	GridScript.ShowCursor(false);
	CurrentAttackPlaying = 0;
	TheReq = null;
	ThePhase = 0;
	CurrentTotalDamage = 0;
	TotalDamage = 0;
	Pos_TotalDamageBar = new Vector3(1500,550,1);
	IsDead = false;
	FromActionBreak = from_action_break;
	// For an action-break attack the attacker becomes the selected board unit.
	if (FromActionBreak)
	{
		GameScript.CurrentBoardUnitSelected = AttackBuilderScript.IndexBoardUnit_from;
	}
	ChangeCameraCpt = 0f;
	SuperSkillAttack = false;
}

/// <summary>
/// Computes WXP per selected attack as the truncated average of the attacker's DEX, INT and weapon
/// XP for that attack's category, divided by 100, and never less than 1. Example: DEX 120, INT 90,
/// weapon XP 390 gives 600/3 = 200, then /100 = 2. Phase 0 calls it before each attack, so every
/// slot is refilled each time.
/// </summary>
static void CalculWXPpoint()
{
	int CharIndexFrom = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex;
	int CharIndexTo = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;
	for (int i=0; i<AttackBuilderScript.TotalAttackSelected; i++)
	{
		int htype_id = AttackBuilderScript.ListSelectedAttackID[i];
		int category  = (int)AttackDataScript.Attacks[htype_id].Category;
		CurrentWXPCategory[i] = category;
		float DEX = GameScript.GameCharacters[CharIndexFrom].DEX;
		float INT = GameScript.GameCharacters[CharIndexFrom].INT;
		float WEAP = GameScript.GameCharacters[CharIndexFrom].XpWeapon[category];
		CurrentWXP[i] = (int)((DEX+INT+WEAP)/3/100);
		if(CurrentWXP[i]<1) CurrentWXP[i] = 1;
	}
}

/// <summary>
/// Decides hit or miss and the damage of the attack at CurrentAttackPlaying, from attacker and
/// target stats, the attack's category, HitValue and MinimumXP, and the side the blow lands on.
/// </summary>
static public void CalculAttackResolution()
{
	int CharIndexFrom = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex;
	int CharIndexTo = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;
	AttackDataScript.Category category  = AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].Category;

	float htype_power = AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].HitValue;

	float STR_from = GameScript.GameCharacters[CharIndexFrom].STR;
	float STR_to   = GameScript.GameCharacters[CharIndexTo].STR;
	float DEF_from = GameScript.GameCharacters[CharIndexFrom].DEF;
	float DEF_to   = GameScript.GameCharacters[CharIndexTo].DEF;
	float DEX_from = GameScript.GameCharacters[CharIndexFrom].DEX;
	float DEX_to   = GameScript.GameCharacters[CharIndexTo].DEX;
	float SPD_from = GameScript.GameCharacters[CharIndexFrom].SPD;
	float SPD_to   = GameScript.GameCharacters[CharIndexTo].SPD;
	float LUK_from = GameScript.GameCharacters[CharIndexFrom].LUK;
	float LUK_to   = GameScript.GameCharacters[CharIndexTo].LUK;
	float INT_from = GameScript.GameCharacters[CharIndexFrom].INT;
	float INT_to   = GameScript.GameCharacters[CharIndexTo].INT;
	float LVL_from = GameScript.GameCharacters[CharIndexFrom].LVL;
	float LVL_to   = GameScript.GameCharacters[CharIndexTo].LVL;

	// Weights of strength (or INT for magic) and dexterity in the damage ratio per weapon
	// category. Any category not listed is weighted 0.5/0.5.
	float REF_STR;
	float REF_DEX;
	switch (category)
	{
		case AttackDataScript.Category.Gun:  REF_STR = 0.3f; REF_DEX = 0.7f; break;
		case AttackDataScript.Category.Magic: REF_STR = 0.2f; REF_DEX = 0.8f; break;
		case AttackDataScript.Category.Axe: REF_STR = 0.7f; REF_DEX = 0.2f; break;
		default: REF_STR = 0.5f; REF_DEX = 0.5f; break;
	}

	// Side codes 1 and 3 cut the target's DEF by 10%, and code 2 by 20%. The same codes raise the
	// hit ratio further down.
	int side = GridScript.GetWhichSideAttack(
		AttackBuilderScript.IndexBoardUnit_from, 
		AttackBuilderScript.indexBoardUnit_to);
	if (side == 1)
	{
		DEF_to *= 0.9f;
	}
	if (side == 2)
	{
		DEF_to *= 0.8f;
	}
	if (side == 3)
	{
		DEF_to *= 0.9f;
	}

	float RATIO = 0;
	if (category != AttackDataScript.Category.Magic)
	{
		// Damage ratio of attacker offense to target defense. Example for Gun: STR 50 and DEX 100
		// give 15 + 70 = 85; target DEF 100 and DEX 50 give 60 + 20 = 80. The ratio is 1.0625, so
		// HitValue 40 gives a hit of 42 after truncation.
		RATIO = (STR_from * REF_STR + DEX_from * REF_DEX) / (DEF_to * 0.6f + DEX_to * 0.4f);
	}
	else
	{
		RATIO = (INT_from * REF_STR + DEX_from * REF_DEX) / (DEF_to * 0.6f + DEX_to * 0.4f);
	}

	// Starts as a hit; only the random roll below can turn it into a miss.
	CurrentAttackResult = 1;
	CurrentAttackHit = (int)(htype_power*RATIO);
	if (CurrentAttackHit<1)
	{
		CurrentAttackHit = 1;
	}
	
	// Weapon mastery as a fraction: weapon XP over the attack's MinimumXP as a percent, capped at
	// 100, then scaled to 0..1. Example: XP 300 over MinimumXP 600 gives 50%, which becomes 0.5.
	float WEAP_from = GameScript.GameCharacters[CharIndexFrom].XpWeapon[(int)category];
	float WEAP_break = AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].MinimumXP;
	WEAP_from *= 100;
	WEAP_from /= WEAP_break;
	if (WEAP_from>=100)
	{
		WEAP_from = 100;
	}
	
	WEAP_from *= 10;
	WEAP_from /= 1000f;
	
	
	// Hit ratio compares the attacker's DEX+LUK+SPD, scaled by mastery plus level/10, with the
	// target's DEX+LUK+SPD, scaled by 1 plus level/10.
	float ATT = (DEX_from+LUK_from+SPD_from) * (WEAP_from+(LVL_from/10f));
	float DEF = (DEX_to+LUK_to+SPD_to) * (1+(LVL_to/10f));
	float RATIO2 = (ATT / DEF);
	if (side == 2)
	{
		RATIO2 += 0.2f;
	}
	if (side == 1 || side == 3)
	{
		RATIO2 += 0.1f;
	}

	// Misses when the roll exceeds RATIO2, so a ratio of 1 or more always hits. A target already
	// at 0 HP, or an action-break attack, is never missed.
	if (UnityEngine.Random.Range(0.0f,1.0f) > RATIO2)
	{
		if (GameScript.GameCharacters[CharIndexTo].HP>0)
		{
			if (!FromActionBreak)
			{
				CurrentAttackResult = 0;
			}
		}
	}

	// Super skill attacks always hit, whatever the roll.
	if (SuperSkillAttack)
	{
		CurrentAttackResult = 1;
	}
}

public static void Update(float dt)
{
	GameScript.MoveCameraGame(dt,true,2.0f,2.0f);
	ChangeCameraCpt -= dt;
	// While an attack is loading or starting, cuts the camera every 4 seconds. Close-range attacks
	// always use the close shot; other attacks use it on about 20% of cuts. Super skill attacks
	// get no cut.
	if (ThePhase<=1 && ChangeCameraCpt<0f)
	{
		ChangeCameraCpt = 4f;
		if (CurrentAttackPlaying<AttackBuilderScript.TotalAttackSelected && !SuperSkillAttack)
		{
			bool close = (AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].GetClose);
			if (close || UnityEngine.Random.value>0.8f)
			{
				CameraCinemaScript.Start(AttackBuilderScript.IndexBoardUnit_from, AttackBuilderScript.indexBoardUnit_to, CameraCinemaScript.CineMode.Attaque, 32f);
			}
			else
			{
				CameraCinemaScript.Start(AttackBuilderScript.IndexBoardUnit_from, AttackBuilderScript.indexBoardUnit_to, CameraCinemaScript.CineMode.AttaqueFromDistance, 32f);
			}
		}
	}
	switch (ThePhase)
	{
		// Requests the attack motion and, for a super attack, its skybox. A normal attack marks
		// the skybox as ready at once, so phase 1 only waits for the motion request.
		case 0:
			TheReq = null;
			AsyncReqScript.LoadAttackMotion(AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]);
			SuperSkillAttack = false;
			if (AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].SuperAttackID != AttackDataScript.SuperAttack.None)
			{
				SuperSkillAttack = true;
				SuperAttackSkyBoxLoaded = false;
				AsyncReqScript.LoadSuperAttackSkyBox(AttackDataScript.GetSuperAttackSkyBox(AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]].SuperAttackID));
			}
			else
			{
				SuperAttackSkyBoxLoaded = true;
			}
			ThePhase++;

			CalculWXPpoint();
			AttackNameWindow.ShowAttackName(AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying]);
			break;
		case 1:
			// Launches only once both the motion request and the skybox are ready. First the
			// attacker is turned to face the target, then the result is computed, then GoAttack
			// plays it.
			if (TheReq!=null && SuperAttackSkyBoxLoaded)
			{
				CharacterGameScript cgs = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.GetComponent<CharacterGameScript>();
				GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].Orientation = GridScript.GetOrientation(
					GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].XCase,
					GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].ZCase,
					GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].XCase,
					GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].ZCase);

				CalculAttackResolution();
				AttackInProgress = true;
				cgs.GoAttack(TheReq,AttackBuilderScript.ListSelectedAttackID[CurrentAttackPlaying], FromActionBreak);
				TheReq = null;
				ThePhase++;
				if (FromActionBreak)
				{
					MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None, true);
				}
			}
			break;
		case 2:
			// Waits until the attacker is back to Idle, the busy counter has run out and the
			// damage counter has caught up, so the next attack never overlaps the previous one.
			CharacterGameScript cgs_from = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.GetComponent<CharacterGameScript>();
			if ( (cgs_from.Etat == CharacterGameScript.State.Idle) && 
				GameScript.GameBusyCpt<=0 &&
				CurrentTotalDamage==TotalDamage)
			{
				CurrentAttackPlaying++;
				int CharIndexFrom = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex;
				int CharIndexTo = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;
				// Music goes back to the mood of the target's side, since after an action break
				// the turn passes to the target.
				if (FromActionBreak)
				{
					if (GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex].SIDE == CharacterDataScript.Side.Friend)
					{
						MusicManagerScript.ChangeMood(MusicManagerScript.Mood.PlayerTurn, true);
					}
					else
					{
						MusicManagerScript.ChangeMood(MusicManagerScript.Mood.EnemyTurn, true);
					}
				}
				// All attacks played: each attack's WXP is added to its category of the attacker's
				// weapon XP, capped at 1000, and TotalWXP is kept for the popup in phase 3.
				if (CurrentAttackPlaying>=AttackBuilderScript.TotalAttackSelected)
				{
					TotalWXP = 0;
					// Give WXP !
					for (int i=0; i<CurrentAttackPlaying; i++)
					{
						TotalWXP += CurrentWXP[i];
						GameScript.GameCharacters[CharIndexFrom].XpWeapon[CurrentWXPCategory[i]] += CurrentWXP[i];
						if (GameScript.GameCharacters[CharIndexFrom].XpWeapon[CurrentWXPCategory[i]]>1000)
						{
							GameScript.GameCharacters[CharIndexFrom].XpWeapon[CurrentWXPCategory[i]]=1000;
						}
					}

					GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].Orientation = AttackBuilderScript.OriginalOrientationFrom;
					cgs_from.GoOriente();
					cgs_from.ShowWeaponAgain();
					AttackNameWindow.RemoveAttackName();
					GameScript.InfoWindow[0].SetActiveCharacterIndex(GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex, 0, 430);
					// A target at 0 HP first goes through phase 5, which waits for the death
					// animation, and then phase 3 with IsDead set.
					if (GameScript.GameCharacters[CharIndexTo].HP==0)
					{
						ThePhase = 5;
						IsDead = true;
					}
					else
					{
						ThePhase = 3;
					}
				}
				else
				{
					ThePhase = 0;
				}
			}
			break;
		case 3:
			// TotalWXP is cleared right after the popup, so it is shown once. GameBusyCpt = 1 then
			// holds the phase until the busy counter runs out.
			if (TotalWXP>0)
			{
				GameController.GetAttributeValueFromPool(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position+new Vector3(0,1.5f,0),new Vector3(1,1,1),"WXP",TotalWXP);
				GameController.PlayExtra3D(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position,GameController.GCO.Sound_Recovery,0.8f,1.2f);
				TotalWXP = 0;
				GameScript.GameBusyCpt = 1;
			}
			if (GameScript.GameBusyCpt<=0)
			{
				if (IsDead)
				{
					ThePhase = 4;
					int CharIndexTo = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex;

					// XP for a kill is the target's total experience (level*1000 + EXP) divided by
					// 50 and clamped to 10..100, plus TotalDamage/100, capped at 200. Example:
					// level 3 and EXP 250 give 3250/50 = 65; 1200 damage adds 12, for 77.
					TotalXP = GameScript.GameCharacters[CharIndexTo].LVL*1000+GameScript.GameCharacters[CharIndexTo].EXP;
					TotalXP/=50;
					if (TotalXP<10)
					{
						TotalXP = 10;
					}
					if (TotalXP>100)
					{
						TotalXP = 100;
					}
					TotalXP += TotalDamage/100;
					if (TotalXP>200)
					{
						TotalXP = 200;
					}
					GameController.GetAttributeValueFromPool(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position+new Vector3(0,1.5f,0),new Vector3(1,1,1),"XP",TotalXP);
					GameController.PlayExtra3D(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position,GameController.GCO.Sound_Recovery,0.8f,1.4f);
					ChannelLocked = GameController.PlayExtra2DLocked(GameController.GCO.Sound_Counter,1f,1f,true);
				}
				else
				{
					TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
					HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.CONTINUE);
					ThePhase = 6;
				}
			}
			break;
		case 4:
		{
			// Moves at most 2 XP per frame from TotalXP to the attacker, so 77 XP takes 39 frames.
			// Each time EXP reaches 1000 it wraps and the level rises by one.
			int Amount = TotalXP;
			if (Amount>2)
			{
				Amount = 2;
			}
			TotalXP-=Amount;
			int CharIndexFrom = GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex;
			GameScript.GameCharacters[CharIndexFrom].EXP += Amount;
			GameScript.InfoWindow[0].RefreshData();
			if (GameScript.GameCharacters[CharIndexFrom].EXP>=1000)
			{
				GameScript.GameCharacters[CharIndexFrom].EXP -= 1000;
				GameScript.GameCharacters[CharIndexFrom].LVL += 1;
				GameScript.InfoWindow[0].RefreshData();
				GameController.GetPowerUpFromPool(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position+new Vector3(0,1.0f,0));
				GameController.GetAttributeLabelFromPool(GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameChara3D.transform.position+new Vector3(0,1.5f,0),new Vector3(1,1,1),"LEVEL UP",new Color(1.0f,1.0f,0,1));
			}
			if (TotalXP==0)
			{
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
				HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.CONTINUE);
				ThePhase = 6;
				GameController.Stop3DLocked(ChannelLocked);
			}
			break;
		}
		case 5:
			// Returns to phase 3 once the target has left the dying and removal states.
			CharacterGameScript cgs0 = GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameChara3D.GetComponent<CharacterGameScript>();
			if (cgs0.Etat != CharacterGameScript.State.DeadInProgress && 
				cgs0.Etat != CharacterGameScript.State.RemoveDead)
			{
				ThePhase = 3;
			}
			break;
		case 6:
			// On confirm, the next phase depends on side: after an action break the target becomes
			// the selected unit and its side gets the turn; otherwise the attacker's side keeps
			// it.
			if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0)
			{
				GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430);
				GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort,0.8f,1.0f,0);
				CameraCinemaScript.Stop(-1.0f);
				if (FromActionBreak)
				{
					GameScript.CurrentBoardUnitSelected = AttackBuilderScript.indexBoardUnit_to;
					if (GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.indexBoardUnit_to].GameCharacterInstanceIndex].SIDE == CharacterDataScript.Side.Friend)
					{
						PHASE_command_window.Start();
					}
					else
					{
						PHASE_enemy_unit_turn.Start();
					}
				}
				else
				{
					if (GameScript.GameCharacters[GameScript.BoardUnit[AttackBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex].SIDE == CharacterDataScript.Side.Friend)
					{
						PHASE_command_window.Start();
					}
					else
					{
						PHASE_enemy_unit_turn.Start();
					}
				}
			}
			break;
	}

	AttackNameWindow.Update(dt,GameController.SpriteOverlay);
	if (TotalDamage>0 || ThePhase>=3)
	{
		// Rolls the shown damage up by one eighth of the remaining gap each frame, at least 1.
		// Example: a gap of 800 adds 100, then 87 of the remaining 700, and so on.
		if (CurrentTotalDamage<TotalDamage)
		{
			int ShowDamage = (TotalDamage-CurrentTotalDamage)>> 3;
			if (ShowDamage==0)
			{
				ShowDamage = 1;
			}
			CurrentTotalDamage += ShowDamage;
		}

		// Eases the bar toward x=620 by dt*16 of the remaining distance per frame.
		Pos_TotalDamageBar = Vector3.Lerp(Pos_TotalDamageBar,new Vector3(620f,Pos_TotalDamageBar.y,1),dt*16f);
		SpriteRenderer shr = GameController.SpriteOverlay;
		shr.SetRenderingParametersIndex(0);
		shr.Insert2DSprite32(Pos_TotalDamageBar,91);
		GameScript.AfficheDigit(shr,Pos_TotalDamageBar+new Vector3(410f,75f,0),CurrentTotalDamage,new Vector3(1.0f,1.0f,1),new Color32(0xff,0x00,0x00,0xf0),1);
	}
}
}
