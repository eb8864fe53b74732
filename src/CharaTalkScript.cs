/*
 * Makes a character look around near the camera. At start it records TheCam's position. Every 5
 * seconds it picks a new target up to one unit from that position along world x. Each frame the IK
 * look-at point drifts toward the target, and the body slowly yaws to face it, ignoring height.
 */
using UnityEngine;

public class CharaTalkScript : MonoBehaviour {
	
	private Animator anim;

	Vector3 Pos;
	Vector3 viewTargetPos;
	bool viewTarget;

	Vector3 DestTargetPos;

	public GameObject TheCam;

	float Cpt=0;

	float viewx;

	Quaternion QRot;

	void OnAnimatorIK(int layerIndex) {

		if(viewTarget) {
			anim.SetLookAtPosition(viewTargetPos);
			anim.SetLookAtWeight(1f);
		}

	}

	void Start () {
		anim = GetComponent<Animator>();
		Pos = TheCam.transform.position;
		QRot = this.transform.rotation;

		viewTarget = true;
		viewTargetPos = DestTargetPos = Pos;

	}

	void Update () {

		float dt = Time.deltaTime;

		Cpt+= dt;

		viewTargetPos = Vector3.Lerp(viewTargetPos,DestTargetPos,dt);

		if(Cpt > 5f) {
			Cpt=0f;
			DestTargetPos = Random.insideUnitSphere*1f;
			DestTargetPos.y=DestTargetPos.z = 0f;
			DestTargetPos += Pos;
		}

		{
			Vector3 e = viewTargetPos -this.transform.position;
			e.y=0f;
			QRot = Quaternion.Lerp(QRot,Quaternion.LookRotation(e),dt*0.25f);
			this.transform.rotation = QRot;
		}

	}
}
