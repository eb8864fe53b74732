/*
 * Tests points and other spheres against a center and radius. Each test compares the result of
 * MathFcns.CalculateDistanceNoSqrt with a squared radius, so no square root is taken here.
 */
using UnityEngine;

public struct BoundingSphere
{
	public Vector3 center;

	private float sphereRadius;

	private float sphereSquareRadius;

	public float radius
	{
		get
		{
			return sphereRadius;
		}
		set
		{
			sphereRadius = value;
			// The cached square is only kept in step through this setter. All tests use strict
			// less-than, so a point exactly on the surface, or two spheres that just touch, do not
			// count.
			sphereSquareRadius = sphereRadius * sphereRadius;
		}
	}

	public float radiusSquared
	{
		get
		{
			return sphereSquareRadius;
		}
	}

	public bool Contains(Vector3 point)
	{
		if (MathFcns.CalculateDistanceNoSqrt(center, point) < sphereSquareRadius)
		{
			return true;
		}
		return false;
	}

	public bool Intersects(BoundingSphere sphere)
	{
		if (MathFcns.CalculateDistanceNoSqrt(center, sphere.center) < (sphereRadius + sphere.radius) * (sphereRadius + sphere.radius))
		{
			return true;
		}
		return false;
	}

	public bool Intersects(Vector3 point, float radius)
	{
		if (MathFcns.CalculateDistanceNoSqrt(center, point) < (sphereRadius + radius) * (sphereRadius + radius))
		{
			return true;
		}
		return false;
	}
}
