using K10.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// Toast for collected loot: the loot's name in its colour and the amount gathered so far.
/// </summary>
public class GameplatLootDisplay : MonoBehaviour
{
    public Animator valueAnim;

    [SerializeField] private TextMeshLocalizer _name;
    [SerializeField] private TextMeshProUGUI _value;

    /// <summary>
    /// A value of 0, as for blueprints, shows the name alone.
    /// </summary>
    public void SetLoot(Color color, string key, int value)
    {
        _name.TextCode = key;
        _name.GetComponent<TextMeshProUGUI>().color = color;
        _value.text = value > 0 ? "+" + value : string.Empty;
        _value.color = color;
    }
}
