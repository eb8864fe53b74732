/*
 * Builds a lookup grid over a mesh's triangles in the XZ plane and uses it to find the ground
 * height under a position. One of the CalculateZone overloads must run first: it fills the shared
 * static vertex, triangle and cell arrays, and the overload taking several meshes first merges
 * them into one. GetBaseY then tries the caller's cached triangle, falls back to the grid cell
 * containing the point, and interpolates Y inside the first triangle that holds it. Free drops the
 * shared arrays, so CalculateZone must run again before any further lookup.
 */
using UnityEngine;
using System;

public static class ZoneScript 
{
	/// <summary>
	/// Per-caller lookup state passed by ref to GetBaseY; a LastZone of zero or more is used
	/// directly as an index into ListeZone, so a negative value forces a grid search.
	/// </summary>
	public struct ZoneInfo {
		public int LastZone;
		public float LastY;
		public float LastYShadow;
		public Vector3 Normal;
	}

	/// <summary>
	/// One mesh triangle: Index holds three indices into Vertex, Type is the submesh it came from,
	/// and the X/Z bounds are filled by MinMaxZone for a cheap reject.
	/// </summary>
	public struct ZoneStruct {
		public int[] Index;
		public int Type;
		public Vector3 Normal;
		public float ZMax;
		public float ZMin;
		public float XMax;
		public float XMin;
	}

	/// <summary>
	/// One grid cell: IndexZone lists indices into ListeZone of the triangles that may cover the
	/// cell, and is null when NbZone is 0.
	/// </summary>
	public struct CaseStruct {
		public int[] IndexZone;
		public int NbZone;
	}

	/// <summary>
	/// xyz is the vertex position; w carries a per-vertex type and is dropped when a Vector4 is
	/// turned into a Vector3.
	/// </summary>
	private static Vector4[] Vertex=null;
	private static ZoneStruct[] ListeZone=null;
	private static CaseStruct[] ListeCase=null;

	private static Vector3 Min;
	private static Vector3 Max;
	/// <summary>
	/// Size of one grid cell on X and Z; the Y component stays 0.
	/// </summary>
	private static Vector3 TailleCase;
	private static int NbCaseXX=0;
	private static int NbCaseZZ=0;

	private static float[] DebugY=new float[3];
	private static int[] TypeRemapTable=new int[5];

	/// <summary>
	/// Drops the triangle data only; the grid dimensions and bounds stay set.
	/// </summary>
	public static void Free()
	{
		Vertex=null;
		ListeZone=null;
		ListeCase=null;
	}

	public static void SetTypeRemap(int index,int what)
	{
		TypeRemapTable[index]=what;
	}

	public static void dump()
	{
		for(int i=0;i<5;i++)
		{
		}
	}

	/// <summary>
	/// Fills the XZ bounding box of triangle n from its three vertices; Vertex and Index must
	/// already be set.
	/// </summary>
	private static void MinMaxZone(int n)
	{
		Vector4 p1=Vertex[ListeZone[n].Index[0]];
		Vector4 p2=Vertex[ListeZone[n].Index[1]];
		Vector4 p3=Vertex[ListeZone[n].Index[2]];

		ListeZone[n].XMax=ListeZone[n].XMin=p1.x;
		ListeZone[n].ZMax=ListeZone[n].ZMin=p1.z;

		if (p2.x<ListeZone[n].XMin) ListeZone[n].XMin=p2.x;
		if (p3.x<ListeZone[n].XMin) ListeZone[n].XMin=p3.x;

		if (p2.x>ListeZone[n].XMax) ListeZone[n].XMax=p2.x;
		if (p3.x>ListeZone[n].XMax) ListeZone[n].XMax=p3.x;

		if (p2.z<ListeZone[n].ZMin) ListeZone[n].ZMin=p2.z;
		if (p3.z<ListeZone[n].ZMin) ListeZone[n].ZMin=p3.z;

		if (p2.z>ListeZone[n].ZMax) ListeZone[n].ZMax=p2.z;
		if (p3.z>ListeZone[n].ZMax) ListeZone[n].ZMax=p3.z;
	}

	/// <summary>
	/// Output of GetBaseYZone, read by GetBaseY right after a successful call.
	/// </summary>
	private static float LastY;
	/// <summary>
	/// Returns true and stores the interpolated height in LastY when (x, z) lies inside the
	/// triangle's XZ projection; the box test rejects most triangles before the barycentric maths.
	/// </summary>
	private static bool GetBaseYZone(ref ZoneStruct zone,float x,float z)
	{
		if (z<zone.ZMin) return false;
		if (z>zone.ZMax) return false;
		if (x<zone.XMin) return false;
		if (x>zone.XMax) return false;

		Vector3 p1=Vertex[zone.Index[0]];
		Vector3 p2=Vertex[zone.Index[1]];
		Vector3 p3=Vertex[zone.Index[2]];

		// Example: p1=(0,0), p2=(1,0), p3=(0,1) in XZ with heights 0, 4, 8, at x=z=0.25, gives
		// det=1, b1=0.5, b2=0.25, b3=0.25, so Y = 0+1+2 = 3.
		float b1=((p2.z-p3.z)*(x-p3.x)+(p3.x-p2.x)*(z-p3.z));
		float b2=((p3.z-p1.z)*(x-p3.x)+(p1.x-p3.x)*(z-p3.z));
		float det=((p2.z-p3.z)*(p1.x-p3.x)+(p3.x-p2.x)*(p1.z-p3.z));
		b1/=det;
		b2/=det;
		float b3=1.0f-b1-b2;

		// Zero weights pass, so a point on a shared edge belongs to whichever triangle is tested
		// first.
		if (b2<0) return false;
		if (b1<0) return false;
		if (b3<0) return false;

		if (b2>1) return false;
		if (b1>1) return false;
		if (b3>1) return false;

		LastY=p1.y*b1+p2.y*b2+p3.y*b3;
		return true;
	}

	/// <summary>
	/// When no triangle contains the point, zone is left unchanged and keeps its previous LastY.
	/// </summary>
	public static void GetBaseY(ref ZoneInfo zone,ref Vector3 pos)
	{
		// The cache hit updates only LastY; Normal and LastZone already match this triangle.
		if (zone.LastZone>=0 && GetBaseYZone(ref ListeZone[zone.LastZone],pos.x,pos.z))
		{
			zone.LastY=LastY;
			return;
		}


		// Example: Min.x=-10, width 20, NbCaseX=4 gives cells 5 wide; pos.x=7 gives 17/5=3.4,
		// truncated to 3, and pos.x=10 gives 4, clamped to 3, so points outside the bounds use the
		// edge cell.
		int xx=(int)((pos.x-Min.x)/TailleCase.x);
		int zz=(int)((pos.z-Min.z)/TailleCase.z);

		if (xx<0) xx=0;
		if (xx>NbCaseXX-1) xx=NbCaseXX-1;
		if (zz<0) zz=0;
		if (zz>NbCaseZZ-1) zz=NbCaseZZ-1;


		// Row-major cell index, matching the z-then-x order in which CalculateZone fills
		// ListeCase.
		int n=zz*NbCaseXX+xx;
		int m=ListeCase[n].NbZone;
		for(int i=0;i<m;i++)
		{
			if (GetBaseYZone(ref ListeZone[ListeCase[n].IndexZone[i]],pos.x,pos.z))
			{
				zone.LastY=LastY;
				zone.LastZone=ListeCase[n].IndexZone[i];
				zone.Normal=ListeZone[zone.LastZone].Normal;
				return;
			}

		}
	}

	/// <summary>
	/// Rejects the triangle only when all three vertices lie beyond the same side of the cell. A
	/// triangle that passes only near a cell corner can still be kept, and GetBaseYZone's exact
	/// test then rejects it.
	/// </summary>
	private static bool ZoneInCase(ref ZoneStruct zone,Vector3 start)
	{

		int ViewX=0;
		int ViewXR=0;
		int ViewZ=0;
		int ViewZF=0;

		for(int i=0;i<3;i++)
		{
			Vector3 p1=Vertex[zone.Index[i]];
			if (p1.x>start.x+TailleCase.x) ViewXR++;
			if (p1.x<start.x) ViewX++;
			if (p1.z>start.z+TailleCase.z) ViewZF++;
			if (p1.z<start.z) ViewZ++;
		}

		if (ViewZ==3) return false;
		if (ViewXR==3) return false;
		if (ViewX==3) return false;
		if (ViewZF==3) return false;


		return true;
	}

	/// <summary>
	/// Rebuilds all shared state from one mesh. The grid spans the mesh bounds, and each submesh
	/// index becomes the Type of its triangles.
	/// </summary>
	public static void CalculateZone(Mesh m,int NbCaseX,int NbCaseZ)
	{
		int MaxZoneCase=0;
		// le premier Calcul
		NbCaseXX=NbCaseX;
		NbCaseZZ=NbCaseZ;

		Min=m.bounds.min;
		Max=m.bounds.max;

		ListeCase=null;
		ListeZone=null;

		float sx=Max.x-Min.x;
		float sz=Max.z-Min.z;

		TailleCase=new Vector3(sx/(float)NbCaseX,0.0f,sz/(float)NbCaseZ);

		int VertexCount=m.vertexCount;
		Vector3[] verte=m.vertices;

		Vertex=new Vector4[VertexCount];
		for(int i=0;i<VertexCount;i++)
		{
			Vertex[i].x=verte[i].x;
			Vertex[i].y=verte[i].y;
			Vertex[i].z=verte[i].z;
			Vertex[i].w=1; // type
		}




		// nombre de sous mesh
		int totalzone=0;
		int NombreSubmesh=m.subMeshCount;
		for(int i=0;i<NombreSubmesh;i++)
		{
			int[] triangles=m.GetTriangles(i);
			totalzone+=triangles.Length/3;
		}

 
		ListeZone=new ZoneStruct[totalzone];
		for(int i=0;i<totalzone;i++)
		{
			ListeZone[i].Index=new int[3];
		}


		// tout d'abord,on cree la liste des triangles
		int countzone=0;

		// recupere les triangles de chaque sous mesh

		for(int i=0;i<NombreSubmesh;i++)
		{
			int[] triangles=m.GetTriangles(i);

			// Each submesh's remap entry is reset to map to itself.
			TypeRemapTable[i]=i;

			for(int j=0;j<triangles.Length;j+=3)
			{
				ListeZone[countzone].Type=i;           // recup le dernier sous mesh

				ListeZone[countzone].Index[0]=triangles[j];
				ListeZone[countzone].Index[1]=triangles[j+1];
				ListeZone[countzone].Index[2]=triangles[j+2];

				// Example: p1=(0,0,0), p2=(1,0,0), p3=(0,0,1) gives (0,0,1)x(1,0,0) = (0,1,0), so
				// this vertex order yields an upward normal.
				Vector3 norm=Vector3.Cross( Vector3.Normalize(Vertex[ListeZone[countzone].Index[2]]-Vertex[ListeZone[countzone].Index[0]]),
											Vector3.Normalize(Vertex[ListeZone[countzone].Index[1]]-Vertex[ListeZone[countzone].Index[0]]));


				norm=Vector3.Normalize(norm);

				ListeZone[countzone].Normal=norm;

				// on calcule le minmax de chaque zone
				MinMaxZone(countzone);

				countzone++;
			}
		}


		Vector3 posz=new Vector3(Min.x,0,Min.z);
		int countcase=0;
		ListeCase=new CaseStruct[NbCaseX*NbCaseZ];

		// Each cell is scanned twice, once to count and once to fill, so IndexZone is sized
		// exactly; the cost is cells times triangles.
		for(int z=0;z<NbCaseZ;z++)
		{
			posz.x=Min.x;
			for(int x=0;x<NbCaseX;x++)
			{
				int NBZONEINCASE=0;

				for(int i=0;i<totalzone;i++)
				{
					if (ZoneInCase(ref ListeZone[i],posz)) NBZONEINCASE++;
				}

				if (NBZONEINCASE>0)
				{
					if(NBZONEINCASE>MaxZoneCase) MaxZoneCase=NBZONEINCASE;

					ListeCase[countcase].NbZone=NBZONEINCASE;
					ListeCase[countcase].IndexZone=new int[NBZONEINCASE];
					NBZONEINCASE=0;

					for(int i=0;i<totalzone;i++)
					{
						if (ZoneInCase(ref ListeZone[i],posz))
						{
							ListeCase[countcase].IndexZone[NBZONEINCASE++]=i;
						}
					}

				}
				else
				{
					ListeCase[countcase].NbZone=0;
					ListeCase[countcase].IndexZone=null;
				}

				posz.x+=TailleCase.x;
				countcase++;
			}

			posz.z+=TailleCase.z;
		}
	}

	/// <summary>
	/// Merges meshes into one by adding offsetmesh[i] to each vertex of mesh i and shifting its
	/// triangle indices by the vertices placed before it. Returns null if the submesh counts
	/// differ.
	/// </summary>
	private static Mesh TotalCombineMesh(Mesh[] array,Vector3[] offsetmesh,int totalmesh,Texture2D[] topview)
	{
		Mesh d=new Mesh();
	
		// verification submesh
		int submeshcount=0;

		int vertexcount=0;
		for(int i=0;i<totalmesh;i++)
		{
			int numsubmesh=array[i].subMeshCount;
			if (submeshcount==0) submeshcount=numsubmesh;

			if (numsubmesh!=submeshcount) return null;
			vertexcount+=array[i].vertexCount;
		}

		Vector3[] dVertices=new Vector3[vertexcount];
		Vector2[] dUV=new Vector2[vertexcount];


		int[] vertexoffset=new int[totalmesh];
		int offset=0;
		for(int i=0;i<totalmesh;i++)
		{
			Vector3[] v=array[i].vertices;
			Vector2[] uv=array[i].uv;

			vertexoffset[i]=offset;
			for(int j=0;j<array[i].vertexCount;j++)
			{
				dVertices[offset+j]=v[j]+offsetmesh[i];

				dUV[offset+j]=uv[j];
			}
			offset+=array[i].vertexCount;
		}

		d.vertices=dVertices;
		d.uv=dUV;

		d.subMeshCount=submeshcount;

		for(int sub=0;sub<submeshcount;sub++)
		{
			// recupere une liste de triangle
			int totaltriangle=0;
			for(int i=0;i<totalmesh;i++)
			{
				int[] t=array[i].GetTriangles(sub);
				totaltriangle+=t.Length;
			}
			int[] triangles=new int[totaltriangle];

			// recupere les triangles de chaque sous mesh
			totaltriangle=0;
			for(int i=0;i<totalmesh;i++)
			{
				int[] t=array[i].GetTriangles(sub);
				for(int j=0;j<t.Length;j++)
				{
					// Example: if mesh 0 has 100 vertices, index 5 of mesh 1 becomes 105.
					triangles[totaltriangle++]=t[j]+vertexoffset[i];
				}
			}
			d.SetTriangles(triangles,sub);
		}

		d.Optimize();
		// Sets the m.bounds that CalculateZone reads as the grid extent.
		d.RecalculateBounds();

		return d;
	}


	/// <summary>
	/// Same build as the single-mesh form, run on the merged mesh.
	/// </summary>
	public static void CalculateZone(Mesh[] marray,Vector3[] offsetmesh,Texture2D[] topview,int NbCaseX,int NbCaseZ,int nbmesh)
	{
		int MaxZoneCase=0;


		Mesh m=TotalCombineMesh(marray,offsetmesh,nbmesh,topview);
		// Returning here, before anything is cleared, leaves the previous grid and triangles
		// usable.
		if (m==null) return;

		// le premier Calcul
		NbCaseXX=NbCaseX;
		NbCaseZZ=NbCaseZ;

		Min=m.bounds.min;
		Max=m.bounds.max;

		ListeCase=null;
		ListeZone=null;

		float sx=Max.x-Min.x;
		float sz=Max.z-Min.z;

		TailleCase=new Vector3(sx/(float)NbCaseX,0.0f,sz/(float)NbCaseZ);




		// Reads the red vertex colour as the per-vertex type; the merged mesh is given vertices,
		// uv and triangles only, so its vertices take type 1 as in the single-mesh form.
		Color[] mycolor=m.colors;
		int VertexCount=m.vertexCount;
		Vector3[] verte=m.vertices;




		Vertex=new Vector4[VertexCount];
		for(int i=0;i<VertexCount;i++)
		{
			Vertex[i].x=verte[i].x;
			Vertex[i].y=verte[i].y;
			Vertex[i].z=verte[i].z;
			Vertex[i].w=(i<mycolor.Length)?mycolor[i].r:1;
		}



		// nombre de sous mesh
		int NombreSubmesh=m.subMeshCount;
		int totalzone=0;
		for(int i=0;i<NombreSubmesh;i++)
		{
			int[] triangles=m.GetTriangles(i);
			totalzone+=triangles.Length/3;
		}
 
		ListeZone=new ZoneStruct[totalzone];
		for(int i=0;i<totalzone;i++)
		{
			ListeZone[i].Index=new int[3];
		}



		// tout d'abord,on cree la liste des triangles
		int countzone=0;

		// recupere les triangles de chaque sous mesh
		for(int i=0;i<NombreSubmesh;i++)
		{
			int[] triangles=m.GetTriangles(i);

			TypeRemapTable[i]=i;
			for(int j=0;j<triangles.Length;j+=3)
			{
				ListeZone[countzone].Type=i;           // recup le dernier sous mesh
				ListeZone[countzone].Index[0]=triangles[j];
				ListeZone[countzone].Index[1]=triangles[j+1];
				ListeZone[countzone].Index[2]=triangles[j+2];
				Vector3 norm=Vector3.Cross( Vector3.Normalize(Vertex[ListeZone[countzone].Index[2]]-Vertex[ListeZone[countzone].Index[0]]),
											Vector3.Normalize(Vertex[ListeZone[countzone].Index[1]]-Vertex[ListeZone[countzone].Index[0]]));


				norm=Vector3.Normalize(norm);

				ListeZone[countzone].Normal=norm;

				// on calcule le minmax de chaque zone
				MinMaxZone(countzone);

				countzone++;
			}

		}



		Vector3 posz=new Vector3(Min.x,0,Min.z);

		int countcase=0;
		ListeCase=new CaseStruct[NbCaseX*NbCaseZ];

		for(int z=0;z<NbCaseZ;z++)
		{
			posz.x=Min.x;
			for(int x=0;x<NbCaseX;x++)
			{
				int NBZONEINCASE=0;

				for(int i=0;i<totalzone;i++)
				{
					if (ZoneInCase(ref ListeZone[i],posz)) NBZONEINCASE++;
				}

				if (NBZONEINCASE>0)
				{
					if(NBZONEINCASE>MaxZoneCase) MaxZoneCase=NBZONEINCASE;

					ListeCase[countcase].NbZone=NBZONEINCASE;
					ListeCase[countcase].IndexZone=new int[NBZONEINCASE];
					NBZONEINCASE=0;
					for(int i=0;i<totalzone;i++)
					{
						if (ZoneInCase(ref ListeZone[i],posz))
						{
							ListeCase[countcase].IndexZone[NBZONEINCASE++]=i;
						}
					}

				}
				else
				{
					ListeCase[countcase].NbZone=0;
					ListeCase[countcase].IndexZone=null;
				}

				posz.x+=TailleCase.x;
				countcase++;
			}

			posz.z+=TailleCase.z;
		}
	}
}
