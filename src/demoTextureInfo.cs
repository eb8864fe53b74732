/// <summary>
/// Shared static RGBA32 2048 by 1152 texture description, with Vector2 values (0, 0.4375) and (1,
/// 1).
/// </summary>
public class demoTextureInfo
{
	public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA32, 2048u, 1152u, new UnityEngine.Vector2(0f, 0.4375f), new UnityEngine.Vector2(1f, 1f));

	public demoTextureInfo()
	{
	}
}
