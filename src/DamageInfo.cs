/*
 * Carries one hit's damage data as a read-only snapshot. It is either copied from a
 * RuntimeWeapon's current stat values or filled from explicit arguments. Values are set only in
 * the constructors and exposed through getters.
 */
using UnityEngine;

public class DamageInfo
{
	private float _baseValue;
	private float _criticalMultiplier;
	private bool _isPrecision;
	private bool _isCritical;
	private float _damageScale;
	private float _elementalBuff;
	private float _elementalNerf;
	private bool _enhanced;
	private float _range;
	private float _fireRate;
	private float _precisionDamage;
	private EElement _element;
	private float _knockbackForce;

	/// <summary>
	/// Copies the weapon's current stat values. Knockback stays 0.
	/// </summary>
	public DamageInfo(RuntimeWeapon weapon, bool isPrecision, bool isCritical, bool enhanced, float damageScale = 1f)
	{
		// Stats are read once here, so later upgrades to the weapon do not change an existing
		// instance.
		_baseValue = weapon.GetStatValue(EWeaponTrait.BaseDamage);
		_criticalMultiplier = weapon.GetStatValue(EWeaponTrait.CriticalDamage);
		_isPrecision = isPrecision;
		_isCritical = isCritical;
		_damageScale = damageScale;
		_elementalBuff = weapon.GetStatValue(EWeaponTrait.ElementalBuff);
		_elementalNerf = weapon.GetStatValue(EWeaponTrait.ElementalNerf);
		_enhanced = enhanced;
		// Element is taken from the weapon's sheet, not from a stat.
		_element = weapon.Sheet.Element;
		_range = weapon.GetStatValue(EWeaponTrait.Range);
		_precisionDamage = weapon.GetStatValue(EWeaponTrait.PrecisionDamage);
		_fireRate = weapon.GetStatValue(EWeaponTrait.FireRate);
	}

	/// <summary>
	/// This form sets knockback but never assigns _range, _fireRate or _precisionDamage. Range,
	/// FireRate and PrecisionDamage therefore read 0 on instances built this way.
	/// </summary>
	public DamageInfo(float baseValue, float criticalMultiplier, bool isPrecision, bool isCritical, float damageScale, float elementalBuff, float elementalNerf, bool enhanced, EElement element, float knockForce)
	{
		_baseValue = baseValue;
		_criticalMultiplier = criticalMultiplier;
		_isPrecision = isPrecision;
		_isCritical = isCritical;
		_damageScale = damageScale;
		_elementalBuff = elementalBuff;
		_elementalNerf = elementalNerf;
		_enhanced = enhanced;
		_element = element;
		_knockbackForce = knockForce;
	}

	#region Properties
	/// <summary>
	/// Damage returns the raw base value; the critical, scale, precision and elemental values are
	/// not applied to it here.
	/// </summary>
	public float Damage => _baseValue;
	public float CriticalMultiplier => _criticalMultiplier;
	public bool IsPrecision => _isPrecision;
	public bool IsCritical => _isCritical;
	public float DamageScale => _damageScale;
	public float ElementalBuff => _elementalBuff;
	public float ElementalNerf => _elementalNerf;
	public bool Enhanced => _enhanced;
	public EElement Element => _element;
	public float Range => _range;
	public float FireRate => _fireRate;
	public float KnockbackForce => _knockbackForce;
	public float PrecisionDamage => _precisionDamage;
	#endregion

	public override string ToString()
    {
		// Range, fire rate and knockback are left out of this multi-line listing.
		return $"Base [{_baseValue}] \n Crit? [{_isCritical}] \n Crit [{_criticalMultiplier}] \n Enha? [{_enhanced}] \n Scale [{_damageScale}] \n Element [{_element}] \n Element B [{_elementalBuff}] \n Element N [{_elementalNerf}] \n Precision? [{_isPrecision}] \n Precision [{_precisionDamage}]";
	}
}
