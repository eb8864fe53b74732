/*
 * Plays out the item action already set up in ItemBuilderScript. Start charges its action points,
 * starts the matching animation on the acting or target character, and clears the grid and help
 * bar. Update then waits until that character is idle, GameBusyCpt has run out and no async slot
 * is open. It then hands control to the command window on the friendly side, or to the enemy turn
 * otherwise.
 */
using UnityEngine;
using System;

public static class PHASE_player_use_item
{
	public static void Start()
	{
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_player_use_item;
		CharacterGameScript player = GameScript.BoardUnit[ItemBuilderScript.IndexBoardUnit_from].GameChara3D.GetComponent<CharacterGameScript>();
		// The cost comes off the unit at CurrentBoardUnitSelected, not IndexBoardUnit_from, with
		// no lower bound: 10 AP with ApNeeded 3 leaves 7.
		GameScript.GameCharacters[GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex].AP -= ItemBuilderScript.ApNeeded;
		switch (ItemBuilderScript.Current_ItemAction)
		{
			// All three GIVE variants play the same throw animation; the quantity makes no
			// difference here.
			case ItemBuilderScript.Action.GIVE:
			case ItemBuilderScript.Action.GIVEx5:
			case ItemBuilderScript.Action.GIVEx10:
				player.GoThrowItem();
				break;
			case ItemBuilderScript.Action.EQUIP:
				player.GoEquipWeapon();
				CameraCinemaScript.Start(ItemBuilderScript.IndexBoardUnit_from,
					CameraCinemaScript.CineMode.Equipe_Weapon, 32.0f, true, false);
				break;
			case ItemBuilderScript.Action.USE:
				// USE animates the target unit at indexBoardUnit_to, but the item transfer is
				// keyed on the source unit's character instance.
				CharacterGameScript target = GameScript.BoardUnit[ItemBuilderScript.indexBoardUnit_to].GameChara3D.GetComponent<CharacterGameScript>();
				target.GoUseItem();
				GameScript.GameCharacterGiveItem(GameScript.BoardUnit[ItemBuilderScript.IndexBoardUnit_from].GameCharacterInstanceIndex, ItemBuilderScript.TheID, ItemBuilderScript.Current_ItemCarryNb);
				break;
		}
		GridScript.ResetGrid(0);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.BATTLE_MODE);
		GridScript.ShowCursor(false);
	}

	public static void Update(float dt)
	{
		GameScript.MoveCameraGame(dt, true, 2.0f, 2.0f);
		CharacterGameScript player = GameScript.BoardUnit[ItemBuilderScript.IndexBoardUnit_from].GameChara3D.GetComponent<CharacterGameScript>();

		// All three waits must hold in the same frame; until then only the camera moves.
		if (player.Etat == CharacterGameScript.State.Idle)
		{
			if (GameScript.GameBusyCpt <= 0)
			{
				if (AsyncReqScript.TotalAsyncSlot == 0)
				{
					if (GameScript.CurrentSideBoardUnitSelected == CharacterDataScript.Side.Friend)
						PHASE_command_window.Start();
					else
						PHASE_enemy_unit_turn.Start();
				}
			}
		}
	}
}
