/*
 * Shows a floating text label, optionally followed by a signed number of up to four digits, built
 * from meshes copied out of shared letter and number prefabs. Awake finds the sign and digit
 * children and gives them one material; SetLabel or SetNumber then lays out the meshes, and
 * SetColor tints all of them through that material. Each frame Update turns the label to face away
 * from the camera, lifts it, and after one second fades it out. It then destroys the letters and
 * deactivates the object.
 */
using UnityEngine;

public class AttributeValueScript : MonoBehaviour
{
	private GameObject[] Attrib;
	private Material material;
	private float Delay;
	private Color CurrentColor;
	private GameObject[] Digit = new GameObject[5];
	private Vector3[] OriginalPosDigit = new Vector3[5];
	
	void OnDestroy()
	{
		if (Attrib != null)
		{
			for (int i = 0; i < Attrib.Length; ++i)
			{
				Attrib[i].transform.parent = null;
				Destroy (Attrib[i]);
				Attrib[i] = null;
			}
			Attrib = null;
		}
	}

	void Awake ()
	{
		Digit[0] = GameController.GetChild(gameObject, "Plus");
		Digit[1] = GameController.GetChild(gameObject, "Digit0");
		Digit[2] = GameController.GetChild(gameObject, "Digit1");
		Digit[3] = GameController.GetChild(gameObject, "Digit2");
		Digit[4] = GameController.GetChild(gameObject, "Digit3");
		// Reading renderer.material gives this renderer its own material instance. Assigning it to
		// every digit, and in SetLabel to every letter, lets a single color or alpha change reach
		// them all.
		material = Digit[0].renderer.material; // Get the material on the models
		
		for (int i = 0; i < 5; ++i)
		{
			Digit[i].renderer.material = material; // Set all Digit with correct material
			OriginalPosDigit[i] = Digit[i].transform.localPosition;
		}
	}
	
	Mesh GetMeshNumber(string name)
	{
		GameObject letter = GameController.GetChild(GameController.GCO.AllNumbersPrefab, name);
		MeshFilter mf = letter.GetComponent<MeshFilter>();
		return mf.sharedMesh;
	}
	
	Mesh GetMeshAlphabet(string name)
	{
		GameObject letter = GameController.GetChild(GameController.GCO.AllLettersPrefab, name);
		if (letter == null)
		{
			return null;
		}
		MeshFilter mf = letter.GetComponent<MeshFilter>();
		return mf.sharedMesh;
	}

	public void SetLabel(string att)
	{
		// Create one GameObject per letter
		int n = att.Length;
		
		// Calcul the center
		float total = (n-1) * 0.15f;
		// Letters are 0.15 apart and centred on x 0: for five letters total is 0.6, so they sit
		// from -0.3 to 0.3. A character with no matching child gets a null mesh but still takes
		// its step.
		Vector3 orialpos = new Vector3(-total*0.5f, 0.2f, 0f);
		
		Attrib = new GameObject[n];
		
		for (int i = 0; i < n; ++i)
		{
			// Create our GameObject with meshFilter/MeshRenderer and Material set
			Attrib[i] = new GameObject("Letter"+i.ToString());
			MeshFilter m = Attrib[i].AddComponent<MeshFilter>();
			m.mesh = GetMeshAlphabet(att.Substring(i, 1));
			
			MeshRenderer mr = Attrib[i].AddComponent<MeshRenderer>();
			mr.material = material;
			mr.castShadows = false;
			mr.receiveShadows = false;	
			
			// Set it on the right layer
			Attrib[i].layer = 15;
			
			// Put it on the right place
			Attrib[i].transform.parent = this.transform;
			Attrib[i].transform.localPosition = orialpos;
			Attrib[i].transform.localRotation = Quaternion.identity;
			
			orialpos.x += 0.15f;
		}
		
		for (int i = 0; i < 5; ++i)
		{
			Digit[i].SetActive(false);
		}
	}
	

	public void SetNumber(string att, int n)
	{
		SetLabel(att);
		
		string PlusMinus = "plus";
		if (n < 0)
		{
			n = -n;
			PlusMinus = "minus";
		}
		
		// Splits n into thousands, hundreds, tens and units. For -42 the sign becomes "minus" and
		// the digits are 0, 0, 4 and 2.
		int d1 = n /1000;
		n -= d1*1000;
		int d2 = n /100;
		n -= d2*100;
		int d3 = n /10;
		n -= d3*10;
		int d4 = n;
		
		bool[] visible = new bool[4];
		int[] newfigure = new int[4];
		
		// up to 4 figure for number
		visible[0] = visible[1]  = visible[2] = visible[3] = true;
		Vector3 Decal = Vector3.zero;
		{
			newfigure[0] = d1;
			newfigure[1] = d2;
			newfigure[2] = d3;
			newfigure[3] = d4;
		}
		
		{
			// Leading zeros are hidden, and each hidden one moves the remaining digits 0.08 to the
			// left. The units digit is never hidden, so 0 shows as one digit with Decal.x at
			// -0.24.
			if (d1 == 0)
			{
				visible[0] = false;
				Decal.x = -0.08f;
				if (d2 == 0)
				{
					visible[1] = false;
					Decal.x -= 0.08f;
					if (d3 == 0)
					{
						visible[2] = false;
						Decal.x -= 0.08f;
					}
				}
			}
		}
		
		int FirstNumber = -1;
		for (int i = 1; i < 5; ++i)
		{
			// Set the Mesh
			MeshFilter m = Digit[i].GetComponent<MeshFilter>();
			m.mesh = GetMeshNumber(newfigure[i-1].ToString());
			Digit[i].SetActive(visible[i-1]);
			
			if (visible[i-1])
			if (FirstNumber < 0)
			{
				FirstNumber = i;
			}
			
			Digit[i].transform.localPosition = OriginalPosDigit[i] + Decal;
		}
		
		// The Plus or minus is setup right at the last moment using FirstNumber
		MeshFilter p = Digit[0].GetComponent<MeshFilter>();
		p.mesh = GetMeshAlphabet(PlusMinus);
		
		Vector3 SizeDigit;
		SizeDigit = OriginalPosDigit[1] - OriginalPosDigit[0];
		// The sign goes one original digit spacing to the left of the first visible digit.
		// FirstNumber is always set because the units digit is visible; for -42 it is 3.
		Digit[0].transform.localPosition = Digit[FirstNumber].transform.localPosition - SizeDigit;
		Digit[0].SetActive(true);
		
		Delay = 0f;
	}
	
	public void SetColor(Color c)
	{
		material.color = CurrentColor = c;
	}
	
	void Update ()
	{
		float elapse = GameController.DeltaTimeFloatReal;
		Vector3 locktarget = GameController.TheCamera.transform.position;
		locktarget.y = transform.position.y;
		// The look target is flattened to the label's own height, so the label turns only around
		// the vertical axis.
		transform.rotation = Quaternion.LookRotation(transform.position - locktarget);
		Vector3 newpos = transform.position;
		newpos.y += elapse*0.8f;
		transform.position = newpos;
		Delay += elapse;
		
		// After one second, alpha drops by the elapsed time each frame, so a fully opaque color
		// fades out over one more second. The letters are then destroyed, and because Attrib is
		// null, OnDestroy does not destroy them again.
		if (Delay >= 1f)
		{
			float newa = CurrentColor.a;
			newa -= elapse;
			if (newa <= 0f)
			{
				for (int i = 0; i < Attrib.Length; ++i)
				{
					Attrib[i].transform.parent = null;
					Destroy(Attrib[i]);
					Attrib[i] = null;
				}
				Attrib = null;
				this.gameObject.SetActive(false);
			}
			else
			{
				CurrentColor.a = newa;
				material.color = CurrentColor;
			}
		}
	}
}
