/*
 * Holds the static attack table and the super-attack combos built from it. Each AttackData row
 * gives the item an attack needs, its AP and XP thresholds, its range, motion resource and hit
 * values. SuperAttacks lists the ordered attack names that make up each combo. An attack row whose
 * SuperAttackID is set stands for the result of that combo.
 */
using UnityEngine;

public static class AttackDataScript
{
	public enum Category
	{
		Gun,
		Hallbard,
		Fist,
		Knife,
		Magic,
		Sword,
		Axe
	}
	
	public enum SuperAttack
	{
		None,
		PunchPunchKickKick
	}
	
	public struct AttackData
	{
		public string Name;
		public Category Category;
		public ItemDataScript.ItemID ItemId;
		public int MinimumXP;
		public int ApNeeded;
		public int Range;
		public string MotionFile;
		public float Speed;
		public bool GetClose;
		public int HitValue;
		public int HitNumber;
		public SuperAttack SuperAttackID;
		
		/// <summary>
		/// The arguments come in a different order from the fields: ApNeeded comes before
		/// MinimumXP, and HitNumber before HitValue. The Kick row therefore gets ApNeeded 2,
		/// MinimumXP 300, Range 2, HitNumber 1 and HitValue 10.
		/// </summary>
		public AttackData(string n, Category c, ItemDataScript.ItemID i, int apneeded, int mxp, int range, string motion_file, float speed, bool getclos, int hnumber, int hitvalue, SuperAttack s_attack_id)
		{
			Name = n;
			this.Category = c;
			ItemId = i;
			MinimumXP = mxp;
			Range = range;
			ApNeeded = apneeded;
			MotionFile =  motion_file;
			Speed = speed;
			GetClose = getclos;
			HitValue = hitvalue;
			SuperAttackID = s_attack_id;
			HitNumber = hnumber;
		}
	}

	// Default Attack
	public static AttackData[] Attacks = new AttackData[]{
		new AttackData("Punch", Category.Fist, ItemDataScript.ItemID.I_None, 1, 200, 1, "Punch", 2f, true, 1, 5, SuperAttack.None),
		new AttackData("Kick", Category.Fist, ItemDataScript.ItemID.I_None, 2, 300, 2, "Kick", 1f, true, 1, 10, SuperAttack.None),
		new AttackData("Moon Blow", Category.Fist, ItemDataScript.ItemID.I_None, 6, 250, 1, "MoonBlow", 1.2f, true, 12, 5, SuperAttack.PunchPunchKickKick),
		new AttackData("Slash", Category.Sword, ItemDataScript.ItemID.I_LongSaber, 2, 300, 1, "SwordSlashAttack",  1.2f, true, 1, 15, SuperAttack.None),
		new AttackData("Circle Attack", Category.Sword, ItemDataScript.ItemID.I_LongSaber, 3, 400, 2, "Sword360Attack",  1f, true, 1, 20, SuperAttack.None),
		new AttackData("Jump Attack", Category.Sword, ItemDataScript.ItemID.I_LongSaber, 4, 500, 2, "SwordJumpAttack", 1f, true, 1, 25, SuperAttack.None),
		new AttackData("Quick Shot", Category.Gun, ItemDataScript.ItemID.I_Riffle, 2, 300, 4, "RifleQuickShoot",  0.8f, false, 1, 25, SuperAttack.None),
		new AttackData("Sniper Shot", Category.Gun, ItemDataScript.ItemID.I_Riffle, 3, 400, 4, "RifleSniperShoot",  0.8f, false, 1, 30, SuperAttack.None),
	};
	
	public struct SuperAttackData
	{
		/// <summary>
		/// Holds up to four attack names in order. Unused places are null, and the combo matching
		/// counts only the non-null names.
		/// </summary>
		public string[] ListeName;
		public SuperAttack SuperAttackID;
		public string SkyBox;

		public SuperAttackData(string name1, string name2, string name3, string name4, SuperAttack id, string resource_skybox)
		{
			ListeName = new string[4];
			ListeName[0] = name1;
			ListeName[1] = name2;
			ListeName[2] = name3;
			ListeName[3] = name4;
			SuperAttackID = id;
			SkyBox = resource_skybox;
		}
	}
	public static SuperAttackData[] SuperAttacks = new SuperAttackData[]
	{
		new SuperAttackData("Punch", "Punch", "Kick", "Kick", AttackDataScript.SuperAttack.PunchPunchKickKick, "MoonBlowSB")
	};
	/// <summary>
	/// Searches the list in order. PunchPunchKickKick gives "MoonBlowSB", and an id with no entry,
	/// such as None, falls back to "DefaultSB".
	/// </summary>
	public static string GetSuperAttackSkyBox(SuperAttack id)
	{
		for (int i = 0; i < SuperAttacks.Length; ++i)
		{
			if (SuperAttacks[i].SuperAttackID == id) return SuperAttacks[i].SkyBox;
		}
		return "DefaultSB";
	}
}
