using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Builds the selected unit's attack list, records the attacks the player picks, and collapses
/// picked combos into super attacks.
/// </summary>
public static class AttackBuilderScript
{
	public static int MaximumRange;
	static public int TotalAttackPossible = 0;
	
	public static int IndexBoardUnit_from, indexBoardUnit_to;
	public static int CurrentRangeBetweenTarget;
	public static int OriginalOrientationFrom;
	public static int TotalAttackSelected = 0;
	static public int[] ListPossibleAttackID = new int[64];
	static public int[] ListSelectedAttackID = new int[5];
	
	static GameObject TheRing = null;
	static ArrowIndicatorScript ArrowScript = null;
	public static void SetTarget(int from, int to)
	{
		IndexBoardUnit_from = from;
		indexBoardUnit_to = to;
		int xfrom = GameScript.BoardUnit[from].XCase;
		int zfrom = GameScript.BoardUnit[from].ZCase;
		int xto = GameScript.BoardUnit[to].XCase;
		int zto = GameScript.BoardUnit[to].ZCase;
		// Manhattan distance in grid cells; for example, (1,2) to (4,0) gives 3 + 2 = 5.
		CurrentRangeBetweenTarget = Mathf.Abs(xfrom - xto) + Mathf.Abs(zfrom - zto);
	}
	
	public static void ResetAttackIndicators()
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

    // Set the indicators of target for attack: Arrow and Ring
	public static void SetAttackIndicators(int indexboardunit_from, int indexboardunit_to)
	{
		ResetAttackIndicators();
		Vector3 posfrom = GridScript.CurrentGrid[GameScript.BoardUnit[indexboardunit_from].XCase, GameScript.BoardUnit[indexboardunit_from].ZCase].Center;
		Vector3 posto = GridScript.CurrentGrid[GameScript.BoardUnit[indexboardunit_to].XCase, GameScript.BoardUnit[indexboardunit_to].ZCase].Center;

		// ResetAttackIndicators has just set TheRing to null, so this branch always takes a ring
		// from the pool.
		if (TheRing == null)
		{
			// Make the ring
			TheRing = GameController.GetRingFromPool(posto, new Color(1f, 0.2f, 0f, 1f));
		}
		else
		{
			// Just move the ring
			TheRing.transform.position = posto;
		}
		
		// Make the arrow
		if (ArrowScript != null)
		{
			ArrowScript.Reset();
			ArrowScript.gameObject.SetActive(false);
			ArrowScript = null;
		}
		GameObject goarrow = GameController.GetArrowIndicatorFromPool(posfrom + new Vector3(0,1,0), posto + new Vector3(0,1,0), 0.5f, new Color(1f, 0.2f, 0f, 1f));
		ArrowScript = goarrow.GetComponent<ArrowIndicatorScript>();
	}
	
	/// <summary>
	/// Largest range among the free attacks and the attacks of the current weapon, without checking
	/// AP. The result is 0 if none match.
	/// </summary>
	public static void CalculMaximumRangeNoAPCheck(int cbi)
	{
		int gci;
		int currentWeapon;
		gci = GameScript.BoardUnit[cbi].GameCharacterInstanceIndex;
		currentWeapon = GameScript.GameCharacters[gci].CurrentWeaponIndex;
		
		MaximumRange = 0;
		// foot and weapon range
		for (int i = 0; i < AttackDataScript.Attacks.Length; ++i)
		{
			bool Ok = false;
			
			// must have the item
			if (currentWeapon >=0 && AttackDataScript.Attacks[i].ItemId == GameScript.GameCharacters[gci].CarryItemsID[currentWeapon])
			{
				Ok = true;
			}
			
			// all the free attack
			if (AttackDataScript.Attacks[i].ItemId == ItemDataScript.ItemID.I_None)
			{
				Ok = true;
			}
			
			// this attack OK
			if (Ok)
			if (AttackDataScript.Attacks[i].Range > MaximumRange)
			{
				MaximumRange = AttackDataScript.Attacks[i].Range;
			}
		}
	}
	
	/// <summary>
	/// Same as CalculMaximumRangeNoAPCheck, but only counts attacks the unit can pay for with its
	/// current AP.
	/// </summary>
	public static void CalculMaximumRange(int cbi)
	{
		int gci;
		int AP;
		int currentWeapon;
		
		gci = GameScript.BoardUnit[cbi].GameCharacterInstanceIndex;
		AP = GameScript.GameCharacters[gci].AP;
		currentWeapon = GameScript.GameCharacters[gci].CurrentWeaponIndex;
		MaximumRange = 0;
		
		// calcul of the maximum range
		for (int i = 0; i < AttackDataScript.Attacks.Length; ++i)
		{
			bool Ok = false;
			
			// must have the item
			if (currentWeapon >=0 && AttackDataScript.Attacks[i].ItemId == GameScript.GameCharacters[gci].CarryItemsID[currentWeapon])
			{
				Ok = true;
			}
			
			// all the free attack
			if (AttackDataScript.Attacks[i].ItemId == ItemDataScript.ItemID.I_None)
			{
				Ok = true;
			}
			
			// this attack OK
			if (Ok)
			if (AttackDataScript.Attacks[i].Range > MaximumRange)
			if (AP >= AttackDataScript.Attacks[i].ApNeeded)
			{
				MaximumRange = AttackDataScript.Attacks[i].Range;
			}
		}
	}
	
    // Add to the selected attack ID, so we will know the number of attack we make and  which one
	public static void AddAttackSelected(int index)
	{
		// There is no bound check here; the caller must keep TotalAttackSelected below 5.
		ListSelectedAttackID[TotalAttackSelected] = ListPossibleAttackID[index];
		TotalAttackSelected++;
	}
	
	/// <summary>
	/// Adds only plain attacks for this item, up to 64. Super attacks are never listed directly;
	/// they only appear when CheckForSuperAttack collapses a combo.
	/// </summary>
	public static void AddAttack(ItemDataScript.ItemID id)
	{
		for (int i = 0; i < AttackDataScript.Attacks.Length; ++i)
		{
			if (AttackDataScript.Attacks[i].ItemId == id)
			if (AttackDataScript.Attacks[i].SuperAttackID == AttackDataScript.SuperAttack.None)
			if (TotalAttackPossible < 64)
			{
				ListPossibleAttackID[TotalAttackPossible++] = i;
			}
		}
	}

    // Get the possible attack for the chara unit (Based of the weapon he carry at this moment)
	public static void BuildListAttack()
	{
		TotalAttackPossible = 0;
		TotalAttackSelected = 0;
		
		// No weapon attack
		AddAttack(ItemDataScript.ItemID.I_None);
		
		int GCI = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;

		if (GameScript.GameCharacters[GCI].CurrentWeaponIndex >= 0)
		{
			AddAttack(GameScript.GameCharacters[GCI].CarryItemsID[GameScript.GameCharacters[GCI].CurrentWeaponIndex]);
		}
	}
	
	/// <summary>
	/// If the selected attacks starting at start match sa's combo names in order, replaces them
	/// with new_id and returns true.
	/// </summary>
	static bool SuperAttackOK(AttackDataScript.SuperAttack sa, int start, int new_id)
	{
		// Find the index in our SuperData
		int lookupid;
		// sa must exist in SuperAttacks for this lookup to stop.
		for (lookupid = 0; AttackDataScript.SuperAttacks[lookupid].SuperAttackID != sa; ++lookupid);
		
		// Count member in name
		int namecount = 0;
		// Null names shorten the combo, which can hold up to 4 attacks.
		for (int i = 0; i < 4; ++i)
		{
			if (AttackDataScript.SuperAttacks[lookupid].ListeName[i] != null)
			{
				namecount++;
			}
		}
		
		// some quick check before entering loop
		if (start+namecount > TotalAttackSelected) return false;
		
		// iterate through the good selected group
		for (int i = 0; i < namecount; ++i)
		{
			int id = ListSelectedAttackID[start+i];
			if (!AttackDataScript.Attacks[id].Name.Equals(AttackDataScript.SuperAttacks[lookupid].ListeName[i]))
			{
				return false;
			}
		}
		// In fact it is ok, we found a super attack, replace the selected group by it
		ListSelectedAttackID[start] = new_id;
		start++;
		namecount--;
		for(; namecount > 0; --namecount)
		{
			for (int i = start; i < TotalAttackSelected-1; ++i)
			{
				ListSelectedAttackID[i] = ListSelectedAttackID[i+1];
			}
			TotalAttackSelected--;
		}
	
		
		return true;
	}
	
	static bool CheckForSuperAttackAtIndex(int start)
	{
		// iterate through our attacks
		for(int i = 0; i < AttackDataScript.Attacks.Length; ++i)
		{
			AttackDataScript.SuperAttack sa = AttackDataScript.Attacks[i].SuperAttackID;
			if (sa != AttackDataScript.SuperAttack.None)
			if (SuperAttackOK(sa, start, i))
			{
				return true;
			}
		}
		return false;
	}
	
    // check if the attack selected have a super attack associated
	public static void CheckForSuperAttack()
	{
		// Scanning restarts at 0 after each replacement, because the shorter list can form a new
		// match earlier. Each replacement of a combo longer than one attack shortens the list.
		int i = 0;
		while(i < TotalAttackSelected)
		{
			// iterate through the List of selected attacks
			if (CheckForSuperAttackAtIndex(i))
			{
				// a super attack has been found, restart
				i = 0;
			}
			else
			{
				i++;
			}
		}
	}
}
