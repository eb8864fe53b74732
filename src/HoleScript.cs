/*
 * Play restarts every child particle system with its start lifetime set to the given time and
 * starts a countdown from that time; Update deactivates the object once the countdown reaches
 * zero.
 */
using UnityEngine;

// Hole script
public class HoleScript : MonoBehaviour
{
	// Delay

	float delay;
	// PS

	ParticleSystem[] AllPs;
	void Awake()
	{
		// Array cached
		AllPs=gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	public void Play(float time)
	{
		delay=time;

		for(int i=0; i<AllPs.Length; i++)
		{
			AllPs[i].time=0.0f;
			AllPs[i].Play();
			AllPs[i].startLifetime=time;
		}
	}
	
	void Update()
	{
		float TimeDelta=GameController.DeltaTimeFloat;

		// Delay

		delay-=TimeDelta;

		if(delay<=0.0f)
		{
			gameObject.SetActive(false);
		}

		
	}
}
