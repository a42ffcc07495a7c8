/*
 * Static maths helpers: float constants plus Vector3 extensions for flat random offsets, flattened
 * directions and per-component rounding, sign and floor.
 */
using UnityEngine;

// Various miscellaneous maths constants and functions.
//
public static class MathUtil
{
	public const float Pi    = 3.1415927f;
	public const float HalfPi = 1.5707964f;
	public const float TwoPi = 6.2831855f;
	public const float Cos1  = 0.9998476f;
	public const float Cos5  = 0.9961946f;
	public const float Cos10 = 0.9848077f;
	public const float Cos20 = 0.9396926f;
	public const float Cos30 = 0.8660254f;
	public const float Cos40 = 0.76604444f;
	public const float Cos45 = 0.70710677f;
	public const float Sqrt2 = 1.4142135f;

	public static Vector3 randFlatVector( float range )
	{
		// Has y = 0 and is spread over a square, not a circle, so a corner can be range times
		// Sqrt2 from the origin.
		return new Vector3( UnityEngine.Random.Range( -range, range ), 0.0f, UnityEngine.Random.Range( -range, range ) );
	}

	public static Vector3 flatDirection( this Vector3 direction )
	{
		// A purely vertical input flattens to zero length, and normalized then returns the zero
		// vector.
		return new Vector3( direction.x, 0.0f, direction.z ).normalized;
	}

	public static Vector3 Rounded( this Vector3 v )
	{
		// Mathf.Round sends halves to the even integer: 2.5 becomes 2 and 3.5 becomes 4.
		return new Vector3(
			Mathf.Round( v.x ),
			Mathf.Round( v.y ),
			Mathf.Round( v.z )
		);

	}
	public static Vector3 Sign( this Vector3 v )
	{
		// Mathf.Sign returns 1 for zero, so each component is only ever 1 or -1.
		return new Vector3(
			Mathf.Sign( v.x ),
			Mathf.Sign( v.y ),
			Mathf.Sign( v.z )
		);
	}

	public static Vector3 Floor(this Vector3 v) {
		// Rounds toward negative infinity: -1.5 becomes -2.
		return new Vector3(
			Mathf.Floor(v.x),
			Mathf.Floor(v.y),
			Mathf.Floor(v.z)
		);
	}
}
