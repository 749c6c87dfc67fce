/*
 * Defines loot assets and the serialisable parts they are built from. These are ingredient drops,
 * three currency drops that each add a random extra to a fixed count, and weapon drops with a
 * count range and a drop chance. Every read of CurrencyDrop.Value or WeaponDrop.ShouldDrop rolls
 * again, so two reads may differ.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This scriptable object defines the type of loot a specific encounter can have.
/// Static means fixed reward, i.e. the player will always find the same thing.
/// </summary>
[CreateAssetMenu( fileName = "[StaticLootElement] newStaticElement", menuName = "Blitz/Loot/Statc loot Element", order = 1 )]
public class StaticLootElement : ScriptableObject
{
	[SerializeField] private List<DropIngredientData> _ingredients = new();
	[SerializeField] private CurrencyDrop _allegianceDrop = new();
	[SerializeField] private CurrencyDrop _softCurrencyDrop = new();
	[SerializeField] private CurrencyDrop _hardCurrencyDrop = new();
	[SerializeField] private List<WeaponDrop> _weapons = new();

	/// <summary>
	/// These hidden integers are serialised separately and are not derived from the drop objects.
	/// Allegiance and SoftCurrency can be set, while HardCurrency is read-only.
	/// </summary>
	[SerializeField] [HideInInspector] private int _allegiance;
	[SerializeField] [HideInInspector] private int _softCurrency;
	[SerializeField] [HideInInspector] private int _hardCurrency;

	public CurrencyDrop AllegianceDrop => _allegianceDrop;
	public CurrencyDrop SoftCurrencyDrop => _softCurrencyDrop;
	public CurrencyDrop HardCurrencyDrop => _hardCurrencyDrop;

	public List<DropIngredientData> Ingredients
	{
		get => _ingredients;
		set => _ingredients = value;
	}

	public int Allegiance
	{
		get => _allegiance;
		set => _allegiance = value;
	}

	public int SoftCurrency
	{
		get => _softCurrency;
		set => _softCurrency = value;
	}

	public int HardCurrency => _hardCurrency;

	public List<WeaponDrop> Weapons => _weapons;

}

/// <summary>
/// A bit convoluted, however it scalable.
/// </summary>
[System.Serializable]
public class CurrencyDrop
{
	[SerializeField] private int _count;
	[SerializeField] private Vector2 _extraRange;

	public int Value
	{
		// Adds a random extra, truncated to int, to the fixed count: count 10 with an extra of 2.7
		// gives 12.
		get { return _count + (int)_extraRange.RandomValue(); }
	}
}

[System.Serializable]
public class WeaponDrop
{
	[SerializeField] private WeaponSheet _weapon;
	[SerializeField] private Vector2 _range;
	[SerializeField] private float _dropChance = 1;

	public WeaponSheet Weapon => _weapon;
	public Vector2 Range => _range;
	/// <summary>
	/// A chance of 1 or more drops without rolling. Otherwise Random.value must fall below the
	/// chance, so 0.25 drops about a quarter of the time and 0 never drops.
	/// </summary>
	public bool ShouldDrop => _dropChance >= 1 || Random.value < _dropChance;

	public float DropChance
	{
		get => _dropChance;
		set => _dropChance = value;
	}
}
