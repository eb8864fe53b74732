/*
 * Keeps the battle board as a static 2D array of cells and drives everything done on it: building
 * cell geometry and terrain heights, marking the cells a unit may move to, attack or target,
 * finding movement paths and recording them as waypoints, turning touches into cursor moves, and
 * drawing lines, fills, the cursor and path arrows each frame. The shared state is the cell array
 * itself: marking methods write LineIntensity, Parsed and occupancy, while path search, touch
 * picking, camera targeting and drawing read those marks back. InitGrid must run first, and
 * GetMoveGrid needs ResetGrid before it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dest;
using Dest.Math;
using Dest.Math.Spline;

public static class GridScript
{
	/// <summary>
	/// Half the width of every grid line strip: each edge is drawn as a quad reaching 0.015 to each
	/// side of the edge, so lines are 0.03 wide.
	/// </summary>
	private const float halfline=0.015f;
	/// <summary>
	/// Board size in cells along x and z; every loop and bounds test uses these, and InitGrid sets
	/// them together with CurrentGrid.
	/// </summary>
	public static int GridTX,GridTZ;
	/// <summary>
	/// Fill, plain line and highlighted line colours used by DrawGrid; only SetGridSelectColor
	/// changes them.
	/// </summary>
	static Color GridSelectColor;
	static Color32 GridLineColor;
	static Color32 GridSelectLineColor;
	/// <summary>
	/// Animation phases advanced in DrawGrid: Cpt1 drives the two-second fill flash, Cpt2 the
	/// one-second cursor bounce, Cpt3 the four-second spin cycle and Cpt4 the one-second blink of
	/// the cursor halo and direction arrows. ShowCursor zeroes the last three.
	/// </summary>
	static float Cpt1,Cpt2,Cpt3,Cpt4;
	/// <summary>
	/// Cell under the cursor. InitGrid sets both to -1, and most cursor methods index CurrentGrid
	/// with them, so SetCursor must put them on a real cell first.
	/// </summary>
	public static int CursorX,CursorZ;
	static bool GridSelectColorFlashAnime=false;	
	public static bool CursorEnabled=false;
	/// <summary>
	/// SetCursor sets only x and z; y is rebuilt from the cell centre in ShowCursor and in every
	/// DrawGrid frame.
	/// </summary>
	static Vector3 CursorPos = Vector3.zero;
	/// <summary>
	/// Height of the floating cursor above the cell centre, chosen in SetCursor from what stands on
	/// the cell.
	/// </summary>
	public static float CursorMiniumyY=1.8f;
	/// <summary>
	/// Phase in 0..1 that DrawGrid advances by dt and DrawOutLineGrid turns into rising, fading
	/// outline rings.
	/// </summary>
	public static float OutLineGridCpt = 0;
	/// <summary>
	/// One board cell. Point holds its corners in the order -x/+z, +x/+z, -x/-z, +x/-z, split into
	/// triangles (0,1,2) and (1,3,2) for both touch picking and the zone mesh.
	/// </summary>
	public struct GridData
	{
		public Vector3[] Point;
		/// <summary>
		/// 1 marks a blocked cell, which picking, the move flood, attack marking, target lines and
		/// grid drawing skip; 0 is a normal cell.
		/// </summary>
		public int Type;
		public Vector3 Normal;
		public Vector3 Center;
		/// <summary>
		/// Line alpha for drawing. 255 also means selected: the marking methods set it, and the
		/// path search, move picking, camera targeting and fill drawing test for exactly 255.
		/// </summary>
		public byte LineIntensity;
		/// <summary>
		/// Index into GameScript.BoardUnit of the unit standing here, or -1; OccupiedItem does the
		/// same for GameScript.BoardItem.
		/// </summary>
		public int Occupied;
		public int OccupiedItem;
		/// <summary>
		/// Stops the flood in GetMoveGrid and move picking; set on the start cell and on every
		/// waypoint cell.
		/// </summary>
		public bool Parsed;
		/// <summary>
		/// Shortest step count by which CheckMoveGrid has reached this cell; ResetGrid sets it to
		/// 1000000 so the first visit always passes.
		/// </summary>
		public int ParsedValue;
		/// <summary>
		/// Read as a percentage by DrawArrowGrid to tint path cells from green toward red.
		/// </summary>
		public float AwarenessCoef;
		public int AwarenessBoardUnitIndex;
		/// <summary>
		/// Draws the selection fill at a quarter of its RGB, marking cells on a target line that
		/// are not themselves targets.
		/// </summary>
		public bool UseAlternateSelectColor;
	}
	/// <summary>
	/// Indexed [x,z]; null until InitGrid and again after Free.
	/// </summary>
	public static GridData[,] CurrentGrid=null;
	/// <summary>
	/// Counts CheckMoveGrid calls since the last GetMoveGrid.
	/// </summary>
	static int TotalScanned=0;
	
	/// <summary>
	/// One candidate route for SearchPath: parallel x and z lists of the cells walked, excluding
	/// the start cell. An empty list means the slot is free for GetSearchPath.
	/// </summary>
	public struct SearchPathData
	{
		public List<int> xcaselist;
		public List<int> zcaselist;
		public bool Arrived;
	}
	/// <summary>
	/// Slot pool sized GridTX*GridTZ by ResetSearchPath; MaxSearchPath bounds the free-slot scan.
	/// </summary>
	public static SearchPathData[] AllSearchPath;
	static int TotalSearchPath;
	static int MaxSearchPath;

	/// <summary>
	/// Resets the waypoint state with zero AP; the cost of 1 keeps the AP divisions in AddWayPoint
	/// and UndoWayPoint defined.
	/// </summary>
	public static void ClearWayPoint()
	{
		InitWayPoint(0,0,0,1);
	}
	/// <summary>
	/// Length of the best route found so far and its slot in AllSearchPath, or -1 while the target
	/// has not been reached.
	/// </summary>
	static int ShortestWayPointDistance=0;
	static int ShortestPathIndex=0;
	
	/// <summary>
	/// One confirmed move leg: element 0 is the cell the leg starts from, followed by each cell
	/// stepped through, so Count-1 is its step count. Each new leg starts at the previous leg's
	/// last cell.
	/// </summary>
	public struct WayPointData
	{
		int xstart;
		int zstart;
		public List<int> xcaselist;
		public List<int> zcaselist;
	}
	/// <summary>
	/// Up to 128 legs, of which the first TotalWayPoint are in use. WayPointLeftAP is the AP not
	/// yet spent, WayPointCostAP the AP per step, and WayPointXStart/ZStart the cell the next leg
	/// starts from.
	/// </summary>
	public static WayPointData[] AllWayPoint;
	public static int TotalWayPoint;
	public static int WayPointLeftAP;
	public static int WayPointCostAP;
	public static int WayPointXStart,WayPointZStart;
	
	/// <summary>
	/// Reallocates all 128 legs with empty lists, dropping earlier paths, and records the unit's
	/// start cell and AP budget for the coming move.
	/// </summary>
	public static void InitWayPoint(int xstart, int zstart, int ap, int costap)
	{
		AllWayPoint=new WayPointData[128];
		for(int i=0;i<AllWayPoint.Length;i++)
		{
			AllWayPoint[i].xcaselist=new List<int>();
			AllWayPoint[i].zcaselist=new List<int>();
		}
		
		TotalWayPoint=0;
		WayPointLeftAP=ap;
		WayPointCostAP=costap;
		WayPointXStart=xstart;
		WayPointZStart=zstart;
	}
	
	/// <summary>
	/// Pops the last leg: refunds its Count-1 steps, moves the start and cursor back to its first
	/// cell, then rebuilds the move grid from there. With cost 2, a leg of 4 entries refunds 6 AP.
	/// Returns false when there is nothing to undo.
	/// </summary>
	public static bool UndoWayPoint()
	{
		if(TotalWayPoint==0) return false;
		TotalWayPoint--;
		int tomove=AllWayPoint[TotalWayPoint].xcaselist.Count-1;
		WayPointLeftAP+=tomove*WayPointCostAP;
		WayPointXStart=AllWayPoint[TotalWayPoint].xcaselist[0];
		WayPointZStart=AllWayPoint[TotalWayPoint].zcaselist[0];
		SetCursor(WayPointXStart,WayPointZStart);
		AllWayPoint[TotalWayPoint].xcaselist.Clear();
		AllWayPoint[TotalWayPoint].zcaselist.Clear();
		ResetGrid(0);
		// The move grid is recomputed only while at least one step is still affordable; otherwise
		// the cleared grid shows no reachable cells.
		if((WayPointLeftAP/WayPointCostAP)>0) GetMoveGrid(WayPointXStart,WayPointZStart,WayPointLeftAP,WayPointCostAP);				
		return true;
	}
	
	/// <summary>
	/// Appends a leg from the current start to the cursor when SearchPath finds a route within the
	/// remaining steps; otherwise nothing changes and no sound plays. The search walks only cells
	/// marked by GetMoveGrid, so the cursor must be on one of them.
	/// </summary>
	public static void AddWayPoint(bool sound)
	{
		// Remaining steps are whole AP divided by cost, so 7 AP at cost 2 allows 3 steps.
		SearchPath(WayPointXStart,WayPointZStart,CursorX,CursorZ,(WayPointLeftAP/WayPointCostAP));
		if(ShortestPathIndex>=0)
		{
			if(sound) GameController.PlayExtra2D(GameController.GCO.Sound_ValidationShort,1.0f,1.0f,0);
			// The route excludes the start cell, so its length is the step count. Example: 10 AP
			// at cost 2 and a 3-cell route leave 4 AP, which is 2 further steps.
			int tomove=AllSearchPath[ShortestPathIndex].xcaselist.Count;
			WayPointLeftAP-=tomove*WayPointCostAP;
			// Storing the start first lets UndoWayPoint recover it and lets the arrow drawing join
			// consecutive legs.
			AllWayPoint[TotalWayPoint].xcaselist.Add(WayPointXStart);
			AllWayPoint[TotalWayPoint].zcaselist.Add(WayPointZStart);
			for(int i=0;i<tomove;i++)
			{
				AllWayPoint[TotalWayPoint].xcaselist.Add(AllSearchPath[ShortestPathIndex].xcaselist[i]);
				AllWayPoint[TotalWayPoint].zcaselist.Add(AllSearchPath[ShortestPathIndex].zcaselist[i]);
			}
			TotalWayPoint++;
			WayPointXStart=AllSearchPath[ShortestPathIndex].xcaselist[tomove-1];
			WayPointZStart=AllSearchPath[ShortestPathIndex].zcaselist[tomove-1];
			// ResetGrid clears the old marks and ParsedValue before GetMoveGrid, whose pruning
			// depends on them; the new leg's cells become Parsed there and block the new flood.
			ResetGrid(0);
			if((WayPointLeftAP/WayPointCostAP)>0) GetMoveGrid(WayPointXStart,WayPointZStart,WayPointLeftAP,WayPointCostAP);			
		}
	}
	
	/// <summary>
	/// Allocates maxpath empty slots with new lists, so nothing survives from a previous search.
	/// </summary>
	public static void ResetSearchPath(int maxpath)
	{
		AllSearchPath=new SearchPathData[maxpath];
		for(int i=0;i<maxpath;i++)
		{
			AllSearchPath[i].xcaselist=new List<int>();
			AllSearchPath[i].zcaselist=new List<int>();
			AllSearchPath[i].Arrived=false;
		}
		TotalSearchPath=0;
		MaxSearchPath=maxpath;
	}
	
	/// <summary>
	/// True when the cell appears in any in-use leg, including each leg's start cell.
	/// </summary>
	public static bool IsIntoWayPoint(int x, int z)
	{
		for(int i=0;i<TotalWayPoint;i++)
		{
			for(int j=0;j<AllWayPoint[i].xcaselist.Count;j++)
			{
				if(AllWayPoint[i].xcaselist[j]==x && AllWayPoint[i].zcaselist[j]==z)
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Linear scan of one slot, which keeps a route from crossing itself.
	/// </summary>
	static bool AlreadyInSearchPath(int currentpath, int x, int z)
	{
		int maxindex=AllSearchPath[currentpath].xcaselist.Count;
		for(int i=0;i<maxindex;i++)
		{
			if(AllSearchPath[currentpath].xcaselist[i]==x && AllSearchPath[currentpath].zcaselist[i]==z)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first empty slot, filled with a copy of sourcepath's cells when sourcepath is
	/// not negative, so each branch extends its own route without changing its parent's. Returns -1
	/// when every slot holds a route.
	/// </summary>
	static int GetSearchPath(int sourcepath)
	{
		int search=-1;
		
		for(int i=0;i<MaxSearchPath && search<0;i++)
		{
			if(AllSearchPath[i].xcaselist.Count==0)
			{
				search=i;//Free;	
			}
		}
		if(sourcepath>=0)
		{
			for(int i=0;i<AllSearchPath[sourcepath].xcaselist.Count;i++)
			{
				AllSearchPath[search].xcaselist.Add(AllSearchPath[sourcepath].xcaselist[i]);	
				AllSearchPath[search].zcaselist.Add(AllSearchPath[sourcepath].zcaselist[i]);
			}
		}
		return search;
	}
	
	/// <summary>
	/// Depth-first search over the routes inside the marked cells, one slot per branch. It enters
	/// (x,z) from route currentpath (-1 at the start), prunes against the step budget mp and the
	/// best length so far, records the cell, then either settles an arrival or tries the four
	/// neighbours.
	/// </summary>
	static void CheckSearchPath(int x, int z, int xa, int za, int currentpath, int mp)
	{
		// Only cells marked 255 may be walked; GetMoveGrid leaves the start cell unmarked, so a
		// route cannot pass back through it.
		if(CurrentGrid[x,z].LineIntensity!=255) return;
		if(currentpath>=0)
		{
			if(AllSearchPath[currentpath].xcaselist.Count>=mp) return; //chemin plus long que la distance de l'unit
			if(AllSearchPath[currentpath].xcaselist.Count>=ShortestWayPointDistance) return; //chemin plus long que le meilleur chemin
			if(AlreadyInSearchPath(currentpath,x,z)) return; //dja prsent	
		}
		// Pruning happens before a slot is taken, so a cut branch never uses one. With mp 3, a
		// route already holding 3 cells stops above, so routes hold at most mp cells.
		int search=GetSearchPath(currentpath);
		
		AllSearchPath[search].xcaselist.Add(x);
		AllSearchPath[search].zcaselist.Add(z);

		if(x==xa && z==za)
		{
			// Only the best arrived slot is kept, so ShortestPathIndex stays valid after the
			// recursion unwinds; the others are freed, or the slots run out on long moves.
			// Strictly shorter only, so among equal-length paths the first one found wins.
			// Neighbour order (-x, +x, -z, +z) therefore decides ties.
			if(AllSearchPath[search].xcaselist.Count<ShortestWayPointDistance)
			{
				if(ShortestPathIndex>=0)
				{
					AllSearchPath[ShortestPathIndex].xcaselist.Clear();
					AllSearchPath[ShortestPathIndex].zcaselist.Clear();
					AllSearchPath[ShortestPathIndex].Arrived=false;
				}
				AllSearchPath[search].Arrived=true;
				ShortestWayPointDistance=AllSearchPath[search].xcaselist.Count;	
				ShortestPathIndex=search;
			}
			else
			{
				AllSearchPath[search].xcaselist.Clear();
				AllSearchPath[search].zcaselist.Clear();
			}
		}
		else
		{
			if(x>0)
				CheckSearchPath(x-1,z,xa,za,search,mp);
			if(x<GridTX-1)
				CheckSearchPath(x+1,z,xa,za,search,mp);
			if(z>0)
				CheckSearchPath(x,z-1,xa,za,search,mp);
			if(z<GridTZ-1)
				CheckSearchPath(x,z+1,xa,za,search,mp);
			// A slot that reached only dead ends, or whose deeper branches arrived in their own
			// copies, is freed once its neighbours are done, so at most one arrived route is left
			// when the search ends.
			if(search>=0 && AllSearchPath[search].Arrived==false)
			{
				AllSearchPath[search].xcaselist.Clear();
				AllSearchPath[search].zcaselist.Clear();
			}
		}
	}

	/// <summary>
	/// Resets the slot pool and the best length, then starts a branch from each in-bounds neighbour
	/// of the start. Afterwards ShortestPathIndex names the slot holding the shortest route of at
	/// most mp cells, or stays -1 when the target cannot be reached.
	/// </summary>
	public static void SearchPath(int xs, int zs, int xa, int za, int mp)
	{
		ResetSearchPath(GridTX*GridTZ);
		// Starts far above any route length the board allows, so the first arrival always becomes
		// the best.
		ShortestWayPointDistance=1024*1024;
		ShortestPathIndex=-1;
		if(xs>0) 
			CheckSearchPath(xs-1,zs,xa,za,-1,mp);
		if(xs<GridTX-1)
			CheckSearchPath(xs+1,zs,xa,za,-1,mp);
		if(zs>0) 
			CheckSearchPath(xs,zs-1,xa,za,-1,mp);
		if(zs<GridTZ-1)
			CheckSearchPath(xs,zs+1,xa,za,-1,mp);
	}
	
	/// <summary>
	/// Moves the cursor to (x,z), which must be a valid cell, picks the cursor's float height and
	/// recomputes the camera target as a weighted average of nearby points.
	/// </summary>
	public static void SetCursor(int x, int z)
	{
		// The cursor sound plays only on an actual move, so selecting the same cell again stays
		// silent.
		if(x!=CursorX || z!=CursorZ) GameController.PlayExtra2D(GameController.GCO.Sound_Cursor,0.8f,1.0f,0);		
		CursorX=x;
		CursorZ=z;
		CursorPos.x=CurrentGrid[x,z].Center.x;
		CursorPos.z=CurrentGrid[x,z].Center.z;
		int occidx=CurrentGrid[x,z].Occupied;
		int occitemidx=CurrentGrid[x,z].OccupiedItem;
		// Height by content: 1.0 over an empty cell, 1.3 over an item, otherwise the standing
		// character's own minimum height.
		if(occidx<0)
		{
			CursorMiniumyY=1.0f;
			if(occitemidx>=0)
			{
				CursorMiniumyY=1.3f;
			}			
		}
		else
		{
			CharacterDataScript.CharacterID CID = GameScript.GameCharacters[GameScript.BoardUnit[occidx].GameCharacterInstanceIndex].ID;
			CursorMiniumyY = CharacterDataScript.GetGridMinimumY(CID);
		}

		float unitselected_offsety = 1.8f;
		if(GameScript.CurrentBoardUnitSelected >= 0)
		{
			CharacterDataScript.CharacterID CIDUNITSELECTED = GameScript.GameCharacters[ GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].GameCharacterInstanceIndex ].ID;
			unitselected_offsety = CharacterDataScript.GetGridMinimumY( CIDUNITSELECTED );	
		}
		// Weighted average in which the cursor cell starts with weight 2, hence the *2 here and
		// totalcoef 2. Every point is raised by half the selected unit's height, 0.9 when nothing
		// is selected. With nothing nearby and no marked cells, the result is the cursor cell
		// centre raised by that offset.
		GameScript.CameraGameCenterTargetDest = (CurrentGrid[x,z].Center + new Vector3(0,(unitselected_offsety*0.5f),0))*2.0f;
		float totalcoef=2.0f;//camera center new

		for(int i=0;i<GameScript.TotalBoardUnit;i++)
		{
			int unitx = GameScript.BoardUnit[i].XCase;
			int unitz = GameScript.BoardUnit[i].ZCase;
			// Squared cell distance; the test <=9 accepts cells within radius 3, such as (3,0) and
			// (2,2) but not (3,1).
			int distx = ((CursorX - unitx)*(CursorX - unitx)) + ((CursorZ - unitz)*(CursorZ - unitz));//distance
			if(distx<=9 || (( i == GameScript.CurrentBoardUnitSelected) && GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_command_move))//3x3 matrix, or the movin unit
			{
				float mul = 1.0f;
				// The selected unit weighs 4; in the move phase it counts even when far from the
				// cursor, so the camera keeps it in view.
				if(i == GameScript.CurrentBoardUnitSelected) mul = 4.0f;
				GameScript.CameraGameCenterTargetDest +=  (CurrentGrid[ unitx , unitz ].Center + new Vector3(0,(unitselected_offsety*0.5f),0)) * mul;
				totalcoef += mul;
			}
		}
		for(int i=0;i<GameScript.TotalBoardItem;i++)
		{
			int itemx = GameScript.BoardItem[i].XCase;
			int itemz = GameScript.BoardItem[i].ZCase;
			int distx = ((CursorX - itemx)*(CursorX - itemx)) + ((CursorZ - itemz)*(CursorZ - itemz));//distance
			if(distx<=9)
			{
				float mul = 1.0f;
				GameScript.CameraGameCenterTargetDest +=  (CurrentGrid[ itemx , itemz ].Center + new Vector3(0,(unitselected_offsety*0.5f),0)) * mul;
				totalcoef += mul;
			}
		}
		
		// The status phase ends here, so marked cells do not pull the camera.
		if( GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_status)
		{
			GameScript.CameraGameCenterTargetDest /= totalcoef;
			return;
		}
		
		// Each cell marked 255 adds weight 4, pulling the view toward the whole move or attack
		// area.
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				if(CurrentGrid[i,j].LineIntensity==255)
				{
					float mul = 4.0f;
					GameScript.CameraGameCenterTargetDest += (CurrentGrid[ i , j ].Center + new Vector3(0,(unitselected_offsety*0.5f),0)) * mul;
					totalcoef += mul;
				}
			}
		}
		GameScript.CameraGameCenterTargetDest /= totalcoef;
	}
	
	/// <summary>
	/// Does nothing when the state is unchanged, so repeated calls neither restart the animation
	/// nor move the cursor object. On a change it snaps the object onto the cell centre and
	/// restarts the bounce, spin and blink.
	/// </summary>
	public static void ShowCursor(bool enable)
	{
		if(enable!=CursorEnabled)
		{
			GameController.DynamicObject[GameScript.IndexCursor3D].SetActive(enable);
			CursorEnabled=enable;
			CursorPos.y=CurrentGrid[CursorX,CursorZ].Center.y;
			GameController.DynamicObject[GameScript.IndexCursor3D].transform.position=CursorPos;
			Cpt2=Cpt3=Cpt4=0;
		}
	}
	
	/// <summary>
	/// Converts the first touch into a ray and tests it against four copies of the cursor cell
	/// shifted one world unit toward +z, +x, -z and -x and lifted 0.05, as DrawSelectDirection
	/// draws its arrows. Returns that direction's index 0..3, the first match in that order, or -1
	/// when none is hit.
	/// </summary>
	public static int RayCastGridSelectDirection()
	{
		float curscrx=TheJoyScript.ListTouchFinger[0].x;
		float curscry=TheJoyScript.ListTouchFinger[0].y;
		// The touch is in a 1280x720 space with y pointing down; y is flipped for the camera and
		// both axes are scaled to real pixels, so x 640 on a 1920-wide screen becomes 960.
		curscry=720-curscry;
		curscrx*=TheJoyScript.ScreenX;
		curscry*=TheJoyScript.ScreenY;
		curscrx/=1280;
		curscry/=720;	
		Ray r=GameController.TheCamera.camera.ScreenPointToRay( new Vector3(curscrx,curscry,0) );
		Dest.Math.Ray3 ray=new Dest.Math.Ray3(r.origin,r.direction);
		Vector3[] pdtemp=new Vector3[4];
		pdtemp[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(0,0.05f, 1);
		pdtemp[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(0,0.05f, 1);
		pdtemp[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(0,0.05f, 1);
		pdtemp[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(0,0.05f, 1);
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[0],ref pdtemp[1],ref pdtemp[2])) return 0;
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[1],ref pdtemp[3],ref pdtemp[2])) return 0;
		pdtemp[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3( 1,0.05f, 0);
		pdtemp[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3( 1,0.05f, 0);
		pdtemp[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3( 1,0.05f, 0);
		pdtemp[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3( 1,0.05f, 0);
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[0],ref pdtemp[1],ref pdtemp[2])) return 1;
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[1],ref pdtemp[3],ref pdtemp[2])) return 1;
		pdtemp[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(0,0.05f, -1);
		pdtemp[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(0,0.05f, -1);
		pdtemp[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(0,0.05f, -1);
		pdtemp[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(0,0.05f, -1);
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[0],ref pdtemp[1],ref pdtemp[2])) return 2;
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[1],ref pdtemp[3],ref pdtemp[2])) return 2;
		pdtemp[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(-1,0.05f, 0);
		pdtemp[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(-1,0.05f, 0);
		pdtemp[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(-1,0.05f, 0);
		pdtemp[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(-1,0.05f, 0);
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[0],ref pdtemp[1],ref pdtemp[2])) return 3;
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref pdtemp[1],ref pdtemp[3],ref pdtemp[2])) return 3;
		return -1;
	}
	
	/// <summary>
	/// Draws the four direction arrows around the cursor cell, sprite 12 rotated by the same 0..3
	/// index RayCastGridSelectDirection returns, plus a centre marker and an outline. The arrows
	/// appear only while Cpt4 is at least 0.2, so they vanish for a fifth of each second, and the
	/// outline turns from black to white in step.
	/// </summary>
	public static void DrawSelectDirection(float dt)
	{
		Vector3[] pd=new Vector3[4];
		SpriteRenderer oSpriteEffect=GameController.SpriteEffect;
		oSpriteEffect.SetRenderingParametersIndex(5);

		pd[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(0,0.05f, 1);
		pd[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(0,0.05f, 1);
		pd[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(0,0.05f, 1);
		pd[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(0,0.05f, 1);
		if(Cpt4>=0.2f) oSpriteEffect.Insert3DGridSpriteRotate(pd,new Color32(64,255,0,255),12,0);

		pd[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3( 1,0.05f, 0);
		pd[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3( 1,0.05f, 0);
		pd[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3( 1,0.05f, 0);
		pd[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3( 1,0.05f, 0);
		if(Cpt4>=0.2f) oSpriteEffect.Insert3DGridSpriteRotate(pd,new Color32(64,255,0,255),12,1);

		pd[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(0,0.05f, -1);
		pd[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(0,0.05f, -1);
		pd[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(0,0.05f, -1);
		pd[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(0,0.05f, -1);
		if(Cpt4>=0.2f) oSpriteEffect.Insert3DGridSpriteRotate(pd,new Color32(64,255,0,255),12,2);

		pd[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(-1,0.05f, 0);
		pd[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(-1,0.05f, 0);
		pd[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(-1,0.05f, 0);
		pd[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(-1,0.05f, 0);
		if(Cpt4>=0.2f) oSpriteEffect.Insert3DGridSpriteRotate(pd,new Color32(64,255,0,255),12,3);
		
		pd[0]=CurrentGrid[CursorX,CursorZ].Point[0] + new Vector3(0,0.05f, 0);
		pd[1]=CurrentGrid[CursorX,CursorZ].Point[1] + new Vector3(0,0.05f, 0);
		pd[2]=CurrentGrid[CursorX,CursorZ].Point[2] + new Vector3(0,0.05f, 0);
		pd[3]=CurrentGrid[CursorX,CursorZ].Point[3] + new Vector3(0,0.05f, 0);
		oSpriteEffect.Insert3DGridSpriteRotate(pd,new Color32(0,200,0,255),4,0);

		if(Cpt4 >= 0.2f)
		{
			DrawFullGrid(oSpriteEffect,CursorX,CursorZ,new Color32(255,255,255,255));
		}
		else
		{
			DrawFullGrid(oSpriteEffect,CursorX,CursorZ,new Color32(0,0,0,255));
		}	
	}


	/// <summary>
	/// Puts the cursor on the first non-blocked cell whose quad the touch ray crosses, scanning x
	/// then z; the first match wins, not the nearest. With no hit the cursor stays where it is.
	/// </summary>
	public static void RayCastGridSelection()
	{	
		float curscrx=TheJoyScript.ListTouchFinger[0].x;
		float curscry=TheJoyScript.ListTouchFinger[0].y;
		curscry=720-curscry;
		curscrx*=TheJoyScript.ScreenX;
		curscry*=TheJoyScript.ScreenY;
		curscrx/=1280;
		curscry/=720;
		Ray r=GameController.TheCamera.camera.ScreenPointToRay( new Vector3(curscrx,curscry,0) );	
		Dest.Math.Ray3 ray=new Dest.Math.Ray3(r.origin,r.direction);

		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				if(CurrentGrid[i,j].Type==1) continue;
				if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[i,j].Point[0],ref CurrentGrid[i,j].Point[1],ref CurrentGrid[i,j].Point[2]))
				{
					SetCursor(i,j);
					return;
				}
				if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[i,j].Point[1],ref CurrentGrid[i,j].Point[3],ref CurrentGrid[i,j].Point[2]))
				{
					SetCursor(i,j);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Like RayCastGridSelection, but only cells marked 255 and not Parsed can be picked. Returns 1
	/// when the cursor moved to a new cell, and 0 when the touch hits the cursor's own cell or no
	/// pickable cell.
	/// </summary>
	public static int RayCastGridSelectionMove()
	{	
		float curscrx=TheJoyScript.ListTouchFinger[0].x;
		float curscry=TheJoyScript.ListTouchFinger[0].y;
		curscry=720-curscry;
		curscrx*=TheJoyScript.ScreenX;
		curscry*=TheJoyScript.ScreenY;
		curscrx/=1280;
		curscry/=720;
		Ray r=GameController.TheCamera.camera.ScreenPointToRay( new Vector3(curscrx,curscry,0) );	
		Dest.Math.Ray3 ray=new Dest.Math.Ray3(r.origin,r.direction);
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				if(CurrentGrid[i,j].LineIntensity!=255) continue;
				if(CurrentGrid[i,j].Parsed) continue; //skip itself
				if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[i,j].Point[0],ref CurrentGrid[i,j].Point[1],ref CurrentGrid[i,j].Point[2]))
				{
					int rvalue=0;
					if(i!=CursorX || j!=CursorZ) rvalue=1;
					if(rvalue==1) SetCursor(i,j);
					return rvalue;
				}
				if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[i,j].Point[1],ref CurrentGrid[i,j].Point[3],ref CurrentGrid[i,j].Point[2]))
				{
					int rvalue=0;
					if(i!=CursorX || j!=CursorZ) rvalue=1;
					if(rvalue==1) SetCursor(i,j);	
					return rvalue;
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// True when the touch ray crosses the cursor cell's quad.
	/// </summary>
	public static bool RayCastGridCursor()
	{
		float curscrx=TheJoyScript.ListTouchFinger[0].x;
		float curscry=TheJoyScript.ListTouchFinger[0].y;
		curscry=720-curscry;
		curscrx*=TheJoyScript.ScreenX;
		curscry*=TheJoyScript.ScreenY;
		curscrx/=1280;
		curscry/=720;
		Ray r=GameController.TheCamera.camera.ScreenPointToRay( new Vector3(curscrx,curscry,0) );	
		Dest.Math.Ray3 ray=new Dest.Math.Ray3(r.origin,r.direction);
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[CursorX,CursorZ].Point[0],ref CurrentGrid[CursorX,CursorZ].Point[1],ref CurrentGrid[CursorX,CursorZ].Point[2])) return true;
		if(Dest.Math.Intersection.TestRay3Triangle3(ref ray,ref CurrentGrid[CursorX,CursorZ].Point[1],ref CurrentGrid[CursorX,CursorZ].Point[3],ref CurrentGrid[CursorX,CursorZ].Point[2])) return true;
		return false;
	}
	
	
	/// <summary>
	/// True when SystemDasScript is active and sits on this cell; the arrow and cursor drawing give
	/// such cells extra markings.
	/// </summary>
	public static bool GridHasActionBreak(int x, int z)
	{
		if(SystemDasScript.Active && x==SystemDasScript.XCase && z==SystemDasScript.ZCase)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds both occupancy indices from scratch. Units in State.Over leave their cell free, and
	/// when two units or two items share a cell the higher index is kept.
	/// </summary>
	public static void UpdateGridOccupied()
	{
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				CurrentGrid[i,j].Occupied=-1;
				CurrentGrid[i,j].OccupiedItem=-1;
			}
		}
		for(int i=0;i<GameScript.TotalBoardUnit;i++)
		{
			int x=GameScript.BoardUnit[i].XCase;
			int z=GameScript.BoardUnit[i].ZCase;
			var chara=GameScript.BoardUnit[i].GameChara3D.GetComponent<CharacterGameScript>();
			if(chara.Etat!=CharacterGameScript.State.Over) //ko = not occupy tile
			{
				CurrentGrid[x,z].Occupied=i;
			}
		}
		for(int i=0;i<GameScript.TotalBoardItem;i++)
		{
			int x=GameScript.BoardItem[i].XCase;
			int z=GameScript.BoardItem[i].ZCase;
			CurrentGrid[x,z].OccupiedItem=i;
		}
	}
	
	/// <summary>
	/// Sets every cell's line intensity and clears the per-search marks, then refreshes occupancy.
	/// GetMoveGrid needs this first, because its pruning compares against ParsedValue and a stale
	/// value would cut the flood short.
	/// </summary>
	public static void ResetGrid(byte defaultintensity)
	{
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				CurrentGrid[i,j].LineIntensity=defaultintensity;
				CurrentGrid[i,j].Parsed=false;
				CurrentGrid[i,j].ParsedValue=1000000;
				CurrentGrid[i,j].UseAlternateSelectColor=false;
			}
		}
		UpdateGridOccupied();
	}
	
	/// <summary>
	/// flashanim makes DrawGrid pulse the fill brightness between half and full.
	/// </summary>
	public static void SetGridSelectColor(Color32 Select, Color32 Line, Color32 SelectLine, bool flashanim=false)
	{
		GridSelectColor=Select;
		GridSelectLineColor=SelectLine;
		GridLineColor=Line;
		GridSelectColorFlashAnime=flashanim;
	}

	/// <summary>
	/// Depth-first flood started by GetMoveGrid. Reaching (x,z) after distance steps from neighbour
	/// (xstart,zstart), it stops on Parsed, unit-occupied or blocked cells, beyond mp steps, or
	/// when a shorter route already reached the cell; otherwise it records the distance, marks the
	/// cell 255 and recurses. Items do not block.
	/// </summary>
	static void CheckMoveGrid(int x, int z, int xstart, int zstart, int mp, int distance)
	{
		TotalScanned++;
		if(CurrentGrid[x,z].Parsed==true) return;
		if(CurrentGrid[x,z].Occupied>=0) return;
		if(CurrentGrid[x,z].Type==1) return;
		if(distance>mp) return;
		// Equal distances pass, so a cell can be expanded again by a route of the same length;
		// only longer routes are cut.
		if(distance>CurrentGrid[x,z].ParsedValue) return;
		CurrentGrid[x,z].ParsedValue=distance;
		CurrentGrid[x,z].LineIntensity=255;
		// The previous cell is an orthogonal neighbour, so matching one coordinate is enough to
		// avoid stepping straight back; a move along x compares x only.
		if(x<GridTX-1 && (x+1)!=xstart)
			CheckMoveGrid(x+1,z,x,z,mp,(distance+1));
		if(x>0 &&  (x-1)!=xstart)
			CheckMoveGrid(x-1,z,x,z,mp,(distance+1));
		if(z<GridTZ-1  &&  (z+1)!=zstart)
			CheckMoveGrid(x,z+1,x,z,mp,(distance+1));
		if(z>0 && (z-1)!=zstart)
			CheckMoveGrid(x,z-1,x,z,mp,(distance+1));
	}
	
	/// <summary>
	/// Marks every non-blocked cell at Manhattan distance 1 to MaximumRange from (xs,zs), ignoring
	/// units and walls between. Range 2 marks up to 12 cells: 4 at distance 1 and 8 at distance 2.
	/// Nothing is cleared first, so earlier marks remain unless ResetGrid runs before.
	/// </summary>
	public static void GetAttackGrid(int xs, int zs, int cbi)
	{
		AttackBuilderScript.CalculMaximumRange(cbi);
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				int dist=Mathf.Abs( (i-xs) ) + Mathf.Abs( (j-zs) );
				if( dist >= 1 && dist <= AttackBuilderScript.MaximumRange)
				{
					if(CurrentGrid[i,j].Type!=1) CurrentGrid[i,j].LineIntensity=255;				
				}			
			}
		}
	}
	
	/// <summary>
	/// Marks with 255 every cell reachable from (xs,zs) within ap/costap steps; ap 5 at cost 2
	/// allows 2 steps. The start and all waypoint cells are flagged Parsed first so the flood
	/// cannot enter them. Afterwards Parsed is cleared and set again on waypoint cells only, which
	/// RayCastGridSelectionMove then skips.
	/// </summary>
	public static void GetMoveGrid(int xs, int zs, int ap, int costap)
	{	
		CurrentGrid[xs,zs].Parsed=true;
		for(int i=0;i<TotalWayPoint;i++)
		{
			for(int j=0;j<AllWayPoint[i].xcaselist.Count;j++)
			{
				CurrentGrid[ AllWayPoint[i].xcaselist[j],AllWayPoint[i].zcaselist[j] ].Parsed=true;
			}
		}
		TotalScanned=0;
		int mp=ap/costap;
		if(mp>0)
		{
			if(xs<GridTX-1)
				CheckMoveGrid(xs+1,zs,xs,zs,mp,1);
			if(xs>0)
				CheckMoveGrid(xs-1,zs,xs,zs,mp,1);
			if(zs<GridTZ-1)
				CheckMoveGrid(xs,zs+1,xs,zs,mp,1);
			if(zs>0)
				CheckMoveGrid(xs,zs-1,xs,zs,mp,1);
		}
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				CurrentGrid[i,j].Parsed=false;
			}
		}
		for(int i=0;i<TotalWayPoint;i++)
		{
			for(int j=0;j<AllWayPoint[i].xcaselist.Count;j++)
			{
				CurrentGrid[ AllWayPoint[i].xcaselist[j],AllWayPoint[i].zcaselist[j] ].Parsed=true;
			}
		}		
	}
	
	/// <summary>
	/// Gives every cell holding a unit or an item the given intensity, leaving other cells
	/// untouched.
	/// </summary>
	public static void GetOccupiedGrid(byte intensity)
	{
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{				
				if(CurrentGrid[i,j].Occupied>=0 || CurrentGrid[i,j].OccupiedItem>=0) CurrentGrid[i,j].LineIntensity=intensity;
			}
		}
	}
	
	/// <summary>
	/// Marks 255 each cell whose unit belongs to side; units in State.Over are not found, since
	/// occupancy skips them.
	/// </summary>
	public static void GetOccupiedSideGrid(CharacterDataScript.Side side)
	{
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{				
				int occ=CurrentGrid[i,j].Occupied;
				if(occ>=0)
				{
					int gid=GameScript.BoardUnit[occ].GameCharacterInstanceIndex;
					if(GameScript.GameCharacters[gid].SIDE == side) CurrentGrid[i,j].LineIntensity=255;
				}
			}
		}
	}
	
	/// <summary>
	/// Walks up to range cells from (xs,zs) in direction 0..3 (+z, +x, -z, -x), marking the origin
	/// and the line in the dimmed colour. Returns false at the board edge, a blocked cell or a
	/// living ally; the first living enemy is marked in the normal colour and returns true. Units
	/// with 0 HP are passed over.
	/// </summary>
	public static bool GetTargetAttackGrid(int xs, int zs, int orientation, int range, CharacterDataScript.Side side)
	{
		CurrentGrid[xs,zs].LineIntensity=255;
		CurrentGrid[xs,zs].UseAlternateSelectColor=true;

		for(int i=0;i<range;i++)
		{
			switch(orientation)
			{
				case 0:zs++;break;
				case 1:xs++;break;
				case 2:zs--;break;
				case 3:xs--;break;
			}
			if(xs<0 || zs<0 || xs>=GridTX || zs>=GridTZ) return false;
			if(CurrentGrid[xs,zs].Type==1) return false;
			CurrentGrid[xs,zs].LineIntensity=255;
			CurrentGrid[xs,zs].UseAlternateSelectColor=true;
			int bui=CurrentGrid[xs,zs].Occupied;
			if(bui>=0)
			{
				bool isko=(GameScript.GameCharacters[GameScript.BoardUnit[bui].GameCharacterInstanceIndex].HP==0);
				if(!isko)
				{
					if(side!=GameScript.GameCharacters[GameScript.BoardUnit[bui].GameCharacterInstanceIndex].SIDE)
					{
						CurrentGrid[xs,zs].LineIntensity=255;
						CurrentGrid[xs,zs].UseAlternateSelectColor=false;
						return true;
					}
					return false;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// Item version of GetTargetAttackGrid. include_himself marks the origin and makes the result
	/// true. Along the line, cells without an item are marked normally and count as valid unless
	/// characters_only, in which case they are only dimmed; the first living unit is marked
	/// normally and ends the walk with true. Cells holding an item but no living unit get no mark.
	/// </summary>
	public static bool GetTargetItemGrid(int xs, int zs, int orientation, int range, CharacterDataScript.Side side, bool include_himself, bool characters_only)
	{
		bool rvalue=false;
		
		if(include_himself)
		{
			CurrentGrid[xs,zs].LineIntensity=255;
			rvalue=true;
		}
		for(int i=0;i<range;i++)
		{
			switch(orientation)
			{
				case 0:zs++;break;
				case 1:xs++;break;
				case 2:zs--;break;
				case 3:xs--;break;
			}
			if(xs<0 || zs<0 || xs>=GridTX || zs>=GridTZ) return rvalue;
			if(CurrentGrid[xs,zs].Type==1) return rvalue;
			if(CurrentGrid[xs,zs].OccupiedItem<0) 
			{
				if( characters_only == false)
				{
					rvalue=true;
					CurrentGrid[xs,zs].LineIntensity=255;
				}
				else
				{
					CurrentGrid[xs,zs].LineIntensity=255;
					CurrentGrid[xs,zs].UseAlternateSelectColor=true;
				}
			}
			int bui=CurrentGrid[xs,zs].Occupied;
			if(bui>=0)
			{
				bool isko=(GameScript.GameCharacters[GameScript.BoardUnit[bui].GameCharacterInstanceIndex].HP==0);
				if(!isko)
				{
					rvalue=true;
					CurrentGrid[xs,zs].LineIntensity=255;
					CurrentGrid[xs,zs].UseAlternateSelectColor=false;
					return rvalue;
				}
			}
		}
		return rvalue;
	}	

	
	/// <summary>
	/// Sets the cursor cell's intensity only.
	/// </summary>
	public static void GetCursorGrid(byte intensity)
	{
		CurrentGrid[CursorX,CursorZ].LineIntensity=intensity;
	}
	
	/// <summary>
	/// Draws three outlines of the cell at phases t, t-0.33 and t-0.66 wrapped into 0..1, each
	/// raised 0.3*t and faded by 1-t. With OutLineGridCpt 0.5 the rings sit at 0.5, 0.17 and 0.84,
	/// so they rise and fade in a continuous loop.
	/// </summary>
	public static void DrawOutLineGrid(int x, int z, Color col2)
	{	
		Vector3[] dtempp=new Vector3[4];
		float t=OutLineGridCpt;
		GameController.SpriteEffect.SetRenderingParametersIndex(4);
		for(int i=0;i<3;i++)
		{
			// Multiplying the whole Color scales alpha too, so a ring at t 0.84 keeps 16 percent
			// of col2.
			Color col = col2 * (1.0f - t);
			float up=t * 0.3f;
			dtempp[0]=dtempp[2]=CurrentGrid[x,z].Point[0];
			dtempp[1]=dtempp[3]=CurrentGrid[x,z].Point[1];
			dtempp[0]+=new Vector3(-0.03f,up,0.03f);
			dtempp[2]+=new Vector3(-0.03f,up,-0.03f);
			dtempp[1]+=new Vector3( 0.03f,up,0.03f);
			dtempp[3]+=new Vector3( 0.03f,up,-0.03f);
			GameController.SpriteEffect.Insert3DGridLine(dtempp,col);
			dtempp[0]=dtempp[1]=CurrentGrid[x,z].Point[0];
			dtempp[2]=dtempp[3]=CurrentGrid[x,z].Point[2];
			dtempp[0]+=new Vector3(-0.03f,up,0.03f);
			dtempp[1]+=new Vector3( 0.03f,up,0.03f);
			dtempp[2]+=new Vector3(-0.03f,up,-0.03f);
			dtempp[3]+=new Vector3( 0.03f,up,-0.03f);
			GameController.SpriteEffect.Insert3DGridLine(dtempp,col);
			dtempp[0]=dtempp[1]=CurrentGrid[x,z].Point[1];
			dtempp[2]=dtempp[3]=CurrentGrid[x,z].Point[3];
			dtempp[0]+=new Vector3(-0.03f,up,0.03f);
			dtempp[1]+=new Vector3( 0.03f,up,0.03f);
			dtempp[2]+=new Vector3(-0.03f,up,-0.03f);
			dtempp[3]+=new Vector3( 0.03f,up,-0.03f);
			GameController.SpriteEffect.Insert3DGridLine(dtempp,col);
			dtempp[0]=dtempp[2]=CurrentGrid[x,z].Point[2];
			dtempp[1]=dtempp[3]=CurrentGrid[x,z].Point[3];
			dtempp[0]+=new Vector3(-0.03f,up,0.03f);
			dtempp[2]+=new Vector3(-0.03f,up,-0.03f);
			dtempp[1]+=new Vector3( 0.03f,up,0.03f);
			dtempp[3]+=new Vector3( 0.03f,up,-0.03f);
			GameController.SpriteEffect.Insert3DGridLine(dtempp,col);

			t-=0.33f;
			if(t<0) t++;
		}
	}

	/// <summary>
	/// Draws one path cell: an optional overlay tinted by AwarenessCoef, then an arrow sprite on a
	/// quad enlarged 0.05 on each side. type 0 is the path start (sprite 9), type 1 a middle cell
	/// (straight sprite 10 or corner sprite 11) and type 2 the end (sprite 12); directions use the
	/// 0..3 index of GetOrientation.
	/// </summary>
	static void DrawArrowGrid(SpriteRenderer sr, int x, int z, int type, int curdir, int previousdir, bool affichegrid, Color32 ArrowCol)
	{
		Vector3[] p=new Vector3[4];
		p[0]=CurrentGrid[x,z].Point[0] + new Vector3(0,0.05f,0);
		p[1]=CurrentGrid[x,z].Point[1] + new Vector3(0,0.05f,0);
		p[2]=CurrentGrid[x,z].Point[2] + new Vector3(0,0.05f,0);
		p[3]=CurrentGrid[x,z].Point[3] + new Vector3(0,0.05f,0);		
		sr.SetRenderingParametersIndex(1);
		
		Color32 damageoverlay;
		float v = CurrentGrid[x,z].AwarenessCoef / 100.0f;
		// Color32.Lerp clamps v, so coefficient 0 gives faint green, 100 or more full red, and 50
		// about (159,100,32,159).
		damageoverlay = Color32.Lerp( new Color32(64,200,64,64) , new Color32(255,0,0,255) , v );
		
		bool hasactionbreak=GridHasActionBreak(x,z);
		if( affichegrid || hasactionbreak )
		{
			if( !hasactionbreak) sr.Insert3DGridSprite(p,damageoverlay,4);
			else sr.Insert3DGridSprite(p,damageoverlay,8);
		}
			
		p[0]=CurrentGrid[x,z].Point[0] + new Vector3(-0.05f,0.05f, 0.05f);
		p[1]=CurrentGrid[x,z].Point[1] + new Vector3( 0.05f,0.05f, 0.05f);
		p[2]=CurrentGrid[x,z].Point[2] + new Vector3(-0.05f,0.05f,-0.05f);
		p[3]=CurrentGrid[x,z].Point[3] + new Vector3( 0.05f,0.05f,-0.05f);
		sr.SetRenderingParametersIndex(5);

		if(type==0)
		{
			sr.Insert3DGridSpriteRotate(p,ArrowCol,9,curdir);
			if(affichegrid || hasactionbreak) DrawFullGrid(sr,x,z,ArrowCol);
		}
		if(type==1)
		{
			if(curdir==previousdir)
			{
				sr.Insert3DGridSpriteRotate(p,ArrowCol,10,curdir);
			}
			else
			{
				int newdir=-1;
				// Each corner rotation serves the two turns joining the same pair of cell sides:
				// +z then +x, and -x then -z, both join the -z and +x sides, so both map to 0.
				if((curdir==1 && previousdir==0) || (curdir==2 && previousdir==3)) newdir=0;
				if((curdir==3 && previousdir==0) || (curdir==2 && previousdir==1)) newdir=1;
				if((curdir==0 && previousdir==1) || (curdir==3 && previousdir==2)) newdir=2;
				if((curdir==1 && previousdir==2) || (curdir==0 && previousdir==3)) newdir=3;
				sr.Insert3DGridSpriteRotate(p,ArrowCol,11,newdir);
			}
			if(affichegrid || hasactionbreak) DrawFullGrid(sr,x,z,new Color32(255,255,255,255));
		}
		if(type==2)
		{
			sr.Insert3DGridSpriteRotate(p,ArrowCol,12,curdir);
			if(hasactionbreak) DrawFullGrid(sr,x,z,new Color32(255,255,255,255));
		}
		
	}
	
	/// <summary>
	/// Draws the four edges of the cell as strips 2*halfline wide lifted 0.05, in the order +z, -x,
	/// +x and -z edge.
	/// </summary>
	static void DrawFullGrid(SpriteRenderer sr, int x, int z, Color32 col)
	{
		sr.SetRenderingParametersIndex(2);
		Vector3[] p=new Vector3[4];
		//fm
		p[0]=p[2]=CurrentGrid[x,z].Point[0];
		p[1]=p[3]=CurrentGrid[x,z].Point[1];
		p[0]+=new Vector3(-halfline,0.05f, halfline);
		p[2]+=new Vector3(-halfline,0.05f,-halfline);
		p[1]+=new Vector3( halfline,0.05f, halfline);
		p[3]+=new Vector3( halfline,0.05f,-halfline);
		sr.Insert3DGridLine(p,col);
		//fm
		p[0]=p[1]=CurrentGrid[x,z].Point[0];
		p[2]=p[3]=CurrentGrid[x,z].Point[2];
		p[0]+=new Vector3(-halfline,0.05f, halfline);
		p[1]+=new Vector3( halfline,0.05f, halfline);
		p[2]+=new Vector3(-halfline,0.05f,-halfline);
		p[3]+=new Vector3( halfline,0.05f,-halfline);
		sr.Insert3DGridLine(p,col);
		//fm
		p[0]=p[1]=CurrentGrid[x,z].Point[1];
		p[2]=p[3]=CurrentGrid[x,z].Point[3];
		p[0]+=new Vector3(-halfline,0.05f, halfline);
		p[1]+=new Vector3( halfline,0.05f, halfline);
		p[2]+=new Vector3(-halfline,0.05f,-halfline);
		p[3]+=new Vector3( halfline,0.05f,-halfline);
		sr.Insert3DGridLine(p,col);
		//fm
		p[0]=p[2]=CurrentGrid[x,z].Point[2];
		p[1]=p[3]=CurrentGrid[x,z].Point[3];
		p[0]+=new Vector3(-halfline,0.05f, halfline);
		p[2]+=new Vector3(-halfline,0.05f,-halfline);
		p[1]+=new Vector3( halfline,0.05f, halfline);
		p[3]+=new Vector3( halfline,0.05f,-halfline);
		sr.Insert3DGridLine(p,col);		
	}
	
	
	/// <summary>
	/// Per-frame board drawing: advances the timers, animates the 3D cursor, then queues the lines
	/// and fills of every lit cell, the cursor halo and, in the move phase, the waypoint arrows on
	/// GameController.SpriteEffect.
	/// </summary>
	public static void DrawGrid(float dt)
	{
		SpriteRenderer oSpriteEffect=GameController.SpriteEffect;
		OutLineGridCpt += dt;
		while(OutLineGridCpt > 1.0f) OutLineGridCpt--;

		//cursor 3d anime
		if(CursorEnabled)
		{
			Cpt2+=dt;
			if(Cpt2>=1.0f) Cpt2-=1;
			Cpt3+=dt;
			if(Cpt3>=4.0f) Cpt3-=4;
			Cpt4+=dt;
			if(Cpt4>=1.0f) Cpt4-=1;
			float CursorOffsetY;
			if(Cpt2<0.5f) CursorOffsetY=Cpt2;
			else CursorOffsetY=1-Cpt2;
			float TheOffset = 0;
			if( GridHasActionBreak(CursorX,CursorZ)) TheOffset=0.0f;
			// The cursor bobs up to 0.25 above its base height: CursorOffsetY rises from 0 to 0.5
			// and back over each second and is halved here.
			CursorPos.y=CurrentGrid[CursorX,CursorZ].Center.y + CursorMiniumyY + TheOffset + (0.5f*CursorOffsetY);
			Vector3 prevpos=GameController.DynamicObject[GameScript.IndexCursor3D].transform.position;
			// Lerp by dt*8 eases the object toward its target, about 13 percent per frame at 60
			// frames per second; the rotation eases the same way.
			GameController.DynamicObject[GameScript.IndexCursor3D].transform.position = Vector3.Lerp(prevpos,CursorPos,dt*8.0f);
			Quaternion prevq=GameController.DynamicObject[GameScript.IndexCursor3D].transform.rotation;
			float toang=0;
			// The cursor faces the camera angle minus 45 degrees; in the last second of each
			// four-second Cpt3 cycle up to a full turn is added, so it spins once every four
			// seconds.
			int ang=((int)GameScript.CameraIntroRotation)%360;
			if(ang<0) ang = 360 + ang;
			toang=ang - 45; //idle
			if(Cpt3>=3)
			{
				toang += 360 * (Cpt3 - 3.0f);
			}
			Quaternion tempq=Quaternion.Euler(0,toang,0);
			GameController.DynamicObject[GameScript.IndexCursor3D].transform.rotation = Quaternion.Lerp(prevq,tempq,dt*8.0f);
			
			for(int i=0;i<GameScript.TotalBoardUnit;i++)
			{
				if(i == GameScript.CurrentBoardUnitSelected)
				{
					DrawOutLineGrid( GameScript.BoardUnit[i].XCase , GameScript.BoardUnit[i].ZCase , new Color(1.0f,0.5f,0,1.0f) );
				}
			}
		}

		
		//action possible slected grid		
		Cpt1+=dt*0.5f;
		// Cpt1 climbs 0.5 per second, a two-second cycle, and anim1 is a triangle wave from 0.5 to
		// 1.0; at Cpt1 0.25, anim1 is 0.75.
		if(Cpt1>1) Cpt1=0;
		float anim1;
		if(Cpt1<=0.5f)
		{
			anim1=Cpt1;
		}
		else
		{
			anim1=1.0f-Cpt1;
		}
		anim1 += 0.5f;
		Color grdsc=GridSelectColor;
		if(GridSelectColorFlashAnime) grdsc*=anim1;
		// Alpha is restored so only the brightness flashes.
		grdsc.a=GridSelectColor.a;
		Color32 temp2col=(Color32)grdsc;
		Color32 temp2col2=temp2col;
		// The dimmed fill divides each RGB channel by 4 with a shift of 2, so 200 becomes 50.
		temp2col2.r>>=2;
		temp2col2.g>>=2;
		temp2col2.b>>=2;
		//sprite mode
		oSpriteEffect.SetRenderingParametersIndex(2);
		Vector3[] p=new Vector3[4];
		//affichage grille
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				// Cells with intensity 0 are skipped entirely; a 255 cell gets the fill and the
				// select line colour, any other cell the plain line colour with its intensity as
				// alpha.
				if(CurrentGrid[i,j].LineIntensity>0)
				{
					Color32 grid_col;
					grid_col=GridLineColor;
					grid_col.a=CurrentGrid[i,j].LineIntensity;
					bool bool_int_is_255 = (CurrentGrid[i,j].LineIntensity==255);
					switch(CurrentGrid[i,j].Type)
					{
					case 0:
						if( bool_int_is_255 )
						{
							p[0]=CurrentGrid[i,j].Point[0] + new Vector3(0,0.05f, 0);
							p[1]=CurrentGrid[i,j].Point[1] + new Vector3(0,0.05f, 0);
							p[2]=CurrentGrid[i,j].Point[2] + new Vector3(0,0.05f, 0);
							p[3]=CurrentGrid[i,j].Point[3] + new Vector3(0,0.05f, 0);
							oSpriteEffect.SetRenderingParametersIndex(1);
							if(CurrentGrid[i,j].UseAlternateSelectColor==false) oSpriteEffect.Insert3DGridSprite(p,temp2col,5);
							else oSpriteEffect.Insert3DGridSprite(p,temp2col2,5);
							oSpriteEffect.SetRenderingParametersIndex(2);
							grid_col=GridSelectLineColor;
						}
						//fm
						p[0]=p[2]=CurrentGrid[i,j].Point[0];
						p[1]=p[3]=CurrentGrid[i,j].Point[1];
						p[0]+=new Vector3(-halfline,0.05f, halfline);
						p[2]+=new Vector3(-halfline,0.05f,-halfline);
						p[1]+=new Vector3( halfline,0.05f, halfline);
						p[3]+=new Vector3( halfline,0.05f,-halfline);
						oSpriteEffect.Insert3DGridLine(p,grid_col);
						//fm
						p[0]=p[1]=CurrentGrid[i,j].Point[0];
						p[2]=p[3]=CurrentGrid[i,j].Point[2];
						p[0]+=new Vector3(-halfline,0.05f, halfline);
						p[1]+=new Vector3( halfline,0.05f, halfline);
						p[2]+=new Vector3(-halfline,0.05f,-halfline);
						p[3]+=new Vector3( halfline,0.05f,-halfline);
						oSpriteEffect.Insert3DGridLine(p,grid_col);
						bool should_draw=false;
						if(i==GridTX-1)
						{
							should_draw=true;
						}
						else
						{
							// The neighbour is not relied on when blocked or dimmer: a blocked
							// cell draws nothing and a dimmer one would show the weaker colour, so
							// this cell draws the edge itself. The last column has no neighbour.
							if(CurrentGrid[i+1,j].Type==1 || CurrentGrid[i+1,j].LineIntensity<CurrentGrid[i,j].LineIntensity)
							{
								should_draw=true;
							}
						}
						if(should_draw==true)
						{
							//fm
							p[0]=p[1]=CurrentGrid[i,j].Point[1];
							p[2]=p[3]=CurrentGrid[i,j].Point[3];
							p[0]+=new Vector3(-halfline,0.05f, halfline);
							p[1]+=new Vector3( halfline,0.05f, halfline);
							p[2]+=new Vector3(-halfline,0.05f,-halfline);
							p[3]+=new Vector3( halfline,0.05f,-halfline);
							oSpriteEffect.Insert3DGridLine(p,grid_col);
						}
						should_draw=false;
						if(j==0)
						{
							should_draw=true;
						}
						else
						{
							if(CurrentGrid[i,j-1].Type==1 || CurrentGrid[i,j-1].LineIntensity<CurrentGrid[i,j].LineIntensity)
							{
								should_draw=true;
							}
						}
						if(should_draw==true)
						{
							//fm
							p[0]=p[2]=CurrentGrid[i,j].Point[2];
							p[1]=p[3]=CurrentGrid[i,j].Point[3];
							p[0]+=new Vector3(-halfline,0.05f, halfline);
							p[2]+=new Vector3(-halfline,0.05f,-halfline);
							p[1]+=new Vector3( halfline,0.05f, halfline);
							p[3]+=new Vector3( halfline,0.05f,-halfline);
							oSpriteEffect.Insert3DGridLine(p,grid_col);
						}
						break;
					case 1:
						break;
					}
				}
			}
		}


	//halo rouge sur les cellules valides (attaques ou action spciales)
	if(CursorEnabled && GameScript.GamePhase != GameScript.GamePhaseMode.PHASE_player_direction)
	{
		
		// Cursor halo: a base sprite, red when an attack phase has the cursor on a marked cell and
		// white otherwise, then a second sprite whose alpha pulses with Cpt4, then a red outline.
		int xc=CursorX,zc=CursorZ;
		p[0]=CurrentGrid[xc,zc].Point[0] + new Vector3(0,0.05f, 0);
		p[1]=CurrentGrid[xc,zc].Point[1] + new Vector3(0,0.05f, 0);
		p[2]=CurrentGrid[xc,zc].Point[2] + new Vector3(0,0.05f, 0);
		p[3]=CurrentGrid[xc,zc].Point[3] + new Vector3(0,0.05f, 0);
		oSpriteEffect.SetRenderingParametersIndex(3);

		float tcpt=Cpt4;
		// Triangle wave on Cpt4: 0.75 gives tcpt 0.5 and alpha 127.
		if(tcpt>0.5f) tcpt=1.0f-tcpt;
		tcpt *= 2.0f;
		Color32 sscol = new Color32(255,255,255,255);
		if( GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_attack_select_target || GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_attack_window)
		{
			if( CurrentGrid[ CursorX , CursorZ ].LineIntensity>=255 )
			{
				sscol = new Color32(255,0,0,255);
			} 
		}
		oSpriteEffect.Insert3DGridSprite(p,sscol,1);
		p[0]=CurrentGrid[xc,zc].Point[0] + new Vector3(0,0.05f, 0);
		p[1]=CurrentGrid[xc,zc].Point[1] + new Vector3(0,0.05f, 0);
		p[2]=CurrentGrid[xc,zc].Point[2] + new Vector3(0,0.05f, 0);
		p[3]=CurrentGrid[xc,zc].Point[3] + new Vector3(0,0.05f, 0);		
		sscol.a=(byte)(255.0f*tcpt);
		oSpriteEffect.Insert3DGridSprite(p,sscol,2);
		DrawFullGrid(oSpriteEffect,xc,zc,new Color32(255,0,0,255));
	}

	//waypoints arrow
	if( GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_command_move && TotalWayPoint>0)
	{
		// Walks each leg's consecutive cell pairs, derives the step direction 0..3 and draws the
		// first cell of each pair, the very first cell as the start arrow. previousdir carries
		// across legs, so the cell where one leg ends and the next begins gets a straight or
		// corner piece.
		int x0=0,z0=0,x1=0,z1=0,newdir=0,previousdir=0;
		for(int i=0;i<TotalWayPoint;i++)
		{
			for(int j=0;j<AllWayPoint[i].xcaselist.Count-1;j++)
			{
				x0=AllWayPoint[i].xcaselist[j];
				z0=AllWayPoint[i].zcaselist[j];
				x1=AllWayPoint[i].xcaselist[j+1];
				z1=AllWayPoint[i].zcaselist[j+1];
				if(x1==x0 && z1==(z0+1)) newdir=0;
				if(x1==(x0+1) && z1==z0) newdir=1;
				if(x1==(x0) && z1==(z0-1)) newdir=2;
				if(x1==(x0-1) && z1==z0) newdir=3;
				int type=1;
				if(i==0 && j==0) type=0;
				DrawArrowGrid(oSpriteEffect,x0,z0,type,newdir,previousdir,true,new Color32(255,255,255,255));
				previousdir=newdir;
			}
		}
		// x1,z1 still hold the end of the last pair, the final cell of the last leg, which gets
		// the end arrow.
		DrawArrowGrid(oSpriteEffect,x1,z1,2,newdir,previousdir,true,new Color32(255,255,255,255));
	}
}

	/// <summary>
	/// Same arrow walk as the end of DrawGrid, but in any phase, in the caller's colour and without
	/// overlays or outlines except on action-break cells.
	/// </summary>
	public static void DrawGridPathOnly(float dt, Color32 ArrowCol)
	{
		SpriteRenderer oSpriteEffect=GameController.SpriteEffect;


		//waypoints arrow

			if( TotalWayPoint>0)
			{
				int x0=0,z0=0,x1=0,z1=0,newdir=0,previousdir=0;
				for(int i=0;i<TotalWayPoint;i++)
				{
					for(int j=0;j<AllWayPoint[i].xcaselist.Count-1;j++)
					{
						x0=AllWayPoint[i].xcaselist[j];
						z0=AllWayPoint[i].zcaselist[j];
						x1=AllWayPoint[i].xcaselist[j+1];
						z1=AllWayPoint[i].zcaselist[j+1];
						if(x1==x0 && z1==(z0+1)) newdir=0;
						if(x1==(x0+1) && z1==z0) newdir=1;
						if(x1==(x0) && z1==(z0-1)) newdir=2;
						if(x1==(x0-1) && z1==z0) newdir=3;
						int type=1;
						if(i==0 && j==0) type=0;
						DrawArrowGrid(oSpriteEffect,x0,z0,type,newdir,previousdir,false,ArrowCol);
						previousdir=newdir;
					}
				}
				DrawArrowGrid(oSpriteEffect,x1,z1,2,newdir,previousdir,false,ArrowCol);
			}


	}
	
	/// <summary>
	/// Type 1 blocks the cell; nothing else is refreshed.
	/// </summary>
	public static void SetGridType(int x,int z,int type)
	{
		CurrentGrid[x,z].Type=type;
	}
	
	/// <summary>
	/// Builds a mesh from every cell quad, four vertices and two triangles per cell, and hands it
	/// to ZoneScript.CalculateZone. Then for each cell it queries ZoneScript.GetBaseY at the
	/// average of its corners and stores the returned normal and height as Normal and Center. The
	/// Point corners keep their original height.
	/// </summary>
	public static void BuildZone()
	{
		Mesh zmesh=new Mesh();
		Vector3[] verts=new Vector3[GridTX*GridTZ*4];
		int[] index=new int[GridTX*GridTZ*6];
		int vertindex=0;
		int indexindex=0;
		for (int j=0; j<GridTX; j++)
		{
			for (int i=0; i<GridTZ; i++)
			{
				verts[vertindex]=CurrentGrid[j,i].Point[0];
				verts[vertindex+1]=CurrentGrid[j,i].Point[1];
				verts[vertindex+2]=CurrentGrid[j,i].Point[2];
				verts[vertindex+3]=CurrentGrid[j,i].Point[3];

				index[indexindex]=vertindex;
				index[indexindex+1]=vertindex+1;
				index[indexindex+2]=vertindex+2;
				index[indexindex+3]=vertindex+2;
				index[indexindex+4]=vertindex+1;
				index[indexindex+5]=vertindex+3;

				indexindex+=6;
				vertindex+=4;
			}
		}
		zmesh.vertices=verts;
		zmesh.triangles=index;
		zmesh.RecalculateBounds();

		ZoneScript.CalculateZone(zmesh, 4, 4);
		ZoneScript.ZoneInfo Zone;
		// One Zone value is passed by ref for every cell; its fields are set before the first
		// call.
		Zone.LastY=Zone.LastYShadow=Zone.LastZone=0;
		Zone.Normal=Vector3.zero;
		for(int i=0;i<GridTX;i++)
		{
			for(int j=0;j<GridTZ;j++)
			{
				Vector3 v=CurrentGrid[i,j].Point[0] + CurrentGrid[i,j].Point[1] + CurrentGrid[i,j].Point[2] + CurrentGrid[i,j].Point[3];
				v/=4;
				ZoneScript.GetBaseY(ref Zone,ref v);
				CurrentGrid[i,j].Normal=Zone.Normal;
				v.y = Zone.LastY;
				CurrentGrid[i,j].Center=v;
			}			
		}       		
   }  

	
	/// <summary>
	/// Lays out tx by tz square cells of side sizegrid from start, a row along x at a time. Start
	/// at the origin with size 2 gives cell (1,0) corners (2,0,2), (4,0,2), (2,0,0) and (4,0,0).
	/// Then computes centres and normals through BuildZone, sets the cursor to -1 and clears the
	/// fill and outline timers.
	/// </summary>
	public static void InitGrid(int tx, int tz,float sizegrid,Vector3 start)
	{
		GridTX=tx;
		GridTZ=tz;
		CurrentGrid=new GridData[GridTX,GridTZ];
		for(int j=0;j<tz;j++)
		{
			for(int i=0;i<tx;i++)
			{
				CurrentGrid[i,j].Point=new Vector3[4];
				CurrentGrid[i,j].Point[0]=start+new Vector3(0,0,sizegrid);
				CurrentGrid[i,j].Point[1]=start+new Vector3(sizegrid,0,sizegrid);
				CurrentGrid[i,j].Point[2]=start+new Vector3(0,0,0);
				CurrentGrid[i,j].Point[3]=start+new Vector3(sizegrid,0,0);
				CurrentGrid[i,j].Type=0;
				CurrentGrid[i,j].LineIntensity=0;
				CurrentGrid[i,j].Occupied=-1;//not occupied
				CurrentGrid[i,j].OccupiedItem=-1;//not occupied
				CurrentGrid[i,j].Parsed=false;
				start.x+=sizegrid;
			}
			// Returns x to the row's first column and advances z by one row.
			start.x-=sizegrid*tx;
			start.z+=sizegrid;
		}
		BuildZone();
		CursorX=-1;
		CursorZ=-1;
		Cpt1=0;
		OutLineGridCpt=0;
   	}
	
	/// <summary>
	/// Direction index of a straight-line move: 0 for +z, 1 for +x, 2 for -z, 3 for -x. Diagonal or
	/// equal cells give 0.
	/// </summary>
	public static int GetOrientation(int xs, int zs, int xd, int zd)
	{
		int rvalue=0;
		if(xd==xs && zd>zs) rvalue=0;
		if(xd>xs && zd==zs) rvalue=1;
		if(xd==xs && zd<zs) rvalue=2;
		if(xd<xs && zd==zs) rvalue=3;
		return rvalue;
	}
	
	/// <summary>
	/// Quadrant of the direction between the two cell centres: the yaw (0 toward +z, 90 toward +x)
	/// plus 45, wrapped and divided by 90. Yaw 90 gives 135 and index 1, yaw 350 gives 35 and index
	/// 0, matching GetOrientation.
	/// </summary>
	public static int GetOrientationPos(int xs, int zs, int xd, int zd)
	{
		int rvalue=0;
		Vector3 ev = Quaternion.LookRotation(CurrentGrid[xd, zd].Center - CurrentGrid[xs, zs].Center).eulerAngles;
		int iY = (int)(ev.y+45);
		iY%=360;
		iY/=90;
		return iY;
	}	
	
	/// <summary>
	/// Where the attacker stands relative to the defender's facing: 0 on the side it faces, 2
	/// behind, 3 on its left and 1 on its right with y up. The test across the facing axis comes
	/// first, so a diagonal attacker counts as a flank: defender facing 0 at (5,5) and attacker at
	/// (4,6) give 3. The same cell gives 0.
	/// </summary>
	public static int GetWhichSideAttack(int indexboard_from, int indexboard_to)
	{
		int diredefense=GameScript.BoardUnit[indexboard_to].Orientation&3;//defender direction

		int xs=GameScript.BoardUnit[indexboard_from].XCase;
		int zs=GameScript.BoardUnit[indexboard_from].ZCase;
		int xd=GameScript.BoardUnit[indexboard_to].XCase;
		int zd=GameScript.BoardUnit[indexboard_to].ZCase;
		switch(diredefense)
		{
			case 0:
			if(xs<xd) return 3;
			if(xs>xd) return 1;
			if(zs>zd) return 0;
			if(zs<zd) return 2;
			break;
			
			case 1:
			if(zs>zd) return 3;
			if(zs<zd) return 1;
			if(xs>xd) return 0;
			if(xs<xd) return 2;
			break;
			
			case 2:
			if(xs>xd) return 3;
			if(xs<xd) return 1;
			if(zs<zd) return 0;
			if(zs>zd) return 2;
			break;
			
			case 3:
			if(zs<zd) return 3;
			if(zs>zd) return 1;
			if(xs<xd) return 0;
			if(xs>xd) return 2;
			break;
		}
		return 0;	
	}

	/// <summary>
	/// Nearest non-blocked cell to pos in the x-z plane, since pos takes each centre's height
	/// before measuring. Ties keep the first cell scanned, and with every cell blocked the result
	/// is (0,0).
	/// </summary>
	public static void GetClosestGrid(Vector3 pos, ref int x, ref int z)
	{
		float closerlen = 10000000.0f;
		x = 0; z=0;
		for (int j=0; j<GridTX; j++)
		{
			for (int i=0; i<GridTZ; i++)
			{
				if(CurrentGrid[j,i].Type==1) continue;
				Vector3 centergrid = CurrentGrid[j,i].Center;
				pos.y = centergrid.y;
				float dist = Vector3.Distance(pos,centergrid);
				if(  dist < closerlen )
				{
					closerlen=dist;
					x=j;
					z=i;
				}
			}
		}
	}
	
	/// <summary>
	/// Drops the cell arrays so the next InitGrid starts fresh; does nothing when no grid exists.
	/// </summary>
	public static void Free()
	{
		if(CurrentGrid!=null)
		{
			for(int i=0;i<GridTX;i++)
			{
				for(int j=0;j<GridTZ;j++)
				{
					CurrentGrid[i,j].Point=null;
				}
			}
			CurrentGrid=null;
			// The cursor object goes with the pools, so the next battle starts with it hidden.
			CursorEnabled=false;
			ZoneScript.Free();
		}
	}
}
