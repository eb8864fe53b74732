using UnityEngine;

/// <summary>
/// One sprite of an atlas: which of the textures given with its table it lies on, its UV corners
/// (startUV top-left, endUV bottom-right), its size in pixels and the pixel that is placed on the
/// drawing position.
/// </summary>
public class SPRSpriteInfo
{
	public int textureIndex;
	public Vector2 startUV;
	public Vector2 endUV;
	public int width;
	public int height;
	public Vector2 referencePixel;
	
	// The second value (the frame, 0 in every table) is not used by the renderer.
	public SPRSpriteInfo(int textureIndex, int frame, Vector2 startUV, Vector2 endUV, int width, int height, Vector2 referencePixel)
	{
		this.textureIndex = textureIndex;
		this.startUV = startUV;
		this.endUV = endUV;
		this.width = width;
		this.height = height;
		this.referencePixel = referencePixel;
	}
}
