/*
 * Shows a value of up to three decimal digits followed by a percent sign, using four child
 * objects. The digit slots get shared digit meshes from a numbers prefab, and leading zeros are
 * hidden by shifting everything left. Awake caches the children and the meshes, gives all four
 * parts one material, and sets red and 0. The shown value never moves or fades.
 */
using UnityEngine;

// Probability Number script
public class NumberProbabilityScript : MonoBehaviour
{
	Material	material;


	GameObject[] Digit = new GameObject[4];
	MeshFilter[] Digitmf = new MeshFilter[4];


	Mesh[] m = new Mesh[11];

	Vector3[] OriginalPos = new Vector3[4];


	Vector3 OffsetPos = Vector3.zero;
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
		Digit[0]=GameController.GetChild(gameObject, "Digit1");
		Digit[1]=GameController.GetChild(gameObject, "Digit2");
		Digit[2]=GameController.GetChild(gameObject, "Digit3");
		// Slot 3 is the percent sign. SetNumber swaps meshes only on slots 0 to 2, but it shows
		// and positions all four.
		Digit[3]=GameController.GetChild(gameObject, "Percent");

		for(int i=0; i<4; i++)
		{
			Digitmf[i]=Digit[i].GetComponent<MeshFilter>();
			OriginalPos[i]=Digit[i].transform.localPosition;
		}

		// For Material copy
		material=Digit[0].renderer.material; //SPECIAL for material instance
		// Digit0's own material instance is shared by all four parts, so SetColor tints the digits
		// and the sign together.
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

		// Default red
		this.SetColor(new Color(1.0f,0.0f,0.0f,1.0f));

		SetNumber(0);
	}

	public void SetColor(Color c)
	{
		material.color=c;
	}


	// Set the number of the printer
	public void SetNumber(int n)
	{
		// Splits n into hundreds, tens and units; for 75 this gives 0, 7, 5.
		int n100=n/100;
		n-=n100*100;
		int n10=n/10;
		n-=n10*10;
		int nb1=n;


		bool []v=new bool[4];
		v[0]=v[1]=v[2]=v[3]=true;

		JustifyOffset.x=JustifyOffset.y=JustifyOffset.z=0.0f;
		// Each hidden leading zero shifts everything left by 0.08, including the percent sign. For
		// 5, x is -0.16, and the sign stays next to the single digit.
		if(n100==0)
		{
			v[0]=false;
			JustifyOffset.x=-0.08f;
			if(n10==0)
			{
				v[1]=false;
				JustifyOffset.x-=0.08f;
			}
		}



		Digitmf[0].mesh=m[n100];
		Digitmf[1].mesh=m[n10];
		Digitmf[2].mesh=m[nb1];

		
		for(int i=0; i<4; i++)
		{
			Digit[i].SetActive(v[i]);
			Digit[i].transform.localPosition=OriginalPos[i]+OffsetPos+JustifyOffset;
		}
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
	}
	
}
