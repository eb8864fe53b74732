/*
 * Detects and shows an action break: a unit on the opposing side that would spot the selected unit
 * along its planned waypoint path. ResetDebut seeds the best-candidate fields. ComputeActionBreak
 * clears grid awareness, then for each living opposing unit has CheckActionBreak walk the path
 * squares, test sight with InSightView and keep the best square and watcher in static fields. A
 * new best calls SetActionBreak, which takes an arrow, a number and a ring from pools and shows
 * the marker. Update animates the marker, and after CancelActionBreak it plays the vanish;
 * BuildPossibleAttack prepares the watcher's attack.
 */
using UnityEngine;
public static class SystemDasScript {

	public static bool Active;
	static ArrowIndicatorScript ArrowScript;
	static NumberProbabilityScript NumberScript;
	public static int CurrentValue;
	public static int DestValue;
	static GameObject TheRing;
	public static int XCase=-1;
	public static int ZCase=-1;
	static int PreviousXCase=-1;
	static int PreviousZCase=-1;
	/// <summary>
	/// Manhattan distance of the current best square; ResetDebut sets it to 1000000 so the first
	/// candidate can pass the strictly-closer test.
	/// </summary>
	public static int HighestAwarenessDistance=-1;
	public static float HighestAwareness;
	public static int HighestAwarenessIndexBoardUnit;
	static bool HasNewActionBreak;
	/// <summary>
	/// Temporarily makes the watching unit the selected one so AttackBuilderScript builds attacks
	/// from its side, then restores the previous selection.
	/// </summary>
	public static void BuildPossibleAttack()
	{ // this function is asychronous with the game3 mode
		if(HighestAwarenessIndexBoardUnit<0)
			return;
		int oldboardunit = GameScript.CurrentBoardUnitSelected;
		GameScript.CurrentBoardUnitSelected = HighestAwarenessIndexBoardUnit;
		AttackBuilderScript.SetTarget(HighestAwarenessIndexBoardUnit , oldboardunit);

		AttackBuilderScript.BuildListAttack();

		// If no attack was chosen, up to three random possible attacks are tried, and only those
		// whose range reaches the target are added; the loop stops as soon as one is selected.
		for(int trycpt = 0; AttackBuilderScript.TotalAttackSelected==0 && trycpt<3 ;trycpt++)
		{
			// test another random attack
			int pattern = Random.Range(0,AttackBuilderScript.TotalAttackPossible);
			int did = AttackBuilderScript.ListPossibleAttackID[pattern];
			int apneeded = AttackDataScript.Attacks[did].ApNeeded;
			int range = AttackDataScript.Attacks[did].Range;
			if(range >= AttackBuilderScript.CurrentRangeBetweenTarget)
			{
				AttackBuilderScript.AddAttackSelected(pattern);
			}
		}

		AttackBuilderScript.OriginalOrientationFrom = GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].Orientation;

		
		GameScript.CurrentBoardUnitSelected = oldboardunit;
		
	}

	/// <summary>
	/// Steps away from the start square for up to maxdistance squares, testing each square after
	/// the step and never the start. Leaving the grid or meeting any unit other than the current
	/// player blocks sight, and negative Occupied values do not block; reaching indexboardunit
	/// means seen.
	/// </summary>
	static bool InSightView(int xp,int zp, int x , int z , int stepx , int stepz , int maxdistance , int indexboardunit , int currentplayerindex)
	{
		for(int cpt = 0 ; cpt < maxdistance ; cpt ++)
		{
			xp+=stepx;
			zp+=stepz;
			if(xp<0 || zp<0 || xp>= GridScript.GridTX || zp>=GridScript.GridTZ)
				return false;
			if(GridScript.CurrentGrid[xp,zp].Occupied==indexboardunit)
				return true; // finally we see the unit that should see us !
			// a unit can be enemy, not enemy or invalid (invalids are closed doors , object ...)
			if(GridScript.CurrentGrid[xp,zp].Occupied>=0 && GridScript.CurrentGrid[xp,zp].Occupied!=currentplayerindex) 
				return false; // line of sight obstructed by an enemy
		}
		return false;
	}

	static void CheckActionBreak(  int indexboardunit , float awareness , int orientation , int x ,int z,int currentplayerindex,int maximum_range_attack)
	{
		int xstep=0;
		int zstep=0;
		// Awareness is scaled by 100/(1+STH) of the moving unit: AWR 3 against STH 2 gives 100, so
		// each sighted square adds 100/6 ≈ 16.7.
		float resistanceroll = 1f + GameScript.GameCharacters[GameScript.BoardUnit[currentplayerindex].GameCharacterInstanceIndex].STH;

		awareness*=100f;
		awareness/=resistanceroll;
		// Facings 0 to 3 map to +z, +x, -z and -x. Because the step is reversed, a path square
		// counts as seen when the watcher lies straight back along that line, i.e. the square is
		// within 5 squares straight ahead of the watcher.
		switch(orientation)
		{
		case 0:
			xstep = 0;
			zstep = 1;
			break;
		case 1 :
			xstep = 1;
			zstep = 0;
			break;
		case 2:
			xstep = 0;
			zstep = -1;
			break;
		case 3:
			xstep = -1;
			zstep = 0;
			break;

		}
		xstep=-xstep; // reverse the look
		zstep=-zstep; 

		float totalawareness=0;
		int lastwpx=-1;
		int lastwpz=-1;
		// Reads the last square of the last waypoint; with no waypoints the loops below do
		// nothing.
		if(GridScript.TotalWayPoint>0)
		{
			int index = GridScript.AllWayPoint[GridScript.TotalWayPoint-1].xcaselist.Count-1;
			lastwpx = GridScript.AllWayPoint[GridScript.TotalWayPoint-1].xcaselist[index];
			lastwpz = GridScript.AllWayPoint[GridScript.TotalWayPoint-1].zcaselist[index];
		}

		for(int cptmove = 0 ; cptmove < GridScript.TotalWayPoint ; cptmove ++)
		{
			for(int cptdecal = 1; cptdecal < GridScript.AllWayPoint[cptmove].xcaselist.Count ; cptdecal++)
			{

				int nowpx = GridScript.AllWayPoint[cptmove].xcaselist[cptdecal];
				int nowpz = GridScript.AllWayPoint[cptmove].zcaselist[cptdecal];				
				// last case it is mine do not account it
				if(nowpx== lastwpx && nowpz==lastwpz)
					continue;

				int distance = Mathf.Abs(nowpx - x) + Mathf.Abs(nowpz - z);
				


				if(InSightView(nowpx,nowpz,x ,z ,xstep,zstep,5 , indexboardunit , currentplayerindex)==true)
				{
					//alert ! accounting false on each case we go but i do not want the opponent of an enemy 2 squares away interest me
					totalawareness += awareness/6f;
					if(totalawareness>99f)
						totalawareness = 99f;

					// A candidate must be strictly closer than the best so far, within the
					// watcher's maximum range, strictly more aware and above 30; at 16.7 per
					// square that takes two sighted squares (33.3).
					if(distance < HighestAwarenessDistance && distance <= maximum_range_attack && totalawareness > HighestAwareness && totalawareness > 30 ) // we like this better
					{
						HighestAwareness = totalawareness;
						XCase = nowpx;
						ZCase = nowpz;
						HighestAwarenessIndexBoardUnit = indexboardunit;
						HasNewActionBreak = true;
						HighestAwarenessDistance = distance;
					}
					// The grid keeps the highest awareness seen per square, clipped to the current
					// best, and tags it with HighestAwarenessIndexBoardUnit, which may be a
					// different watcher.
					if(totalawareness > GridScript.CurrentGrid[nowpx,nowpz].AwarenessCoef)
					{
						GridScript.CurrentGrid[nowpx,nowpz].AwarenessCoef = totalawareness;
						if(GridScript.CurrentGrid[nowpx,nowpz].AwarenessCoef>HighestAwareness)
							GridScript.CurrentGrid[nowpx,nowpz].AwarenessCoef=HighestAwareness; // not more than the highest !
						GridScript.CurrentGrid[nowpx,nowpz].AwarenessBoardUnitIndex = HighestAwarenessIndexBoardUnit;
					}



				}

			}
		}
	}

	//  for each boardunit in the list with eid > MAX_EID_PLAYER_CHARACTER
	// credit him with an awareness , sight and pc to a random case for between 1 and all possible to gain
	public static void ComputeActionBreak()
	{
		// at first computed global awarenesses
		int currentplayerindex = GameScript.CurrentBoardUnitSelected;
		// Sides are split only into Friend and everything else.
		int currentside = 1;
		if(GameScript.GameCharacters[GameScript.BoardUnit[currentplayerindex].GameCharacterInstanceIndex].SIDE==CharacterDataScript.Side.Friend)
			currentside = 0;
		// HighestAwareness and its partner fields are not cleared here, so across calls only a
		// strictly better candidate sets HasNewActionBreak and replaces the marker.
		HasNewActionBreak = false;
		for(int cpt = 0 ; cpt < GridScript.GridTX ; cpt ++)
			for(int cpt2 = 0 ; cpt2 < GridScript.GridTZ ; cpt2 ++)
			{
				GridScript.CurrentGrid[cpt,cpt2].AwarenessCoef = 0;
				GridScript.CurrentGrid[cpt,cpt2].AwarenessBoardUnitIndex = -1;
			}
		for(int cpt = 0 ; cpt < GameScript.TotalBoardUnit ; cpt ++)
		{
			int gi = GameScript.BoardUnit[cpt].GameCharacterInstanceIndex;
			int side = 1;
			if(GameScript.GameCharacters[gi].SIDE==CharacterDataScript.Side.Friend)
				side = 0;
			int hp = GameScript.GameCharacters[gi].HP;
			// not allied and not dead 
			if(side!=currentside && hp>0)
			{
				int unitawareness = GameScript.GameCharacters[gi].AWR; // awareness
				int x = GameScript.BoardUnit[cpt].XCase;
				int z = GameScript.BoardUnit[cpt].ZCase;
				int orientation = GameScript.BoardUnit[cpt].Orientation;
				AttackBuilderScript.CalculMaximumRangeNoAPCheck(cpt); // why ? becaus enemy can do a move if ap are down to get close to trigger action breaks
				int attackrange =AttackBuilderScript.MaximumRange;
				
				// now search the best opportunity
				CheckActionBreak(cpt,unitawareness,orientation,x,z , currentplayerindex , attackrange) ;
			}
		}

		// get the best target
		if(HighestAwareness>0 && HighestAwarenessIndexBoardUnit>=0 && HasNewActionBreak)
		{
			// Reset hides the previous marker and zeroes CurrentValue, so a marker on a new square
			// counts up from 0.
			Reset();
		    SetActionBreak(GameScript.BoardUnit[HighestAwarenessIndexBoardUnit].XCase , GameScript.BoardUnit[HighestAwarenessIndexBoardUnit].ZCase , XCase , ZCase , (int)HighestAwareness); // position of trigguering unit
		}

	}

	public static void ResetDebut(bool fullreset)
	{
		// Seeds the best-candidate fields that ComputeActionBreak compares against; fullreset also
		// forgets the previous marker square, so the next marker fades in from zero alpha.
		Reset();
		HighestAwareness = 0;
		HighestAwarenessIndexBoardUnit = -1;
		HighestAwarenessDistance = 1000000;
		XCase = ZCase = -1;
		if(fullreset)
			PreviousXCase=PreviousZCase = -1;
		for(int cpt = 0 ; cpt < GridScript.GridTX ; cpt ++)
			for(int cpt2 = 0 ; cpt2 < GridScript.GridTZ ; cpt2 ++)
		{
			GridScript.CurrentGrid[cpt,cpt2].AwarenessCoef = 0;
			GridScript.CurrentGrid[cpt,cpt2].AwarenessBoardUnitIndex = -1;
		}
	}

	public static void Reset()
	{
		// Hides the marker, deactivates the pooled objects and drops their references, so a second
		// call finds nothing to release.
		GameController.DynamicObject[GameScript.IndexActionBreak3D].SetActive(false);
		Active = false;
	
		if(ArrowScript!=null)
		{
			ArrowScript.Reset ();
			ArrowScript.gameObject.SetActive(false);
			ArrowScript = null;
		}
		if(NumberScript!=null)
		{
			NumberScript.gameObject.SetActive(false);
			NumberScript = null;
		}
		if(TheRing!=null)
		{
			TheRing.SetActive (false);
			TheRing=null;
		}
		CurrentValue = DestValue = 0;
		Etat = 0;
		EtatCpt = 0;
	}

	public static void Free()
	{
		Reset();
	}

	public static void SetActionBreak( int xs  , int zs  , int xd , int zd , int value)
	{	
		XCase = xd;
		ZCase =zd;

		Vector3 start = new Vector3(0 , 1 , 0) + GridScript.CurrentGrid[xs,zs].Center;
		Vector3 dest = GridScript.CurrentGrid[xd,zd].Center;
		// Arrow color runs from green toward red with value/100; value 50 gives about (0.55, 0.55,
		// 0).
		GameObject go= GameController.GetArrowIndicatorFromPool (start , dest + new Vector3(0 , 0.1f , 0) , 0.5f, Color.Lerp(new Color(0.1f , 1 , 0 , 1) , new Color(1.0f , 0.1f , 0 , 1) , ((float) value)/100f));
		ArrowScript = go.GetComponent<ArrowIndicatorScript>();
		
		GameController.DynamicObject[GameScript.IndexActionBreak3D].SetActive(true);
		Vector3 delta = new Vector3(0,1,0);
		if(GridScript.CurrentGrid[xd,zd].OccupiedItem>=0)
			delta.y+=0.5f;
		GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.position = dest + delta;
		// On a new square the marker fades in from alpha 0 and CurrentValue is kept, so Update
		// counts it toward DestValue; on the same square the number jumps straight to value.
		ActionBreakScript abs = GameController.DynamicObject[GameScript.IndexActionBreak3D].GetComponentInChildren<ActionBreakScript>();
		// before doing that directly check if it is the same case (moving in canevas)
		if(XCase!=PreviousXCase || ZCase != PreviousZCase)	// it is not the same case tag as changed !!!!
		{
			abs.SetCurrentAlpha(0);
		}else // there is equality but current value could be changed
		{
			CurrentValue = value;
		}
		abs.SetDestAlpha(1);
		
		
		
		GameObject gonumber = GameController.GetNumberProbabilityFromPool (new Vector3(1,1,0.5f));
		NumberScript = gonumber.GetComponent<NumberProbabilityScript>();
		
		NumberScript.SetNumber(CurrentValue);
		NumberScript.SetColor(Color.Lerp(new Color(0 , 1 , 0 , 1) , new Color(1 , 0 , 0 , 1) , ((float) CurrentValue)/100f));
		gonumber.transform.position = GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.position; 
		NumberScript.SetOffsetPos(new Vector3(0,0.25f,-0));	
		DestValue = value;
		TheRing = GameController.GetRingFromPool(dest , new Color(1.0f , 0.5f , 0 , 1));
		
		Active = true;
		PreviousXCase = XCase;
		PreviousZCase = ZCase;
		
		
		GameController.PlayExtra2D(GameController.GCO.Sound_Flash , 1,1,0);
		
	}
	
	public static void CancelActionBreak()
	{
		 // Does nothing when no marker is shown. Otherwise it releases the pooled pieces at once,
		 // starts the marker's fade-out and switches Update to Etat 1.
		 if(!Active)
			return;
		if(ArrowScript!=null)
		{
			ArrowScript.Reset ();
			ArrowScript.gameObject.SetActive(false);
			ArrowScript = null;
		}
		if(NumberScript!=null)
		{
			NumberScript.gameObject.SetActive(false);
			NumberScript = null;
		}
		if(TheRing!=null)
		{
			TheRing.SetActive (false);
			TheRing=null;
		}
		
		ActionBreakScript abs = GameController.DynamicObject[GameScript.IndexActionBreak3D].GetComponentInChildren<ActionBreakScript>();
		abs.SetDestAlpha(0);
		Etat = 1;

		GameScript.GameBusyCpt = 1;
		
	}
	static int Etat;
	static float EtatCpt;
	public static void Update(float dt)
	{
		if(!Active)
			return;
		if(Etat==0)
		{
			// follow camera rotation 
			Quaternion from = GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.rotation;
			float yrot=0;	
			
			// need to calcul cycle
			int f = (int)GameScript.CameraIntroRotation;
			// Wraps the camera yaw into 0..359 and adds 180: -90 becomes 270, then 450, which is
			// the same as 90.
			f%=360;
			if(f<0)
				f = 360+f;
			yrot = (float) f;
			
			yrot+=180;
			
			Quaternion to = Quaternion.Euler(0,yrot,0);
			
			GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.rotation = Quaternion.Lerp(from , to , dt*8);
			
			NumberScript.gameObject.transform.rotation = GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.rotation;
			// number follow value
			if(DestValue!=CurrentValue)
			{
				// Subtraction binds tighter than >>, so this moves one eighth of the gap: going
				// from 0 toward 80 steps by 10, then 8. The arithmetic shift rounds down, so only
				// gaps of 1 to 7 give 0, and those are forced to a step of 1.
				int tran=DestValue-CurrentValue>>3;
				
				// this is a particular case because >> work in int but not above
				if(tran==0) // no it is not 0% or 100%
				{
					if(DestValue>CurrentValue) tran=1;
					else tran=-1;
				}
				CurrentValue+= tran;
				NumberScript.SetNumber(CurrentValue);
				NumberScript.SetColor(Color.Lerp(new Color(0 , 1 , 0 , 1) , new Color(1 , 0 , 0 , 1) , ((float) CurrentValue)/100f));
			}
	
		}
		
		if(Etat==1)
		{
			EtatCpt+= dt;			
			// GameBusyCpt is held at 0.5 every frame while the marker spins at 240 degrees per
			// second and rises 3 per second; after more than 1 s, Reset ends the vanish and clears
			// Active.
			GameScript.GameBusyCpt = 0.5f;
			Quaternion current = GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.rotation;
			current*=Quaternion.Euler(0,240*dt,0);
			GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.rotation=current;
			Vector3 vup = GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.position;
			vup.y+=3*dt;
			GameController.DynamicObject[GameScript.IndexActionBreak3D].transform.position = vup;
			if(EtatCpt>1)
			{
				Reset();
			}
		}
		
		
	}
}
