/*
 * Controls a child shockwave particle system and a child light. SetColor tints both alike,
 * StartRing restarts the particles from time zero and turns the light on, and StopRing halts both.
 */
using UnityEngine;

// Ring script
public class RingScript : MonoBehaviour
{

	// PS force shockwaves

	ParticleSystem thep;
	// Light
	Light thel;


	void Awake()
	{
		// Get the right PS
		thep=gameObject.GetComponentInChildren<ParticleSystem>();
		thel=gameObject.GetComponentInChildren<Light>();
	}


	public void SetColor(Color start)
	{
		thep.startColor=start;
		thel.color=start;
	}

	public void StartRing()
	{
		thep.time=0;
		thep.Play();
		thel.enabled=true;
	}

	public void StopRing()
	{
		thep.Stop();
		thel.enabled=false;
	}

	void Update()
	{


	}
}
