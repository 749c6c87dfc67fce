/*
 * Holds an Inspector-assigned array of text labels and exposes it through a read-write property.
 */
using TMPro;
using UnityEngine;

public class WeaponAttributesDisplayElement : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI[] _textElements;

    public TextMeshProUGUI[] TextElements
    {
        get => _textElements;
        set => _textElements = value;
    }
}
