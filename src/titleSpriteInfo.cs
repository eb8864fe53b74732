/*
 * Declares a static table of eight SPRSpriteInfo entries: the first four pass 0 as their first
 * constructor argument, and the last four pass 1.
 */
using UnityEngine;

public class titleSpriteInfo {
	/// <summary>
	/// The array is built once with the class and shared by every reader. Because it is a plain
	/// public static array, any caller can reassign the field or its elements. Within each group of
	/// four, the second component of both Vector2 arguments falls from entry to entry.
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
