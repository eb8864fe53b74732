using UnityEngine;

// Impact script
public class ImpactScript : MonoBehaviour
{
	// Delay

	float delay;

	// Max Delay 

	public	float			MaxDelay=2.0f;
	 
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

		// The light is optional; every use checks for null.
		thel=gameObject.GetComponentInChildren<Light>();
		if(thel!=null)
		{
			original_i=thel.intensity;
		}
	}


	public void Play()
	{
		// Reset all PS
		
		delay=0.0f;
		
		
		for(int i=0; i<AllPs.Length; i++)
		{
			AllPs[i].time=0.0f;
			AllPs[i].Play();
		}

		if(thel!=null)
		{
			thel.intensity=original_i;
		}
	}
	
	void Update()
	{
		float TimeDelta=GameController.DeltaTimeFloat;

		// Delay

		delay+=TimeDelta;


		// Fade out of light

		
		if(thel!=null)
		{
			float i=thel.intensity;
			// Intensity drops 4 units per second from its original value, independently of
			// MaxDelay.
			i-=TimeDelta*4.0f;
			if(i<0.0f) i=0.0f;
			thel.intensity=i;
		}

		if(delay>=MaxDelay)
		{
			gameObject.SetActive(false);
		}
	}
}
