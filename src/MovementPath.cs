using UnityEngine;
using System.IO;

/// <summary>
/// The planes of a path, in order. The binary layout that Read and Write share, little-endian:
/// an int32 count, then for each plane 15 floats (60 bytes): planeCenter x, y, z; radiusX; radiusY;
/// localToWorldRotation x, y, z, w; worldToLocalRotation x, y, z, w; percentage; distanceOnPath.
/// </summary>
public class MovementPath
{
	public MovementPathData[] pathPoints;
	public int numPathPoints;

	public void Clear()
	{
		pathPoints = new MovementPathData[0];
		numPathPoints = 0;
	}

	/// <summary>
	/// Loads the planes. scaley scales each plane centre's height. reverse takes the planes in the
	/// opposite order and turns each half a turn about its up axis, so that local +Z still points
	/// along the path. Distances and percentages are then worked out again for the loaded order.
	/// </summary>
	public void Read(BinaryReader reader, float scaley, bool reverse)
	{
		numPathPoints = reader.ReadInt32();
		pathPoints = new MovementPathData[numPathPoints];
		// Half a turn about local +Y, and its inverse for the world-to-local side.
		Quaternion halfTurn = new Quaternion(0f, 1f, 0f, 0f);
		Quaternion halfTurnBack = new Quaternion(0f, -1f, 0f, 0f);
		for (int i = 0; i < numPathPoints; i++)
		{
			MovementPathData data = new MovementPathData();
			data.pathPlane.planeCenter = ReadVector3(reader);
			data.pathPlane.radiusX = reader.ReadSingle();
			data.pathPlane.radiusY = reader.ReadSingle();
			data.pathPlane.localToWorldRotation = ReadQuaternion(reader);
			data.pathPlane.worldToLocalRotation = ReadQuaternion(reader);
			data.pathPlane.percentage = reader.ReadSingle();
			data.pathPlane.distanceOnPath = reader.ReadSingle();

			data.pathPlane.planeCenter.y *= scaley;
			if (reverse)
			{
				data.pathPlane.localToWorldRotation = data.pathPlane.localToWorldRotation * halfTurn;
				data.pathPlane.worldToLocalRotation = halfTurnBack * data.pathPlane.worldToLocalRotation;
				pathPoints[numPathPoints - 1 - i] = data;
			}
			else
			{
				pathPoints[i] = data;
			}
		}
		RecalculatePlaneDistances();
		UpdatePathPercentages();
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(numPathPoints);
		for (int i = 0; i < numPathPoints; i++)
		{
			MovementPathData.PathPlane plane = pathPoints[i].pathPlane;
			WriteVector3(writer, plane.planeCenter);
			writer.Write(plane.radiusX);
			writer.Write(plane.radiusY);
			WriteQuaternion(writer, plane.localToWorldRotation);
			WriteQuaternion(writer, plane.worldToLocalRotation);
			writer.Write(plane.percentage);
			writer.Write(plane.distanceOnPath);
		}
	}

	/// <summary>
	/// distanceOnPath of each plane: the sum of the straight distances between successive plane
	/// centres from the first plane (0) to it.
	/// </summary>
	public void RecalculatePlaneDistances()
	{
		float distance = 0f;
		for (int i = 0; i < numPathPoints; i++)
		{
			if (i > 0)
			{
				distance += Vector3.Distance(pathPoints[i - 1].pathPlane.planeCenter, pathPoints[i].pathPlane.planeCenter);
			}
			pathPoints[i].pathPlane.distanceOnPath = distance;
		}
	}

	/// <summary>
	/// percentage of each plane: its distanceOnPath over the whole length (0 at the first plane, 1
	/// at the last). A path of no length leaves every plane at 0.
	/// </summary>
	public void UpdatePathPercentages()
	{
		if (numPathPoints == 0) return;
		float total = pathPoints[numPathPoints - 1].pathPlane.distanceOnPath;
		for (int i = 0; i < numPathPoints; i++)
		{
			pathPoints[i].pathPlane.percentage = total > 0f ? pathPoints[i].pathPlane.distanceOnPath / total : 0f;
		}
	}

	private static Vector3 ReadVector3(BinaryReader reader)
	{
		float x = reader.ReadSingle();
		float y = reader.ReadSingle();
		float z = reader.ReadSingle();
		return new Vector3(x, y, z);
	}

	private static Quaternion ReadQuaternion(BinaryReader reader)
	{
		float x = reader.ReadSingle();
		float y = reader.ReadSingle();
		float z = reader.ReadSingle();
		float w = reader.ReadSingle();
		return new Quaternion(x, y, z, w);
	}

	private static void WriteVector3(BinaryWriter writer, Vector3 v)
	{
		writer.Write(v.x);
		writer.Write(v.y);
		writer.Write(v.z);
	}

	private static void WriteQuaternion(BinaryWriter writer, Quaternion q)
	{
		writer.Write(q.x);
		writer.Write(q.y);
		writer.Write(q.z);
		writer.Write(q.w);
	}
}
