using UnityEngine;

public class RemapShaderScript : MonoBehaviour {

	public Shader Remapper;
	// Use this for initialization
	void Awake () {
		// Setting the shader on the material instance replaces it only for this renderer, not for
		// others sharing the material.
		GetComponent<Renderer>().material.shader = Remapper;
	}
	
}
