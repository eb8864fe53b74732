/*
 * Runs once before each player turn, visiting one board unit per frame. It counts down the
 * soul-fighter turns of units waiting dead and removes those whose count reaches zero or whose
 * state is Over. After the last unit it checks for game over or starts the player turn.
 * CurrentBoardIndex, Phase and RemoveBattle carry the scan across frames. Phase 1 pauses the scan
 * while GameBusyCpt runs down from 2.0 during a removal animation.
 */
using UnityEngine;

public static class PHASE_pre_turn
{
	static int CurrentBoardIndex = 0;
	static int Phase;
	static bool RemoveBattle;

	/// <summary>
	/// The game is lost when C_Leandre is missing from GameCharacters (negative index) or is dead.
	/// </summary>
	public static bool CheckGameOverCondition()
	{
		int charaIndex;

		charaIndex = GameScript.FindGameCharacters(CharacterDataScript.CharacterID.C_Leandre);
		if (charaIndex < 0)
			return (true);
		if (GameScript.GameCharacters[charaIndex].IsDead == true)
			return (true);
		return (false);
	}
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_pre_turn;
		TurnBarScript.YDestTurnBar = -300.0f;
		GridScript.ResetGrid(0);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
		GridScript.ShowCursor(false);
		CurrentBoardIndex = 0;
		Phase = 0;
		RemoveBattle = false;
	}

	public static void Update(float dt)
	{
		CharacterGameScript TheScriptGame;
		int idx;

		if (Phase == 0)
		{
			if (CurrentBoardIndex >= GameScript.TotalBoardUnit)
			{
				if (CheckGameOverCondition() == true)
					PHASE_game_over.Start();
				else
					PHASE_player_turn.Start();
			}
			else
			{
				TheScriptGame = GameScript.BoardUnit[CurrentBoardIndex].GameChara3D.GetComponent<CharacterGameScript>();
				idx = GameScript.BoardUnit[CurrentBoardIndex].GameCharacterInstanceIndex;
				RemoveBattle = false;
				// Example: SoulfighterTurn 2 drops to 1 and the counter object is rebuilt; at 1 it
				// drops to 0, the removal animation starts with the cursor on that unit, and phase
				// 1 defers the actual removal.
				if (TheScriptGame.Etat == CharacterGameScript.State.WaitingDead && GameScript.GameCharacters[idx].SoulfighterTurn > 0)
				{
					GameScript.GameCharacters[idx].SoulfighterTurn--;
					if (GameScript.GameCharacters[idx].SoulfighterTurn > 0)
						TheScriptGame.BuildSoulfighterTurnObj(false);
					else
					{
						TheScriptGame.GoRemoveDead();
						RemoveBattle = true;
						GameScript.CurrentBoardUnitSelected = CurrentBoardIndex;
						GridScript.SetCursor(GameScript.BoardUnit[CurrentBoardIndex].XCase, GameScript.BoardUnit[CurrentBoardIndex].ZCase);
						GameScript.GameBusyCpt = 2.0f;
						Phase = 1;
					}
				}
				// Units in the Over state are removed at once and the busy timer is cleared.
				if (TheScriptGame.Etat == CharacterGameScript.State.Over)
				{
					GameScript.GameBusyCpt = 0.0f;
					GameScript.RemoveFromBattle(CurrentBoardIndex);
					RemoveBattle = true;
				}
				// After a removal the index is not advanced, so the same slot is examined again on
				// a later frame.
				if (RemoveBattle == false)
					CurrentBoardIndex++;
			}
		}
		// This can run in the same frame that phase 0 switched to it.
		if (Phase == 1)
		{
			GameScript.MoveCameraGame(dt, true, 2.0f, 2.0f);
			GridScript.DrawGrid(dt);
			if (GameScript.GameBusyCpt <= 0)
			{
				Phase = 0;
				GridScript.ShowCursor(false);
				// Completes the removal started in phase 0, only once the busy time has expired.
				if (RemoveBattle == true)
				{
					GameScript.RemoveFromBattle(CurrentBoardIndex);
					RemoveBattle = false;
				}
			}
		}
	}
}
