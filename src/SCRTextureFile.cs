using UnityEngine;

/// <summary>
/// A full-screen image: its size in pixels and the part of the texture it covers, from minUV to
/// maxUV.
/// </summary>
public class SCRTextureFile
{
	public enum SCRTextureFormat
	{
		RGBA32
	}
	
	public uint textureWidth;
	public uint textureHeight;
	public Vector2 minUV;
	public Vector2 maxUV;
	
	// Every image is RGBA32, so the format is not kept.
	public SCRTextureFile(SCRTextureFormat format, uint textureWidth, uint textureHeight, Vector2 minUV, Vector2 maxUV)
	{
		this.textureWidth = textureWidth;
		this.textureHeight = textureHeight;
		this.minUV = minUV;
		this.maxUV = maxUV;
	}
}
