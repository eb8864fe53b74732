/*
 * Waits in the event phase until the public EventFinished flag is true, then starts the
 * show-condition phase.
 */
using UnityEngine;

public static class PHASE_event{
    public static bool EventFinished;
    
	public static void Start()
	{
        GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_event;
        EventFinished=false;
        GameScript.CameraMultiplierFadeObject=1.0f;
	}
	
	public static void Update(float dt)
	{
		if(EventFinished){
		    PHASE_show_condition.Start();
		}
	}
}
