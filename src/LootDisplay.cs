using DG.Tweening;
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One loot entry: name, description, rarity colour, icon and amount (none until SetAmount). It
/// shows either the rarity's bag or the loot's icon; BagToIngredientAnimation turns one into the
/// other.
/// </summary>
public class LootDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshLocalizer _title;
    [SerializeField] private TextMeshLocalizer _description;
    [SerializeField] private Image _background;
    [SerializeField] private Image _icon;
    [SerializeField] private Image _bag;
    [SerializeField] private TextMeshProUGUI _amount;
    [SerializeField] private float _flipTime = 0.15f;

    public void SetIngredient(string titleKey, string descriptionKey, ERarity rarity, Sprite icon, ELootType type)
    {
        _title.TextCode = titleKey;
        _description.TextCode = descriptionKey;
        _background.color = RarityConfig.RarityConfiguration.Colors[(int)rarity];
        _icon.sprite = icon;
        _bag.sprite = ConfigurationsCache.LootConfiguration.GetSprite(rarity);
        // A blueprint stands for its weapon, so only other loot shows an amount.
        _amount.text = string.Empty;
        _amount.gameObject.SetActive(type != ELootType.Recipe);
    }

    public void SetIngredient(IngredientSheet ingredient)
    {
        SetIngredient(ingredient.NameTag, ingredient.DescriptionTag, ingredient.Rarity, ingredient.Icon, ELootType.Ingredient);
    }

    public void SetAmount(int amount)
    {
        _amount.text = amount.ToString();
    }

    public void ShowBag()
    {
        _bag.gameObject.SetActive(true);
        _icon.gameObject.SetActive(false);
    }

    public void ShowIngredient()
    {
        _bag.gameObject.SetActive(false);
        _icon.gameObject.SetActive(true);
    }

    /// <summary>
    /// The card folds away on the bag and unfolds on the icon, each half taking _flipTime.
    /// </summary>
    public void BagToIngredientAnimation()
    {
        Transform card = transform;
        card.DOKill();
        card.DOScaleX(0f, _flipTime).OnComplete(() =>
        {
            ShowIngredient();
            card.DOScaleX(1f, _flipTime);
        });
    }
}
