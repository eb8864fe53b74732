/*
 * Holds a static table of one blast entry followed by twelve star entries, each named in a
 * trailing comment and read by array index.
 */
using UnityEngine;

public class effectsSpriteInfo
{

    /// <summary>
    /// The field is public, static and not readonly, so any code can replace the array or its
    /// elements and every later reader sees the change; inserting or reordering entries shifts the
    /// index of every entry after it, so star_01 is index 1 and star_12 is index 12.
    /// </summary>
    public static SPRSpriteInfo[] spriteInfo = new SPRSpriteInfo[]
	{
		new SPRSpriteInfo(0, 0, new Vector2( 0.8164063f, 0.9960938f ), new Vector2( 0.9121094f, 0.9003906f ), 49, 49, new Vector2( 24f, 24f )), 		// blast_01
		new SPRSpriteInfo(0, 0, new Vector2( 0.00390625f, 0.9960938f ), new Vector2( 0.203125f, 0.796875f ), 102, 102, new Vector2( 1f, 1f )), 		// star_01
		new SPRSpriteInfo(0, 0, new Vector2( 0.2070313f, 0.9960938f ), new Vector2( 0.40625f, 0.796875f ), 102, 102, new Vector2( 1f, 1f )), 		// star_02
		new SPRSpriteInfo(0, 0, new Vector2( 0.4101563f, 0.9960938f ), new Vector2( 0.609375f, 0.796875f ), 102, 102, new Vector2( 1f, 1f )), 		// star_03
		new SPRSpriteInfo(0, 0, new Vector2( 0.6132813f, 0.9960938f ), new Vector2( 0.8125f, 0.796875f ), 102, 102, new Vector2( 1f, 1f )), 		// star_04
		new SPRSpriteInfo(0, 0, new Vector2( 0.0078125f, 0.7929688f ), new Vector2( 0.2070313f, 0.59375f ), 102, 102, new Vector2( 1f, 1f )), 		// star_05
		new SPRSpriteInfo(0, 0, new Vector2( 0.2109375f, 0.7929688f ), new Vector2( 0.4101563f, 0.59375f ), 102, 102, new Vector2( 1f, 1f )), 		// star_06
		new SPRSpriteInfo(0, 0, new Vector2( 0.4140625f, 0.7929688f ), new Vector2( 0.6132813f, 0.59375f ), 102, 102, new Vector2( 1f, 1f )), 		// star_07
		new SPRSpriteInfo(0, 0, new Vector2( 0.6171875f, 0.7929688f ), new Vector2( 0.8164063f, 0.59375f ), 102, 102, new Vector2( 1f, 1f )), 		// star_08
		new SPRSpriteInfo(0, 0, new Vector2( 0.0078125f, 0.5898438f ), new Vector2( 0.2070313f, 0.390625f ), 102, 102, new Vector2( 1f, 1f )), 		// star_09
		new SPRSpriteInfo(0, 0, new Vector2( 0.2109375f, 0.5898438f ), new Vector2( 0.4101563f, 0.390625f ), 102, 102, new Vector2( 1f, 1f )), 		// star_10
		new SPRSpriteInfo(0, 0, new Vector2( 0.4140625f, 0.5898438f ), new Vector2( 0.6132813f, 0.390625f ), 102, 102, new Vector2( 1f, 1f )), 		// star_11
		new SPRSpriteInfo(0, 0, new Vector2( 0.6171875f, 0.5898438f ), new Vector2( 0.8164063f, 0.390625f ), 102, 102, new Vector2( 1f, 1f )), 		// star_12
	};
}
