/*
 * Polls the keyboard arrows and mouse buttons once per frame in Run, producing a JOY_* bitmask and
 * up to two touch points. The points are in a 1280 by 720 space corrected for TV overscan. Game
 * code queries them through the TouchZone helpers, where a rectangle hit latches TouchRebond so a
 * press is reported once until every button is released. An accelerometer calibration averages
 * readings into CalibrationMatrix, and ScanKeys reports the first joystick button or axis being
 * pushed as a coded int. Init must run before Run, which writes into ListTouchFinger.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using  DestMath;

public static class TheJoyScript {

	public struct TouchFinger {
		public int x;
		public int y;
	}
	
	public const bool UseUnity4 = true;

	/// <summary>
	/// Each flag is a distinct bit, so several can be combined in one mask.
	/// </summary>
	public const uint JOY_UP	= 0x0001;
	public const uint JOY_DOWN	= 0x0002;
	public const uint JOY_LEFT	= 0x0004;
	public const uint JOY_RIGHT	= 0x0008;
	public const uint JOY_A		= 0x0010;
	public const uint JOY_B		= 0x0020;
	public const uint JOY_X		= 0x0040;
	public const uint JOY_Y		= 0x0080;
	public const uint JOY_START	= 0x0100;
	public const uint JOY_SELECT= 0x0200;
	public const uint JOY_L		= 0x0400;
	public const uint JOY_R		= 0x0800;

	/// <summary>
	/// ScanKeys codes: the low bits hold the index, TYPE_AXIS marks an axis and POSITIVE_ACTIVATED
	/// a positive push. The button and negative constants are zero, so a button code is its bare
	/// index. Example: AXIS3 positive gives 0x180003, negative gives 0x100003.
	/// </summary>
	public const int TYPE_AXIS			=0x0100000;
	public const int TYPE_BUTTON		=0x0000000;
	public const int POSITIVE_ACTIVATED	=0x0080000;
	public const int NEGATIVE_ACTIVATED	=0x0000000;

	
	public static Vector3 AnalogDir;
	/// <summary>
	/// JoyButton is rebuilt by each Run. Bits set in JoyRebond are kept out of JoyButton while
	/// their input stays held.
	/// </summary>
	public static uint JoyButton;
	public static uint JoyRebond;

	
	public static Vector3 LastDirAcc;
	public static Vector3 LastDirJoy;
	
	public static Quaternion CalibrationMatrix;

    public static float DebugUnity = 90f;
	/// <summary>
	/// Rotation of DebugUnity degrees about Z, applied to raw accelerometer readings before
	/// calibration.
	/// </summary>
	private static Quaternion InconsistentUnity;
	
	public static int TypeController;
	public static float ControllerArrival;
	
	public static int ScreenX;
	public static int ScreenY;

	/// <summary>
	/// Only entries below TotalTouchFinger are valid, and every hit test reads just those.
	/// </summary>
	public static int TotalTouchFinger=0;
	public static TouchFinger MousePosition;
	public static TouchFinger[] ListTouchFinger;


	
	public static KeyCode buttonc=KeyCode.A;
	
	
	public static void Init(){
		LastDirAcc = new Vector3 (0f, 0f, 0f);
		LastDirJoy = new Vector3(0f,0f,0f);
		CalibrationVector = new Vector3(0f,0f,0f);
		AnalogDir = new Vector3(0f,0f,0f);
		JoyButton=0;
		JoyRebond=0;
		CalibrationFrameCpt=0;

		Vector3 CalibrateDefault = new Vector3 (-.7f, 0f, -.7f);
		// The default takes (-0.7,0,-0.7), a 45 degree tilt, as rest by mapping it onto (-1,0,0).
		CalibrationMatrix = Quaternion.FromToRotation (CalibrateDefault, new Vector3(-1,0,0));

		DebugUnity = 90f;
		InconsistentUnity=Quaternion.Euler(0f,0f,DebugUnity);


		ListTouchFinger = new TouchFinger[16];
		TotalTouchFinger=0;
		TypeController=0;
		ControllerArrival=1;
		
		TouchRebond = false;
	
		ScreenX = Screen.width;
		ScreenY = Screen.height;
	}

	/// <summary>
	/// Run scales mouse pixels by these, so they must match the real screen after a resize.
	/// </summary>
	public static void ResetScreenSize(int x, int y){
		ScreenX = x;
		ScreenY = y;
	}
	
	/// <summary>
	/// Acts only on a real change: type 1 sets ControllerArrival to 0, any other type sets it to 1.
	/// </summary>
	public static void ChangeController(int type){
		if (!(type==TypeController)){
			TypeController = type;
			if (TypeController==1) ControllerArrival=0f;
			else ControllerArrival=1f;
		}
	}
	

	public static void ClearTouch(){
		TotalTouchFinger=0;
	}
	
	static bool TouchRebond = false;
	
	
	/// <summary>
	/// Hit test on a rectangle with inclusive top-left and exclusive bottom-right edges; a hit
	/// makes every hit test miss while that touch is still held.
	/// </summary>
	public static bool TouchZone(int x, int y, int tx, int ty){
			
		// Run clears the latch only on a frame with no mouse button held, and adds no points while
		// it is set.
		if (TouchRebond) return false;
		
		for (int j=0 ; j < TotalTouchFinger ; ++j){
				int vx = ListTouchFinger[j].x;
				int vy = ListTouchFinger[j].y;
				
				if ((vx>=x)&&(vx<x+tx)&&(vy>=y)&&(vy<y+ty)) {
					TouchRebond = true;
					return true;
				}
		}
		return false;
	}
	
	
	/// <summary>
	/// Works like TouchZone but returns the index of the first touch inside, or -1. It sets the
	/// same latch, so a hit here also blocks TouchZone.
	/// </summary>
	public static int TouchZoneIndex(int x, int y, int tx, int ty){
			
		
		if (TouchRebond) return -1;
		
		for (int j=0 ; j < TotalTouchFinger ; ++j){
				int vx = ListTouchFinger[j].x;
				int vy = ListTouchFinger[j].y;
				
				if ((vx>=x)&&(vx<x+tx)&&(vy>=y)&&(vy<y+ty)) {
					TouchRebond = true;
					return j;
				}
		}
		return -1;
	}
	
	/// <summary>
	/// Neither checks nor sets the latch. Returns the vertical distance from the centre line y+ty/2
	/// (integer division) to the touch, so y=100, ty=50 and a touch at 110 give 15. 0 is a hit on
	/// the centre line, and -1 is a miss.
	/// </summary>
	public static float TouchZoneY(int x, int y, int tx, int ty){

		for (int j=0 ; j < TotalTouchFinger ; ++j){
				int vx = ListTouchFinger[j].x;
				int vy = ListTouchFinger[j].y;
				
				if ((vx>=x)&&(vx<x+tx)&&(vy>=y)&&(vy<y+ty)) {
					return Mathf.Abs(y+ty/2-vy);
				}
		}
		return -1f;
	}
	
	/// <summary>
	/// size is a squared radius: for radius 20 pass 400. Returns the squared distance of the first
	/// touch in range (0 when exactly on the point) or -1, and sets no latch.
	/// </summary>
	public static int TouchZonePOINT(int x, int y, int size){

		for (int j=0 ; j < TotalTouchFinger ; ++j){
				int vx = ListTouchFinger[j].x;
				int vy = ListTouchFinger[j].y;
				
                                int a = vx-x;
                                int b = vy-y;
                                a = a*a + b*b;
				if (a<=size)  {
					return a;
				}
		}
		return -1;
	}
	
	/// <summary>
	/// Same test as TouchZonePOINT but returns the touch index.
	/// </summary>
	public static int TouchZonePOINT2(int x, int y, int size){

		for (int j=0 ; j < TotalTouchFinger ; ++j){
				int vx = ListTouchFinger[j].x;
				int vy = ListTouchFinger[j].y;
				
                                int a = vx-x;
                                int b = vy-y;
                                a = a*a + b*b;
				if (a<=size)  {
					return j;
				}
		}
		return -1;
	}
	
	public static Vector3 CalibrationVector;
	public static ushort CalibrationFrameCpt;
	
	/// <summary>
	/// Arms 120 samples for CalibrateRun and resets the matrix to identity until the first sample.
	/// </summary>
	public static void CalibrateStart(){
		CalibrationFrameCpt=120;
		CalibrationVector=Vector3.zero;
		CalibrationMatrix=Quaternion.identity;
	}
	
	/// <summary>
	/// Each reading has y negated, is rotated, and is normalized before summing, so every sample
	/// counts equally whatever its strength. The matrix is rebuilt from the running sum on each
	/// call, so it is usable throughout. Returns true while samples remain.
	/// </summary>
	private static bool CalibrateRun(){
		if (CalibrationFrameCpt>0) {
			Vector3 v = Vector3.zero;
			v = InconsistentUnity* new Vector3(Input.acceleration.x,-Input.acceleration.y,Input.acceleration.z);
			v.Normalize();
			CalibrationVector +=v;
			v = CalibrationVector;
			v.Normalize();
			CalibrationMatrix = Quaternion.FromToRotation(v, new Vector3(-1,0,0));
			CalibrationFrameCpt--;
		}
		return CalibrationFrameCpt>0;
	}
	
	static float maxup=-10f;
	static float maxdown=10f;
	private static Vector3 ShakeLowPass = Vector3.zero;
	public static float ShakeTime = 0f;
	public static float ShakeTimeCpt = 0f;
	static bool testrebond = false;
	
	/// <summary>
	/// Returns true if k is held and otherwise passes pressed through, so chained calls OR several
	/// keys together.
	/// </summary>
	private static bool test(KeyCode k, bool pressed){
	
		if (Input.GetKey(k)){
			if (!testrebond){
				testrebond=true;}
			pressed = true;
		}
		return pressed;
	}
	
	private static void testaxis(string name){
		float d = Input.GetAxis(name);
		if (Mathf.Abs(d)>0.2f){
		}
	}
	
	
	
	/// <summary>
	/// Checks joystick 1 buttons 0 to 19 before the axes, and the lowest index wins. An axis needs
	/// a deflection above 0.5. Each axis name must exist in the Input Manager, since Input.GetAxis
	/// throws for an unknown axis. Returns -1 if nothing is pushed.
	/// </summary>
	public static int ScanKeys(){

			for (int i=0 ; i<20 ; ++i){
				KeyCode k = KeyCode.Joystick1Button0;
				switch(i){
					case 0: k=KeyCode.Joystick1Button0; break;
					case 1: k=KeyCode.Joystick1Button1; break;
					case 2: k=KeyCode.Joystick1Button2; break;
					case 3: k=KeyCode.Joystick1Button3; break;
					case 4: k=KeyCode.Joystick1Button4; break;
					case 5: k=KeyCode.Joystick1Button5; break;
					case 6: k=KeyCode.Joystick1Button6; break;
					case 7: k=KeyCode.Joystick1Button7; break;
					case 8: k=KeyCode.Joystick1Button8; break;
					case 9: k=KeyCode.Joystick1Button9; break;
					case 10: k=KeyCode.Joystick1Button10; break;
					case 11: k=KeyCode.Joystick1Button11; break;
					case 12: k=KeyCode.Joystick1Button12; break;
					case 13: k=KeyCode.Joystick1Button13; break;
					case 14: k=KeyCode.Joystick1Button14; break;
					case 15: k=KeyCode.Joystick1Button15; break;
					case 16: k=KeyCode.Joystick1Button16; break;
					case 17: k=KeyCode.Joystick1Button17; break;
					case 18: k=KeyCode.Joystick1Button18; break;
					case 19: k=KeyCode.Joystick1Button19; break;
	
				}

				if (Input.GetKey(k)){
					return TYPE_BUTTON|i;
				}
			}
			
			for (int i=0 ; i<10 ; ++i){
				string a = "AXIS0";
				switch(i){
					case 0: a="AXIS0"; break;
					case 1: a="AXIS1"; break;
					case 2: a="AXIS2"; break;
					case 3: a="AXIS3"; break;
					case 4: a="AXIS4"; break;
					case 5: a="AXIS5"; break;
					case 6: a="AXIS6"; break;
					case 7: a="AXIS7"; break;
					case 8: a="AXIS8"; break;
					case 9: a="AXIS9"; break;
				}
				float d = Input.GetAxis(a);
				if (Mathf.Abs(d)>0.5f){
					if (d<0f) return TYPE_AXIS|i;
					return POSITIVE_ACTIVATED|TYPE_AXIS|i;
				}

			}
			return -1;
	}
	
	public static void Run () {
		JoyButton = 0;

		
		uint joy = 0;
		
		// Points are reset each frame, so a touch lasts exactly one Run.
		TotalTouchFinger=0;
		
						bool TouchFound = false;
		
		if (Input.GetKey(KeyCode.LeftArrow)) {
			joy |= JOY_LEFT;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			joy |= JOY_RIGHT;
		}
		if (Input.GetKey(KeyCode.UpArrow)) {
			joy |= JOY_UP;
		}
		if (Input.GetKey(KeyCode.DownArrow)) {
			joy |= JOY_DOWN;
		}

		// Pixels with origin bottom-left become 1280x720 with origin top-left, then overscan is
		// removed. Example: on 1920x1080 with offset 0 and scale 1, mouse (960,270) becomes
		// (640,540).
		Vector3 Mouse = Input.mousePosition;
		Mouse.x*=1280f;
		Mouse.y*=720f;
		Mouse.x/=ScreenX;
		Mouse.y/=ScreenY;
		Mouse.y=720f-Mouse.y;
		
		Mouse.x -= GameController.AndroidTVOverscanOffsetPixelX;
		Mouse.y -= GameController.AndroidTVOverscanOffsetPixelY;
		
		Mouse.x/=GameController.AndroidTVOverscan;
		Mouse.y/=GameController.AndroidTVOverscan;
		
		
		MousePosition.x = (int)Mouse.x;
		MousePosition.y = (int)Mouse.y;

				
				// With both buttons held, the same point is added twice. While latched, no point
				// is added but the bits are still set.
				if (Input.GetMouseButton(0)) {
						
							if (!TouchRebond){
								ListTouchFinger[TotalTouchFinger].x = MousePosition.x;
								ListTouchFinger[TotalTouchFinger].y = MousePosition.y;
								TotalTouchFinger++;
							}
							TouchFound=true;
							joy |= JOY_A;

       	        }

		if (Input.GetMouseButton(1)){			
							if (!TouchRebond){
								ListTouchFinger[TotalTouchFinger].x = MousePosition.x;
								ListTouchFinger[TotalTouchFinger].y = MousePosition.y;
								TotalTouchFinger++;
							}
				TouchFound=true;
							joy |= JOY_B;
       	        }

				
				if (!TouchFound) TouchRebond=false;
		
		// XOR with 0xffffffff is bitwise NOT. JoyRebond keeps a bit only while its input is still
		// held, so it clears on the first frame after release. Example: JoyRebond holds JOY_A and
		// A is held, so JoyButton lacks A; when A is released, JoyRebond drops A and the next
		// press reports it again.
		uint jr = joy;
		joy &= (JoyRebond ^ 0xffffffff);
		JoyButton |= joy;
		JoyRebond &= jr;
	}
	
}
