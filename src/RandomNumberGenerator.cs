using UnityEngine;
using System;

/// <summary>
/// For basic things it seems to work fine
/// 
/// sources:
/// http://stackoverflow.com/questions/609501/generating-a-random-decimal-number-in-c-sharp?rq=1
/// http://docs.unity3d.com/ScriptReference/Random.html
/// </summary>
public class RandomNumberGenerator
{
	// Set the _rnd once per session to avoid getting consist random numbers between sessions.
	static System.Random _rnd;

	// Get the next random int between min and max
	public static int GetRandomInt(int min = 0, int max = int.MaxValue)
	{
		// The generator is created lazily and shared by both methods, so one seed serves the whole
		// session.
		if (_rnd == null)
			_rnd = new System.Random();

		// Next excludes max, so the result runs from min to max - 1; min greater than max throws.
		return _rnd.Next(min, max);
	}

	// Get the next random float between min and max
	public static float GetRandomFloat(float min = 0f, float max = float.MaxValue)
	{
		float randomValue = min;

		/* Set the _rnd once per session to avoid getting consist random numbers between sessions. */
		if (_rnd == null)
		{
			_rnd = new System.Random();
		}
		
		// Adjust the value by the range
		if (max != min)
		{
			// Uniform over the range: an offset between 0 and max - min.
			float offset = (float)(_rnd.NextDouble() * (max - min));

			randomValue = offset + min;
		}

		// Equal bounds return min.
		return randomValue;
	}
}
