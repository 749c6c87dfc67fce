using UnityEngine;

/// <summary>
/// Where and how long an effect plays. With a parent, LocalPosition is the offset from it; without
/// one, LocalPosition is the world spot. Position is the world spot of sounds and damage texts. A
/// Lifetime of zero or less leaves the end to the effect itself.
/// </summary>
public abstract class EffectParameters
{
    private Transform _parent;
    private Vector2 _localPosition;
    private Vector3 _position;
    private Quaternion _rotation;
    private float _lifetime;

    protected EffectParameters(Transform parent, Vector2 localPosition, Vector3 position, Quaternion rotation, float lifetime)
    {
        _parent = parent;
        _localPosition = localPosition;
        _position = position;
        _rotation = rotation;
        _lifetime = lifetime;
    }

    public Transform Parent => _parent;
    public Vector2 LocalPosition => _localPosition;
    public Vector3 Position => _position;
    public Quaternion Rotation => _rotation;
    public float Lifetime => _lifetime;
}
