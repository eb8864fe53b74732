/*
 * Holds a one-entry static sprite table, read by index 0.
 */
using UnityEngine;

public class facesSpriteInfo
{

    public static SPRSpriteInfo[] spriteInfo = new SPRSpriteInfo[]
	{
		new SPRSpriteInfo(0, 0, new Vector2( 0, 0 ), new Vector2( 1, 1 ), 1024, 1024, new Vector2( 0f, 0f )), 		// reblok_angry
	};
}
