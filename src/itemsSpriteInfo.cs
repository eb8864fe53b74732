/*
 * Holds a one-entry SPRSpriteInfo table, shared through the static spriteInfo array.
 */
using UnityEngine;

public class itemsSpriteInfo {
	public static SPRSpriteInfo[] spriteInfo = {
		new SPRSpriteInfo(0, 0, new Vector2(0f,0f), new Vector2(1f,1f), 1024, 1024, new Vector2(0f, 0f))
	};
}
