/*
 * Drives the items window from Leandre's command window: selecting a row, USE on the bread, GIVE
 * of gold to a unit or to an empty cell, and EQUIP of the rifle picked up from the board. Command
 * opens the command window on a cell, Items opens the window from it, Move walks and sets the
 * facing, and Row selects a slot. Each helper returns the same TestGame, so a test reads as a
 * chain of steps in order. The assertions read carried items, AP and board items straight from
 * static game state.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

// The items window, USE, GIVE and EQUIP, from Leandre's turn as the player reaches it.
// Rows at y 210+60n (slot 0 gold, 1 bread, 2 the next item), action buttons at (802,460) and
// (1082,460), BACK at (510,570); each is clicked inside its box.
public class ItemTests
{
	/// <summary>
	/// Each click lands inside the box whose corner the header gives. For example, Action0 at
	/// (860,480) is 58 to the right of and 20 below (802,460).
	/// </summary>
	const string Item = "click 160 220";
	const string Action0 = "click 860 480";
	const string Action1 = "click 1140 480";
	const string Back = "click 570 590";

	static string[] Row(int n)
	{
		// Row n clicks at y 240+60n, which is 30 below that row's top at 210+60n, then waits 60
		// frames for the info window.
		return new string[] { "click 300 " + (240 + 60 * n), "frames 60" };
	}

	// Leandre's command window, opened on his cell (x, z).
	static TestGame Command(TestGame g, int x, int z)
	{
		return g.Run("cell " + x + " " + z).Until(GameScript.GamePhaseMode.PHASE_command_window);
	}

	// His items window, opened from the command window.
	static TestGame Items(TestGame g)
	{
		return g.Run("frames 60", Item, "frames 60");
	}

	// The "+n" over a unit: an attribute value taken from its pool.
	static bool AttributeValueShown()
	{
		// Checks ten consecutive pool entries starting at IndexAttributeValue, and any active one
		// counts as shown.
		for (int i = 0; i < 10; i++)
		{
			if (GameController.RetrieveFromDynamic(GameController.IndexAttributeValue + i).activeSelf) return true;
		}
		return false;
	}

	// MOVE, a waypoint and the walk to (x, z), then the facing tile (fx, fz): the command window.
	static TestGame Move(TestGame g, int x, int z, int fx, int fz)
	{
		string to = "cell " + x + " " + z;
		return g.Run("frames 60", "click 160 130", "frames 60", to, "frames 30", to).Until(GameScript.GamePhaseMode.PHASE_player_direction)
			.Run("frames 30", "cell " + fx + " " + fz).Until(GameScript.GamePhaseMode.PHASE_command_window);
	}

	[Fact]
	public void ItemOpensTheWindowARowShowsItsInfoAndBackOrARightClickReturns()
	{
		TestGame g = Items(Command(TestGame.Battle(), 6, 4));
		Assert.Equal(GameScript.GamePhaseMode.PHASE_items_window, GameScript.GamePhase);
		g.Run(Row(1));
		// Row 1 is the bread's slot, and its info is what the item window now shows.
		Assert.Equal(1, ItemBuilderScript.Current_IndexItemCarry);
		Assert.True(GameScript.InfoItemWindow.IsThisItemActiveIndex(1, 1));
		g.Run(Back).Until(GameScript.GamePhaseMode.PHASE_command_window);
		Items(g);
		Assert.Equal(GameScript.GamePhaseMode.PHASE_items_window, GameScript.GamePhase);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		// Browsing the items and backing out costs no AP.
		Assert.Equal(6, Unit(0).AP);
	}

	[Fact]
	public void UseEatsTheBreadRaisesHpSpendsApAndSaysSo()
	{
		TestGame g = TestGame.Battle();
		int leandre = GameScript.BoardUnit[0].GameCharacterInstanceIndex;
		// At 70 HP the bread's gain fits: 70 rises to 110, below the 120 maximum.
		GameScript.GameCharacters[leandre].HP = 70;
		Items(Command(g, 6, 4)).Run(Row(1)).Run(Action0).Until(GameScript.GamePhaseMode.PHASE_items_select_target);
		// The bread's target is Leandre's own cell.
		g.Run("frames 30", "cell 6 4").Until(GameScript.GamePhaseMode.PHASE_player_use_item);
		Assert.True(MessageShown(AllTextScript.TXT.HAD_SOME_DELICIOUS_FOOD));
		Assert.True(AttributeValueShown());
		g.Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(110, Unit(0).HP);
		// Using the bread spends 2 of the 6 AP.
		Assert.Equal(4, Unit(0).AP);
		// The -1 means no slot holds bread any more.
		Assert.Equal(-1, GameScript.IsGameCharacterEquippedWith(leandre, ItemDataScript.ItemID.I_Bread));
	}

	[Fact]
	public void GiveFiveGoldLightsTheLinesSelectsTheCaptainThenThrowsTheGoldToHim()
	{
		// One step to (5,4) facing (4,4) puts the captain in line along row 4.
		TestGame g = Move(Command(TestGame.Battle(), 6, 4), 5, 4, 4, 4);
		Items(g).Run(Row(0)).Run(Action0).Until(GameScript.GamePhaseMode.PHASE_items_select_target);
		// Cells x 1 to 4 on row 4 light and x 0 does not, so the reach ends at the captain's cell.
		for (int x = 1; x <= 4; x++) Assert.Equal(255, GridScript.CurrentGrid[x, 4].LineIntensity);
		Assert.NotEqual(255, GridScript.CurrentGrid[0, 4].LineIntensity);
		// The first click on the captain only selects him, and the phase stays in target selection
		// until the second click.
		g.Run("frames 30", "cell 1 4", "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_items_select_target, GameScript.GamePhase);
		Assert.Equal(1, ItemBuilderScript.indexBoardUnit_to);
		g.Run("cell 1 4").Until(GameScript.GamePhaseMode.PHASE_player_use_item).Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(0, Unit(0).CarryItemsNB[0]);
		// All 5 gold moves: Leandre keeps 0 and the captain reaches 20, so he carried 15 before.
		Assert.Equal(20, Unit(1).CarryItemsNB[0]);
		Assert.Equal(4, Unit(0).AP);
	}

	[Fact]
	public void GoldGivenToAnEmptyCellInReachLandsThereAndTheGreyedX10DoesNothing()
	{
		// With 5 gold carried, the greyed x10 button leaves the items window open.
		TestGame g = Items(Command(TestGame.Battle(), 6, 4)).Run(Row(0)).Run(Action1, "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_items_window, GameScript.GamePhase);
		g.Run(Action0).Until(GameScript.GamePhaseMode.PHASE_items_select_target);
		// Cell (7,7) is out of reach, so even two clicks leave target selection open.
		g.Run("frames 30", "cell 7 7", "frames 30", "cell 7 7", "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_items_select_target, GameScript.GamePhase);
		g.Run("cell 2 4", "frames 30", "cell 2 4").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(0, Unit(0).CarryItemsNB[0]);
		int item = GridScript.CurrentGrid[2, 4].OccupiedItem;
		Assert.True(item >= 0);
		Assert.Equal(ItemDataScript.ItemID.I_GoldBag, GameScript.BoardItem[item].ID);
		// The bag dropped on (2,4) holds exactly the 5 gold given.
		Assert.Equal(5, GameScript.BoardItem[item].Nb);
	}

	[Fact]
	public void TheRiflePickedUpIsEquippedHeldAndListsItsAttacks()
	{
		// The walk to (9,1) uses up all the AP for this turn.
		TestGame g = Move(Command(TestGame.Battle(), 6, 4), 9, 1, 9, 0);
		// No AP left: the bread's row cannot be chosen.
		Items(g).Run(Row(1));
		Assert.Equal(-1, ItemBuilderScript.Current_IndexItemCarry);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		// The click at (160,310) is END, and the enemy turn runs until Leandre's unit turn comes
		// back.
		g.Run("frames 30", "click 160 310").Until(GameScript.GamePhaseMode.PHASE_enemy_turn).Until(GameScript.GamePhaseMode.PHASE_player_unit_turn);
		// Stepping onto (9,0) puts the rifle into slot 2, and Leandre then faces (9,1).
		Move(Command(g, 9, 1), 9, 0, 9, 1);
		Assert.Equal(ItemDataScript.ItemID.I_Riffle, Unit(0).CarryItemsID[2]);
		Items(g).Run(Row(2)).Run(Action0).Until(GameScript.GamePhaseMode.PHASE_player_use_item).Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(2, Unit(0).CurrentWeaponIndex);
		// The step and the EQUIP together leave 2 AP.
		Assert.Equal(2, Unit(0).AP);
		CharacterGameScript leandre = GameScript.BoardUnit[0].GameChara3D.GetComponent<CharacterGameScript>();
		Assert.NotNull(leandre.CurrentWeapon3D);
		// A weapon model within half a unit of the right hand counts as held.
		Assert.True(Vector3.Distance(leandre.CurrentWeapon3D.transform.position, leandre.RightHand.transform.position) < 0.5f);
		// Builds the list directly: the two fist attacks come first, then the rifle's two shots.
		AttackBuilderScript.BuildListAttack();
		string attacks = string.Empty;
		for (int i = 0; i < AttackBuilderScript.TotalAttackPossible; i++) attacks += AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[i]].Name + ",";
		Assert.Equal("Punch,Kick,Quick Shot,Sniper Shot,", attacks);
	}
}
