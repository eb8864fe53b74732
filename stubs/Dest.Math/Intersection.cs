// A replacement for the Dest.Math library: the ray/triangle test.
using UnityEngine;

namespace Dest.Math
{
	public static class Intersection
	{
		/// <summary>
		/// True when the ray meets the triangle v0 v1 v2 (edges and corners included) at or in front
		/// of its start. Either winding counts. A ray lying in the triangle's plane, or a triangle
		/// with no area, gives false.
		/// </summary>
		public static bool TestRay3Triangle3(ref Ray3 ray, ref Vector3 v0, ref Vector3 v1, ref Vector3 v2)
		{
			Vector3 edge1 = v1 - v0;
			Vector3 edge2 = v2 - v0;
			Vector3 p = Vector3.Cross(ray.Direction, edge2);
			float det = Vector3.Dot(edge1, p);
			// det is the volume spanned by the direction and the two edges: near zero (relative to
			// their lengths) the ray runs along the plane.
			float scale = ray.Direction.magnitude * edge1.magnitude * edge2.magnitude;
			if (Mathf.Abs(det) <= 1e-6f * scale)
			{
				return false;
			}
			float invDet = 1f / det;

			// Barycentric coordinates (u, v) of the point where the ray meets the plane.
			Vector3 s = ray.Center - v0;
			float u = Vector3.Dot(s, p) * invDet;
			if (u < 0f || u > 1f)
			{
				return false;
			}
			Vector3 q = Vector3.Cross(s, edge1);
			float v = Vector3.Dot(ray.Direction, q) * invDet;
			if (v < 0f || u + v > 1f)
			{
				return false;
			}

			// Distance along the ray, in units of Direction: behind the start is no hit.
			float t = Vector3.Dot(edge2, q) * invDet;
			return t >= 0f;
		}
	}
}
