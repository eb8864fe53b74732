/*
 * Runs a story-mode dialog box as a small state machine in DialogStatus, which Draw advances once
 * per frame: 0 hidden, 1 fading in, 2 typing, 3 waiting for the confirm button, 4 sliding to the
 * other speaker's side and 5 fading out. SetDialog splits a message into up to three '@'-separated
 * lines and requests its voice clip. VoiceLoaded starts playback and caches the clip's samples,
 * which later drive both the mouth animation and the start of typing. ManageChara3D slides the two
 * character models, left slot 0 and right slot 1, in and out. The expected call order is Reset,
 * StartDialog, one SetDialog per line with GetDialogDismissed polled in between, Draw every frame
 * and finally StopDialog.
 */
using UnityEngine;

public static class DialogScript
{
	private static float DialogAlpha = 0;
	private static float DelayTypeWriter;
	private static float DelayMouthChange;

	private static int DialogFocus = 0;
	private static int DialogStatus = 0;
	private static Vector3 DialogPos = new Vector3(16, 620, 1);

	/// <summary>
	/// Speaker of each slot, read by Draw to print the name plate of the focused side.
	/// </summary>
	public static CharacterDataScript.CharacterID[] DialogCharacter = new CharacterDataScript.CharacterID[2];
	
	private static string[] DialogLine = new string[3];
	private static string[] DialogRomLine = new string[3];
	private static Vector3[] DialogOffsetLine = new Vector3[3];
	private static int[] DialogCursorLine = new int[3];
	private static int CurrentDialogLine = 0;
	private static bool DialogDismissed = false;

	private static float FlashingButton = 0;
	
	/// <summary>
	/// Models currently on screen per slot. DialogChara3DNext holds the models that ManageChara3D
	/// should swap in.
	/// </summary>
	private static GameObject[] DialogChara3D = new GameObject[2];
	private static GameObject[] DialogChara3DNext = new GameObject[2];
	private static string[] DialogNextAnimation = new string[2];

	/// <summary>
	/// Pool index of the playing voice, or -1 when no voice is playing. Text typing in Draw only
	/// advances while this is set.
	/// </summary>
	private static int VoiceChannel = -1;
	private static float[] VoiceChannelData = null;
	private static float VoiceChannelDataLength = 0;
	private static int VoiceChannelFocus = 0;

	public static void Reset()
	{
		DialogAlpha = 0;

		DialogFocus = 0;
		DialogStatus = 0;

		DialogLine[0] = DialogLine[1] = DialogLine[2] = string.Empty;
		DialogRomLine[0] = DialogRomLine[1] = DialogRomLine[2] = string.Empty;
		DialogOffsetLine[0] = new Vector3(80,100,0);
		DialogOffsetLine[1] = new Vector3(80,132,0);
		DialogOffsetLine[2] = new Vector3(80,164,0);
		
		DialogChara3D[0] = null;
		DialogChara3D[1] = null;
		DialogChara3DNext[0] = null;
		DialogChara3DNext[1] = null;
		DialogNextAnimation[0] = DialogNextAnimation[1] = null;
		VoiceChannelData = null;
		VoiceChannel = -1;
	}

	
	/// <summary>
	/// Copies characters from start up to the next '@' or the end of str into DialogRomLine[n], and
	/// returns the index just after the '@'. For "Hi@there", n=0 stores "Hi" and returns 3, then
	/// n=1 stores "there" and returns 8.
	/// </summary>
	private static int getSTR(int n, int start, string str)
	{
		string ret = string.Empty;
		int len = str.Length;
		bool fini = true;

		while(start < len && fini)
		{
			if(str[start] == '@')
			{
				fini = false;
				start ++;
			}
			else
			{
				ret += str[start];
				start ++;
			}
		}

		DialogRomLine[n] = ret;

		return start;
	}
	
	private static void PrepareMsg(string msg, int focus)
	{
		// Line count is the number of '@' plus one. The line arrays hold three slots, so a message
		// may contain at most two separators.
		int nLine = 1;
		
		DialogLine[0] = DialogLine[1] = DialogLine[2] = string.Empty;
		DialogRomLine[0] = DialogRomLine[1] = DialogRomLine[2] = string.Empty;
		DialogCursorLine[0] = DialogCursorLine[1] = DialogCursorLine[2] = 0;
		
		int maxNbrLetters = 0;
		
		for(int i=0; i<msg.Length; i++)
		{
			if(msg[i] == '@')
				nLine ++;
		}
		
		int start = 0;
		for(int j=0; j<nLine; j++)
		{
			start = getSTR(j, start, msg);
			
			if(DialogRomLine[j].Length > maxNbrLetters)
				maxNbrLetters = DialogRomLine[j].Length;
		}

		CurrentDialogLine = 1;
		DelayTypeWriter = 0.0f;
		DelayMouthChange = 0;
		DialogDismissed = false;

		float cw = 16;
		if(GameController.CurrentLanguage == 1)
			cw = 27;

		float center = 450;
		if(GameController.CurrentLanguage == 1)
			center = 440;

		// Centers the longest line horizontally, clamped at x 100. With the default width of 16,
		// 20 letters give 450-160=290. With language 1, 30 letters give 440-405=35, which is
		// clamped to 100.
		float lx = center - ((maxNbrLetters * cw)/2.0f);
		if(lx < 100)
			lx = 100;
		
		if(nLine == 1)
		{
			DialogOffsetLine[0] = new Vector3(lx,132,0);
		}
		
		if(nLine == 2)
		{
			// With the left speaker focused, the first line of a multi-line message starts no
			// further left than x 140, while the lower lines keep lx.
			if(focus == 0)
			{
				if(lx < 140)
					DialogOffsetLine[0] = new Vector3(140,104,0);
				else
					DialogOffsetLine[0] = new Vector3(lx,104,0);
			}
			else
				DialogOffsetLine[0] = new Vector3(lx,104,0);
			
			DialogOffsetLine[1] = new Vector3(lx,160,0);
		}
		
		if(nLine == 3)
		{
			if(focus == 0)
			{
				if(lx < 140)
					DialogOffsetLine[0] = new Vector3(140,84,0);
				else
					DialogOffsetLine[0] = new Vector3(lx,84,0);
			}
			else
				DialogOffsetLine[0] = new Vector3(lx,84,0);

			DialogOffsetLine[1] = new Vector3(lx,132,0);
			DialogOffsetLine[2] = new Vector3(lx,180,0);
		}
	}
	
	/// <summary>
	/// Pans the voice toward the speaking side, left for focus 0 and right for focus 1. It keeps
	/// the sample data so Draw can read the amplitude at the current playback position.
	/// </summary>
	public static void VoiceLoaded(AudioClip clip)
	{
		float pan = 0;
		if(VoiceChannelFocus == 0)
			pan = -0.25f;
		else
			pan = 0.25f;

		VoiceChannel = GameController.PlayExtra2D(clip,1 * GameController.DataOption.SfxVolume,1,pan);
		VoiceChannelDataLength = clip.length;
		VoiceChannelData = new float[clip.samples];
		clip.GetData(VoiceChannelData,0);
	}

	public static void SetDialogBrows(int focus, float v)
	{
		CharacterDialog2DScript script = DialogChara3D[focus].GetComponent<CharacterDialog2DScript>();
		script.SetBrows(v);
	}

	public static void AbortVoiceDialog()
	{
		if(VoiceChannel >= 0)
		{
			GameController.PoolAudioSource[VoiceChannel].audio.Stop();
			GameController.PoolAudioSource[VoiceChannel].audio.clip = null;
			VoiceChannel = -1;
			VoiceChannelData = null;
		}
	}

	public static void SetDialog(int focus, CharacterDataScript.CharacterID character, string msg, int voicechapter, int voicenumber)
	{
		// Stops any voice still playing, so the new line's clip is the only one driving the mouth
		// and the typing.
		if(VoiceChannel >= 0)
		{
			GameController.PoolAudioSource[VoiceChannel].audio.Stop();
			GameController.PoolAudioSource[VoiceChannel].audio.clip = null;
			VoiceChannel = -1;
			VoiceChannelData = null;
		}

		VoiceChannelFocus = focus;
		AsyncReqScript.AddVoice(voicechapter,voicenumber);

		DialogCharacter[focus] = character;
		DialogChara3DNext[focus] =  GameScript.GetDialogChara3D(character,1);

		// The swoosh sound plays only when this slot's model will change. The incoming model
		// starts with its mouth closed.
		if(DialogChara3DNext[focus] != DialogChara3D[focus])
		{
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit,0.5f,0.7f,0);
			CharacterDialog2DScript script = DialogChara3DNext[focus].GetComponent<CharacterDialog2DScript>();
			script.CloseMouth();
		}

		// When the box is already visible, it switches to state 4 and slides to the new speaker's
		// side instead of fading in again.
		if(DialogStatus != 0)
		{
			DialogFocus = focus;
			DialogStatus = 4;
		}

		PrepareMsg(msg,focus);

		// Only when both slots already show the intended models: the speaker looks at a point 75%
		// of the way from the listener, raised to camera height, toward the camera. The listener
		// gets a look weight of -1.
		if(DialogChara3D[focus] != null && DialogChara3D[1-focus] != null && DialogChara3D[focus] == DialogChara3DNext[focus] && DialogChara3D[1-focus] == DialogChara3DNext[1-focus])
		{
			CharacterDialog2DScript scriptA = DialogChara3D[focus].GetComponent<CharacterDialog2DScript>();
			Vector3 targetA = DialogChara3D[1-focus].transform.position;
			Vector3 targetB = GameController.TheCameraDialog.transform.position;
			targetA.y = targetB.y;
			targetA = Vector3.Lerp(targetA,targetB,0.75f);
			scriptA.SetLookTarget(0.4f,targetA);

			CharacterDialog2DScript scriptB = DialogChara3D[1-focus].GetComponent<CharacterDialog2DScript>();
			scriptB.SetLookTarget(-1,Vector3.zero);
		}
	}
	
	public static void ActiveCameraDialog(bool active)
	{
		GameController.TheCameraDialog.camera.enabled = active;
		TaltevelBloomScript c = GameController.TheCameraDialog.GetComponent<TaltevelBloomScript>();
		c.enabled = active;
	}
	
	/// <summary>
	/// Begins the fade-in from alpha 0 and fills the help bar with the OK and Skip mouse controls.
	/// </summary>
	public static void StartDialog(int focus)
	{
		DialogFocus = focus;
		DialogAlpha = 0.0f;
		DialogStatus = 1;

		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.STORY_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT,AllTextScript.TXT.OK);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT,AllTextScript.TXT.SKIP);
		GameController.SetCameraVignettingBlur(20000);
	}

	public static bool GetDialogDismissed()
	{
		return DialogDismissed;
	}

	/// <summary>
	/// Clearing both next-models makes ManageChara3D slide the current models out. State 5 fades
	/// the box and returns to 0 only after both slots are empty.
	/// </summary>
	public static void StopDialog()
	{
		DialogStatus = 5;
		DialogChara3DNext[0] = null;
		DialogChara3DNext[1] = null;
		
		if(DialogChara3D[0] != null || DialogChara3D[1] != null)
			GameController.PlayExtra2D(GameController.GCO.Sound_Fouit,0.5f,0.7f,0);

		HelpBarScript.Reset();
		GameController.SetCameraVignettingBlur(0);

	}

	private static void ManageChara3D(float dt)
	{
		// Slot rest positions are x -0.75 for slot 0 and 0.75 for slot 1.
		for(int j=0; j<2; j++)
		{
			Vector3 finalpos = new Vector3(-0.75f,0.25f,2.2f);

			if(j == 1)
				finalpos.x = 0.75f;

			// On an outgoing model, the model eases toward x ±2. Once |x| passes 1.8 it is hidden
			// and the next model is placed off-screen at ±5. On later frames the else branch eases
			// that model into place.
			if(DialogChara3D[j] != DialogChara3DNext[j])
			{
				if(DialogChara3D[j] != null)
				{
					if(j == 0)
						finalpos.x = -2;
					else
						finalpos.x = 2;
					
					DialogChara3D[j].transform.position = Vector3.Lerp(DialogChara3D[j].transform.position, finalpos, dt*4);
				
					if(Mathf.Abs(DialogChara3D[j].transform.position.x) > 1.8f)
					{
						DialogChara3D[j].SetActive(false);
						DialogChara3D[j] = DialogChara3DNext[j];

						if(j == 0)
							finalpos.x = -5;
						else
							finalpos.x = 5;

						if(DialogChara3D[j] != null)
						{
							DialogChara3D[j].transform.position = finalpos;
							DialogChara3D[j].SetActive(true);
							
							if(j == 0)
								DialogChara3D[j].transform.rotation = Quaternion.Euler(0,180,0);
							else
								DialogChara3D[j].transform.rotation = Quaternion.Euler(0,180,0);
							
							CharacterDialog2DScript script = DialogChara3D[j].GetComponent<CharacterDialog2DScript>();
							script.GoAnimation(DialogNextAnimation[j]);
						}
					}
				}
				else
				{
					// With an empty slot, the next model appears directly at ±2 and then eases
					// inward.
					if(j == 0)
						finalpos.x = -2;
					else
						finalpos.x = 2;
					
					DialogChara3D[j] = DialogChara3DNext[j];
					
					if(DialogChara3D[j] != null)
					{
						DialogChara3D[j].transform.position = finalpos;
						DialogChara3D[j].SetActive(true);
						
						if(j == 0)
							DialogChara3D[j].transform.rotation = Quaternion.Euler(0,180,0);
						else
							DialogChara3D[j].transform.rotation = Quaternion.Euler(0,180,0);
						
						CharacterDialog2DScript script = DialogChara3D[j].GetComponent<CharacterDialog2DScript>();
						script.GoAnimation(DialogNextAnimation[j]);
					}
				}
			}
			else
			{
				Vector3 q = GameController.TheCameraDialog.transform.position;

				if(DialogChara3D[j] != null)
				{
					Vector3 lf = Vector3.zero;

					// The slot that is not speaking is pushed 0.2 further along z.
					if(j != DialogFocus)
					{
						if(finalpos.x < 0)
						{
							lf.x = -0;
							lf.z = 0.2f;
							lf.y = -0;
						}
						else
						{
							lf.x = 0;
							lf.z = 0.2f;
							lf.y = -0;
						}
					}

					// Easing uses dt*8 per frame, so each frame covers that fraction of the
					// remaining distance.
					DialogChara3D[j].transform.position = Vector3.Lerp(DialogChara3D[j].transform.position, finalpos + lf, dt*8);
				}
			}
		}
	}

	public static void Draw(SpriteRenderer s, float dt)
	{
		// Runs before the early return, so the models keep sliding out even after the box is
		// hidden.
		ManageChara3D(dt);

		if(DialogStatus == 0)
			return;

		s.SetRenderingParametersIndex(0);
		
		switch(DialogStatus)
		{
		case 0:
			
			break;
			
		// Fade-in raises alpha by 2 per second, taking about half a second, then moves to typing.
		case 1:
			DialogAlpha += dt*2;
			if(DialogAlpha > 1)
				DialogAlpha = 1;
			
			if(DialogFocus == 0)
				DialogPos = new Vector3(16,420,1);
			else
				DialogPos = new Vector3(340,420,1);
			
			if(DialogAlpha >= 1)
				DialogStatus = 2;
			break;
		
		case 2:
			
			break;
		
		// Confirm press while waiting: sets the dismissed flag that callers poll through
		// GetDialogDismissed.
		case 3:
			if((TheJoyScript.JoyButton & TheJoyScript.JOY_A) > 0)
			{
				DialogDismissed = true;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
			}
			break;
		
		// Eases the box toward the focused side, left at x 16 or right at x 340, then snaps once
		// within 1 unit.
		case 4:
			Vector3 tempt;
			
			if(DialogFocus == 0)
				tempt = new Vector3(16,420,1);
			else
				tempt = new Vector3(340,420,1);
			
			DialogPos = Vector3.Lerp(DialogPos,tempt,dt*8);
			
			if(Vector3.Distance(DialogPos,tempt) <= 1)
			{
				DialogPos = tempt;
				DialogStatus = 2;
			}
			break;
		
		// Fade-out at 2 per second. At zero it waits for both model slots to empty before hiding
		// the box.
		case 5:
			DialogAlpha -= dt*2;
			if(DialogAlpha < 0)
			{
				DialogChara3DNext[0] = null;
				DialogChara3DNext[1] = null;
				DialogAlpha = 0;
				
				if(DialogChara3D[0] == null && DialogChara3D[1] == null)
					DialogStatus = 0;
			}
			break;
		}
		
		if(DialogStatus > 0)
		{
			Color32 col = new Color32(255,255,255,(byte)(255*DialogAlpha));
			s.Insert2DSprite32(DialogPos, col, 1);

			if(DialogFocus == 0)
			{
				s.Insert2DSprite32(DialogPos - new Vector3(16,32,0), col, 2);
				s.Insert2DFont32(0, DialogPos - new Vector3(16,32,0) + new Vector3(160,38,0), new Vector3(0.9f,1,1), new Color32(255,255,128,(byte)(250*DialogAlpha)), CharacterDataScript.GetName(DialogCharacter[0]),FontStyle.Bold,true);
			}
			else
			{
				s.Insert2DSprite32(DialogPos + new Vector3(440,-32,0), col, 3);
				s.Insert2DFont32(0, DialogPos + new Vector3(440,-32,0) + new Vector3(320,38,0), new Vector3(0.9f,1,1), new Color32(255,255,128,(byte)(250*DialogAlpha)), CharacterDataScript.GetName(DialogCharacter[1]),FontStyle.Bold,true);
			}
			
			DelayMouthChange -= dt;
			
			float val = 0;
			
			// Reads the sample at the current playback position, clamped to the last cached index.
			// The value stays 0 while playback is stopped.
			if(VoiceChannel >= 0)
			{
				bool playing = GameController.PoolAudioSource[VoiceChannel].audio.isPlaying;
				float t = GameController.PoolAudioSource[VoiceChannel].audio.time;
				int ts = GameController.PoolAudioSource[VoiceChannel].audio.timeSamples;

				if(ts >= VoiceChannelData.Length)
					ts = VoiceChannelData.Length-1;

				if(playing)
					val = VoiceChannelData[ts];
			}
			
			// Opens the speaker's mouth by 0.7 plus the sample's magnitude, at most once every
			// 0.025 s, and only for magnitudes above 0.005.
			if(DelayMouthChange <= 0 && VoiceChannel >= 0 && DialogChara3D[DialogFocus] != null && Mathf.Abs(val) > 0.005f)
			{
				CharacterDialog2DScript script = DialogChara3D[DialogFocus].GetComponent<CharacterDialog2DScript>();
				script.OpenMouth(0.7f + Mathf.Abs(val));
				DelayMouthChange = 0.025f;
			}
			
			if(DialogStatus >= 2 && DialogStatus <= 3 && VoiceChannel >= 0)
			{
				for(int i=0; i<CurrentDialogLine; i++)
				{
					s.Insert2DFont32(1, DialogPos + DialogOffsetLine[i], new Vector3(1,1,1), new Color32(96,32,32,(byte)(200*DialogAlpha)), DialogLine[i],FontStyle.Normal,false);
				}
				
				DelayTypeWriter += dt;

				// One character is added every 0.025 s, or every 0.04 s when the language is 1.
				float delay = 0.025f;

				if(GameController.CurrentLanguage == 1)
					delay = 40.0f/1000.0f;

				if(DelayTypeWriter >= delay)
				{
					DelayTypeWriter = 0.0f;
					
					// A finished line advances to the next one. After the third line, state 3 is
					// entered only once the voice has stopped playing.
					if(DialogCursorLine[CurrentDialogLine-1] == DialogRomLine[CurrentDialogLine-1].Length)
					{
						if(CurrentDialogLine < 3)
						{
							CurrentDialogLine ++;
						}
						else
						{
							bool dgfini = true;

							if(VoiceChannel >= 0 && GameController.PoolAudioSource[VoiceChannel].audio.isPlaying)
								dgfini = false;

							if(DialogStatus != 3 && dgfini)
							{
								DialogStatus = 3;
								TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
								FlashingButton = 1;
							}
						}
					}
					else
					{
						// Appends the next character of the current line and moves its cursor
						// forward.
						char a = DialogRomLine[CurrentDialogLine-1][DialogCursorLine[CurrentDialogLine-1]];
						DialogLine[CurrentDialogLine-1] += DialogRomLine[CurrentDialogLine-1][DialogCursorLine[CurrentDialogLine-1]];
						
						DialogCursorLine[CurrentDialogLine-1] ++;
					}
				}
			}
			
			if(DialogStatus == 3)
			{
				// FlashingButton cycles over 0 to 2. fl folds it into a 0 to 1 to 0 triangle, so
				// 1.5 gives 0.5. It starts at 1, so the button first appears at full brightness.
				FlashingButton += dt;
				
				if(FlashingButton >= 2.0f)
					FlashingButton -= 2.0f;

				s.SetRenderingParametersIndex(1);

				float fl = FlashingButton;

				if(fl >= 1)
					fl = 2-fl;

				s.Insert2DSprite32(DialogPos + new Vector3(865,204,0), new Vector3(0.5f,0.5f,1), new Color32((byte)(255*fl),(byte)(255*fl),(byte)(255*fl),240), 4);
			}

			s.SetRenderingParametersIndex(2);

			// Two of the four gradient corners are black at the current alpha, and the other two
			// are fully transparent.
			Color32[] Cols = new Color32[4];
			Cols[0] = new Color32(0,0,0,(byte)(255 * DialogAlpha));
			Cols[1] = new Color32(0,0,0,(byte)(255 * DialogAlpha));
			Cols[2] = new Color32(0,0,0,(byte)(0 * DialogAlpha));
			Cols[3] = new Color32(0,0,0,(byte)(0 * DialogAlpha));
			// The backdrop slides up as the box fades in. Its top is at y 720 when alpha is 0, y
			// 570 at 0.5 and y 420 at 1.
			GameController.SpriteOverlay.Insert2DBox32(new Vector3(-10,420 + 300*(1-DialogAlpha),1), 1300,310, Cols);
		}

		s.SetRenderingParametersIndex(0);
	}
}
