/*
 * Animates a dialogue character's face through blend shapes. Awake finds the child skinned meshes
 * named Perso, Hair and Eyes and sets their render queues. It then indexes each blend shape whose
 * name contains eyes, brows, breath, mouthclosed or mouthnarrow under action numbers 0 to 4. Other
 * code calls OpenMouth, CloseMouth and SetBrows. Each Update advances blinking, mouth movement,
 * brow easing and breathing, and writes each weight to every shape that has the matching action.
 */
using UnityEngine;

public class CharacterDialog2DScript : MonoBehaviour {

	private float viewTargetWeight;

	public float ScaleBreath = 1f;

	private float viewTargetSpeed;
	private Vector3 viewTarget=Vector3.zero;
	private SkinnedMeshRenderer[] AllSkinnedRenderer;

	private int IndexPerso;
	private int IndexHair = 1;
	private int IndexEyes = 2;

	/// <summary>
	/// Ties one blend shape, given as a renderer index and a shape index, to the action number that
	/// drives it.
	/// </summary>
	private struct BlenshapeItem {
		public int indexmesh;
		public int indexblenshape;
		public int action;
	}

	private BlenshapeItem[] AllBlendShapeItem;

	float DelayBlink;
	float DirectionBlink;
	float BlinkW;

	float MouthW;
	float MouthAperture;
	float MouthDirection;
	int MouthCpt;

	float MouthNarrow;

	float Breathing;
	float Brows;
	float DestBrows;

	Material BaseMaterial;
	Material HairMaterial;
	Material EyesMaterial;

	/// <summary>
	/// Counts shapes by substring match. A shape whose name contains two of the keywords is counted
	/// once for each of them.
	/// </summary>
	int GetNbBlendShape(Mesh m,string name) {
		int nbblenshape = 0;
		for(int i=0;i < m.blendShapeCount;i++) {
			string bsn=m.GetBlendShapeName(i);
			if(bsn.Contains(name)) {
				++nbblenshape;
			}
		}
		return nbblenshape;
	}

	/// <summary>
	/// Fills entries starting at index and returns the next free slot. Because the loops and names
	/// match GetNbBlendShape, the array is filled exactly.
	/// </summary>
	int RegisterBlendShape(int index,Mesh m,int indexmesh,string name,int action) {
		for(int i=0;i < m.blendShapeCount;i++) {
			string bsn=m.GetBlendShapeName(i);
			if(bsn.Contains(name)) {
				AllBlendShapeItem[index].action=action;
				AllBlendShapeItem[index].indexmesh = indexmesh;
				AllBlendShapeItem[index].indexblenshape = i;
				++index;
			}
		}
		return index;
	}

	void Awake() {

		AllSkinnedRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();

		IndexPerso = IndexHair = IndexEyes = -1;
		for(int i=0;i < AllSkinnedRenderer.Length;i++) {
			if(AllSkinnedRenderer[i].gameObject.name.Equals("Perso")) {
				IndexPerso = i;
			}
			if(AllSkinnedRenderer[i].gameObject.name.Equals("Hair")) {
				IndexHair = i;
			}
			if(AllSkinnedRenderer[i].gameObject.name.Equals("Eyes")) {
				IndexEyes = i;
			}
		}

		int nbblenshape = 0;
		for(int i=0;i < AllSkinnedRenderer.Length;i++) {
			nbblenshape += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "eyes");
			nbblenshape += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "brows");
			nbblenshape += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "breath");
			nbblenshape += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "mouthclosed");
			nbblenshape += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "mouthnarrow");
		}

		if(nbblenshape > 0) {
			AllBlendShapeItem = new BlenshapeItem[nbblenshape];

			nbblenshape = 0;
			for(int i=0;i < AllSkinnedRenderer.Length;i++) {
				nbblenshape = RegisterBlendShape(nbblenshape, AllSkinnedRenderer[i].sharedMesh,i,"eyes",0);
				nbblenshape = RegisterBlendShape(nbblenshape, AllSkinnedRenderer[i].sharedMesh,i,"brows",1);
				nbblenshape = RegisterBlendShape(nbblenshape, AllSkinnedRenderer[i].sharedMesh,i,"breath",2);
				nbblenshape = RegisterBlendShape(nbblenshape, AllSkinnedRenderer[i].sharedMesh,i,"mouthclosed",3);
				nbblenshape = RegisterBlendShape(nbblenshape, AllSkinnedRenderer[i].sharedMesh,i,"mouthnarrow",4);
			}
		} else {
			// With no matching shapes, ApplyBlendShape returns early and Update skips blinking,
			// mouth movement and breathing.
			AllBlendShapeItem = null;
		}

		DirectionBlink = 0f;
		BlinkW = 0f;
		DelayBlink = Random.Range(1,2f);

		MouthW = 0f;
		MouthAperture = 0f;

		MouthDirection = 0f;
		MouthCpt=0;
		MouthNarrow=0;

		Brows = 0f;
		DestBrows = 0f;

		Breathing = 0f;

		BaseMaterial = AllSkinnedRenderer[IndexPerso].material;
		// Eyes use 1999, body 2000 and hair 2001, so they are drawn in that order.
		BaseMaterial.renderQueue = 2000;

		if(IndexHair >=0 ) {
			HairMaterial = AllSkinnedRenderer[IndexHair].material;
			HairMaterial.renderQueue = 2001;
		}

		if(IndexEyes >=0 ) {
			EyesMaterial = AllSkinnedRenderer[IndexEyes].material;
			EyesMaterial.renderQueue = 1999;
		}

	}

	public void SetLookTarget(float speed, Vector3 t) {
		viewTargetSpeed = speed;
		if(speed > 0f) {
			viewTarget = t;
		}
	}

	public void GoAnimation(string str) {
	}

	/// <summary>
	/// Only every fifth call starts a new opening. For example, with v of 0.5 the aperture is 5 to
	/// 15 and the narrowing value is 0 to 50.
	/// </summary>
	public void OpenMouth(float v) {
		++MouthCpt;
		if(MouthCpt>4) {
			if(v>1f)
				v=1f;
			MouthAperture = Random.Range(10f*v,30f*v);
			MouthDirection = 100f;
			MouthCpt=0;
			MouthNarrow = Random.Range(0,100f*v);
		}
	}

	/// <summary>
	/// The weight is zeroed, so on the next Update the closing branch finishes at once and stops
	/// the mouth.
	/// </summary>
	public void CloseMouth() {
		MouthDirection = -100;
		MouthW = 0f;
	}

	public void SetBrows(float v) {
		DestBrows=v;
	}

	void ApplyBlendShape(int action,float w) {
		if(AllBlendShapeItem == null)
			return;
		for(int i=0;i < AllBlendShapeItem.Length;i++) {
			if(AllBlendShapeItem[i].action == action) {
				AllSkinnedRenderer[AllBlendShapeItem[i].indexmesh].SetBlendShapeWeight(AllBlendShapeItem[i].indexblenshape,w);
			}
		}
	}

	void Update () {

		float dt = GameController.DeltaTimeFloat;

		Breathing += 2f*dt;
		if(IndexHair>= 0 ) {
		}


		// Eases toward the target at a rate of dt times 8 and snaps once within 0.01. Weights are
		// written only while the brows are moving.
		if(Mathf.Abs(Brows-DestBrows) >= 0.01f) {
			Brows = Mathf.Lerp(Brows,DestBrows, dt*8f);
			if(Mathf.Abs(Brows-DestBrows)<0.01f) {
				Brows = DestBrows;
			}
			ApplyBlendShape(1 , Brows);
		}

		viewTargetWeight+=dt*viewTargetSpeed;

		if(AllBlendShapeItem!=null) {

			if(DelayBlink > 0f) {
				DelayBlink-=dt;
				if(DelayBlink <= 0f) {
					DelayBlink = 0f;
					DirectionBlink = 800f;
					BlinkW = 0f;
				}
			} else {
				// Closes at 800 per second up to 100, then opens at the same rate. One blink takes
				// 0.25 seconds before the next delay of 1 to 7 seconds starts.
				BlinkW+=DirectionBlink * dt;
				if(BlinkW >= 100f && DirectionBlink > 0f) {
					BlinkW = 100f;
					DirectionBlink = -800f;
				}
				if(BlinkW <= 0f && DirectionBlink < 0f) {
					BlinkW = 0f;
					DelayBlink = Random.Range(1f,7f);
				}
				ApplyBlendShape(0 , BlinkW);
			}


			if(Mathf.Abs(MouthDirection)> 0f) {
				
				if(MouthDirection > 0f) {
					// Opens at 100 per second up to the aperture, then closes at the same rate. An
					// aperture of 20 takes 0.2 seconds each way.
					MouthW+= MouthDirection * dt;
					if(MouthW>= MouthAperture) {
						MouthW = MouthAperture;
						MouthDirection= -100f;
					}
				}
				if(MouthDirection < 0f) {
					MouthW+= MouthDirection * dt;
					if(MouthW <=0) {
						MouthW = 0;
						MouthDirection = 0f;
					}
				}

				ApplyBlendShape(4 ,MouthW*4f);
				// Mouthnarrow shapes get four times MouthW. Mouthclosed shapes get 90 minus
				// MouthNarrow times MouthW times 0.2. For example, a narrowing value of 10 at
				// MouthW 20 gives 50.
				ApplyBlendShape(3 , 90f -(MouthNarrow * MouthW*0.2f));
			}

			// Breathing advances 2 radians per second, so the weight cycles between 0 and 100
			// times ScaleBreath roughly every 3.14 seconds.
			ApplyBlendShape(2 ,(50f+Mathf.Cos(Breathing)*50f) * ScaleBreath);

		}

	}
}
