using UnityEngine;


// Rifle shooting emitter script
public class RifleShootingScript : MonoBehaviour
{

	// Array cached
	ParticleSystem[] AllPs;
	// Light

	Light thel;
	
	// Original I

	float original_i;

	// current fade out

	float current_i;


	void Awake()
	{
		// cache
		AllPs=gameObject.GetComponentsInChildren<ParticleSystem>();

		thel=gameObject.GetComponentInChildren<Light>();

		original_i=thel.intensity;

		// Accessing .light on a Light reaches the same component; it starts disabled until Play.
		thel.light.enabled=false;
		current_i=0.0f;
	}


	public void Play()
	{
		// Reset all PS
		
		
		
		for(int i=0; i<AllPs.Length; i++)
		{
			AllPs[i].time=0.0f;
			AllPs[i].Play();
		}


		thel.intensity=current_i=original_i;
		thel.enabled=true;
	}
	
	void Update()
	{
		// Does nothing until Play; intensity then falls 2 per second and the light turns off at
		// zero.
		if(current_i<=0.0f) return;
		// Fade out
		float TimeDelta=GameController.DeltaTimeFloat;
		current_i-=TimeDelta*2.0f;

		if(current_i<=0.0f)
		{
			thel.enabled=false;
			current_i=0;
			return;
		}


		thel.intensity=current_i;


	}
}
