/*
 * Formats a Vector3 as its components tagged with axis letters.
 */
using UnityEngine;

public static class GlobalTools
{
    public static string Vector3ToString(Vector3 Vector)
    {        
		// For example, (1,2,3) gives "1x 2y 3z".
		return Vector.x.ToString()+"x "
				+Vector.y.ToString()+"y "
				+Vector.z.ToString()+"z";
    }

    public static Vector2 Rotate(this Vector2 v)
    {
        Vector2 vector2 = v;
        return vector2;
    }

}
