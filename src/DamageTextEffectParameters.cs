using UnityEngine;

public class DamageTextEffectParameters : EffectParameters
{
    private string _text;
    private bool _isCritical;
    private bool _isStrong;
    private bool _isWeak;
    private bool _isPrecision;

    public DamageTextEffectParameters(Transform parent, Vector2 localPosition, Vector3 position, Quaternion rotation,
        string text, bool isCritical, bool isStrong, bool isWeak, bool isPrecision)
        : base(parent, localPosition, position, rotation, -1f)
    {
        _text = text;
        _isCritical = isCritical;
        _isStrong = isStrong;
        _isWeak = isWeak;
        _isPrecision = isPrecision;
    }

    public string Text => _text;
    public bool IsCritical => _isCritical;
    public bool IsStrong => _isStrong;
    public bool IsWeak => _isWeak;
    public bool IsPrecision => _isPrecision;
}
