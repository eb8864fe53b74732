/*
 * Serializes a MovieTexture reference and a boolean Toto flag on this game object.
 */
using UnityEngine;

public class CameraMovieScript : MonoBehaviour {

	public MovieTexture MTexture;

	public bool Toto=false;

}
