using UnityEngine;

/// <summary>
/// A Vector2 used as a range: x is the minimum, y the maximum.
/// </summary>
public static class Vector2Extensions
{
    public static float RandomValue(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// Gizmo rings at the minimum and maximum distance around center.
    /// </summary>
    public static void DrawAsArea(this Vector2 range, Vector3 center, Color minColor, Color maxColor)
    {
        Gizmos.color = minColor;
        Gizmos.DrawWireSphere(center, range.x);
        Gizmos.color = maxColor;
        Gizmos.DrawWireSphere(center, range.y);
    }
}
