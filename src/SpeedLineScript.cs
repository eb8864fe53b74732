/*
 * Drives a speed-line particle effect placed relative to the cutscene camera. SetDirection picks
 * one of four directions, setting the local velocity of the first two child emitters and an offset
 * in camera space. Update then places the object each frame at that offset rotated by the camera's
 * rotation, and turns it the same way. SetColor tunes every child animator and Emit switches the
 * two emitters.
 */
using UnityEngine;

public class SpeedLineScript : MonoBehaviour {

	ParticleEmitter[] AllPe;
	ParticleAnimator[] AllPa;

	Vector3 OnCamPosition = Vector3.zero;
	// Use this for initialization
	void Awake () {
		AllPe = gameObject.GetComponentsInChildren<ParticleEmitter>();
		AllPa = gameObject.GetComponentsInChildren<ParticleAnimator>();
	}

	void SetDirection(Vector3 dir)
	{
		AllPe[0].worldVelocity = Vector3.zero;
		AllPe[1].worldVelocity = Vector3.zero;
		AllPe[0].localVelocity = dir * 10.0f;
		AllPe[1].localVelocity = dir * 8.0f;
	}
	public void SetDirection(int n)
	{
		switch(n)
		{
		case 0:
			SetDirection(new Vector3(0.0f , 1.0f,0));
			OnCamPosition = new Vector3(0,-1,1.7f);

			break;
		case 1:
			SetDirection(new Vector3(1.0f , 0.0f,0));
			OnCamPosition = new Vector3(-1 ,0,1.8f);
			break;
		case 2:
			SetDirection(new Vector3(0.0f , -1.0f,0));
			OnCamPosition = new Vector3(0, 1,1.7f);

			break;
		case 3:
			SetDirection(new Vector3(-1.0f , 0.0f,0));
			OnCamPosition = new Vector3(1 ,0,1.8f);

			break;
		}
	}

	public void SetColor(Color c1 , Color c2)
	{
		for(int i = 0;i<AllPa.Length;i++)
		{
			float val = 0.0f;
			Color[] colors = AllPa[i].colorAnimation;
			// Writes five color keys at Lerp steps 0, 0.25, 0.5, 0.75 and 1, so colorAnimation
			// needs at least five entries.
			for(int j=0;j<5;j++)
			{
				colors[j]=Color.Lerp(c1,c2,val);
				val+=0.25f;

			}
			AllPa[i].colorAnimation = colors;
		}

	}
	public void Emit(bool e)
	{
		AllPe[0].emit = e;
		AllPe[1].emit = e;
	}
	// Update is called once per frame
	void Update () {

		// Camera shake pulls the offset toward the camera along z: a shake of 0.2 with cosine 1
		// turns z 1.7 into 1.5.
		Vector3 newpos = OnCamPosition - new Vector3(0,0,Mathf.Abs(GameScript.CameraShakeValue * Mathf.Cos(GameScript.CameraShakeCpt)));
		transform.position = GameController.TheCameraCutScene.transform.rotation * newpos;
		transform.rotation = GameController.TheCameraCutScene.transform.rotation;
	}
}
