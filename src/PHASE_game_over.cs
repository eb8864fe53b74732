/*
 * Shows the game-over screen. Start hides the cursor, opens 3D text, drops the turn bar, clears
 * the music mood and keeps the channel of the game-over sound. Update spins the camera and lets
 * button A close the text and stop that sound. It switches to the GameOver mood once the sound
 * ends and exits when the text update returns 3.
 */
using UnityEngine;

public static class PHASE_game_over{
	public static void Start()
    {
        GridScript.ShowCursor(false);
		GameScript.Start3DText(0, 1800.0f);
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_game_over;
        TurnBarScript.YDestTurnBar=-300.0f;
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None, false);
		TheJoyScript.JoyRebond|=TheJoyScript.JOY_A;
		channel=GameController.PlayExtra2D(GameController.GCO.Sound_GameOver, 0.7f, 1.0f, 0.0f);
    	CameraCinemaScript.Stop(-1.0f);
    }

    /// <summary>
    /// Channel of the game-over sound; -1 once it has finished and the mood has changed.
    /// </summary>
    static int channel;
	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt, false, 1.0f, 1.0f);
		GameScript.CameraIntroRotationDest+=dt*2.0f;
		int end=Text3DScript.Update(dt);
		if(end==1 && (TheJoyScript.JoyButton&TheJoyScript.JOY_A)!=0){
			Text3DScript.CloseNow();
			GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort, 0.7f, 1.0f, 0.0f);
			if(channel>=0){
				GameController.Stop3DLocked(channel);
			}
		}
		// Setting channel to -1 makes the mood change happen only once.
		if(channel>=0 && GameController.PoolAudioSource[channel].audio.isPlaying==false){
			MusicManagerScript.ChangeMood(MusicManagerScript.Mood.GameOver, false);
			channel=-1;
		}
		if(end==3){
			GameScript.StartExit();
		}
	}
}
