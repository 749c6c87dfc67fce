/*
 * Holds the loot one character or chest will drop: three currency amounts and a list of items.
 * SetLoot fills the slots, or LootGroup does through SetCurrency, AddItemToDrop and
 * AddWeaponToDrop. Drop hands the whole set to LootSystem once, which spawns the pickups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LootDropBehaviour : MonoBehaviour
{
    private bool _droped;

    private CharacterSheet _character;
    private ELootCategory _lootCategory;
    private List<LootBase> _lootsToDrop = new List<LootBase>();
    /// <summary>
    /// Index 0 is allegiance, 1 is soft and 2 is hard currency, the order LootSystem uses when
    /// spawning.
    /// </summary>
    private int[] _currencies = new int[3];

    public void SetLoot(StaticLootElement loot)
    {
        _lootsToDrop.Clear();

        SetCurrency(0, loot.Allegiance);
        SetCurrency(1, loot.SoftCurrency);
        SetCurrency(2, loot.HardCurrency);

        foreach (var ingredient in loot.Ingredients)
        {
            AddItemToDrop(ingredient.Ingredient, ingredient.Count);
        }
    }

    public void SetCurrency(int index, int value)
    {
        // Zero and negative values leave the slot unchanged.
        if (value <= 0) return;
        _currencies[index] = value;
    }

    public void AddItemToDrop(IngredientSheet ingredient, int count)
    {
        if (count <= 0) return;

        _lootsToDrop.Add(new LootIngredient(ingredient, count));
    }

    public void AddWeaponToDrop(WeaponSheet weaponToDrop, int count)
    {
        if (count <= 0) return;

        // A recipe is added only for a weapon in the player's save whose recipe count is still
        // below RecipesCountToUnlock; otherwise nothing is added.
        foreach (var weapon in GlobalStatsManager.PlayerSave.RuntimeWeapons)
        {
            if (weapon.Sheet == weaponToDrop)
            {
                if (weapon.RecipeCount >= weapon.Sheet.RecipesCountToUnlock)
                    break;

                _lootsToDrop.Add(new LootRecipe(weaponToDrop, count));
                break;
            }
        }
    }

    public CharacterSheet Character => _character;
    public ELootCategory LootCategory => _lootCategory;
    public int[] Currencies => _currencies;
    public List<LootBase> LootsToDrop => _lootsToDrop;

    public void InitializeChest(ChestController chestController)
    {
        _lootCategory = chestController.LootCategory;
    }
    public void OnLoadCharacter(CharacterSheet character)
    {
        _character = character;
        _lootCategory = character.LootCategory;

        // Ties the drop to the character's death.
        GetComponent<CharacterDataController>().Stats.OnDeath.AddListener(Drop);
        
    }

    public void ResetDrop()
    {
        _droped = false;
    }

    public void Drop()
    {
        // Repeated death events drop only once, until ResetDrop re-arms it.
        if (_droped) return;
        _droped = true;
        LootSystem.Instance.Drop(this);
    }

    public void DropResources()
    {
        LootSystem.Instance.DropResources(this.transform.position);
    }

    public void DropSpecial()
    {
        ResetDrop();
        DropResources();
    }


    public void DropAsync(GameObject dropObjectModel)
    {

    }
}
