using UnityEngine;

// Soul Fighter script
public class SoulFighterScript : MonoBehaviour
{
	// Delay

	float delay;


	// Array cached
	ParticleSystem[] AllPs;
	// Light

	Light thel;

	// Original I

	float original_i;

	void Awake()
	{
		// cache
		AllPs=gameObject.GetComponentsInChildren<ParticleSystem>();

		thel=gameObject.GetComponentInChildren<Light>();
		if(thel!=null)
		{
			original_i=thel.intensity;
		}
	}


	public void Play()
	{
		// Reset all PS

		for(int i=0; i<AllPs.Length; i++)
		{
			AllPs[i].time=0.0f;
			AllPs[i].Play();
		}

		delay=0.0f;
	}
	
	void Update()
	{
		float TimeDelta=GameController.DeltaTimeFloat;

		// Delay

		delay+=TimeDelta;


		// Flicker light

		if(thel!=null && delay>=0.25f)
		{
			delay-=0.25f;
			thel.intensity=Random.Range(original_i*0.8f, original_i);
		}
	}
}
