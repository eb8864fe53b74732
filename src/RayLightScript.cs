using UnityEngine;

// RayLight script
public class RayLightScript : MonoBehaviour
{
	// Delay

	float delay;

	// Particle System

	ParticleSystem PS;

	// Light

	Light TL;

	// Original Light intensity
	float original_i;

	// Current Light Intensity
	float current_i;

	void Awake()
	{
		// cache
		PS=gameObject.GetComponentInChildren<ParticleSystem>();
		TL=gameObject.GetComponentInChildren<Light>();
		// Assumes a Light child exists; there is no null check as in ImpactScript.
		original_i=TL.intensity;
	}

	public void Play(float time)
	{
		// Reset all PS and light
		delay=time;
		PS.enableEmission=true;

		PS.loop=true;
		PS.Play();
		// Intensity ramps up from zero at 4 per second while delay lasts, flickering between 80
		// and 100 percent of the current level.
		TL.intensity=current_i=0.0f;
	}
	
	void Update()
	{
		float TimeDelta=GameController.DeltaTimeFloat;

		// Delay

		delay-=TimeDelta;

		TL.intensity=Random.Range(current_i*0.8f, current_i);

		if(delay>=0)
		{
			if(current_i<original_i)
			{
				current_i+=TimeDelta*4.0f;
				if(current_i>original_i) current_i=original_i;
			}
		}
		else
		{
			PS.enableEmission=false;
			// After the time runs out, emission stops and the light fades at 1 per second; the
			// object is disabled only once all particles are gone and the light is dark.
			current_i-=TimeDelta;

			if(current_i<=0.0f) current_i=0.0f;
			TL.intensity=current_i;

			// Gest  the particule system when the time is elapsed
			if(PS.particleCount==0 && current_i<=0.0f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
