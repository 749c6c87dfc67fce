using UnityEngine;

/// <summary>
/// Result of BlitzHelpers.CanSeeTarget: whether the line is clear and, if not, where it is first
/// blocked.
/// </summary>
public struct SightResult
{
    public bool Result;
    public Vector3 CollisionPoint;
}
