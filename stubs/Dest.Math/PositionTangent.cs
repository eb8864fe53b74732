// A replacement for the Dest.Math library: a point on a curve and the curve's direction there.
using UnityEngine;

namespace Dest.Math
{
	public struct PositionTangent
	{
		public Vector3 Position;
		// Unit length, or zero where the curve has no direction (a single point).
		public Vector3 Tangent;
	}
}
