/*
 * Spawns loot pickups and splits a stage's static loot across enemies and chests. CalculateDrops
 * filters the stage's weapon drops, merges enemies and chests, and builds a LootGroup whose
 * constructor writes each actor's share into its LootDropBehaviour. Drop and DropResources then
 * run coroutines that instantiate the drop prefab once per loot entry at a point, staggered by
 * short random delays. LootGroup uses IngredientDrop as a changing pool of remaining units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootSystem : MonoBehaviour
{
    private static LootSystem _instance;

    [SerializeField] private GameplaySceneInitializer _gameplayInitializer;
    [SerializeField] private GameObject _dropObjectPrefab;

    /// <summary>
    /// Found in the scene on first access and cached.
    /// </summary>
    public static LootSystem Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<LootSystem>();

            return _instance;
        }
    }

    private void Awake()
    {
        // The serialized prefab is replaced by the model from GlobalLootManager.
        _dropObjectPrefab = GlobalLootManager.DropObjectModel;
    }

    public void CalculateDrops(StageData stage, List<LootDropBehaviour> enemies, List<LootDropBehaviour> chests)
    {
        int allegiance = stage.StaticLoot.AllegianceDrop.Value;
        int soft = stage.StaticLoot.SoftCurrencyDrop.Value;
        int hard = stage.StaticLoot.HardCurrencyDrop.Value;

        List<DropIngredientData> ingredients = new List<DropIngredientData>(stage.StaticLoot.Ingredients);
        List<WeaponDrop> _weaponDrops = new List<WeaponDrop>();
        // Keeps a weapon drop only if the player's save has that weapon and its recipes are not
        // yet complete, the same test AddWeaponToDrop applies per actor.
        foreach (var weaponDrop in stage.StaticLoot.Weapons)
        {
            foreach (var weapon in GlobalStatsManager.PlayerSave.RuntimeWeapons)
            {
                if (weapon.Sheet == weaponDrop.Weapon)
                {
                    if (weapon.RecipeCount >= weapon.Sheet.RecipesCountToUnlock)
                        break;

                    _weaponDrops.Add(weaponDrop);
                    break;
                }
            }
        }

        List<LootDropBehaviour> _dropToCreate = new List<LootDropBehaviour>();
        foreach (var item in enemies)
        {
            _dropToCreate.Add(item);
        }
        foreach (var item in chests)
        {
            _dropToCreate.Add(item);
        }

        // Constructed only for its side effects: it assigns shares to the actors and is then
        // dropped. A percentage of 1 hands out the full currency amounts.
        new LootGroup(new int[] {allegiance, soft, hard },1,ingredients,_weaponDrops,_dropToCreate);
    }
    

    public void DropResources(Vector3 point)
    {
        StartCoroutine(DropResourcesRoutine(point));
    }

    private IEnumerator DropResourcesRoutine(Vector3 point)
    {
        List<LootBase> loots = new List<LootBase>();
        // Needs a LevelLootManager in the scene whose player carries a WeaponsController.
        WeaponsController _wController = FindObjectOfType<LevelLootManager>().Player.GetComponent<WeaponsController>();
        // Two ammo pickups of BlitzConstants.ammoDropAmount per equipped weapon, so three weapons
        // give six pickups.
        for (int i = 0; i < _wController.EquipedWeapons.Count; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                LootAmmo _ammo = new LootAmmo(_wController.EquipedWeapons[i].Sheet.AmmoType, BlitzConstants.ammoDropAmount);
                loots.Add(_ammo);
            }
        }
        float minTime = 0.05f;
        float maxTime = 0.15f;
        for (int i = 0; i < loots.Count; i++)
        {
            DropBehaviour _dropObject = Instantiate(_dropObjectPrefab, point, Quaternion.identity).GetComponent<DropBehaviour>();
            _dropObject.SetLootBase(loots[i]);
            _dropObject.StartDrop();

            // Each spawn waits a random 0.05 to 0.15 seconds before the next, so the pickups
            // appear one after another.
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }
    }

    public void Drop(LootDropBehaviour actor)
    {
        StartCoroutine(DropCoroutine(actor));
    }

    /// <summary>
    /// Spawns currencies first, then the actor's items, then the extra ammo and medkits from
    /// LevelLootManager, each at the actor's position when that pickup is created.
    /// </summary>
    private IEnumerator DropCoroutine(LootDropBehaviour actor)
    {
        float minTime = 0.05f;
        float maxTime = 0.15f;

        // Matches the slot order of LootDropBehaviour.Currencies.
        ECurrencyType[] currencyTypes = new ECurrencyType[]
        {
            ECurrencyType.Allegiance,ECurrencyType.SoftCurrency,ECurrencyType.HardCurrency
        };

        for (int i = 0; i < actor.Currencies.Length; i++)
        {
            if (actor.Currencies[i] > 0)
            {
                int total = actor.Currencies[i];
                int splitCount = BlitzConstants.lootCurrencySplitValue;
                // Splits a currency into pickups of at most splitCount: with a split of 10, a
                // total of 25 gives 10, 10 and 5.
                while (total > 0)
                {
                    int _count = 0;
                    if (total > splitCount)
                    {
                        total -= splitCount;
                        _count = splitCount;
                    }
                    else
                    {
                        _count = total;
                        total = 0;
                    }

                    DropBehaviour _dropObject = Instantiate(_dropObjectPrefab, actor.transform.position, Quaternion.identity).GetComponent<DropBehaviour>();
                    _dropObject.SetLootBase(new LootCurrency(currencyTypes[i], _count));
                    _dropObject.StartDrop();

                    yield return new WaitForSeconds(Random.Range(minTime, maxTime));
                }
            }
        }

        for (int i = 0; i < actor.LootsToDrop.Count; i++)
        {
            DropBehaviour _dropObject = Instantiate(_dropObjectPrefab, actor.transform.position, Quaternion.identity).GetComponent<DropBehaviour>();
            _dropObject.SetLootBase(actor.LootsToDrop[i]);
            _dropObject.StartDrop();

            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }

        // Requested only after the actor's own loot has been spawned.
        List<LootBase> extraLoot = FindObjectOfType<LevelLootManager>().GetAmmoAndMedkitToDrop();

        for (int i = 0; i < extraLoot.Count; i++)
        {
            DropBehaviour _dropObject = Instantiate(_dropObjectPrefab, actor.transform.position, Quaternion.identity).GetComponent<DropBehaviour>();
            _dropObject.SetLootBase(extraLoot[i]);
            _dropObject.StartDrop();

            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }

    }


    

}

/// <summary>
/// One pool of units awaiting distribution; LootGroup lowers Count as it hands units out. Only
/// Sheet or Weapon is set, and Category tells which.
/// </summary>
class IngredientDrop
{
    public EDropCategory Category;
    public IngredientSheet Sheet;
    public WeaponSheet Weapon;
    public int Count;

    public IngredientDrop(IngredientSheet sheet, int count, EDropCategory category)
    {
        Sheet = sheet;
        Count = count;
        Category = category;
    }

    public IngredientDrop(WeaponSheet weapon, int count, EDropCategory category)
    {
        Weapon = weapon;
        Count = count;
        Category = category;
    }
}

/// <summary>
/// Distributes currencies and item units over the actors, each actor once, in random order. Every
/// actor gets a currency share and the last takes the remainder. Item units are given until the
/// actor's count reaches the mean.
/// </summary>
class LootGroup
{
    private int[] _currencies = new int[3];
    private int[] _currenciesFractions = new int[3];
    private List<LootDropBehaviour> _actors = new List<LootDropBehaviour>();
    private List<IngredientDrop> _drops = new List<IngredientDrop>();

    public LootGroup(int[] currencies, float percentage, List<DropIngredientData> ingredients, List<WeaponDrop> weaponDrops, List<LootDropBehaviour> actors)
    {
        // With no actors, nothing is assigned.
        if (actors.Count <= 0) return;
        _actors = actors;

        foreach (DropIngredientData item in ingredients)
        {
            int _count = 0;
            int units = item.Count;
            // A DropChance of 1 or less rolls ShouldDrop once per unit, so 5 units may yield
            // anywhere from 0 to 5; larger values drop every unit.
            if (item.DropChance <= 1)
            {
                for (int i = 0; i < units; i++)
                {
                    if (item.ShouldDrop)
                        _count++;
                }
            }
            else
                _count = item.Count;

            _drops.Add(new IngredientDrop(item.Ingredient, _count, EDropCategory.ingredient));
        }
        
        foreach (WeaponDrop item in weaponDrops)
        {
            // The unit count comes from the weapon's Range, truncated to an integer before the
            // same per-unit roll.
            int _count = (int)Vector2Extensions.RandomValue(item.Range);
            int _actualCount = 0;
            if (item.DropChance <= 1)
            {
                for (int i = 0; i < _count; i++)
                {
                    if (item.ShouldDrop)
                        _actualCount++;
                }
            }
            else
                _actualCount = _count;

            _drops.Add(new IngredientDrop(item.Weapon, _actualCount, EDropCategory.weapon));
        }
        
        int total = 0;
        foreach (var drop in _drops)
        {
            total += drop.Count;
        }

        // Target items per actor, at least 1, rounded up so every unit is handed out. Example: 7
        // items over 3 actors gives 3, so the shares are 3, 3 and 1.
        float mean = Mathf.Max(1, Mathf.Ceil((float)total / (float)actors.Count));

        for (int i = 0; i < currencies.Length; i++)
        {
            _currencies[i] = currencies[i];
            // At least 1 per actor. Example: 2 soft over 3 actors gives 1 each, so the first two
            // get 1 and the third gets none. 100 over 3 gives 33, and the last actor gets 34.
            _currenciesFractions[i] = Mathf.Max(1, (int)(_currencies[i] * percentage / _actors.Count));
        }

        for (int actorIndex = _actors.Count; actorIndex > 0; actorIndex--)
        {
            // Picks a random remaining actor; removing it at the end of the pass means each actor
            // is served exactly once, and actorIndex is 1 on the final pass.
            LootDropBehaviour _actor = _actors[Random.Range(0, _actors.Count)];

            for (int i = 0; i < 3; i++)
            {

                if (_currencies[i] > 0)
                {

                    // The last actor takes what is left, so no unit is lost to rounding.
                    _actor.SetCurrency(i, actorIndex == 1 ? _currencies[i] : _currenciesFractions[i]);
                    // Once a currency's remainder drops to 0 or below, later actors receive none
                    // of it.
                    _currencies[i] -= _currenciesFractions[i];

                }
            }

            int count = 0;

            foreach (var ingredient in _drops)
            {
                if (ingredient.Count > 0)
                {
                    // A pool holding at least the mean gives exactly the mean; a smaller pool is
                    // emptied into the actor while its count is below the mean. An actor can end
                    // above the mean: with a mean of 3 and two pools of 2, it takes 2 and then 2
                    // more, ending at 4.
                    if (ingredient.Count >= mean)
                    {
                        count += (int)mean;
                        ingredient.Count -= (int)mean;
                        if (ingredient.Category == EDropCategory.ingredient)
                            _actor.AddItemToDrop(ingredient.Sheet, (int)mean);
                        else if (ingredient.Category == EDropCategory.weapon)
                            _actor.AddWeaponToDrop(ingredient.Weapon, (int)mean);
                    }
                    else if (ingredient.Count > 0 && count < mean)
                    {
                        int remaining = ingredient.Count;
                        count += remaining;
                        ingredient.Count = 0;

                        if (ingredient.Category == EDropCategory.ingredient)
                            _actor.AddItemToDrop(ingredient.Sheet, remaining);
                        else if (ingredient.Category == EDropCategory.weapon)
                            _actor.AddWeaponToDrop(ingredient.Weapon, remaining);
                    }

                    // Stops handing items to this actor once it has reached the mean.
                    if (count >= mean)
                        break;
                }
            }
            _actors.Remove(_actor);
        }
    }
}
