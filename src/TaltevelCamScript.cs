/*
 * Moves the camera toward one of four corners of a square with half-size Corner, at its starting
 * height, always looking at the world origin. Once it is within Corner/2 of the current corner,
 * the arrow keys step to the next or previous corner, and index & 3 wraps -1 to 3. Escape quits.
 */
using UnityEngine;

public class TaltevelCamScript : MonoBehaviour {
	
	Vector3 pos;
	int index=0;
	Vector3[] dest = new Vector3[4];

	public float Corner = 10;
	
	void Awake(){
		pos = this.transform.position;
		float y = pos.y;
		dest[0] = new Vector3(-Corner,y,-Corner);
		dest[1] = new Vector3(-Corner,y,Corner);
		dest[2] = new Vector3(Corner,y,Corner);
		dest[3] = new Vector3(Corner,y,-Corner);
	}

	// Update is called once per frame
	void Update () {
		
		float dt=Time.deltaTime;
		pos = Vector3.Lerp(pos,dest[index],dt);
		this.transform.position = pos;
		this.transform.rotation = Quaternion.LookRotation(new Vector3(0f,0f,0f) - pos);

		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();

		if(Vector3.Distance(pos,dest[index]) < Corner*0.5f) {
			if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				++index;
				index &= 3;
			}
			if(Input.GetKeyDown(KeyCode.RightArrow)) {
				--index;
				index &= 3;
			}
		}

	}
}
