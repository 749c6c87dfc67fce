/*
 * Holds one trait of a RuntimeWeapon: its upgrade level and a cached value built from a base
 * number, the weapon's rank multipliers and a per-level increment from the sheet. Every setter
 * recalculates the cached value through the weapon reference, so SetWeapon must run before any of
 * them.
 */
using System;
using UnityEngine;

[Serializable]
public class RuntimeWeaponStat
{
	[SerializeField] private EWeaponTrait _stat;
	[SerializeField] private float _value;

	/// <summary>
	/// Not serialised, so it is zero after loading until the owning weapon sets it again.
	/// </summary>
	private float _baseValue;

	[SerializeField] private int _upgradeLevel;
	private RuntimeWeapon _weapon;

	public int LevelHolder => _upgradeLevel;
	/// <summary>
	/// Compared with the global stat table's level cap on each read.
	/// </summary>
	public bool CanUpgrade => _upgradeLevel < GlobalLootManager.WeaponStatTable.LevelCap;
	public float Value => _value;
	public int Level => _upgradeLevel;

	public void SetWeapon(RuntimeWeapon weapon)
	{
		_weapon = weapon;
		CalculateRealValue();
	}

	public RuntimeWeaponStat(EWeaponTrait stat, RuntimeWeapon weapon)
	{
		_stat = stat;
		SetWeapon(weapon);
	}

	/// <summary>
	/// Uses the same formula as CalculateRealValue but leaves state unchanged. Base 10, rank
	/// multipliers 1.2 and 0 (skipped), increment 2 and level 3 give 10*1.2 + 3*2 = 18.
	/// </summary>
	public float GetValueAtLevel(int level)
	{
		var value = _baseValue;
		for (int i = 0; i < _weapon.Rank; ++i)
		{
			float rankmultiplier = _weapon.Sheet.GetRankProgressionValue(i, _stat);
			if (rankmultiplier > 0)
			{
				value *= rankmultiplier;
			}
		}

		value += level * _weapon.Sheet.GetStatProgressionValue(_stat);
		return value;
	}

	public string GetStatDisplayAtLevel(int level)
	{
		var value = GetValueAtLevel(level);
		// These six traits show as two-digit percentages, so 0.05 becomes 05%; the other traits
		// use the float's default text.
		if ((_stat == EWeaponTrait.CriticalChance) || (_stat == EWeaponTrait.CriticalDamage) || (_stat == EWeaponTrait.PrecisionDamage) || (_stat == EWeaponTrait.ElementalBuff) || (_stat == EWeaponTrait.ElementalNerf) || (_stat == EWeaponTrait.Accuracy))
		{
			return ((value * 100).ToString("00") + "%");
		}
		return (value.ToString());
	}

	public string GetStatDisplayAtCurrentLevel()
	{
		return GetStatDisplayAtLevel(_upgradeLevel);
	}

	public void Upgrade()
	{
		if (!CanUpgrade)
			return;
		_upgradeLevel += 1;
		CalculateRealValue();
	}

	public void SetBaseValue(float value)
	{
		_baseValue = value;
		CalculateRealValue();
	}

	public void SetLevel(int level)
	{
		_upgradeLevel = level;
		CalculateRealValue();
	}

	/// <summary>
	/// Multipliers of zero or below are skipped instead of zeroing the value, and the level bonus
	/// is added after all multipliers.
	/// </summary>
	private void CalculateRealValue()
	{
		_value = _baseValue;
		for ( int i = 0; i < _weapon.Rank; ++i)
		{
			float rankmultiplier = _weapon.Sheet.GetRankProgressionValue( i, _stat );
			if (rankmultiplier > 0)
			{
				_value *= rankmultiplier;
			}
		}
		_value += _upgradeLevel * _weapon.Sheet.GetStatProgressionValue( _stat );
	}
}
