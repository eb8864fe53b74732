/*
 * Turns scene fog off while this camera renders and restores the previous setting afterwards.
 */
using UnityEngine;

public class CameraDialogScript : MonoBehaviour {

	private bool TheFog;

	private void OnPreRender(){

		TheFog = RenderSettings.fog;
		RenderSettings.fog = false;

	}

	private void OnPostRender(){
		RenderSettings.fog = TheFog;
	}

}
