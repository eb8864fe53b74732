using UnityEngine;
using System;

public static class MusicPlayerTools
{

	// Return the DSP BEST Time for a transition to play smoothly transition
	public static double BestTimeForTransition(double dsptime, double delay)
	{
		// The delay is rounded to whole seconds: 2.0 becomes 2 and 0.4 becomes 0.
		return dsptime+Math.Floor(delay+0.5);
	}
}
