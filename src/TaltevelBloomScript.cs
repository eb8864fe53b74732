using UnityEngine;

/// <summary>
/// Bloom image effect on a camera. The game only turns it on and off through enabled; the drawing
/// belongs to the renderer.
/// </summary>
public class TaltevelBloomScript : MonoBehaviour
{
}
