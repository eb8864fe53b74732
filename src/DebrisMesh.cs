/*
 * Plain data holder for one debris piece, with no methods of its own. It groups source arrays
 * (generateFrom*), output arrays (generateTo*), work index lists with separate length counters,
 * several StartPos integers, bounds data and boolean flags, all read and written directly by the
 * code that uses it.
 */
using UnityEngine;

public class DebrisMesh
{
	public Mesh debrisMesh;

	public Material[] originalMeshMaterials;

	public int[] generateFromTriangleIndices;

	public Vector3[] generateFromVertices;

	public Vector3[] generateFromNormals;

	public Vector4[] generateFromTangents;

	public Vector2[] generateFromUv;

	public Vector2[] generateFromUv2;

	public Color[] generateFromColors;

	/// <summary>
	/// This is a separate per-vertex flag array; this class does not tie its length to
	/// generateFromVertices.
	/// </summary>
	public bool[] verticesShouldBeCopied;

	public int numTriangles;

	public int[] copyTrianglesList;

	public int[] workVertexToCopy;

	public Vector3 referencePoint;

	public int workVertexToCopyLen;

	public int copyTrianglesListLen;

	public int testTriangleStartPos;

	public Vector3[] generateToVertices;

	public Vector3[] generateToNormals;

	public Vector4[] generateToTangents;

	public Vector2[] generateToUv;

	public Vector2[] generateToUv2;

	public Color[] generateToColors;

	public int[] generateToTriangleIndices;

	public bool generateToMemoryInitialized;

	public int copyTrianglesStartPos;

	public int[] verticesCopiedList;

	public int verticesCopiedListLen;

	public bool verticesCopied;

	public Bounds debrisBounds;

	public Vector3 debrisBoundsCenter;

	public int boundsStartPos;

	public bool debrisBoundSphereSet;

	public int recenterStartPos;

	public bool verticesOffset;
}
