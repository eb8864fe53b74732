using UnityEngine;

/// <summary>
/// Static character tables. Each entry gives the base attributes a new game character gets from
/// FillBaseAttribute, and the names, faces and prefab the game shows for it.
/// </summary>
public static class CharacterDataScript
{
	public enum CharacterID
	{
		C_Unknown,
		C_Captain,
		C_Leandre,
		C_Soldier
	}

	public enum Side
	{
		Friend = 0,
		Enemy,
		Unknown
	}

	public enum Type
	{
		Human
	}

	public struct CharacterData
	{
		public CharacterID ID;
		public string[] Name;
		public string[] ClassName;
		public Side Side;
		public Type Type;
		public string PrefabName;
		public int Face;
		public int BigFace;
		public int BaseAP;
		public int MovCostAP;
		public float GridMinimumY;
		public bool BackToLife;
		public int HP;
		public int STR, DEF, DEX, INT, LUK, STH, AWR, SPD;
		public int[] XpWeapon;

		/// <summary>
		/// Names are given in the language order English, Japanese, French. xpweapon follows
		/// AttackDataScript.Category: Gun, Hallbard, Fist, Knife, Magic, Sword, Axe.
		/// </summary>
		public CharacterData(CharacterID id, string name_en, string name_jp, string name_fr, string class_en, string class_jp, string class_fr, Side side, Type type, string prefab, int face, int bigface, int baseap, int movcostap, float gridminy, bool backtolife, int hp, int str, int def, int dex, int intel, int luk, int sth, int awr, int spd, int[] xpweapon)
		{
			ID = id;
			Name = new string[] { name_en, name_jp, name_fr };
			ClassName = new string[] { class_en, class_jp, class_fr };
			this.Side = side;
			this.Type = type;
			PrefabName = prefab;
			Face = face;
			BigFace = bigface;
			BaseAP = baseap;
			MovCostAP = movcostap;
			GridMinimumY = gridminy;
			BackToLife = backtolife;
			HP = hp;
			STR = str;
			DEF = def;
			DEX = dex;
			INT = intel;
			LUK = luk;
			STH = sth;
			AWR = awr;
			SPD = spd;
			XpWeapon = xpweapon;
		}
	}

	// Leandre is the hero on the player's side; the battle is lost when he falls, and as a soul
	// fighter he waits as a soul when his HP reaches 0. The police (captain and soldiers) are the
	// enemies and leave a chest when they die. Unknown is the voice behind the door and has no
	// prefab.
	public static CharacterData[] Characters = new CharacterData[]{
		new CharacterData(CharacterID.C_Unknown, "???", "???", "???", "???", "???", "???", Side.Unknown, Type.Human, null, 3, 3, 3, 1, 1.8f, false, 50, 20, 20, 20, 20, 20, 10, 10, 50, new int[] { 0, 0, 0, 0, 0, 0, 0 }),
		new CharacterData(CharacterID.C_Captain, "Captain", "キャプテン", "Capitaine", "Police Captain", "警察隊長", "Capitaine de police", Side.Enemy, Type.Human, "Captain", 1, 1, 4, 1, 1.8f, false, 100, 50, 45, 45, 35, 30, 10, 20, 80, new int[] { 100, 0, 100, 0, 0, 300, 0 }),
		new CharacterData(CharacterID.C_Leandre, "Leandre", "レオンドル", "Léandre", "Innkeeper's Son", "宿屋の息子", "Fils d'aubergiste", Side.Friend, Type.Human, "Leandre", 0, 0, 4, 1, 1.8f, true, 120, 60, 50, 60, 40, 50, 15, 15, 100, new int[] { 100, 0, 200, 0, 0, 150, 0 }),
		new CharacterData(CharacterID.C_Soldier, "Soldier", "兵士", "Soldat", "Policeman", "警官", "Agent de police", Side.Enemy, Type.Human, "Soldier", 2, 2, 3, 1, 1.8f, false, 60, 35, 30, 30, 20, 20, 10, 15, 60, new int[] { 150, 0, 100, 0, 0, 100, 0 })
	};

	static int GetIndex(CharacterID id)
	{
		for (int i = 0; i < Characters.Length; ++i)
		{
			if (Characters[i].ID == id) return i;
		}
		// An id without an entry reads the Unknown entry.
		return 0;
	}

	/// <summary>
	/// Sets the side, type, HP/MAX_HP, the eight attributes, weapon XP and move cost from the
	/// character's table entry. ID must already be set and XpWeapon created (PrepareNewGameData);
	/// CreateGameCharacter then adds the level's HP growth.
	/// </summary>
	public static void FillBaseAttribute(ref GameScript.GameCharacterInstance g)
	{
		int n = GetIndex(g.ID);

		g.SIDE = Characters[n].Side;
		g.TYPE = Characters[n].Type;
		g.HP = g.MAX_HP = Characters[n].HP;
		g.STR = Characters[n].STR;
		g.DEF = Characters[n].DEF;
		g.DEX = Characters[n].DEX;
		g.INT = Characters[n].INT;
		g.LUK = Characters[n].LUK;
		g.STH = Characters[n].STH;
		g.AWR = Characters[n].AWR;
		g.SPD = Characters[n].SPD;
		g.MoveCostAP = Characters[n].MovCostAP;
		for (int w = 0; w < g.XpWeapon.Length; w++)
		{
			g.XpWeapon[w] = Characters[n].XpWeapon[w];
		}
	}

	public static string GetName(CharacterID id)
	{
		return Characters[GetIndex(id)].Name[GameController.CurrentLanguage];
	}

	public static string GetClassName(CharacterID id)
	{
		return Characters[GetIndex(id)].ClassName[GameController.CurrentLanguage];
	}

	/// <summary>
	/// Cell of the 8 x 8 faces sheet (SPR_all_faces); 63 is kept for the dead overlay.
	/// </summary>
	public static int GetFace(CharacterID id)
	{
		return Characters[GetIndex(id)].Face;
	}

	/// <summary>
	/// The N of the "bf" + N portrait texture.
	/// </summary>
	public static int GetBigFaceNumber(CharacterID id)
	{
		return Characters[GetIndex(id)].BigFace;
	}

	/// <summary>
	/// Null when the character has no 3D model; the dialog portrait is "Dialog2D" + this name.
	/// </summary>
	public static string GetPrefabName(CharacterID id)
	{
		return Characters[GetIndex(id)].PrefabName;
	}

	public static int GetBaseAP(CharacterID id)
	{
		return Characters[GetIndex(id)].BaseAP;
	}

	public static int GetBaseMovCostAP(CharacterID id)
	{
		return Characters[GetIndex(id)].MovCostAP;
	}

	/// <summary>
	/// Height of the character above its cell, for the cursor and camera; 1.8 for a person.
	/// </summary>
	public static float GetGridMinimumY(CharacterID id)
	{
		return Characters[GetIndex(id)].GridMinimumY;
	}

	public static bool CanBackToLife(CharacterID id)
	{
		return Characters[GetIndex(id)].BackToLife;
	}
}
