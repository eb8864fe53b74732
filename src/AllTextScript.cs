/*
 * Looks up interface text in one of three languages: translation holds three strings per TXT
 * value, and Get reads entry TXT * 3 + GameController.CurrentLanguage.
 */
using UnityEngine;

public static class AllTextScript
{
	/// <summary>
	/// Trailing numbers give the ordinal of each line's first value. Every value needs exactly
	/// three strings in translation, in the same order, or every later lookup shifts.
	/// </summary>
	public enum TXT
	{
		STORY_MODE, TARGET_SELECTION_MODE, ATTACK_SELECTION_MODE, MOVE_MODE, // 0
		BATTLE_MODE, ITEMS_TARGET_SELECTION_MODE, ITEMS_SELECTION_MODE, INSPECTION_MODE, // 4
		STATUS_MODE, CONDITION_MODE, OK, SKIP, CAMERA, SELECT, BACK, CONTINUE, // 8
		HAD_SOME_DELICIOUS_DRINKS, HAD_SOME_DELICIOUS_FOOD, CANNOT_CARRY_MORE_ITEMS, NO_TARGET_IN_RANGE, // 16
		MENU_MOVE, MENU_ATTACK, MENU_ITEM, MENU_STATUS, MENU_END, // 20
		/// <summary>
		/// DICE1 and DICE2 hold sentence pieces with their own spaces, for joining with other text.
		/// </summary>
		DICE1, DICE2, USE, GIVE, GIVEx5, GIVEx10, EQUIP, TUTORIAL
	}

	/// <summary>
	/// Each group of three is English, Japanese, French, so CurrentLanguage 0, 1 and 2 select
	/// those; line wrapping is free, as the STATUS and END groups sharing lines show.
	/// </summary>
	static string[] translation = new string[]{
		"Story Mode", "ストーリーモード", "Mode Histoire",
		"Target Selection Mode", "ターゲットセレクションモード", "Mode Selection Cible",
		"Attack Selection Mode", "アタックセレクションモード", "Mode Selection Attaque",
		"Move Mode", "ムーヴモード", "Mode Deplacement",
		"Battle Mode", "バトルモード", "Mode Bataille",
		"Items Target Selection Mode", "アイテムターゲットセレクションモード", "Mode Selection Cible",
		"Items Selection Mode", "アイテムセレクションモード", "Mode Selection Objet",
		"Inspection Mode", "インスペクションモード", "Mode Inspection",
		"Status Mode", "ステータスモード", "Mode Information",
		"Conditions Mode", "コンディションモード", "Mode Conditions",
		"Ok", "Ok", "Ok",
		"Skip", "スキップ", "Passer",
		"Camera", "カメラ", "Camera",
		"Select", "選択", "Choisir",
		"Back", "戻る", "Retour",
		"Continue", "コンティニュー", "Continuer",
		"HAD SOME DELICIOUS DRINKS!", "美味しい飲み物いっぱい飲んだ！", "J'AI BIEN BU!",
		"HAD SOME DELICIOUS FOOD!", "お腹いっぱい食べた！", "J'AI BIEN MANGE!",
		"CANNOT CARRY MORE ITEMS!", "これ以上アイテムを持てません", "NE PEUT PORTER PLUS D'OBJET!",
		"NO TARGET IN RANGE!", "可能なターゲットはいません", "PAS DE CIBLE POSSIBLE!",
		"MOVE", "移動", "DEPLACER",
		"ATTACK", "アタック", "ATTAQUER",
		"ITEM", "アイテム", "OBJETS",
		"STATUS", "ステータス",
		"INFO", "END", "終了", "TERMINER",
		" must throw ", "はアクションブレイークを避けるため", " doit faire ",
		" or more to avoid the Action Break Attack", "以上出す必要がある", ", ou plus, pour éviter une Action Break Attaque",
		"USE", "使う", "UTILISER",
		"GIVE", "譲る", "DONNER",
		"GIVEx5", "譲るx5", "DONNERx5",
		"GIVEx10", "譲るx10", "DONNERx10",
		"EQUIP", "使う", "S'EQUIPPER",
		"Tutorial", "Tutorial", "Tutoriel"
	};

	public static string Get(TXT t)
	{
		// OK is value 10, so Get(TXT.OK) reads entry 30 plus the language index.
		int T = (int)t;
		T *= 3;
		T += GameController.CurrentLanguage;
		return translation[T];
	}
}
