/*
 * Turns an angle in degrees and a length into an XY vector, e.g. 90 degrees and 2 give about (0,
 * 2, 0).
 */
using UnityEngine;

public class TrigonometryHelpers 
{
	public TrigonometryHelpers()
	{
	}

	public static Vector3 CalculateVectorFromAngleAndDistance(float angle, float distance)
	{
		float angleInRadians = angle * Mathf.Deg2Rad;

		return new Vector3(Mathf.Cos(angleInRadians) * distance, Mathf.Sin(angleInRadians) * distance);
	}
}
