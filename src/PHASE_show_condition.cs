/*
 * Shows the battle's title, victory and defeat texts, then starts the pre-turn phase.
 * SetConditions keeps only the texts given for the current language, so it can be called once per
 * language before Start. Start initialises every board unit and item and starts a fade from opaque
 * black. It also sets the shader clipping heights, takes three rats from the pool and enables
 * bloom.
 */
using UnityEngine;

public static class PHASE_show_condition
{
	static string VictoryCondition = string.Empty;
	static string DefeatCondition = string.Empty;
	static string TitleConditions = string.Empty;

	public static void SetConditions(string title, string victory, string defeat, int lang)
	{
		// Calls for any other language leave the stored texts untouched.
		if (lang != GameController.CurrentLanguage)
			return;
		TitleConditions = title;
		VictoryCondition = victory;
		DefeatCondition = defeat;
	}

	public static void Start()
	{
		for (int i = 0; i < GameScript.TotalBoardUnit; i++)
			GameScript.StartInitCharacter(i);
		for (int i = 0; i < GameScript.TotalBoardItem; i++)
			GameScript.StartInitItem(i, new Vector3(0, 1.0f, 0), 0);

		GameController.ColorFade = new Color(0, 0, 0, 1);
		GameController.SpeedFade = -2.0f;

		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_show_conditions;
		ShowConditionsScript.Init(TitleConditions, VictoryCondition, DefeatCondition);
		MusicManagerScript.ChangeMood(MusicManagerScript.Mood.TensionFast, true);

		Shader.SetGlobalFloat("_MinimumY", GameScript.CameraShaderClipperMinimumY);
		Shader.SetGlobalFloat("_MinimumY2", GameScript.CameraShaderClipperMinimumY2);
		GameController.GetRatFromPool();
		GameController.GetRatFromPool();
		GameController.GetRatFromPool();

		TaltevelBloomScript bloom = GameController.TheCamera.GetComponent<TaltevelBloomScript>();
		bloom.enabled = true;
	}

	public static void Update(float dt)
	{
		GameScript.MoveCameraIntroMode(dt);
		// The phase ends on the first frame ShowConditionsScript.Update reports true.
		if (ShowConditionsScript.Update(dt) == true)
		{
			PHASE_pre_turn.Start();
		}
	}
}
