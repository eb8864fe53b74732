using UnityEngine;

/// <summary>
/// Vignetting image effect on the game camera, set by GameController.SetCameraVignetting and
/// SetCameraVignettingBlur. The drawing belongs to the renderer.
/// </summary>
public class EffectVignetScript : MonoBehaviour
{
	public float intensity;
	public float chromaticAberration;
	public float blur;
}
