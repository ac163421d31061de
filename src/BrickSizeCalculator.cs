using UnityEngine;

public class BrickSizeCalculator : MonoBehaviour
{
	#region Constructors
	#endregion Constructors
	
	#region Public Methods
	/// <summary>
	/// The dual extremity of a brick is its first point and its last point. It is the simplest way to have its dimensions.
	/// </summary>
	/// <returns>The dual extremity of the brock is a vector2 array that contains both points.</returns>
	public Vector2[] CalculateBrickExtremities()
	{
		Vector2[] dualExtremity = new Vector2[2];

		EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D>();
		Vector2 firstPoint = edgeCollider.points[0];
		Vector2 lastPoint = edgeCollider.points[edgeCollider.pointCount - 1];
		
		// Swapped so index 0 always has the smaller x, whichever way the edge was drawn.
		if (firstPoint.x > lastPoint.x)
		{
			Vector2 temp = lastPoint;
			lastPoint = firstPoint;
			firstPoint = temp;
		}

		dualExtremity[0] = firstPoint;
		dualExtremity[1] = lastPoint;

		return dualExtremity;
	}
	#endregion Public Methods
}
