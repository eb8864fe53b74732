/*
 * Shows a number of up to four decimal digits by swapping shared digit meshes, taken from a
 * numbers prefab, onto four child objects, and hides leading zeros by shifting the remaining
 * digits left. Awake must run first to cache the children, the meshes and one material shared by
 * all digits. Each frame the number faces away from the camera and floats upward, and one second
 * after SetNumber it fades out.
 */
using UnityEngine;

// Hit Number script
public class NumberHitValueScript : MonoBehaviour
{
	Material	material;

	Color		CurrentColor;

	// Up delay
	float Delay;

	GameObject[] Digit = new GameObject[4];
	MeshFilter[] Digitmf = new MeshFilter[4];


	/// <summary>
	/// Indexes 0 to 9 hold the meshes for those digits; index 10 holds the mesh named "P".
	/// </summary>
	Mesh[] m = new Mesh[11];

	Vector3[] OriginalPos = new Vector3[4];


	Vector3 OffsetPos = Vector3.zero;
	/// <summary>
	/// Shifts all digits left by 0.08 for each hidden leading zero, so the shown digits keep the
	/// same alignment.
	/// </summary>
	Vector3 JustifyOffset = Vector3.zero;

	void InitMesh(int n, string name)
	{
		// My Own Build in System with an empty prefab
		GameObject go=GameController.GetChild(GameController.GCO.AllNumbersPrefab, name);
		MeshFilter mf=go.GetComponent<MeshFilter>();
		m[n]=mf.sharedMesh;
	}

	void Awake()
	{
		// Get One Child
		Digit[0]=GameController.GetChild(gameObject, "Digit0");
		Digit[1]=GameController.GetChild(gameObject, "Digit1");
		Digit[2]=GameController.GetChild(gameObject, "Digit2");
		Digit[3]=GameController.GetChild(gameObject, "Digit3");

		for(int i=0; i<4; i++)
		{
			Digitmf[i]=Digit[i].GetComponent<MeshFilter>();
			OriginalPos[i]=Digit[i].transform.localPosition;
		}

		// Reading renderer.material gives Digit0 its own material instance; assigning that
		// instance to all four digits makes SetColor and the fade change every digit at once.
		material=Digit[0].renderer.material; //SPECIAL for material instance
		Digit[0].renderer.material=material;
		Digit[1].renderer.material=material;
		Digit[2].renderer.material=material;
		Digit[3].renderer.material=material;

		// Mesh Init
		InitMesh(0, "0");
		InitMesh(1, "1");
		InitMesh(2, "2");
		InitMesh(3, "3");
		InitMesh(4, "4");
		InitMesh(5, "5");
		InitMesh(6, "6");
		InitMesh(7, "7");
		InitMesh(8, "8");
		InitMesh(9, "9");
		InitMesh(10, "P");
		
		SetNumber(0);
	}

	public void SetColor(Color c)
	{
		material.color=CurrentColor=c;
	}


	// Set the number of the printer
	public void SetNumber(int n)
	{
		// Splits n into thousands, hundreds, tens and units; for 57 this gives 0, 0, 5, 7.
		int n1000=n/1000;
		n-=n1000*1000;
		int n100=n/100;
		n-=n100*100;
		int n10=n/10;
		n-=n10*10;
		int nb1=n;

		// Set of digit visible

		bool []v=new bool[4];
		v[0]=v[1]=v[2]=v[3]=true;

		JustifyOffset.x=JustifyOffset.y=JustifyOffset.z=0.0f;
		// For 57 the first two digits are hidden and x becomes -0.16. The units digit always stays
		// visible, so 0 shows one "0" at -0.24.
		if(n1000==0)
		{
			v[0]=false;
			JustifyOffset.x=-0.08f;
			if(n100==0)
			{
				v[1]=false;
				JustifyOffset.x-=0.08f;
				if(n10==0)
				{
					v[2]=false;
					JustifyOffset.x-=0.08f;
				}
			}
		}


		Digitmf[0].mesh=m[n1000];
		Digitmf[1].mesh=m[n100];
		Digitmf[2].mesh=m[n10];
		Digitmf[3].mesh=m[nb1];


		// Change x position


		
		for(int i=0; i<4; i++)
		{
			Digit[i].SetActive(v[i]);
			Digit[i].transform.localPosition=OriginalPos[i]+OffsetPos+JustifyOffset;
		}

		// Restarts the one-second hold before the fade begins.
		Delay=0.0f;
	}

	public void SetOffsetPos(Vector3 offset)
	{
		// Stored so that later SetNumber calls keep this offset.
		OffsetPos=offset;

		for(int i=0; i<4; i++)
		{
			Digit[i].transform.localPosition=OriginalPos[i]+offset+JustifyOffset;
		}
	}


	void Update()
	{
		float TimeDelta=GameController.DeltaTimeFloatReal;

		// Bill Board
		transform.rotation=Quaternion.LookRotation(transform.position-GameController.TheCamera.transform.position);

		
		// Moving up
		Vector3 p=transform.position;
		// Rises 0.8 units per step of time.
		p.y+=TimeDelta*0.8f;
		transform.position=p;

		
		Delay+=TimeDelta;
		// After the hold, alpha drops by one per unit of time, so an alpha of 1 fades over the
		// next unit, and then the object is deactivated.
		if(Delay>=1.0f)
		{
			float a=CurrentColor.a;
			a-=TimeDelta;
			if(a<=0.0f)
			{
				gameObject.SetActive(false);
			}
			else
			{
				CurrentColor.a=a;
				material.color=CurrentColor;
			}
		}
	}
	
}
