/*
 * Effect parameters whose rotation defaults to identity and lifetime to -1. Both constructors pass
 * every value straight on to EffectParameters.
 */
using UnityEngine;

public class OneShotEffectParameters : EffectParameters
{
    public OneShotEffectParameters(Transform parent, Vector2 localPosition, Vector3 position)
        : base(parent, localPosition, position, Quaternion.identity, -1f)
    {
    }

    public OneShotEffectParameters(Transform parent, Vector2 localPosition, Vector3 position, Quaternion rotation, float lifetime = -1f)
        : base(parent, localPosition, position, rotation, lifetime)
    {
    }
}
