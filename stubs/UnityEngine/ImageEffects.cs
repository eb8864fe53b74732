// A stand-in for the Unity engine's Standard Assets image effects that the game switches on and off.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}

public class GlowEffect : MonoBehaviour
{
	public Color glowTint = Color.white;
}
