/*
 * Plays the particle system only while the camera's forward direction has a positive dot product
 * with the object's world-down direction, which is cached once in Awake, and stops it otherwise.
 * emit prevents repeated Play and Stop calls. Without a camera it plays.
 */
using UnityEngine;

// Raygod script
public class RaygodScript : MonoBehaviour
{
	// PS
	ParticleSystem PS;

	// dir Cache
	Vector3		dir;

	// Emit cache
	bool emit=true;

	void Awake()
	{
		dir=transform.TransformDirection(new Vector3(0,-1.0f,0.0f));
		PS=gameObject.GetComponent<ParticleSystem>();
		PS.Stop();
		emit=false;
	}
	
	void Update()
	{
		GameObject maincam=GameController.TheCamera;
		if(maincam!=null)
		{
			Vector3 vcam=maincam.transform.TransformDirection(new Vector3(0,0,1.0f));
			if(Vector3.Dot(vcam, dir)>0.0f)
			{
				// Visible
				if(!emit)
				{
					emit=true;
					PS.Play();
				}
			}
			else
			{
				if(emit)
				{
					PS.Stop();
					emit=false;
				}
			}
		}
		else
		{
			if(!emit)
			{
				emit=true;
				PS.Play();
			}
		}
	}
}
