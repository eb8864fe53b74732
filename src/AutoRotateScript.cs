/*
 * Each frame, rotates the object locally by Speed times GameController.DeltaTimeFloat, read as
 * Euler degrees.
 */
using UnityEngine;

// Auto rotate script
public class AutoRotateScript : MonoBehaviour
{
	public	Vector3				Speed=Vector3.zero;


	void Update()
	{
		float DeltaTime=GameController.DeltaTimeFloat;

		// Rotate
		gameObject.transform.localRotation*=Quaternion.Euler(Speed*DeltaTime);

	}
}
