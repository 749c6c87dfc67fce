/*
 * Displays one recipe ingredient: its icon and the owned and needed amounts as given strings, with
 * the colour applied only to the owned amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeDisplayElement : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    
    [SerializeField]
    private TextMeshProUGUI _ownedAmount;
    
    [SerializeField]
    private  TextMeshProUGUI _neededAmount;

    public void UpdateValues(Sprite icon, string ownedAmount, string neededAmount, Color ownedColor)
    {
        _icon.sprite = icon;
        _ownedAmount.text = ownedAmount;
        _ownedAmount.color = ownedColor;
        _neededAmount.text = neededAmount;
    }
}
