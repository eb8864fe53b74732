/*
 * Declares an eight-entry SPRSpriteInfo table identical, value for value, to the one in
 * titleSpriteInfo, reached through this class's own spriteInfo field.
 */
using UnityEngine;

public class titlefrSpriteInfo {
	/// <summary>
	/// This is a separate array, so changing an entry here leaves the titleSpriteInfo table
	/// unchanged, and a change meant for both must be made in each. The last four entries differ
	/// from the first four in their first argument. For three of them, the first component of each
	/// Vector2 also differs.
	/// </summary>
	public static SPRSpriteInfo[] spriteInfo = {
		new SPRSpriteInfo(0, 0, new Vector2(0.001953125f,0.9980469f), new Vector2(0.8105469f,0.765625f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(0, 0, new Vector2(0.00390625f,0.7636719f), new Vector2(0.8125f,0.53125f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(0, 0, new Vector2(0.00390625f,0.5292969f), new Vector2(0.8125f,0.296875f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(0, 0, new Vector2(0.00390625f,0.2949219f), new Vector2(0.8125f,0.0625f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(1, 0, new Vector2(0.001953125f,0.9980469f), new Vector2(0.8105469f,0.765625f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(1, 0, new Vector2(0.001953125f,0.7636719f), new Vector2(0.8105469f,0.53125f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(1, 0, new Vector2(0.001953125f,0.5292969f), new Vector2(0.8105469f,0.296875f), 828, 238, new Vector2(413f, 115f)),
		new SPRSpriteInfo(1, 0, new Vector2(0.001953125f,0.2949219f), new Vector2(0.8105469f,0.0625f), 828, 238, new Vector2(413f, 115f))
	};
}
