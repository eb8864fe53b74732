using UnityEngine;

/// <summary>
/// Static item tables: what each item is, what using, giving or equipping it costs, and the names
/// and image the game shows for it.
/// </summary>
public static class ItemDataScript
{
	public enum ItemID
	{
		I_None,
		I_Bread,
		I_Chest,
		I_GoldBag,
		I_LongSaber,
		I_Riffle
	}

	public enum Type
	{
		Item,
		Accessory,
		Container,
		Drink,
		Food,
		Gold,
		Weapon
	}

	/// <summary>
	/// Three entries per Type value in the order English, Japanese, French, like AllTextScript.
	/// </summary>
	static string[] TypeName = new string[]{
		"Item", "アイテム", "Objet",
		"Accessory", "アクセサリー", "Accessoire",
		"Container", "コンテナ", "Conteneur",
		"Drink", "飲み物", "Boisson",
		"Food", "食べ物", "Nourriture",
		"Gold", "ゴールド", "Or",
		"Weapon", "武器", "Arme"
	};

	public struct ItemData
	{
		public ItemID ID;
		public string[] Name;
		public string[] Profile;
		public Type Type;
		public string PrefabName;
		public int ApNeeded;
		public int Range;
		public int Image;
		public int Value;
		public int[] Attribute;
		public bool CanBeUsedWhenDead;
		public bool TwoHands;
		public Quaternion QinHand;

		/// <summary>
		/// Texts are given in the language order English, Japanese, French; a profile has at most
		/// two lines split by '@'. attribute holds the bonuses in the order AWR, DEF, DEX, HP, INT,
		/// LUK, SPD, STH, STR that CharacterGameScript.GoUseItem reads.
		/// </summary>
		public ItemData(ItemID id, string name_en, string name_jp, string name_fr, string profile_en, string profile_jp, string profile_fr, Type type, string prefab, int apneeded, int range, int image, int value, int[] attribute, bool usedwhendead, bool twohands, Quaternion qinhand)
		{
			ID = id;
			Name = new string[] { name_en, name_jp, name_fr };
			Profile = new string[] { profile_en, profile_jp, profile_fr };
			this.Type = type;
			PrefabName = prefab;
			ApNeeded = apneeded;
			Range = range;
			Image = image;
			Value = value;
			Attribute = attribute;
			CanBeUsedWhenDead = usedwhendead;
			TwoHands = twohands;
			QinHand = qinhand;
		}
	}

	// Image is the cell of the 8 x 8 items sheet (SPR_all_items). The gold bag's value is one coin,
	// and the chest's value of -1 shows as "??" since its content is not known. The long saber's
	// and the rifle's attacks are listed in AttackDataScript.
	public static ItemData[] Items = new ItemData[]{
		new ItemData(ItemID.I_None, "", "", "", "", "", "", Type.Item, null, 0, 0, 63, 0, new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 }, false, false, Quaternion.identity),
		new ItemData(ItemID.I_Bread, "Bread", "パン", "Pain", "A loaf of fresh bread.@Restores 40 HP.", "焼きたてのパン@HPを40回復する", "Un pain tout frais.@Rend 40 PV.", Type.Food, "Bread", 2, 3, 0, 5, new int[] { 0, 0, 0, 40, 0, 0, 0, 0, 0 }, false, false, Quaternion.identity),
		new ItemData(ItemID.I_Chest, "Chest", "宝箱", "Coffre", "Left behind by a fallen fighter.@Walk on it to open it.", "倒れた者が残した宝箱@上を歩くと開く", "Laissé par un combattant tombé.@Marchez dessus pour l'ouvrir.", Type.Container, "Chest", 0, 0, 1, -1, new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 }, false, false, Quaternion.identity),
		new ItemData(ItemID.I_GoldBag, "Gold Bag", "金貨袋", "Sac d'or", "A bag of gold coins.", "金貨の入った袋", "Un sac de pièces d'or.", Type.Gold, "GoldBag", 1, 4, 2, 1, new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 }, false, false, Quaternion.identity),
		new ItemData(ItemID.I_LongSaber, "Long Saber", "ロングサーベル", "Sabre Long", "A long cavalry saber.@One-handed sword.", "騎兵の長いサーベル@片手で持つ剣", "Un long sabre de cavalerie.@Epée à une main.", Type.Weapon, "LongSaber", 2, 2, 3, 120, new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 }, false, false, Quaternion.identity),
		new ItemData(ItemID.I_Riffle, "Rifle", "ライフル", "Fusil", "A musket rifle.@Two-handed, shoots from afar.", "マスケット銃@両手で持ち、遠くから撃つ", "Un fusil à mousquet.@A deux mains, tire de loin.", Type.Weapon, "Rifle", 3, 2, 4, 250, new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 }, false, true, Quaternion.identity)
	};

	static int GetIndex(ItemID id)
	{
		for (int i = 0; i < Items.Length; ++i)
		{
			if (Items[i].ID == id) return i;
		}
		// An id without an entry reads the I_None entry.
		return 0;
	}

	public static Type GetType(ItemID id)
	{
		return Items[GetIndex(id)].Type;
	}

	/// <summary>
	/// The item type's name in the current language.
	/// </summary>
	public static string GetTypeS(ItemID id)
	{
		return TypeName[(int)Items[GetIndex(id)].Type * 3 + GameController.CurrentLanguage];
	}

	/// <summary>
	/// Null for I_None, which has no 3D model.
	/// </summary>
	public static string GetPrefabName(ItemID id)
	{
		return Items[GetIndex(id)].PrefabName;
	}

	/// <summary>
	/// AP spent to use, give or equip the item.
	/// </summary>
	public static int GetApNeeded(ItemID id)
	{
		return Items[GetIndex(id)].ApNeeded;
	}

	/// <summary>
	/// How many cells in a line the item can be thrown or handed on.
	/// </summary>
	public static int GetRange(ItemID id)
	{
		return Items[GetIndex(id)].Range;
	}

	public static string GetName(ItemID id)
	{
		return Items[GetIndex(id)].Name[GameController.CurrentLanguage];
	}

	public static int GetImage(ItemID id)
	{
		return Items[GetIndex(id)].Image;
	}

	/// <summary>
	/// Value of one item in gold.
	/// </summary>
	public static int GetValue(ItemID id)
	{
		return Items[GetIndex(id)].Value;
	}

	public static string GetProfile(ItemID id)
	{
		return Items[GetIndex(id)].Profile[GameController.CurrentLanguage];
	}

	/// <summary>
	/// Copies the nine attribute bonuses (AWR, DEF, DEX, HP, INT, LUK, SPD, STH, STR) into R.
	/// </summary>
	public static void GetAttribute(ItemID id, ref int[] R)
	{
		int n = GetIndex(id);
		for (int i = 0; i < 9; ++i)
		{
			R[i] = Items[n].Attribute[i];
		}
	}

	public static bool GetCanBeUsedWhenDead(ItemID id)
	{
		return Items[GetIndex(id)].CanBeUsedWhenDead;
	}

	public static bool Get2HandsWeapon(ItemID id)
	{
		return Items[GetIndex(id)].TwoHands;
	}

	/// <summary>
	/// Rotation of the weapon model in the hand: after the right hand's rotation for a one-handed
	/// weapon, after the right-to-left hand direction for a two-handed one.
	/// </summary>
	public static Quaternion GetQinHand(ItemID id)
	{
		return Items[GetIndex(id)].QinHand;
	}
}
