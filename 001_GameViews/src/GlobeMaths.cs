using UnityEngine;
using System;

/// <summary>
///  Contains various conversion routines and geometric calculations that pertain to the Earth, these are 
///  generally written either specifically for the Earth or can at least be easily adapted to the Earth.
///  </summary>
public static class GlobeMaths
{
    public const float kRadiusOfEarthInMiles = 3963.1675f;

	// Convert angles on the globe (in radians form 0-2pi and 0-pi) to a point in local space on a unit sphere.
	public static Vector3 PolarToWorld(float theta, float phi)
	{
		float tSin = Mathf.Sin(theta);
		float tCos = Mathf.Cos(theta);
		
		float pCos = Mathf.Cos(phi);
		float pSin = Mathf.Sin(phi);
		
		// Y is the polar axis: phi 0 gives (0,1,0); phi pi/2 with theta 0 gives (0,0,1).
		Vector3 worldPos = new Vector3(pSin * tSin, pCos, pSin * tCos);
		return worldPos;
	}
	
	// Convert from Coordinates to (unit sphere) local offset.
	public static Vector3 CoordinatesToWorld(Vector2 surfaceCoordinates)
	{
		// X is negated and wrapped into [0,1); y maps 0..1 to pole..pole, 0.5 being the equator.
		// Example: (0.25,0.5) gives theta 1.5pi, so (-1,0,0).
		float horizontal01 = Utils.Maths.Wrap(-surfaceCoordinates.x, 0.0f, 1.0f);
		float theta = horizontal01 * 2.0f * Mathf.PI;
		float phi = surfaceCoordinates.y * Mathf.PI;
		
		return PolarToWorld(theta, phi);
	}
		
	// Convert a local space position on a unit sphere to a surface coordinates
	public static Vector2 WorldToCoordinates(Vector3 worldPoint)
	{
		float r= Mathf.Sqrt(worldPoint.x * worldPoint.x + worldPoint.z * worldPoint.z);
		float theta = Mathf.Atan2(-worldPoint.z, worldPoint.x) + Mathf.PI / 2.0f;
		// r is never negative, so phi stays in [0,pi] and y in [0,1].
		float phi = Mathf.Atan2(r, worldPoint.y);
		
		theta = Utils.Maths.Wrap(theta, 0.0f, 2.0f * Mathf.PI);
		float horizontal01 = theta / (2.0f * Mathf.PI);
		
		// Undoes the negation in CoordinatesToWorld; (-1,0,0) comes back as (0.25,0.5).
		float horizontal = Utils.Maths.Wrap(-horizontal01, 0.0f, 1.0f);
		
		return new Vector2(horizontal, phi / Mathf.PI);
	}

    public static Transform3 WorldPosToTransform(Vector3 worldPos)
    {
        // The object's local up ends up along worldPos, so it stands on the surface, spun 180
        // degrees about that normal.
        Quaternion localRot = Quaternion.LookRotation(worldPos, Vector3.up) * Quaternion.AngleAxis(90.0f, Vector3.right) * Quaternion.AngleAxis(180.0f, Vector3.up);
        return Transform3.TR(worldPos, localRot);
    }


	// Find the Coordinate offset needed to travel from one coordinate to another, this will find take the shortest route and allow wrapping.
	public static Vector2 OffsetBetweenCoordinates(Vector2 fromCoord, Vector2 toCoord)
	{
		Vector2 offsetCoord = toCoord - fromCoord;
		// Only x wraps, giving the shorter way round: 0.9 to 0.1 yields 0.2, not -0.8.
		offsetCoord.x = Utils.Maths.Wrap(offsetCoord.x, -0.5f, 0.5f);
		return offsetCoord;
	}

	// Normalise the coordinate from the origin
	public static Vector2 LocationToLocationEastOf(Vector2 originLocation, Vector2 testLocation)
	{
		// Example: origin x 0.8, test x 0.1 gives 0.3; y is unchanged.
		Vector2 locationEastOf = new Vector2(Utils.Maths.Wrap(testLocation.x - originLocation.x, 0.0f, 1.0f),
		                                     testLocation.y);
		return locationEastOf;
	}

	// Denormalise the coordinate from the origin, undoing the operation above
	public static Vector2 LocationFromLocationEastOf(Vector2 originLocation, Vector2 locationEastOf)
	{
		Vector2 normalLocation = new Vector2(Utils.Maths.Wrap(locationEastOf.x + originLocation.x, 0.0f, 1.0f),
		                                     locationEastOf.y);
		return normalLocation;
	}
	
	// Find the distance between two points on the surface of the globe. This is an angle in radians
	// and can be converted to a miles value by multipling
	// by the radius of the globe.
	public static float SurfaceDistanceBetweenCoordinates(Vector2 coordinates1, Vector2 coordinates2)
	{
		Vector3 pos1 = CoordinatesToWorld(coordinates1);
		Vector3 pos2 = CoordinatesToWorld(coordinates2);
		
		float dist = 0.0f;
		float dotProduct = Vector3.Dot(pos1, pos2);
		
		// A dot of 1 or more gives distance 0.
		if (dotProduct < 1.0f)		// Floating point rounding can make the dot product slightly larger than 1, which Acos doesn't like
		{
			float distRadian = Mathf.Acos(dotProduct);
			dist = distRadian;
		}
		
		return dist;
	}
	
	// Scale up a normalised distance travelled across the surface of the earth to find the absolute distance travelled.
	public static float SurfaceDistanceInMiles(float distance)
	{
		// Example: pi/2 radians is about 6225 miles.
		float distInMiles = distance * kRadiusOfEarthInMiles;
		return distInMiles;
	}
	
	// Lerp between two coordinates around the surface of the globe. 
	public static Vector2 LerpCoordinates(Vector2 coordinates1, Vector2 coordinates2, float t)
	{
		if (coordinates1 == coordinates2)
			return coordinates2;
		
		Vector3 pos1 = CoordinatesToWorld(coordinates1);
		Vector3 pos2 = CoordinatesToWorld(coordinates2);
		
		Vector3 newPos = Vector3.Slerp(pos1, pos2, t);
		
		return WorldToCoordinates(newPos);
	}

	// Simplified test of intersection of ray against unit sphere, without the intersection point.
	public static bool IntersectUnitSphereWithRay(Vector3 origin, Vector3 direction)
	{
		Vector3 dummy1;
		return IntersectUnitSphereWithRay(origin, direction, out dummy1);
	}
	
	// Take a ray and enact it on the surface of a unit sphere for intersection.
	// http://www.lighthouse3d.com/tutorials/maths/ray-sphere-intersection/
	public static bool IntersectUnitSphereWithRay(Vector3 origin, Vector3 direction, out Vector3 intersectionPoint)
	{
		// Set first so every miss leaves the out point at zero.
		intersectionPoint = Vector3.zero;
		
		// << zero sphere
		// A * t^2 + B * t + C = 0
		float A = Vector3.Dot(direction, direction);
		float B = 2.0f * Vector3.Dot(direction, origin);
		// Unit sphere at the origin, so C is the squared distance of the origin minus 1.
		float C = Vector3.Dot(origin, origin) - Utils.Maths.Square(1.0f);
		
		float B24AC = (B * B) - 4 * A * C;
		
		// Negative discriminant: the ray's line misses the sphere.
		if (B24AC < 0.0f)
			return false;
		
		float sqrt = Mathf.Sqrt(B24AC);
		float tmp;
		// Picking the sign of B avoids subtracting nearly equal values; the second root comes from
		// C/q instead.
		if (B < 0.0f)
			tmp = (-B - sqrt) / 2.0f;
		else
			tmp = (-B + sqrt) / 2.0f;
		
		float t0 = tmp / A;
		float t1 = C / tmp;
		
		if (t0 > t1)
		{
			float tmp0 = t0;
			t0 = t1;
			t1 = tmp0;
		}
		
		// Both hits lie behind the origin.
		if (t1 < 0)
		{
			return false;
		}
		
		float t = 0;
		// A negative near hit means the origin is inside, so the far hit is used.
		if (t0 < 0)
		{
			t = t1;
		}
		else
		{
			t = t0;
		}
		
		// these are the actual intersections on the surface of the sphere
		Vector3 iPoint = direction * t;
		// t is in units of direction's length, so direction need not be normalized.
		Vector3 point = origin + iPoint;
		intersectionPoint = point;
		// >>
		
		return true;
	}

	public struct PointsSeparation
	{
		public Vector2 midPoint;
		public float maxRadius;
	}
	
	public static PointsSeparation SeparationOfCoordinates(Vector2[] points)
	{
		PointsSeparation sep;
		Vector3 meanPos3d = Vector3.zero;
		
		Array.ForEach(points, 
		              (x) =>
		              { 
			meanPos3d += GlobeMaths.CoordinatesToWorld(x);
		});
		// Points must be non-empty, since the sum is divided by the count.
		meanPos3d /= points.Length;
		meanPos3d = meanPos3d.normalized;
		
		sep.midPoint = GlobeMaths.WorldToCoordinates(meanPos3d);
		sep.maxRadius = 0.0f;
		
		Array.ForEach(points,
		              (x) =>
		              {
			// maxRadius is in radians, as from SurfaceDistanceBetweenCoordinates.
			sep.maxRadius = Mathf.Max(sep.maxRadius,
			                          GlobeMaths.SurfaceDistanceBetweenCoordinates(x, sep.midPoint));
		});

		return sep;
	}

    public static Transform3 WorldToTransform(Vector3 worldPos)
    {
        Quaternion localRot = Quaternion.LookRotation(worldPos, Vector3.up) * Quaternion.AngleAxis(90.0f, Vector3.right) * Quaternion.AngleAxis(180.0f, Vector3.up);
        return Transform3.TR(worldPos, localRot);
    }
}
