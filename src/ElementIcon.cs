/*
 * Shows one element as a localized name and an icon; the sprite comes from ElementSprites indexed
 * by the element's enum value, so both orders must match.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class ElementIcon : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _name;

    public void SetElement(EElement element)
    {
        _name.GetComponent<K10.Localization.TextMeshLocalizer>().TextCode = element.ToString();
        _icon.sprite = ConfigurationsCache.ElementsInfo.ElementSprites[(int)element];
    }
}
