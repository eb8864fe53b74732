/*
 * Holds a fixed table of sprite entries, each labelled by a trailing comment, that callers reach
 * by array index.
 */
using UnityEngine;

public class actionbreakSpriteInfo
{

    /// <summary>
    /// Order matters, because entries are read by position.
    /// </summary>
    public static SPRSpriteInfo[] spriteInfo = new SPRSpriteInfo[]
	{
		new SPRSpriteInfo(0, 0, new Vector2( 0.001953125f, 0.9980469f ), new Vector2( 0.5791016f, 0.4208984f ), 591, 591, new Vector2( 296f, 294f )), 		// crosshair_thick_1
		new SPRSpriteInfo(0, 0, new Vector2( 0, 0.4189453f ), new Vector2( 0.5791016f, 0.2167969f ), 593, 207, new Vector2( 297f, 103f )), 		// glitch_respawn_1
		new SPRSpriteInfo(0, 0, new Vector2( 0.00390625f, 0.2148438f ), new Vector2( 0.5830078f, 0.01269531f ), 593, 207, new Vector2( 297f, 103f )), 		// glitch_respawn_2
	};
}
