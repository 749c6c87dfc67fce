using UnityEngine;

/// <summary>
/// A looping effect plays until it is stopped or its OnEffectFinish is raised.
/// </summary>
public class LoopingAnimationEffectParameters : EffectParameters
{
    public LoopingAnimationEffectParameters(Transform parent, Vector2 localPosition, Vector3 position, Quaternion rotation)
        : base(parent, localPosition, position, rotation, -1f)
    {
    }
}
