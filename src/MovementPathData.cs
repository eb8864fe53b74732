using UnityEngine;

/// <summary>
/// One plane of a MovementPath: a rectangle of half-sizes radiusX and radiusY across the path,
/// turned by localToWorldRotation (local +Z runs along the path, local +Y is the plane's up).
/// percentage and distanceOnPath tell how far along the whole path the plane's centre lies.
/// </summary>
public struct MovementPathData
{
	public struct PathPlane
	{
		public Vector3 planeCenter;
		public float radiusX;
		public float radiusY;
		public Quaternion localToWorldRotation;
		public Quaternion worldToLocalRotation;
		public float percentage;
		public float distanceOnPath;
	}

	public PathPlane pathPlane;
	// The plane before this point on the path, for a point blended between two planes.
	public int indexToLeftPathPlane;
}
