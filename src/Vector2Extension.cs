/*
 * Rotates a vector counter-clockwise by the given degrees with the 2D rotation matrix; e.g. (1, 0)
 * rotated by 90 gives roughly (0, 1).
 */
using UnityEngine;

public static class Vector2Extension
{
    public static Vector2 Rotate(this Vector2 v, float degrees) {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);
     
        float tx = v.x;
        float ty = v.y;
     
        return new Vector2(cos * tx - sin * ty, sin * tx + cos * ty);
    }
}
