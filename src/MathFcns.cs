/*
 * Static vector helpers: clamped projection of a point onto a segment, squared distances, a
 * look-at rotation, and wrapping a float down by whole periods.
 */
using UnityEngine;

public class MathFcns {
	
	/// <summary>
	/// Returns t in 0..1 along the segment and the matching point; e.g. left (0,0,0), right
	/// (10,0,0), search (7.5,3,0) gives 75/100, so t is 0.75 and the closest point is (7.5,0,0).
	/// </summary>
	public static float GetClosetPointOnALine(Vector3 leftPoint,Vector3 rightPoint, Vector3 searchPt,
			out Vector3 outClosestPoint)
	{
        Vector3 ab = rightPoint - leftPoint;
        Vector3 ap = searchPt - leftPoint;

        float magnitude2=Vector3.Dot(ab,ab);
        float dotprod=Vector3.Dot(ap,ab);

        float t=dotprod/magnitude2;
        // Points beyond either end clamp to t 0 or 1, so the result stays on the segment.
        t=Mathf.Clamp(t,0,1);

        Vector3 closestPoint=leftPoint;		// (leftPoint + ab*t) is closest point from leftPoint to rightPoint
        ab*=t;						//moving closestPoint down the line (if t = .75, its 75% of the way from leftpoint to rightpoint)
        closestPoint+=ab;
        outClosestPoint=closestPoint;
        return t;
    }


	/// <summary>
	/// Same projection as above, returning only the clamped fraction.
	/// </summary>
	public static float GetClosetPointOnALine(Vector3 leftPoint,Vector3 rightPoint, Vector3 searchPt
			)
	{
		float t;
		
        Vector3 ab = rightPoint - leftPoint;
        Vector3 ap = searchPt - leftPoint;

        float magnitude2=Vector3.Dot(ab,ab);
        float dotprod=Vector3.Dot(ap,ab);

        t=dotprod/magnitude2;
        t=Mathf.Clamp(t,0,1);

        return t;
    }

	/// <summary>
	/// Squared distance keeps the order of true distances without a square root.
	/// </summary>
	public static float CalculateDistanceNoSqrt(Vector3 lhs, Vector3 rhs)
	{
		return (lhs.x-rhs.x) * (lhs.x-rhs.x) + (lhs.z-rhs.z) * (lhs.z-rhs.z) + (lhs.y-rhs.y) * (lhs.y-rhs.y);

	}

	public static float CalculateDistanceNoSqrt(float deltax, float deltay, float deltaz)
	{
		return (deltax) * (deltax) + (deltaz) * (deltaz) + (deltay) * (deltay);
		
	}
	public static void GetRotationTowardPoint(Vector3 fromPoint, Vector3 toPoint, Vector3 upVector, out Quaternion outQuat)
	{
		Vector3 direction=toPoint-fromPoint;
		outQuat=Quaternion.LookRotation(direction, upVector);
	}
	
	/// <summary>
	/// Only a val at or above cycleBy changes; e.g. 7.5 by 2 drops 3 periods, leaving 1.5.
	/// </summary>
	public static void Cycle(ref float val, float cycleBy)
	{
		if(val>=cycleBy)
		{
			int numMoves=(int)(val/cycleBy);
			val-=(numMoves*cycleBy);
		}	

	}
}
