// A replacement for the Dest.Math library: a cubic spline through the added points, walked by arc length.
using System.Collections.Generic;
using UnityEngine;

namespace Dest.Math
{
	/// <summary>
	/// A natural cubic spline (no curvature at either end) that passes through every added vertex,
	/// its knots spaced by the distances between the vertices. ParametrizeByArcLength measures it,
	/// and EvalPositionTangentParametrized then takes a distance along the curve (0 to the length).
	/// It lives on its own GameObject, which the owner destroys.
	/// </summary>
	public class CubicSpline3 : MonoBehaviour
	{
		// 5-point Gauss-Legendre rule on [-1, 1], for the length of a piece of the curve.
		private static readonly float[] GaussNodes = { 0f, -0.5384693101056831f, 0.5384693101056831f, -0.9061798459386640f, 0.9061798459386640f };
		private static readonly float[] GaussWeights = { 0.5688888888888889f, 0.4786286704993665f, 0.4786286704993665f, 0.2369268850561891f, 0.2369268850561891f };

		private List<Vector3> vertices = new List<Vector3>();

		// Built by ParametrizeByArcLength: the vertices without repeats, the knot of each, and the
		// second derivative of the curve at each.
		private Vector3[] points = new Vector3[0];
		private float[] knots = new float[0];
		private Vector3[] second = new Vector3[0];

		// Arc-length table: entry k is the length from the start to the end of piece k - 1; each
		// segment between two vertices is cut into piecesPerSegment pieces of equal parameter.
		private float[] tableLength = new float[] { 0f };
		private int piecesPerSegment = 1;
		private float length;
		private bool parametrized;

		/// <summary>
		/// A new, empty spline on a new GameObject.
		/// </summary>
		public static CubicSpline3 Create()
		{
			return new GameObject("CubicSpline3").AddComponent<CubicSpline3>();
		}

		public void AddVertexLast(Vector3 vertex)
		{
			vertices.Add(vertex);
			parametrized = false;
		}

		public void Clear()
		{
			vertices.Clear();
			parametrized = false;
		}

		/// <summary>
		/// Builds the curve through the vertices added so far and its arc-length table, and returns
		/// the curve's length. pointCount is the number of table pieces per segment between two
		/// vertices (at least one); each evaluation refines inside its piece, so a small count only
		/// costs a few more steps there.
		/// </summary>
		public float ParametrizeByArcLength(int pointCount)
		{
			Build();
			piecesPerSegment = pointCount < 1 ? 1 : pointCount;
			int segments = points.Length - 1;
			if (segments < 1)
			{
				tableLength = new float[] { 0f };
				length = 0f;
				parametrized = true;
				return length;
			}
			tableLength = new float[segments * piecesPerSegment + 1];
			int k = 0;
			float total = 0f;
			tableLength[0] = 0f;
			for (int i = 0; i < segments; i++)
			{
				float h = knots[i + 1] - knots[i];
				for (int j = 0; j < piecesPerSegment; j++)
				{
					total += SpeedIntegral(i, h * j / piecesPerSegment, h * (j + 1) / piecesPerSegment);
					tableLength[++k] = total;
				}
			}
			length = total;
			parametrized = true;
			return length;
		}

		/// <summary>
		/// The point at distance s along the curve (clamped to 0..length) and the unit direction of
		/// the curve there. With a single vertex the point is that vertex and the tangent is zero.
		/// </summary>
		public void EvalPositionTangentParametrized(float s, out PositionTangent positionTangent)
		{
			if (!parametrized)
			{
				ParametrizeByArcLength(piecesPerSegment);
			}
			positionTangent.Position = Vector3.zero;
			positionTangent.Tangent = Vector3.zero;
			if (points.Length == 0)
			{
				return;
			}
			if (points.Length == 1)
			{
				positionTangent.Position = points[0];
				return;
			}
			s = Mathf.Clamp(s, 0f, length);

			// Last table entry at or before s, so that s lies in piece k.
			int low = 0;
			int high = tableLength.Length - 2;
			while (low < high)
			{
				int mid = (low + high + 1) / 2;
				if (tableLength[mid] <= s)
				{
					low = mid;
				}
				else
				{
					high = mid - 1;
				}
			}
			int k = low;
			int segment = k / piecesPerSegment;
			int piece = k % piecesPerSegment;
			float h = knots[segment + 1] - knots[segment];
			float u0 = h * piece / piecesPerSegment;
			float u1 = h * (piece + 1) / piecesPerSegment;
			float target = s - tableLength[k];
			float pieceLength = tableLength[k + 1] - tableLength[k];

			// Start from the straight share of the piece, then Newton steps on the length from u0.
			float u = u0;
			if (pieceLength > 0f)
			{
				u = u0 + (u1 - u0) * (target / pieceLength);
				for (int step = 0; step < 4; step++)
				{
					float speed = Derivative(segment, u).magnitude;
					if (speed <= 1e-12f)
					{
						break;
					}
					u -= (SpeedIntegral(segment, u0, u) - target) / speed;
					u = Mathf.Clamp(u, u0, u1);
				}
			}
			positionTangent.Position = Position(segment, u);
			positionTangent.Tangent = Derivative(segment, u).normalized;
		}

		// The knots and second derivatives of the natural spline through the vertices. A vertex on
		// top of the previous one is skipped, since it would make a segment of (almost) no length.
		private void Build()
		{
			List<Vector3> kept = new List<Vector3>();
			for (int i = 0; i < vertices.Count; i++)
			{
				if (kept.Count == 0 || (vertices[i] - kept[kept.Count - 1]).magnitude > 1e-5f)
				{
					kept.Add(vertices[i]);
				}
			}
			points = kept.ToArray();
			int n = points.Length;
			knots = new float[n];
			second = new Vector3[n];
			for (int i = 1; i < n; i++)
			{
				knots[i] = knots[i - 1] + (points[i] - points[i - 1]).magnitude;
			}
			if (n < 3)
			{
				return;
			}

			// For each inner vertex i: h(i-1) M(i-1) + 2 (h(i-1) + h(i)) M(i) + h(i) M(i+1)
			// = 6 (slope(i) - slope(i-1)), with M zero at both ends; solved by the tridiagonal sweep.
			float[] upper = new float[n];
			Vector3[] right = new Vector3[n];
			for (int i = 1; i < n - 1; i++)
			{
				float hPrev = knots[i] - knots[i - 1];
				float hNext = knots[i + 1] - knots[i];
				Vector3 d = ((points[i + 1] - points[i]) * (1f / hNext) - (points[i] - points[i - 1]) * (1f / hPrev)) * 6f;
				float diag = 2f * (hPrev + hNext);
				if (i > 1)
				{
					diag -= hPrev * upper[i - 1];
					d = d - right[i - 1] * hPrev;
				}
				upper[i] = hNext / diag;
				right[i] = d * (1f / diag);
			}
			second[n - 2] = right[n - 2];
			for (int i = n - 3; i >= 1; i--)
			{
				second[i] = right[i] - second[i + 1] * upper[i];
			}
		}

		// The curve on segment i at parameter u (0 at vertex i, the segment's knot length at i + 1).
		private Vector3 Position(int i, float u)
		{
			float h = knots[i + 1] - knots[i];
			Vector3 m0 = second[i];
			Vector3 m1 = second[i + 1];
			Vector3 b = (points[i + 1] - points[i]) * (1f / h) - (m0 * 2f + m1) * (h / 6f);
			return points[i] + b * u + m0 * (u * u * 0.5f) + (m1 - m0) * (u * u * u / (6f * h));
		}

		private Vector3 Derivative(int i, float u)
		{
			float h = knots[i + 1] - knots[i];
			Vector3 m0 = second[i];
			Vector3 m1 = second[i + 1];
			Vector3 b = (points[i + 1] - points[i]) * (1f / h) - (m0 * 2f + m1) * (h / 6f);
			return b + m0 * u + (m1 - m0) * (u * u / (2f * h));
		}

		// Length of segment i between parameters a and b.
		private float SpeedIntegral(int i, float a, float b)
		{
			float half = (b - a) * 0.5f;
			float mid = (a + b) * 0.5f;
			float sum = 0f;
			for (int k = 0; k < GaussNodes.Length; k++)
			{
				sum += GaussWeights[k] * Derivative(i, mid + half * GaussNodes[k]).magnitude;
			}
			return sum * half;
		}
	}
}
