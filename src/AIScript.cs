/*
 * Runs a computer-controlled unit's turn from scripted action sequences: All_Action holds five
 * scripts, each closed by End, and each board unit keeps its own AI_action_index into them.
 * FindBestPossibleTarget takes the unit's next action and fills the shared static AI_ fields: AP,
 * HP, move cost, maximum attack range, and a target in straight-line reach.
 * FindBestPositionToMove, PrepareForWeaponEquip, PrepareForUseFood and PrepareForAttack read
 * values that only FindBestPossibleTarget sets, so they depend on it having run for the current
 * unit. They prepare the waypoint grid or the item and attack builder state, and report by return
 * value or waypoints whether the action can go ahead.
 */
using UnityEngine;


public static class AIScript
{
	public enum Action
	{
		Move, NextTurn, EquipWeapon, 
		Attack, UseFood, End
	};

	/// <summary>
	/// Five scripts laid end to end. Every script, the last included, must close with End, because
	/// both GetNewActionIndex and the advance in FindBestPossibleTarget find boundaries only by
	/// that marker. The script count must also match the Random.Range(0, 5) in GetNewActionIndex.
	/// </summary>
	public static Action[] All_Action = new Action[]
	{
		Action.Move,Action.Attack,Action.NextTurn,Action.Move,
		Action.UseFood,Action.Attack,Action.NextTurn,Action.End,
		Action.Attack,Action.NextTurn,Action.NextTurn,
		Action.Attack,Action.NextTurn,Action.NextTurn,
		Action.UseFood,Action.End,

		Action.Attack,Action.NextTurn,
		Action.Move,Action.EquipWeapon,Action.Attack,Action.NextTurn,
		Action.UseFood,Action.End,
		Action.Move,Action.EquipWeapon,Action.NextTurn,
		Action.Attack,Action.Move,Action.Attack,Action.NextTurn,
		Action.End,

		Action.Move,Action.Attack,
		Action.EquipWeapon,Action.Attack,Action.NextTurn,Action.End
	};

	/// <summary>
	/// Per-step values for the selected unit; being static, they describe only one unit at a time.
	/// </summary>
	public static int AI_ap;
	public static int AI_cost_to_move;
	public static int AI_maximum_range_attack;
	/// <summary>
	/// Board unit index of the chosen target, or -1 when none; FindBestPossibleTarget and
	/// FindBestPositionToMove both overwrite it.
	/// </summary>
	public static int AI_best_target_board_index;
	public static int AI_hp;
	public static bool AI_next_turn;
	public static bool AI_skip;
	public static Action AI_current_action;


	//La cible est a portée d'attaque
	static int IsTargetInRange(int x, int z, int range)
	{
		// Casts four rays from (x, z) along +z, +x, -z and -x, one square per step for up to range
		// squares, and returns the board index of the first unit not on the Enemy side, or -1. A
		// range of 0 or less still checks the adjacent squares.
		if(range <= 0) range = 1;

		// xx/zz hold each ray's current square and dx_/dz_ its step; a ray is stopped by zeroing
		// its step, after which it keeps re-testing the same blocking square.
		int[] xx = new int[4];
		int[] zz = new int[4];

		int[] dx_ = new int[4];
		int[] dz_ = new int[4];

		xx[0] = xx[1] = xx[2] = xx[3] = x;
		zz[0] = zz[1] = zz[2] = zz[3] = z;

		dx_[0] = 0;   dz_[0] = 1;
		dx_[1] = 1;   dz_[1] = 0;
		dx_[2] = 0;   dz_[2] =-1;
		dx_[3] =-1;   dz_[3] = 0;

		// All four rays advance one square before any advances a second, so the nearest unit wins
		// and ties go by direction order. From (3,3) with range 2, units at (3,5) and (5,3) are
		// both two away, and (3,5) is returned because +z is tested first.
		for(int r = 1; r <= range; r++)
		{
			for(int i = 0; i < 4; i++)
			{
				xx[i] += dx_[i];
				zz[i] += dz_[i];

				// Off-grid squares are skipped without stopping the ray; it keeps stepping outward
				// and every later square on it is off-grid too.
				if(xx[i] < 0 || xx[i] >= GridScript.GridTX) continue;
				if(zz[i] < 0 || zz[i] >= GridScript.GridTZ) continue;

				// Type 1 squares stop the ray.
				if(GridScript.CurrentGrid[xx[i], zz[i]].Type == 1)
				{
					dx_[i] = 0;   dz_[i] = 0;
					continue;
				}

				int front_bi = GridScript.CurrentGrid[xx[i], zz[i]].Occupied;
				// Empty squares have a negative Occupied value and let the ray pass.
				if(front_bi < 0) continue;
				int front_ci = GameScript.BoardUnit[front_bi].GameCharacterInstanceIndex;
				// An Enemy-side unit is not a target and stops the ray, so it shields anything
				// behind it.
				if(GameScript.GameCharacters[front_ci].SIDE == CharacterDataScript.Side.Enemy)
				{
					dx_[i] = 0;   dz_[i] = 0;
					continue;
				}

				// target in range
				return front_bi;
			}
		}

		return -1;
	}

	public static int GetNewActionIndex()
	{
		// Picks one of the five scripts and returns the index of its first action: the roll is 0
		// to 4, and each count skips one End marker. For a roll of 2, the scan passes the End at
		// index 7 and the End at index 15 and returns 16.
		int turn_action_index = Random.Range(0, 5);

		int i = 0;
		while(turn_action_index > 0)
		{
			while(All_Action[i] != Action.End) { i++; }
			turn_action_index--;
			i++;
		}

		return i;
	}

	/// <summary>
	/// Takes the unit's next scripted action into AI_current_action, then loads the AI_ fields for
	/// the selected unit and looks for a target reachable without moving.
	/// </summary>
	public static void FindBestPossibleTarget()
	{
		AttackBuilderScript.indexBoardUnit_to = -1;

		AI_next_turn = false;
		AI_skip		 = false;

		// Reads the action for now and advances the unit's cursor; if the cursor lands on End, a
		// new random script is chosen, so the next read starts a script instead of reading End.
		AI_current_action = All_Action[GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].AI_action_index];
		GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].AI_action_index++;
		if(All_Action[GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].AI_action_index] == Action.End) GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].AI_action_index = GetNewActionIndex();

		{
			GridScript.ResetGrid(0);

			int ci = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
			AI_ap = GameScript.GameCharacters[ci].AP;
			AI_hp = GameScript.GameCharacters[ci].HP;
			// A unit at 0 HP or less, or a finished game, only sets AI_next_turn; the range, move
			// cost and target fields keep their previous values.
			if(AI_hp <= 0) {AI_next_turn = true;return;}
			if(PHASE_pre_turn.CheckGameOverCondition()) {AI_next_turn = true;return;}

			AttackBuilderScript.CalculMaximumRange(GameScript.CurrentBoardUnitSelected);
			AI_maximum_range_attack = AttackBuilderScript.MaximumRange;
			AI_cost_to_move = GameScript.GameCharacters[ci].MoveCostAP;

			AI_best_target_board_index = -1;
			int x = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
			int z = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;

			AI_best_target_board_index = IsTargetInRange(x, z, AI_maximum_range_attack);
		}
	}

	public static void FindBestPositionToMove()
	{
		// Chooses where the unit walks and loads that path into the waypoints. It first seeks a
		// move-grid square from which a random attack range reaches a target; failing that, it
		// heads toward the average position of the Friend units. The path is then cut to a random
		// length and rebuilt.
		int x = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase;
		int z = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase;
		
		// Builds the move grid from the unit's square, AP and move cost; the scans below treat
		// squares with LineIntensity 255 as candidate destinations.
		GridScript.InitWayPoint(x, z, AI_ap, AI_cost_to_move);
		GridScript.GetMoveGrid(x, z, AI_ap, AI_cost_to_move);

		Vector3 source = GridScript.CurrentGrid[x, z].Center;
		
		AI_best_target_board_index = -1;
		float best_dist = 10000000;
		
		//Si je peux atteindre mon enemie alors je vais le bastonner au p'tit lapin que j'suis !
		int x_dest = -1;
		int z_dest = -1;
		
		// Int Random.Range excludes its upper bound, so atk_range is 1 to AI_maximum_range_attack:
		// a maximum of 3 gives 1, 2 or 3.
		int atk_range = Random.Range(1, 1 + AI_maximum_range_attack);//J'ai la flemme d'optimiser, je vais chercher la première cible dispo dans la liste entiere, quitte a faire du back-and-forth
		
		for(int xx = 0; xx < GridScript.GridTX; xx++)
		{
			for(int zz = 0; zz < GridScript.GridTZ; zz++)
			{
				if(GridScript.CurrentGrid[xx, zz].LineIntensity != 255) continue;
				
				int bi = IsTargetInRange(xx, zz, atk_range);
				if(bi < 0) continue;
				
				Vector3 dest = GridScript.CurrentGrid[GameScript.BoardUnit[bi].XCase, GameScript.BoardUnit[bi].ZCase].Center;
				float d = Vector3.Distance(dest, source);
				// The distance compared is from the target to the unit's current square, not from
				// the candidate square. Every square seeing the same target ties, and the first
				// one scanned (lowest x, then lowest z) is kept.
				if(x_dest >= 0 && d >= best_dist) continue;
				
				x_dest = xx;
				z_dest = zz;
				best_dist = d;
				AI_best_target_board_index = bi;
			}
		}
				
		if(x_dest < 0)
		{
			best_dist = 10000000;
			// Records the Friend unit nearest the current square as the target.
			for(int bi = 0; bi < GameScript.TotalBoardUnit; bi++)
			{
				int cj = GameScript.BoardUnit[bi].GameCharacterInstanceIndex;
				if(GameScript.GameCharacters[cj].SIDE != CharacterDataScript.Side.Friend) continue;
				
				Vector3 dest = GridScript.CurrentGrid[GameScript.BoardUnit[bi].XCase, GameScript.BoardUnit[bi].ZCase].Center;
				float d = Vector3.Distance(dest, source);
				if(d >= best_dist) continue;
				best_dist = d;
				AI_best_target_board_index = bi;
			}
			
			x_dest = -1;
			z_dest = -1;
			
			// Averages the unit's own square with every Friend unit's square, and all_count starts
			// at 1 for the unit itself. With the unit at the origin and one Friend at (4,0,0), the
			// point is (2,0,0).
			float all_count = 1;
			Vector3 all = source;
			
			for(int bi = 0; bi < GameScript.TotalBoardUnit; bi++)
			{
				int cj = GameScript.BoardUnit[bi].GameCharacterInstanceIndex;
				if(GameScript.GameCharacters[cj].SIDE != CharacterDataScript.Side.Friend) continue;
				
				all += GridScript.CurrentGrid[GameScript.BoardUnit[bi].XCase, GameScript.BoardUnit[bi].ZCase].Center;				
				all_count += 1;
			}
			
			// No Friend unit on the board, so no move is set.
			if(all_count <= 1) return;
			
			all /= all_count;
			
			for(int xx = 0; xx < GridScript.GridTX; xx++)
			{
				for(int zz = 0; zz < GridScript.GridTZ; zz++)
				{
					if(GridScript.CurrentGrid[xx, zz].LineIntensity != 255) continue;
					
					Vector3 dest = GridScript.CurrentGrid[xx, zz].Center;
					float d = Vector3.Distance(dest, all);
					// best_dist is not reset and still holds the nearest Friend's distance, so a
					// square is taken only if it is closer to the average point than that Friend
					// is to the unit.
					if(d >= best_dist) continue;
					
					x_dest = xx;
					z_dest = zz;
					best_dist = d;
				}
			}
			
			if(x_dest < 0) return;
		}
		
		GridScript.CursorX = x_dest;
		GridScript.CursorZ = z_dest;
		// Builds the full path to the chosen square, which is only read for its square list here.
		GridScript.AddWayPoint(false);		if(GridScript.TotalWayPoint == 0) return;
		
		// Walks only part of the path. With AP 10 and move cost 2, max_steps is 5 and path_len is
		// a random 3 to 5; a 3-square path then clamps it to 3. A max_steps of 2 or less is used
		// as is.
		int max_steps = AI_ap / AI_cost_to_move;
		int path_len = max_steps;
		if(path_len  > 2) path_len = Random.Range(3, max_steps + 1);
		if(path_len  > max_steps) path_len = max_steps;
		if(path_len  > GridScript.AllWayPoint[0].xcaselist.Count) path_len = GridScript.AllWayPoint[0].xcaselist.Count;
		
		x_dest = GridScript.AllWayPoint[0].xcaselist[path_len - 1];
		z_dest = GridScript.AllWayPoint[0].zcaselist[path_len - 1];		GridScript.ResetGrid(0);
		
		// The grid is reset and the move grid rebuilt so the second AddWayPoint holds only the
		// shortened path.
		GridScript.InitWayPoint(x, z, AI_ap, AI_cost_to_move);
		GridScript.GetMoveGrid(x, z, AI_ap, AI_cost_to_move);
		
		GridScript.CursorX = x_dest;
		GridScript.CursorZ = z_dest;
		GridScript.AddWayPoint(false);
		SystemDasScript.ComputeActionBreak();
	}

	public static bool PrepareForWeaponEquip()
	{
		// Picks a carried weapon to equip and loads ItemBuilderScript with an EQUIP request,
		// returning whether one was chosen. A candidate needs a count above 0, AP at least its
		// cost, and a slot other than the equipped one.
		bool ret = false;
		
		int ci = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		// TheID is cleared first, so it stays I_None when nothing is chosen.
		ItemBuilderScript.TheID = ItemDataScript.ItemID.I_None;
		for(int i = 0; i < GameScript.GameCharacters[ci].CarryItemsID.Length; i++)
		{
			ItemDataScript.ItemID id = GameScript.GameCharacters[ci].CarryItemsID[i];
			if(GameScript.GameCharacters[ci].CarryItemsNB[i] <= 0) continue;
			if(ItemDataScript.GetType(id) != ItemDataScript.Type.Weapon) continue;
			if(AI_ap < ItemDataScript.GetApNeeded(id)) continue;
			
			if(i == GameScript.GameCharacters[ci].CurrentWeaponIndex) continue;

			// With a weapon already equipped, each candidate is passed over half the time; with
			// none equipped, every valid weapon is accepted.
			if(GameScript.GameCharacters[ci].CurrentWeaponIndex >= 0 && Random.value <= 0.50f) continue;

			// The loop never breaks, so a later accepted weapon overwrites an earlier one and the
			// last one wins.
			ItemBuilderScript.TheID = id;

			ItemBuilderScript.IndexBoardUnit_from = GameScript.CurrentBoardUnitSelected;

			ItemBuilderScript.Current_IndexItemCarry = i;

			ItemBuilderScript.Current_ItemAction = ItemBuilderScript.Action.EQUIP;

			ItemBuilderScript.ApNeeded = ItemDataScript.GetApNeeded(id);

			ret = true;
		}
		
		return ret;
	}

	public static bool PrepareForUseFood()
	{
		// Chooses a food item for the unit to use on itself, only while HP is below half of
		// MAX_HP, and returns whether one was chosen.
		bool ret = false;
		
		int ci = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex;
		ItemBuilderScript.TheID = ItemDataScript.ItemID.I_None;
		for(int i = 0; i < GameScript.GameCharacters[ci].CarryItemsID.Length; i++)
		{
			ItemDataScript.ItemID id = GameScript.GameCharacters[ci].CarryItemsID[i];
			if(GameScript.GameCharacters[ci].CarryItemsNB[i] <= 0) continue;
			if(ItemDataScript.GetType(id) != ItemDataScript.Type.Food) continue;
			if(AI_ap < ItemDataScript.GetApNeeded(id)) continue;
			
			// MAX_HP / 2 is integer division: with MAX_HP 15 the limit is 7, so HP 7 skips and HP
			// 6 goes on.
			if(GameScript.GameCharacters[ci].HP >= GameScript.GameCharacters[ci].MAX_HP / 2) continue;

			// Each valid food is skipped a quarter of the time; the last accepted item overwrites
			// earlier ones.
			if(Random.value <= 0.25f) continue;
				
				ItemBuilderScript.TheID = id;
				
				ItemBuilderScript.IndexBoardUnit_from = GameScript.CurrentBoardUnitSelected;
				ItemBuilderScript.indexBoardUnit_to = GameScript.CurrentBoardUnitSelected;
				
				ItemBuilderScript.Current_ItemAction = ItemBuilderScript.Action.USE;
				
				ItemBuilderScript.ApNeeded = ItemDataScript.GetApNeeded(id);
				
				ItemBuilderScript.Current_ItemCarryNb = 1;
				
				ret = true;
		}
		
		return ret;
	}

	public static bool PrepareForAttack()
	{
		// Selects a target and a random set of attacks for the selected unit, returning whether at
		// least one attack was queued.
		bool ret = false;

		AttackBuilderScript.BuildListAttack();
		// Resets the grid to intensity 70; the target loop below accepts only squares at 255 or
		// more after the three target-grid calls.
		GridScript.ResetGrid(70);
		bool only_in_my_range_ = false;
		int current_orientation = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;
		AttackBuilderScript.OriginalOrientationFrom = current_orientation;
		// Scans three orientations, wrapping with & 3: orientation 0 scans 3, 0 and 1, so
		// orientation + 2 is never scanned.
		only_in_my_range_ |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (current_orientation + 4 - 1) & 3, AI_maximum_range_attack, GameScript.CurrentSideBoardUnitSelected);
		only_in_my_range_ |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, current_orientation, AI_maximum_range_attack, GameScript.CurrentSideBoardUnitSelected);
		only_in_my_range_ |= GridScript.GetTargetAttackGrid(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase, (current_orientation + 1) & 3, AI_maximum_range_attack, GameScript.CurrentSideBoardUnitSelected);
		
		// The three results are ORed, so only all three failing ends the attempt.
		if(!only_in_my_range_)
			return false;

		AttackBuilderScript.indexBoardUnit_to = -1;
		for(int bi = 0; bi < GameScript.TotalBoardUnit; bi++)
		{
			int cj = GameScript.BoardUnit[bi].GameCharacterInstanceIndex;
			int xx = GameScript.BoardUnit[bi].XCase;
			int zz = GameScript.BoardUnit[bi].ZCase;
			if(GameScript.GameCharacters[cj].SIDE != GameScript.CurrentSideBoardUnitSelected && GridScript.CurrentGrid[xx, zz].LineIntensity >= 255 && GridScript.CurrentGrid[xx, zz].UseAlternateSelectColor == false)
			{
				// Considers other-side units on squares at 255 without the alternate select color.
				// Once indexBoardUnit_to is set, each later candidate calls SetTarget only when
				// Random.value exceeds 0.5.
				if(AttackBuilderScript.indexBoardUnit_to < 0 || Random.value > 0.5f) AttackBuilderScript.SetTarget(GameScript.CurrentBoardUnitSelected, bi);
			}
		}

		// WayPointLeftAP is the AP budget that each selected attack spends down.
		GridScript.WayPointLeftAP = AI_ap;
		if(AttackBuilderScript.indexBoardUnit_to < 0) return false;

		// Twenty random draws. A draw is dropped if it costs more than the AP left, if its range
		// is below CurrentRangeBetweenTarget, with half chance once one attack is chosen, or when
		// five are already chosen. The same attack can be added more than once.
		for(int attempt = 0; attempt < 20; attempt++)
		{
			int TotalAttackPossible = AttackBuilderScript.TotalAttackPossible;
			if(TotalAttackPossible > 0)
			{
				int i = Random.Range(0, TotalAttackPossible);
				int k = AttackBuilderScript.ListPossibleAttackID[i];
				int ApNeeded = AttackDataScript.Attacks[k].ApNeeded;
				int pa_range = AttackDataScript.Attacks[k].Range;

				if(ApNeeded > GridScript.WayPointLeftAP) continue;
				if(pa_range < AttackBuilderScript.CurrentRangeBetweenTarget) continue;
				if(AttackBuilderScript.TotalAttackSelected > 0 && Random.value <= 0.5f) continue;
				if(AttackBuilderScript.TotalAttackSelected >= 5) continue;

				AttackBuilderScript.AddAttackSelected(i);
				GridScript.WayPointLeftAP -= ApNeeded;
			}
		}

		if(AttackBuilderScript.TotalAttackSelected == 0) return false;
		return true;
	}
}
