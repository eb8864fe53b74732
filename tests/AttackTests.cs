using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

// ATTACK from Leandre's command window, the target, the attack window, the attack
// played with its damage and experience, the super attack, death and the soul. Attack window rows
// y 210+60n (0 Punch, 1 Kick without a weapon); BACK at (385,570), ATTACK at (515,570).
public class AttackTests
{
	const string Attack = "click 160 176";
	const string Back = "click 400 590";
	const string Go = "click 530 590";

	static string Row(int n)
	{
		return "click 300 " + (240 + 60 * n);
	}

	static int Index(int boardunit)
	{
		return GameScript.BoardUnit[boardunit].GameCharacterInstanceIndex;
	}

	// Leandre's command window, then ATTACK.
	static TestGame AttackFrom(TestGame g, int x, int z)
	{
		return g.Run("cell " + x + " " + z).Until(GameScript.GamePhaseMode.PHASE_command_window)
			.Run("frames 30", Attack).Until(GameScript.GamePhaseMode.PHASE_attack_select_target);
	}

	// The first click on the target selects it, the second opens the attack window.
	static TestGame Target(TestGame g, int x, int z)
	{
		return g.Run("frames 30", "cell " + x + " " + z, "frames 30", "cell " + x + " " + z).Until(GameScript.GamePhaseMode.PHASE_attack_window)
			.Run("frames 60");
	}

	static TestGame Queue(TestGame g, params int[] rows)
	{
		foreach (int n in rows) g.Run(Row(n), "frames 10");
		return g;
	}

	// Places a unit on a cell as the battle's own moves leave it: board cell, facing, grid, body.
	static void Place(int unit, int x, int z, int orientation)
	{
		GameScript.BoardUnit[unit].XCase = x;
		GameScript.BoardUnit[unit].ZCase = z;
		GameScript.BoardUnit[unit].Orientation = orientation;
		GridScript.UpdateGridOccupied();
		GameScript.BoardUnit[unit].GameChara3D.transform.position = GridScript.CurrentGrid[x, z].Center;
		GameScript.BoardUnit[unit].GameChara3D.transform.rotation = Quaternion.Euler(0, 90 * orientation, 0);
	}

	// Plays the queued attacks to their end, then the left click that returns to the command window.
	static TestGame Play(TestGame g)
	{
		g.Run(Go).Until(GameScript.GamePhaseMode.PHASE_play_attack);
		for (int i = 0; i < 3000 && PHASE_play_attack.ThePhase != 6; i++) g.Player.Frames(1);
		Assert.Equal(6, PHASE_play_attack.ThePhase);
		return g.Run("frames 10", "click 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
	}

	// Runs the enemy turn, with a left click at the end of each enemy attack, until done.
	static void EnemyTurnUntil(TestGame g, Func<bool> done)
	{
		for (int i = 0; i < 20000 && !done(); i++)
		{
			if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_play_attack && PHASE_play_attack.ThePhase == 6) g.Run("frames 10", "click 640 400");
			else g.Player.Frames(1);
		}
		Assert.True(done(), g.Log.ToString());
	}

	[Fact]
	public void WithNobodyInReachTheThreeLinesShowNoTargetIsSaidAndARightClickGoesBack()
	{
		TestGame g = AttackFrom(TestGame.Battle(), 6, 4);
		Assert.True(MessageShown(AllTextScript.TXT.NO_TARGET_IN_RANGE));
		// Leandre at (6,4) faces -x; Kick reaches 2: left (-z), front (-x) and right (+z) light, not behind.
		foreach (int[] c in new int[][] { new int[] { 6, 3 }, new int[] { 6, 2 }, new int[] { 5, 4 }, new int[] { 4, 4 }, new int[] { 6, 5 }, new int[] { 6, 6 } })
		{
			Assert.Equal(255, GridScript.CurrentGrid[c[0], c[1]].LineIntensity);
		}
		Assert.NotEqual(255, GridScript.CurrentGrid[7, 4].LineIntensity);
		Assert.NotEqual(255, GridScript.CurrentGrid[3, 4].LineIntensity);
		g.Run("frames 30", "cell 1 4", "frames 30", "cell 1 4", "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_attack_select_target, GameScript.GamePhase);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(6, Unit(0).AP);
	}

	[Fact]
	public void AnEnemyInReachIsSelectedThenTheWindowQueuesWithinApAndBackRemovesTheLast()
	{
		// Three steps to (3,4) leave 3 AP; the captain stands two cells ahead at (1,4).
		TestGame g = TestGame.Battle().Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_command_window)
			.Run("frames 30", "click 160 132", "frames 30", "cell 3 4", "frames 30", "cell 3 4").Until(GameScript.GamePhaseMode.PHASE_player_direction)
			.Run("frames 30", "cell 2 4").Until(GameScript.GamePhaseMode.PHASE_command_window);
		AttackFrom(g, 3, 4).Run("frames 30", "cell 1 4", "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_attack_select_target, GameScript.GamePhase);
		Assert.Equal(1, PHASE_attack_select_target.indexboardselected);
		Target(g, 1, 4);
		Assert.Equal(1, AttackBuilderScript.indexBoardUnit_to);
		Assert.Equal(2, AttackBuilderScript.CurrentRangeBetweenTarget);
		// No weapon: the fist attacks, the super attack is not listed.
		Assert.Equal(2, AttackBuilderScript.TotalAttackPossible);
		Assert.Equal("Punch", AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[0]].Name);
		Assert.Equal("Kick", AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[1]].Name);
		// Punch does not reach 2 cells; a second Kick is beyond the AP left.
		Queue(g, 0, 1, 1);
		Assert.Equal(1, AttackBuilderScript.TotalAttackSelected);
		Assert.Equal(1, Unit(0).AP);
		g.Run(Back, "frames 30");
		Assert.Equal(GameScript.GamePhaseMode.PHASE_attack_window, GameScript.GamePhase);
		Assert.Equal(0, AttackBuilderScript.TotalAttackSelected);
		Assert.Equal(3, Unit(0).AP);
		g.Run("rclick 640 400").Until(GameScript.GamePhaseMode.PHASE_attack_select_target);
	}

	[Fact]
	public void TheKickPlaysItsDamageIsTakenFromTheCaptainAndWeaponXpFollows()
	{
		TestGame g = TestGame.Battle();
		Place(1, 4, 4, 1);
		int fist = Unit(0).XpWeapon[(int)AttackDataScript.Category.Fist];
		Queue(Target(AttackFrom(g, 6, 4), 4, 4), 1);
		Play(g);
		// STR 60 / DEX 60 against DEF 45 / DEX 45 scale Kick's 10 to 13; the hit chance is under 1.
		Assert.Equal(13, PHASE_play_attack.CurrentAttackHit);
		Assert.Equal(100 - 13 * PHASE_play_attack.CurrentAttackResult, Unit(1).HP);
		Assert.Equal(fist + 1, Unit(0).XpWeapon[(int)AttackDataScript.Category.Fist]);
		Assert.Equal(4, Unit(0).AP);
	}

	[Fact]
	public void AMissLeavesTheTargetsHpAndStillSpendsTheAp()
	{
		TestGame g = TestGame.Battle();
		Place(1, 5, 4, 1);
		GameScript.GameCharacters[Index(1)].SPD = 100000;
		Play(Queue(Target(AttackFrom(g, 6, 4), 5, 4), 0));
		Assert.Equal(0, PHASE_play_attack.CurrentAttackResult);
		Assert.Equal(100, Unit(1).HP);
		Assert.Equal(5, Unit(0).AP);
	}

	[Fact]
	public void FiveAttacksAtMostAreQueued()
	{
		TestGame g = TestGame.Battle();
		Place(1, 5, 4, 1);
		Queue(Target(AttackFrom(g, 6, 4), 5, 4), 0, 0, 0, 0, 0, 0);
		Assert.Equal(5, AttackBuilderScript.TotalAttackSelected);
		Assert.Equal(1, Unit(0).AP);
	}

	[Fact]
	public void PunchPunchKickKickBecomesTheMoonBlowAndLandsItsTwelveHits()
	{
		TestGame g = TestGame.Battle();
		Place(1, 5, 4, 1);
		Queue(Target(AttackFrom(g, 6, 4), 5, 4), 0, 0, 1, 1);
		Assert.Equal(4, AttackBuilderScript.TotalAttackSelected);
		Play(g);
		Assert.Equal(1, AttackBuilderScript.TotalAttackSelected);
		Assert.Equal("Moon Blow", AttackDataScript.Attacks[AttackBuilderScript.ListSelectedAttackID[0]].Name);
		Assert.Equal(1, PHASE_play_attack.CurrentAttackResult);
		Assert.Equal(100 - 12 * PHASE_play_attack.CurrentAttackHit, Unit(1).HP);
		Assert.Equal(12 * PHASE_play_attack.CurrentAttackHit, PHASE_play_attack.TotalDamage);
		Assert.Equal(0, Unit(0).AP);
	}

	[Fact]
	public void ASoldierKilledGivesXpAndALevelThenLeavesAChestAndTheBoard()
	{
		TestGame g = TestGame.Battle();
		Place(4, 5, 4, 1);
		GameScript.GameCharacters[Index(0)].EXP = 990;
		Play(Queue(Target(AttackFrom(g, 6, 4), 5, 4), 0, 0, 1, 1));
		Assert.Equal(0, Unit(4).HP);
		Assert.True(Unit(4).IsDead);
		Assert.Equal(CharacterGameScript.State.Over, GameScript.BoardUnit[4].GameChara3D.GetComponent<CharacterGameScript>().Etat);
		// Kill XP: (LVL 1 * 1000 + EXP 260) / 50 + 120 damage / 100 = 26; 990 + 26 passes 1000.
		Assert.Equal(2, Unit(0).LVL);
		Assert.Equal(16, Unit(0).EXP);
		int chest = GridScript.CurrentGrid[5, 4].OccupiedItem;
		Assert.True(chest >= 0);
		Assert.Equal(ItemDataScript.ItemID.I_Chest, GameScript.BoardItem[chest].ID);
		// The next pre-turn takes the soldier off the board.
		g.Run("frames 30", "click 160 308");
		EnemyTurnUntil(g, () => GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_player_turn);
		Assert.Equal(4, GameScript.TotalBoardUnit);
		Assert.Equal(-1, GridScript.CurrentGrid[5, 4].Occupied);
	}

	[Fact]
	public void LeandreKilledWaitsAsASoulThenThePreTurnCountsItOut()
	{
		TestGame g = TestGame.Battle();
		Place(1, 5, 4, 1);
		int leandre = Index(0);
		GameScript.GameCharacters[leandre].HP = 1;
		g.Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_command_window).Run("frames 30", "click 160 308");
		CharacterGameScript body = GameScript.BoardUnit[0].GameChara3D.GetComponent<CharacterGameScript>();
		EnemyTurnUntil(g, () => body.Etat == CharacterGameScript.State.WaitingDead);
		Assert.Equal(0, GameScript.GameCharacters[leandre].HP);
		Assert.Equal(1, GameScript.GameCharacters[leandre].SoulfighterTurn);
		Assert.False(GameScript.GameCharacters[leandre].IsDead);
		EnemyTurnUntil(g, () => GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_pre_turn);
		// Its one turn counted out, the soul goes, Leandre leaves the board and the battle is lost.
		g.Until(GameScript.GamePhaseMode.PHASE_game_over);
		Assert.Equal(-1, GameScript.GameCharacters[leandre].SoulfighterTurn);
		Assert.True(GameScript.GameCharacters[leandre].IsDead);
		Assert.Equal(4, GameScript.TotalBoardUnit);
	}

	[Fact]
	public void WithTheRifleEquippedTheWindowListsItsShotsAndAQuickShotHitsThreeCellsAway()
	{
		TestGame g = TestGame.Battle();
		GameScript.EquipeGameCharacter(Index(0), ItemDataScript.ItemID.I_Riffle, 1);
		Place(1, 3, 4, 1);
		// ITEM, the rifle's row, EQUIP.
		g.Run("cell 6 4").Until(GameScript.GamePhaseMode.PHASE_command_window)
			.Run("frames 30", "click 160 220", "frames 60", "click 300 360", "frames 15", "click 300 360", "frames 60", "click 860 480").Until(GameScript.GamePhaseMode.PHASE_command_window);
		Assert.Equal(3, Unit(0).AP);
		Target(g.Run("frames 30", Attack).Until(GameScript.GamePhaseMode.PHASE_attack_select_target), 3, 4);
		Assert.Equal(4, AttackBuilderScript.TotalAttackPossible);
		Assert.Equal("Quick Shot", AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[2]].Name);
		Assert.Equal("Sniper Shot", AttackDataScript.Attacks[AttackBuilderScript.ListPossibleAttackID[3]].Name);
		Play(Queue(g, 2));
		// Gun: STR 0.3 and DEX 0.7 against DEF 45 / DEX 45 scale 25 to 33.
		Assert.Equal(33, PHASE_play_attack.CurrentAttackHit);
		Assert.Equal(100 - 33 * PHASE_play_attack.CurrentAttackResult, Unit(1).HP);
		Assert.Equal(1, Unit(0).AP);
		// The shot from a distance looks from 10 to 22 degrees to either side of the shooter.
		FieldInfo linkRotation = typeof(CameraCinemaScript).GetField("LinkRotation", BindingFlags.NonPublic | BindingFlags.Static);
		bool wider = false;
		for (int i = 0; i < 40; i++)
		{
			CameraCinemaScript.Start(0, 1, CameraCinemaScript.CineMode.AttaqueFromDistance, 32f);
			float yaw = Mathf.Abs(((Vector3)linkRotation.GetValue(null)).y);
			Assert.InRange(yaw, 10f, 22f);
			wider |= yaw > 10f;
			CameraCinemaScript.Stop(0f);
		}
		Assert.True(wider);
	}
}
