/*
 * Effect parameters with no parent and identity rotation; position becomes local (z dropped) and
 * world.
 */
using UnityEngine;

public class SoundEffectParameters : EffectParameters
{
    public SoundEffectParameters(Vector3 position)
        : base(null, position, position, Quaternion.identity, -1f)
    {
    }
}
