using UnityEngine;

/// <summary>
/// Sits below a chest's LootDropBehaviour and gives it the chest's loot category.
/// </summary>
public class ChestController : MonoBehaviour
{
    [SerializeField] private ELootCategory _lootCategory;

    public ELootCategory LootCategory => _lootCategory;

    private void Awake()
    {
        GetComponentInParent<LootDropBehaviour>().InitializeChest(this);
    }
}
