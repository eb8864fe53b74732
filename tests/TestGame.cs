using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the game the way the player does and drives it with the player's own commands.
public class TestGame
{
	public readonly StringWriter Log = new StringWriter();
	public readonly Player Player;

	public TestGame()
	{
		Player = new Player(Log);
	}

	public TestGame Run(params string[] commands)
	{
		foreach (string c in commands) Player.Command(c);
		return this;
	}

	// Runs frames until the battle phase is reached; fails after max frames.
	public TestGame Until(GameScript.GamePhaseMode phase, int max = 3000)
	{
		for (int i = 0; i < max && GameScript.GamePhase != phase; i++) Player.Frames(1);
		if (GameScript.GamePhase != phase) throw new Exception("never reached " + phase + ", at " + GameScript.GamePhase + "\n" + Log);
		return this;
	}

	public static GameScript.GameCharacterInstance Unit(int boardunit)
	{
		return GameScript.GameCharacters[GameScript.BoardUnit[boardunit].GameCharacterInstanceIndex];
	}

	// The music clip playing, if any.
	public static AudioClip Music()
	{
		foreach (AudioSource a in GameController.AudioSourceMusic) if (a.isPlaying) return a.clip;
		return null;
	}

	// Whether the text is among the messages showing.
	public static bool MessageShown(AllTextScript.TXT t)
	{
		FieldInfo f = typeof(MessageScript).GetField("AllMessages", BindingFlags.NonPublic | BindingFlags.Static);
		foreach (MessageScript.MessageData m in (MessageScript.MessageData[])f.GetValue(null))
		{
			if (m.delay > 0 && m.type == MessageScript.Type.TextMessage && m.Message == AllTextScript.Get(t)) return true;
		}
		return false;
	}

	// Boot, the logo skipped, the language circle at x (278 English, 636 French, 1016 Japanese), the
	// opening skipped: the title.
	public static TestGame Title(int languageX = 278)
	{
		return new TestGame().Run("frames 30", "click 640 360", "frames 60", "click " + languageX + " 524", "frames 60",
			"click 640 360", "frames 150");
	}

	// NEW GAME, the opening cutscene skipped, the conditions closed: Leandre's turn.
	public static TestGame Battle()
	{
		return Title().Run("click 640 390").Until(GameScript.GamePhaseMode.PHASE_event)
			.Run("frames 60", "rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_show_conditions)
			.Run("frames 150", "click 640 400").Until(GameScript.GamePhaseMode.PHASE_player_unit_turn);
	}
}
