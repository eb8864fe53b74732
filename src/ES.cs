/*
 * Builds and plays cutscene scripts. Builder calls such as MoveTo, SetDialog and WaitTime each
 * append one fixed-size instruction to a shared static program array, and End appends the
 * terminator. RunProgramm is called once per frame: it advances up to nine timed tasks (moves,
 * rotations, shakes, waits and fades), applies a small random drift to the camera, and then
 * executes instructions in order until one has to wait or the end is reached. Instructions act on
 * a 65-slot object table, where slot 0 is the camera, and on whichever slot was selected last. The
 * expected order is Reset, then the builder calls, then End, then RunProgramm until it returns
 * true.
 */
using UnityEngine;

public static class ES
{

	/// <summary>
	/// Each value names an instruction kind in the program and, for timed actions, the kind of work
	/// a task slot is doing.
	/// </summary>
	public enum OpCode
	{
		CMD_SelectCam,
		CMD_SelectObj,
		CMD_SelectCharacter,
		CMD_MoveTo,
		CMD_MoveToLinear,
		CMD_RotateTo,
		CMD_RotateToLinear,
		CMD_SetActive,
		CMD_Animation,
		CMD_SetDoubleFace,
		CMD_Shake,
		CMD_SetDialog,
		CMD_StartDialog,
		CMD_StopDialog,
		CMD_WaitDialogDismissed,
		CMD_ActiveCameraDialog,
		
		CMD_WaitTime,
		CMD_WaitTaskCompletion,
		CMD_CameraEffect_Vignetting,
		CMD_Fade,
		CMD_DebugLog,
		CMD_PlaySfx3D,
		CMD_PlayMusic ,
		CMD_SetDialogBrows,
		
		CMD_CanSkipMode,
		/// <summary>
		/// Terminator appended by End; the interpreter stops on it and keeps reporting the program
		/// as finished.
		/// </summary>
		CMD_end
	}
	
	/// <summary>
	/// One program step. Fields change meaning with the op: fvalue is a wait time for WaitTime, the
	/// reciprocal of a duration for moves and rotations, and a volume for PlaySfx3D; index is an
	/// object slot for selections, and a task slot or -1 (instant) for motions.
	/// </summary>
	private struct CodeInstruction
	{
		public OpCode op;
		public string name;
		public string dialog;
		public string anim;
		public int index;
		
		public Vector3 v3value;
		
		public float fvalue;
		public float fvalue2;
		
		public int value;
		public int value2;
		
		public Color32 Col;
		
		public AudioClip Clip;
		
		public int VoiceChapter;
		public int VoiceNumber;
	}
	
	/// <summary>
	/// State of one timed action. For moves and rotations, fvalue2 is the progress: it climbs from
	/// 0 at fvalue per second and the task stops once it reaches 1.
	/// </summary>
	private struct CodeTask
	{
		public OpCode op;
		public int index;
		
		public Vector3 v3value;
		public Vector3 v3value2;
		
		public float fvalue;
		public float fvalue2;
		public float fvalue3;
		
		public int value;
		
		public Quaternion qvalue1;
		public Quaternion qvalue2;
		
		/// <summary>
		/// The task clears this itself when it is done; WaitTaskCompletion and WaitTime poll it.
		/// </summary>
		public bool running;
	}

	/// <summary>
	/// Object table: slot 0 is filled by SelectCam, and other slots by SelectObj and
	/// SelectCharacter with their index argument.
	/// </summary>
	static private GameObject [] CurrentObj = new GameObject[65];
	/// <summary>
	/// Camera drift state: CameraOffset is the offset currently applied to the camera, interpolated
	/// from CameraOffsetSource to CameraOffsetDest as CameraOffsetV goes from 0 to 1.
	/// </summary>
	static private Vector3 CameraOffset = Vector3.zero;
	static private Vector3 CameraOffsetDest = Vector3.zero;
	static private Vector3 CameraOffsetSource = Vector3.zero;
	static private float CameraOffsetV = 0;
	
	/// <summary>
	/// Holds at most 256 steps, including the terminator written by End.
	/// </summary>
	static private CodeInstruction [] CurrentProgram = new CodeInstruction[256];
	/// <summary>
	/// Nine task slots, addressed by taskindex values 0 to 8; WaitTime also always uses slot 0.
	/// </summary>
	static private CodeTask [] CurrentTask = new CodeTask[9];

	
	/// <summary>
	/// Index of the next instruction to run; it only moves forward, and only Reset sets it back to
	/// 0.
	/// </summary>
	static private int PcCounter = 0;
	static private int ProgramSize = 0;
	
	/// <summary>
	/// Object slot that instant moves, task starts, SetActive, animations and 3D sounds act on; -1
	/// until a select step runs.
	/// </summary>
	static private int CurrentManipulated = -1;
	
	/// <summary>
	/// SkipMode speeds the program up and drops dialog and sound; CanSMode decides whether the skip
	/// button may start it; CopySfxVolume holds the volume saved at Reset so the end step can
	/// restore it.
	/// </summary>
	static bool SkipMode = false;
	static bool CanSMode = false;
	static float CopySfxVolume = 0;
	
	/// <summary>
	/// Mutes sound effects by setting the option volume to 0, switches the music to no mood and
	/// cuts any voice line, then sets the flag that makes RunProgramm run ten times faster. The
	/// volume comes back only when the program reaches its end step.
	/// </summary>
	public static void StartSkipMode()
	{
		GameController.DataOption.SfxVolume = 0;
		SkipMode = true;
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None,true);
		DialogScript.AbortVoiceDialog();
	}
	
	/// <summary>
	/// Must run before a new program is built: it rewinds the program, stops every task, forgets
	/// every object slot and saves the current sound effect volume for later restoring.
	/// </summary>
	public static void Reset()
	{
		
		// Strings and the vector are cleared, but op codes are not; the next builder calls
		// overwrite them.
		for(int k=0;k<CurrentProgram.Length;k++)
		{
			CurrentProgram[k].name = null;
			CurrentProgram[k].v3value = Vector3.zero;
			CurrentProgram[k].dialog = null;
			CurrentProgram[k].anim = null;
		}
		
		PcCounter = 0;
		ProgramSize = 0;
		CurrentManipulated = -1;
		
		for(int k=0;k<CurrentTask.Length;k++)
		{
			CurrentTask[k].running = false;
		}
		
		for (int k=0; k<CurrentObj.Length; k++)
		{
			CurrentObj [k] = null;
		}

		SkipMode = false;
		CopySfxVolume = GameController.DataOption.SfxVolume;
		CanSMode = false;
	}
	
	/// <summary>
	/// RunProgramm keeps stepping until it meets a waiting step or this terminator, so a program
	/// without it runs on into whatever entries follow.
	/// </summary>
	public static void End()
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_end;
		ProgramSize++;
	}
		
	/// <summary>
	/// The object is looked up by name into slot 0 when the step runs, not now, and slot 0 becomes
	/// the current target.
	/// </summary>
	public static void SelectCam(string name)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_SelectCam;
		CurrentProgram[ProgramSize].name = name;
		CurrentProgram[ProgramSize].index = 0;
		ProgramSize++;
	}
	
	/// <summary>
	/// Reselects slot 0 without a new lookup and keeps the camera object that an earlier SelectCam
	/// stored.
	/// </summary>
	public static void SelectCam()
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_SelectCam;
		CurrentProgram[ProgramSize].name = null;
		CurrentProgram[ProgramSize].index = 0;
		ProgramSize++;
	}
	
	/// <summary>
	/// When the step runs, the named object is stored in the given slot and that slot becomes
	/// current; reusing an index replaces the slot's object.
	/// </summary>
	public static void SelectObj(string name,int index)
	{		
		CurrentProgram[ProgramSize].op = OpCode.CMD_SelectObj;
		CurrentProgram[ProgramSize].name = name;
		CurrentProgram[ProgramSize].index = index;
		ProgramSize++;
	}
	
	/// <summary>
	/// Makes an already filled slot current again, without a lookup.
	/// </summary>
	public static void SelectObj(int index)
	{		
		CurrentProgram[ProgramSize].op = OpCode.CMD_SelectObj;
		CurrentProgram[ProgramSize].name = null;
		CurrentProgram[ProgramSize].index = index;
		ProgramSize++;
	}
	
	/// <summary>
	/// At run time GameScript.GetGameChara3D turns id and nb into the object stored in slot index.
	/// </summary>
	public static void SelectCharacter(CharacterDataScript.CharacterID id,int index, int nb)
	{		
		CurrentProgram[ProgramSize].op = OpCode.CMD_SelectCharacter;
		CurrentProgram[ProgramSize].value = (int) id;
		CurrentProgram[ProgramSize].value2 = nb;
		CurrentProgram[ProgramSize].index= index;
		ProgramSize++;
	}
	
	/// <summary>
	/// Same step as SelectObj(index): it reuses the character already held in that slot.
	/// </summary>
	public static void SelectCharacter(int index)
	{		
		SelectObj(index);
	}
		
	/// <summary>
	/// Pauses the program for t seconds using task slot 0. A t of zero or less never arms the task,
	/// so the step passes as soon as slot 0 is idle.
	/// </summary>
	public static void WaitTime(float t)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_WaitTime;
		CurrentProgram[ProgramSize].fvalue = t;
		ProgramSize++;
	}
	
	/// <summary>
	/// Blocks until the given task slot stops running; a slot that is already idle lets the step
	/// pass at once.
	/// </summary>
	public static void WaitTaskCompletion(int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_WaitTaskCompletion;
		CurrentProgram[ProgramSize].index = taskindex;
		ProgramSize++;
	}
	
	/// <summary>
	/// Index -1 means wait until all nine slots are idle.
	/// </summary>
	public static void WaitTaskCompletion()
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_WaitTaskCompletion;
		CurrentProgram[ProgramSize].index = -1;
		ProgramSize++;
	}

	public static void MoveTo(Vector3 dest, float speed,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_MoveTo;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = taskindex;
		// The reciprocal is stored, so speed acts as a duration: speed 2 gives progress 0.5 per
		// second, and the move ends after 2 seconds.
		CurrentProgram[ProgramSize].fvalue = 1 / speed;
		ProgramSize++;
	}
	
	/// <summary>
	/// Index -1 marks an instant move: the object is placed at dest when the step runs, and no task
	/// slot is touched.
	/// </summary>
	public static void MoveTo(Vector3 dest)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_MoveTo;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = -1;
		ProgramSize++;
	}
	
	/// <summary>
	/// Same as MoveTo but at a constant rate: the start position is captured when the step runs,
	/// and progress along the path is linear.
	/// </summary>
	public static void MoveToLinear(Vector3 dest, float speed,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_MoveToLinear;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = taskindex;
		CurrentProgram[ProgramSize].fvalue = 1 / speed;
		ProgramSize++;
	}
	
	public static void MoveToLinear(Vector3 dest)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_MoveToLinear;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = -1;
		ProgramSize++;
	}
	
	/// <summary>
	/// dest holds Euler angles in degrees, converted with Quaternion.Euler at run time; speed is
	/// again a duration in seconds.
	/// </summary>
	public static void RotateTo(Vector3 dest, float speed,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_RotateTo;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = taskindex;
		CurrentProgram[ProgramSize].fvalue = 1 / speed;
		ProgramSize++;
	}

	/// <summary>
	/// Constant-rate rotation from the rotation the object has when the step runs to the Euler
	/// angles dest.
	/// </summary>
	public static void RotateToLinear(Vector3 dest, float speed,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_RotateToLinear;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = taskindex;
		CurrentProgram[ProgramSize].fvalue = 1 / speed;
		ProgramSize++;
	}
	
	/// <summary>
	/// Instant rotation to the Euler angles dest, with no task.
	/// </summary>
	public static void RotateTo(Vector3 dest)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_RotateTo;
		CurrentProgram[ProgramSize].v3value = dest;
		CurrentProgram[ProgramSize].index = -1;
		ProgramSize++;
	}

	/// <summary>
	/// A value of 1 activates the current object; any other value deactivates it.
	/// </summary>
	public static void SetActive(int v)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_SetActive;
		CurrentProgram[ProgramSize].value = v;		
		ProgramSize++;
	}

	/// <summary>
	/// A value of 1 turns double face on through the current object's CharacterGameScript; any
	/// other value turns it off.
	/// </summary>
	public static void SetDoubleFace(int v)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_SetDoubleFace;
		CurrentProgram[ProgramSize].value = v;		
		ProgramSize++;
	}	
	
	/// <summary>
	/// speed is passed unchanged to CharacterGameScript.GoAnimation along with the animation name.
	/// </summary>
	public static void Animation(string name,float speed)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_Animation;
		CurrentProgram[ProgramSize].name = name;
		CurrentProgram[ProgramSize].fvalue = speed;
		ProgramSize++;
	}
	
	public static void Shake(float amplitude, float decayspeed, Vector3 axis,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_Shake;
		CurrentProgram[ProgramSize].v3value = axis;
		CurrentProgram[ProgramSize].fvalue = amplitude;
		// Decay rate per second, so the amplitude reaches zero after decayspeed seconds: amplitude
		// 0.2 with decayspeed 0.5 gives 0.4 per second and a shake lasting 0.5 s.
		CurrentProgram[ProgramSize].fvalue2 = amplitude / decayspeed;
		CurrentProgram[ProgramSize].index = taskindex;
		ProgramSize++;
	}
	
	/// <summary>
	/// The clip plays at the current object's position when the step runs.
	/// </summary>
	public static void PlaySfx3D(AudioClip clip, float volume, float freq)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_PlaySfx3D;
		CurrentProgram[ProgramSize].Clip = clip;
		CurrentProgram[ProgramSize].fvalue = volume;
		CurrentProgram[ProgramSize].fvalue2 = freq;
		ProgramSize++;
	}
	
	/// <summary>
	/// fastmode is stored as 1 or 0 and turned back into a bool at run time.
	/// </summary>
	public static void PlayMusic(MusicManagerScript.Mood m,bool fastmode)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_PlayMusic;
		CurrentProgram[ProgramSize].value = (int) m;
		
		if(fastmode)
		{
			CurrentProgram[ProgramSize].value2 = 1;
		}
		else
		{
			CurrentProgram[ProgramSize].value2 = 0;
		}
		ProgramSize++;
	}
	
	/// <summary>
	/// Stored as 1 or 0; at run time it sets whether the skip button is accepted from then on.
	/// </summary>
	public static void CanSkipMode(bool mode)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_CanSkipMode;
		
		if(mode)
		{
			CurrentProgram[ProgramSize].value = 1;
		}
		else
		{
			CurrentProgram[ProgramSize].value = 0;
		}
		
		
		ProgramSize++;
	}
	
	public static void SetDialog(int focus, CharacterDataScript.CharacterID character, string msg,int lang,int voicechapter,int voicenumber)
	{
		// Lines in other languages are dropped while building, so a script can give every line
		// once per language and only the matching one becomes a step. A later change of language
		// does not affect a program that is already built.
		if(lang!=GameController.CurrentLanguage)
		{
			return;
		}
		
		CurrentProgram[ProgramSize].op = OpCode.CMD_SetDialog;
		CurrentProgram[ProgramSize].value = focus;
		CurrentProgram[ProgramSize].value2 = (int)character;
		CurrentProgram[ProgramSize].dialog = msg;
		CurrentProgram[ProgramSize].VoiceChapter = voicechapter;
		CurrentProgram[ProgramSize].VoiceNumber = voicenumber;
		ProgramSize++;
	}
	
	/// <summary>
	/// At run time this also starts accepting the skip button.
	/// </summary>
	public static void StartDialog(int focus)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_StartDialog;
		CurrentProgram[ProgramSize].value = focus;
		ProgramSize++;
	}
	
	/// <summary>
	/// At run time this also stops accepting the skip button.
	/// </summary>
	public static void StopDialog()
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_StopDialog;
		ProgramSize++;
	}
	
	public static void DebugLog(string s)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_DebugLog;
		CurrentProgram[ProgramSize].name = s;
		ProgramSize++;
	}
	
	/// <summary>
	/// Blocks until the dialog reports that it was dismissed; in skip mode it never blocks.
	/// </summary>
	public static void WaitDialogDismissed()
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_WaitDialogDismissed;
		ProgramSize++;
	}
	
	/// <summary>
	/// A value of 1 turns vignetting on and any other value turns it off.
	/// </summary>
	public static void SetCameraEffectVignetting(int mode)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_CameraEffect_Vignetting;
		CurrentProgram[ProgramSize].value = mode;
		ProgramSize++;
	}
	
	public static void ActiveCameraDialog(int mode)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_ActiveCameraDialog;
		CurrentProgram[ProgramSize].value = mode;
		ProgramSize++;
	}

	/// <summary>
	/// speed is the change in alpha per second: positive moves toward opaque and negative toward
	/// clear. An initialstart of zero or more sets the alpha first, while a negative value keeps
	/// the current alpha. Example: speed 2 with initialstart 0 reaches alpha 1 after 0.5 s.
	/// </summary>
	public static void SetFade(Color32 col,float speed, float initialstart ,int taskindex)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_Fade;
		CurrentProgram[ProgramSize].Col = col;
		CurrentProgram[ProgramSize].fvalue = speed;
		CurrentProgram[ProgramSize].fvalue2 = initialstart;		
		CurrentProgram[ProgramSize].index = taskindex;
		ProgramSize++;
	}
		
	/// <summary>
	/// The value is forwarded at run time to DialogScript.SetDialogBrows for the given focus,
	/// unless skip mode is on.
	/// </summary>
	public static void SetDialogBrows(int focus , float v)
	{
		CurrentProgram[ProgramSize].op = OpCode.CMD_SetDialogBrows;
		CurrentProgram[ProgramSize].value = focus;
		CurrentProgram[ProgramSize].fvalue = v;
		ProgramSize++;
	}

	// #### Task
	
	static private void BuildTaskWaitTime(float t)
	{
		// Always uses slot 0 and replaces any task that was there.
		CurrentTask[0].op = OpCode.CMD_WaitTime;
		CurrentTask[0].fvalue = t;		
		CurrentTask[0].running = true;
	}
	
	static private void BuildTaskMoveTo(int manipulated , int taskindex, Vector3 dest, float speed)
	{
		CurrentTask[taskindex].op = OpCode.CMD_MoveTo;
		// The object slot is fixed here, so a later select step does not redirect the move; the
		// progress in fvalue2 restarts at 0.
		CurrentTask[taskindex].index = manipulated;
		CurrentTask[taskindex].v3value = dest;
		CurrentTask[taskindex].fvalue = speed;
		CurrentTask[taskindex].fvalue2 = 0;
		CurrentTask[taskindex].running = true;
	}
	
	static private void BuildTaskMoveToLinear(int manipulated , int taskindex, Vector3 source, Vector3 dest, float speed)
	{
		CurrentTask[taskindex].op = OpCode.CMD_MoveToLinear;
		CurrentTask[taskindex].index = manipulated;
		CurrentTask[taskindex].v3value = dest;
		// The start position is kept so that the linear path is measured from it rather than from
		// the moving object.
		CurrentTask[taskindex].v3value2 = source;		
		CurrentTask[taskindex].fvalue = speed;
		CurrentTask[taskindex].fvalue2 = 0;
		CurrentTask[taskindex].running = true;
	}
	
	static private void BuildTaskRotateTo(int manipulated , int taskindex, Vector3 dest, float speed)
	{
		CurrentTask[taskindex].op = OpCode.CMD_RotateTo;
		CurrentTask[taskindex].index = manipulated;
		CurrentTask[taskindex].v3value = dest;
		CurrentTask[taskindex].fvalue = speed;
		CurrentTask[taskindex].fvalue2 = 0;
		CurrentTask[taskindex].running = true;
	}
	
	static private void BuildTaskRotateToLinear(int manipulated , int taskindex, Quaternion source, Vector3 dest, float speed)
	{
		CurrentTask[taskindex].op = OpCode.CMD_RotateToLinear;
		CurrentTask[taskindex].index = manipulated;
		// The target is converted once here, and qvalue2 keeps the start rotation.
		CurrentTask[taskindex].qvalue1 = Quaternion.Euler(dest);
		CurrentTask[taskindex].qvalue2 = source;		
		CurrentTask[taskindex].fvalue = speed;
		CurrentTask[taskindex].fvalue2 = 0;
		CurrentTask[taskindex].running = true;
	}
	
	static private void BuildTaskShake(int manipulated , int taskindex, Vector3 source, Vector3 axis,float amplitude,float speed)
	{
		CurrentTask[taskindex].op = OpCode.CMD_Shake;
		CurrentTask[taskindex].index = manipulated;
		CurrentTask[taskindex].v3value = axis;
		// Rest position that the shake moves around and returns to.
		CurrentTask[taskindex].v3value2 = source;
		CurrentTask[taskindex].fvalue = amplitude;
		CurrentTask[taskindex].fvalue2 = speed;
		// fvalue3 measures the time since the axis last flipped.
		CurrentTask[taskindex].fvalue3 = 0;
		CurrentTask[taskindex].running = true;
	}
	
	static private void BuilTaskFade(float speed,int taskindex)
	{
		// Only the rate is stored; the task changes GameController.ColorFade.a directly and does
		// not act on an object.
		CurrentTask[taskindex].op = OpCode.CMD_Fade;
		CurrentTask[taskindex].fvalue = speed;
		CurrentTask[taskindex].running = true;
	}
	
	static private void RunAllTask(float dt)
	{
		// Advances every running slot by dt, in slot order. RunProgramm calls this before it runs
		// any steps, so a task started in one call first moves on the next call.
		for(int k=0;k<CurrentTask.Length;k++)
		{
			if(CurrentTask[k].running)
			{
				switch(CurrentTask[k].op)
				{
					case OpCode.CMD_WaitTaskCompletion:
						break;
					
					case OpCode.CMD_CameraEffect_Vignetting:
						break;
					
					
					case OpCode.CMD_WaitTime:
						// Counts down; slot 0 going idle is what releases a waiting WaitTime step.
						CurrentTask[k].fvalue -= dt;
						if(CurrentTask[k].fvalue<=0)
						{
							CurrentTask[k].running = false;
						}
							
						break;
						
					
					case OpCode.CMD_MoveTo:
						// Starts from the object's current position on each frame, so the easing
						// builds on the movement of earlier frames.
						Vector3 res = CurrentObj[CurrentTask[k].index].transform.position;
						
						CurrentTask[k].fvalue2 += dt * CurrentTask[k].fvalue;
						// The weight is progress to the sixth power: at progress 0.5 it is about
						// 0.016 of the remaining distance, and at progress 1 it is 1, which puts
						// the object exactly on dest. Lerp clamps weights above 1.
						res = Vector3.Lerp(res,CurrentTask[k].v3value,CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2);
						
						CurrentObj[CurrentTask[k].index].transform.position = res;
						// Progress passes 1 after 1/fvalue seconds, which is the duration given to
						// the builder.
						if(CurrentTask[k].fvalue2>=1)
						{
							CurrentTask[k].running = false;
						}
						break;
						
					case OpCode.CMD_MoveToLinear:
						// Always interpolates from the stored start, so progress 0.25 puts the
						// object a quarter of the way along.
						Vector3 resl = CurrentTask[k].v3value2;
						
						CurrentTask[k].fvalue2 += dt * CurrentTask[k].fvalue;
						resl = Vector3.Lerp(resl,CurrentTask[k].v3value,CurrentTask[k].fvalue2);
						
						CurrentObj[CurrentTask[k].index].transform.position = resl;
						if(CurrentTask[k].fvalue2>=1)
						{
							CurrentTask[k].running = false;
						}
						break;
						
					case OpCode.CMD_RotateTo:
						Quaternion res2 = CurrentObj[CurrentTask[k].index].transform.rotation;
						
						CurrentTask[k].fvalue2 += dt * CurrentTask[k].fvalue;
						// Same sixth-power easing as MoveTo, applied to the rotation from the
						// current rotation on each frame.
						res2 = Quaternion.Lerp(res2,Quaternion.Euler(CurrentTask[k].v3value),CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2*CurrentTask[k].fvalue2);
						CurrentObj[CurrentTask[k].index].transform.rotation = res2;
						
						if(CurrentTask[k].fvalue2>=1)
						{
							CurrentTask[k].running = false;
						}
						break;
						
					case OpCode.CMD_RotateToLinear:
						// Always interpolates from the start rotation, so the turn rate is
						// constant.
						Quaternion res3 = CurrentTask[k].qvalue2;
						
						CurrentTask[k].fvalue2 += dt * CurrentTask[k].fvalue;
						res3 = Quaternion.Lerp(res3,CurrentTask[k].qvalue1,CurrentTask[k].fvalue2);
						CurrentObj[CurrentTask[k].index].transform.rotation = res3;
						
						if(CurrentTask[k].fvalue2>=1)
						{
							CurrentTask[k].running = false;
						}
						break;
					
					case OpCode.CMD_Shake:
						
						// The amplitude drops by fvalue2 per second. Once it reaches zero it is
						// clamped, and on that frame the object is put back on its rest position.
						CurrentTask[k].fvalue -= dt * CurrentTask[k].fvalue2;
						
						if(CurrentTask[k].fvalue<=0)
						{
							CurrentTask[k].fvalue = 0;
							CurrentTask[k].running = false;
						}
						
						// The offset is computed before the flip below, so a flip takes effect on
						// the next frame.
						Vector3 res4 = CurrentTask[k].v3value2 + (CurrentTask[k].v3value*CurrentTask[k].fvalue);
						
						CurrentTask[k].fvalue3 += dt;
						
						// The axis reverses each time 0.033333335 s have built up, which gives the
						// back-and-forth motion; with ten times larger steps in skip mode it can
						// flip every frame.
						if(CurrentTask[k].fvalue3 >= 0.033333335f)
						{
							CurrentTask[k].fvalue3 = 0;
							CurrentTask[k].v3value = -CurrentTask[k].v3value;	
						}
						
						
						CurrentObj[CurrentTask[k].index].transform.position = res4;
						
						break;
					
					case OpCode.CMD_Fade:
						GameController.ColorFade.a += CurrentTask[k].fvalue * dt;
						
						// The stop tests depend on the sign of the rate: a rising fade ends
						// clamped at 1, and a falling fade ends clamped at 0.
						if(GameController.ColorFade.a>=1 && CurrentTask[k].fvalue > 0)
						{
							GameController.ColorFade.a = 1;
							CurrentTask[k].running = false;
						}
						
						if(GameController.ColorFade.a<=0 && CurrentTask[k].fvalue < 0)
						{
							GameController.ColorFade.a = 0;
							CurrentTask[k].running = false;
						}						
						break;
						
				}
			}
		}
	}
	
	// Return true if program is finish
	public static bool RunProgramm(float dt)
	{
		bool finish = false;
		
		// Multiplying dt by ten here makes every task and every wait finish ten times sooner.
		if(SkipMode)
		{
			dt *= 10;
		}
		
		
		RunAllTask(dt);
		
		bool setpc = true;
		
		// JOY_B is the skip button. It only counts once a dialog has
		// started or CanSkipMode allowed it, and setting the same bit in JoyRebond keeps the press
		// from being handled again.
		if(CanSMode && !SkipMode && (TheJoyScript.JoyButton & TheJoyScript.JOY_B)!=0)
		{
			StartSkipMode();
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
		}
		
		
		
		// The offset applied on the last call is removed first and the new one is added after it,
		// so the drift does not build up in the camera's position.
		if(CurrentObj[0]!=null)
		{
			Vector3 localdeltacamera = CurrentObj[0].transform.InverseTransformDirection(CameraOffset);
			CurrentObj[0].transform.position -= localdeltacamera;
			// CameraOffsetV gains 2 per second, so a new random target is chosen every half
			// second.
			CameraOffsetV += dt * 2;
			
			CameraOffset = Vector3.Lerp( CameraOffsetSource , CameraOffsetDest , Mathf.Clamp01(CameraOffsetV));
			
			if(CameraOffsetV >= 1.0f)
			{
				CameraOffsetSource = CameraOffsetDest;
				
				// Targets lie within ±0.0025 on x and y; z stays 0.
				CameraOffsetDest.x = Random.Range(-0.0025f,0.0025f);
				CameraOffsetDest.y = Random.Range(-0.0025f,0.0025f);
	
				CameraOffsetV = 0;
			}
			
			localdeltacamera = CurrentObj[0].transform.InverseTransformDirection(CameraOffset);
			CurrentObj[0].transform.position += localdeltacamera;
		}
		
		
		// Runs steps one after another in the same call until one clears setpc. Steps that do not
		// wait leave it true, so a run of them all completes in one frame.
		while(setpc)
		{
			switch(CurrentProgram[PcCounter].op)
			{
			case OpCode.CMD_end:
				setpc = false;
				finish = true;
				// Restores the volume saved by Reset, which undoes the muting done by skip mode.
				// PcCounter does not advance here, so every later call lands on this step again
				// and reports the program as finished.
				GameController.DataOption.SfxVolume = CopySfxVolume;
				
				// Stops every task that is still running.
				for(int k=0;k<CurrentTask.Length;k++)
				{
					CurrentTask[k].running = false;
					if(CurrentTask[k].running)
					{
						finish = false;
					}
				}				
				
				break;
			
			case OpCode.CMD_SelectCam:
				// A null name keeps the camera object already held in slot 0.
				string getname = CurrentProgram[PcCounter].name;
				if(getname!=null)
				{
					CurrentObj[0] = GameObject.Find(getname);
				}

				CurrentManipulated = 0;
				break;
				
			case OpCode.CMD_SelectObj:
				string geto = CurrentProgram[PcCounter].name;
				if(geto!=null)
				{
					CurrentObj[CurrentProgram[PcCounter].index] = GameObject.Find(geto);
				}
				CurrentManipulated = CurrentProgram[PcCounter].index;
				break;
			
			case OpCode.CMD_SelectCharacter:
				CharacterDataScript.CharacterID c = (CharacterDataScript.CharacterID) CurrentProgram[PcCounter].value;				
				CurrentObj[CurrentProgram[PcCounter].index] = GameScript.GetGameChara3D(c,CurrentProgram[PcCounter].value2);
				CurrentManipulated = CurrentProgram[PcCounter].index;
				break;
				
			case OpCode.CMD_WaitTime:
				// WaitTime uses the sign of its stored time as a state flag: a positive value
				// means not started, so task 0 is armed and the value negated; a negative value
				// means waiting. When task 0 ends the sign is flipped back, so the step can run
				// again with its original time.
				if(CurrentProgram[PcCounter].fvalue > 0)
				{
					BuildTaskWaitTime(CurrentProgram[PcCounter].fvalue);
					CurrentProgram[PcCounter].fvalue = -CurrentProgram[PcCounter].fvalue;
					setpc = false;
				}
				else if (CurrentTask[0].running)
				{
					// Returning without advancing leaves PcCounter on this step, so the next call
					// checks slot 0 again.
					setpc = false;
				}
				else
				{
					setpc = true;					
					CurrentProgram[PcCounter].fvalue = -CurrentProgram[PcCounter].fvalue;
				}
				break;
			
			case OpCode.CMD_WaitTaskCompletion:
				// A slot index waits for that slot only; -1 waits for every slot, including slot 0
				// used by WaitTime.
				if(CurrentProgram[PcCounter].index >= 0)
				{
					if(CurrentTask[CurrentProgram[PcCounter].index].running)
					{
						setpc = false;
					}
					else
					{
						setpc = true;						
					}
				}
				else
				{
					setpc = true;
	
					for(int k=0;k<CurrentTask.Length;k++)
					{
						if(CurrentTask[k].running)
						{
							setpc = false;							
						}
					}					
				}
		
				break;
				
			
			case OpCode.CMD_MoveTo:
				// A negative index means instant placement, with no task.
				if(CurrentProgram[PcCounter].index<0)
				{
					CurrentObj[CurrentManipulated].transform.position = CurrentProgram[PcCounter].v3value;
				}
				else
				{
					BuildTaskMoveTo(CurrentManipulated , CurrentProgram[PcCounter].index, CurrentProgram[PcCounter].v3value , CurrentProgram[PcCounter].fvalue);
				}
				break;
				
			case OpCode.CMD_MoveToLinear:
				if(CurrentProgram[PcCounter].index<0)
				{
					CurrentObj[CurrentManipulated].transform.position = CurrentProgram[PcCounter].v3value;
				}
				else
				{
					// The start position is captured now, from the current object.
					BuildTaskMoveToLinear(CurrentManipulated , CurrentProgram[PcCounter].index, CurrentObj[CurrentManipulated].transform.position , CurrentProgram[PcCounter].v3value , CurrentProgram[PcCounter].fvalue);
				}
				break;
				
			case OpCode.CMD_RotateToLinear:
				if(CurrentProgram[PcCounter].index<0)
				{
					CurrentObj[CurrentManipulated].transform.rotation = Quaternion.Euler(CurrentProgram[PcCounter].v3value);
				}
				else
				{
					BuildTaskRotateToLinear(CurrentManipulated , CurrentProgram[PcCounter].index, CurrentObj[CurrentManipulated].transform.rotation , CurrentProgram[PcCounter].v3value , CurrentProgram[PcCounter].fvalue);
				}
				break;
				
			case OpCode.CMD_RotateTo:
				if(CurrentProgram[PcCounter].index<0)
				{
					CurrentObj[CurrentManipulated].transform.rotation = Quaternion.Euler(CurrentProgram[PcCounter].v3value);
				}
				else
				{
					BuildTaskRotateTo(CurrentManipulated , CurrentProgram[PcCounter].index, CurrentProgram[PcCounter].v3value , CurrentProgram[PcCounter].fvalue);
				}
				break;
				
			case OpCode.CMD_Shake:
				// Shake always starts a task. Its rest position is the object's position now, and
				// the task writes absolute positions from it, so other moves made to the object
				// during the shake are overwritten.
				BuildTaskShake(CurrentManipulated , CurrentProgram[PcCounter].index, CurrentObj[CurrentManipulated].transform.position,CurrentProgram[PcCounter].v3value,CurrentProgram[PcCounter].fvalue,CurrentProgram[PcCounter].fvalue2);
				break;

			case OpCode.CMD_SetActive:
				CurrentObj[CurrentManipulated].SetActive(CurrentProgram[PcCounter].value==1?true:false);
				break;
				
			case OpCode.CMD_SetDoubleFace:
				// Requires a CharacterGameScript component on the current object.
				CharacterGameScript cscriptdf = CurrentObj[CurrentManipulated].GetComponent<CharacterGameScript>();
				if(CurrentProgram[PcCounter].value==1)
				{
					cscriptdf.ActiveDoubleFace();
				}
				else
				{
					cscriptdf.DisableDoubleFace();
				}
				break;
				
			case OpCode.CMD_Animation:
				CharacterGameScript cscript = CurrentObj[CurrentManipulated].GetComponent<CharacterGameScript>();
				cscript.GoAnimation(CurrentProgram[PcCounter].name, CurrentProgram[PcCounter].fvalue);
				break;
				
			case OpCode.CMD_SetDialog:
				// In skip mode the line is not shown, and WaitDialogDismissed passes at once.
				if(!SkipMode)
				{
					DialogScript.SetDialog(CurrentProgram[PcCounter].value,(CharacterDataScript.CharacterID) CurrentProgram[PcCounter].value2, CurrentProgram[PcCounter].dialog,CurrentProgram[PcCounter].VoiceChapter,CurrentProgram[PcCounter].VoiceNumber);
				}
				break;
				
			case OpCode.CMD_StartDialog:
				DialogScript.StartDialog(CurrentProgram[PcCounter].value);
				// The skip button stays accepted until a StopDialog step or a CanSkipMode(false)
				// step.
				CanSMode =true;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
				break;
		
			case OpCode.CMD_StopDialog:
				DialogScript.StopDialog();
				CanSMode =false;
				break;
						
			case OpCode.CMD_WaitDialogDismissed:
				if(SkipMode)
				{
					setpc = true;
				}
				else if(DialogScript.GetDialogDismissed())
				{
					setpc = true;
				}
				else
				{
					setpc = false;
				}
				break;
				
			case OpCode.CMD_SetDialogBrows:
				if(!SkipMode)
				{
					DialogScript.SetDialogBrows(CurrentProgram[PcCounter].value,CurrentProgram[PcCounter].fvalue);
				}
				break;
				
			case OpCode.CMD_DebugLog:
				Debug.Log(CurrentProgram[PcCounter].name);
				break;
				
			case OpCode.CMD_CameraEffect_Vignetting:
				GameController.SetCameraVignetting(CurrentProgram[PcCounter].value==1?true:false,3,3);
				break;
				
			case OpCode.CMD_ActiveCameraDialog:
				DialogScript.ActiveCameraDialog(CurrentProgram[PcCounter].value==1?true:false);
				break;
				
			case OpCode.CMD_Fade:
				GameController.SpeedFade = 0;
				// The fade color is copied channel by channel; alpha is set only when the stored
				// start value is zero or more.
				GameController.ColorFade.r = CurrentProgram[PcCounter].Col.r;
				GameController.ColorFade.g = CurrentProgram[PcCounter].Col.g;
				GameController.ColorFade.b = CurrentProgram[PcCounter].Col.b;
				if(CurrentProgram[PcCounter].fvalue2 >= 0)
				{
					GameController.ColorFade.a = CurrentProgram[PcCounter].fvalue2;
				}
				
				BuilTaskFade(CurrentProgram[PcCounter].fvalue,CurrentProgram[PcCounter].index);
				break;
				
			case OpCode.CMD_PlaySfx3D:
				// Sound is dropped in skip mode, and so is the music change below.
				if(!SkipMode)
				{
					GameController.PlayExtra3D(CurrentObj[CurrentManipulated].transform.position,CurrentProgram[PcCounter].Clip,CurrentProgram[PcCounter].fvalue,CurrentProgram[PcCounter].fvalue2);							
				}
				break;
			
			case OpCode.CMD_PlayMusic:
				if(!SkipMode)
				{
					MusicManagerScript.ChangeMood((MusicManagerScript.Mood)CurrentProgram[PcCounter].value,CurrentProgram[PcCounter].value2==1);
				}
				break;
				
			case OpCode.CMD_CanSkipMode:
				CanSMode = CurrentProgram[PcCounter].value==1;
				break;
			}
			
			// Only steps that let execution continue move the counter; a waiting step is tried
			// again from the top on the next call.
			if(setpc)
			{
				PcCounter++;
			}
		}

		return finish;
	}
	
}
