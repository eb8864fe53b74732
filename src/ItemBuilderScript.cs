using UnityEngine;


/// <summary>
/// Holds the item action being built: the carried item picked in the items window, what is done
/// with it, who does it and on which cell, with its range, its AP cost and its target indicators.
/// </summary>
public static class ItemBuilderScript
{
	public enum Action
	{
		USE,
		EQUIP,
		GIVE,
		GIVEx5,
		GIVEx10
	}
	
	public static ItemDataScript.ItemID TheID = ItemDataScript.ItemID.I_None;
	public static Action Current_ItemAction;
	
	public static int IndexBoardUnit_from, indexBoardUnit_to;
	public static int Current_IndexItemCarry = -1;
	public static int Current_ItemCarryNb = 1;
	public static int ApNeeded;
	public static int MaximumRange;
	public static int XCase_to, ZCase_to;
	
	static GameObject TheRing = null;
	static ArrowIndicatorScript ArrowScript = null;
	
	/// <summary>
	/// The target is a cell; the unit standing on it (or -1 when it is empty) receives the item.
	/// </summary>
	public static void SetTarget(int boardunit, int x, int z)
	{
		IndexBoardUnit_from = boardunit;
		XCase_to = x;
		ZCase_to = z;
		indexBoardUnit_to = GridScript.CurrentGrid[x, z].Occupied;
	}
	
	/// <summary>
	/// Takes the item from the carried slot chosen in the items window and reads its range and AP
	/// cost. SetTarget must have set the acting unit first.
	/// </summary>
	public static void CalculMaximumRangeAndApNeeded()
	{
		int gci = GameScript.BoardUnit[IndexBoardUnit_from].GameCharacterInstanceIndex;
		
		TheID = ItemDataScript.ItemID.I_None;
		if (Current_IndexItemCarry >= 0)
		{
			TheID = GameScript.GameCharacters[gci].CarryItemsID[Current_IndexItemCarry];
		}
		MaximumRange = ItemDataScript.GetRange(TheID);
		ApNeeded = ItemDataScript.GetApNeeded(TheID);
	}
	
	public static void ResetItemsIndicators()
	{
		if (TheRing != null)
		{
			TheRing.SetActive(false);
		}
		TheRing = null;
		if (ArrowScript != null)
		{
			ArrowScript.Reset();
			ArrowScript.gameObject.SetActive(false);
			ArrowScript = null;
		}
	}
	
	// Set the indicators of target for item: Ring on the target cell, Arrow from the unit to it
	public static void SetItemsIndicators(int indexboardunit_from, int x, int z)
	{
		ResetItemsIndicators();
		int xfrom = GameScript.BoardUnit[indexboardunit_from].XCase;
		int zfrom = GameScript.BoardUnit[indexboardunit_from].ZCase;
		Vector3 posfrom = GridScript.CurrentGrid[xfrom, zfrom].Center;
		Vector3 posto = GridScript.CurrentGrid[x, z].Center;
		
		// Make the ring
		TheRing = GameController.GetRingFromPool(posto, new Color(1f, 0.8f, 0.2f, 1f));
		
		// Make the arrow, unless the unit targets its own cell
		if (xfrom != x || zfrom != z)
		{
			GameObject goarrow = GameController.GetArrowIndicatorFromPool(posfrom + new Vector3(0,1,0), posto + new Vector3(0,1,0), 0.5f, new Color(1f, 0.8f, 0.2f, 1f));
			if (goarrow != null)
			{
				ArrowScript = goarrow.GetComponent<ArrowIndicatorScript>();
			}
		}
	}
}
