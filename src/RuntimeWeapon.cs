/*
 * Tracks a player's copy of a weapon sheet: collected recipe count, crafted flag, rank, and one
 * RuntimeWeaponStat for each of fifteen trait slots. Construction fills the stat list from the
 * sheet, and after deserialisation OnLoad must run to reattach each stat to this weapon and
 * recompute values. Rank scales stat values through SetStatBaseValue. Trait upgrades raise
 * individual stat levels, whose sum is the weapon's level, capped by the trait budget for the
 * current rank. Craft and upgrade checks combine the recipe count with ingredient availability
 * queried from global managers.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

[System.Serializable]
public class RuntimeWeapon
{
	[SerializeField] private bool _justCrafted;
	[SerializeField] private int _level;
	[SerializeField] private int _rank;
	[SerializeField] private bool _crafted;
	[SerializeField] private int _recipeCount;
	[SerializeField] private List<RuntimeWeaponStat> _stats = new List<RuntimeWeaponStat>();
	[SerializeField] private WeaponSheet _sheet;

	public bool ConsumedNotification;

	public RuntimeWeapon( WeaponSheet sheet )
	{
		SetBaseValues( sheet );
	}

	/// <summary>
	/// The sheet must be non-null, because the reset loop expects SetBaseValues to have added all
	/// fifteen stats.
	/// </summary>
	public RuntimeWeapon( WeaponSheet sheet, bool crafted )
	{
		_crafted = crafted;
		SetBaseValues( sheet );
		_rank = 0;
		for ( int i = 0; i < 15; ++i )
		{
			_stats[i].SetLevel( 0 );
		}
	}

	public void SetJustCrafted( bool value )
	{
		_justCrafted = value;
	}

	/// <summary>
	/// The maximum rank is checked in CanRankUp, not here. Recomputing base values reapplies the
	/// rank multipliers to every stat.
	/// </summary>
	public void RankUp()
	{
		_rank += 1;
		SetStatBaseValue();
	}

	/// <summary>
	/// True only when enough recipes are collected, the weapon is not yet crafted, and the sheet's
	/// craft recipe passes BlitzHelpers.CanCraft.
	/// </summary>
	public bool CanCraft()
	{
		if ( !HaveRecipes() )
		{
			return false;
		}

		if ( !_crafted && _recipeCount >= _sheet.RecipesCountToUnlock && BlitzHelpers.CanCraft( _sheet.CraftRecipe ) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Needs the recipes, a rank below WeaponMaxRank, and a craftable RankUpRecipes entry for the
	/// current rank.
	/// </summary>
	public bool CanRankUp()
	{
		if ( !HaveRecipes() )
		{
			return false;
		}

		if ( _rank >= BlitzConstants.WeaponMaxRank )
		{
			return false;
		}

		return GlobalStatsManager.CanBeCrafted( RankUpRecipe );
	}

	/// <summary>
	/// Stops at the trait budget for the current rank, then returns true as soon as any upgradable
	/// stat on the sheet has a craftable trait-up recipe.
	/// </summary>
	public bool CanUpgradeAnyTrait() 
	{
		if ( !HaveRecipes() )
		{
			return false;
		}

		if ( _level >= TotalTraitUpgrade )
		{
			return false;
		}

		foreach ( var stat in _sheet.UpgradableStats ) 
		{
			if ( CanUpgradeTrait( stat ) ) 
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Unlocking goes by count alone: with RecipesCountToUnlock 5, four recipes give false and five
	/// give true.
	/// </summary>
	public bool HaveRecipes()
	{
		return (_recipeCount >= _sheet.RecipesCountToUnlock);
	}

	public void Craft()
	{
		_crafted = true;
	}

	/// <summary>
	/// Uses the recipe for the trait's current level, chosen by TraitUpRecipe.
	/// </summary>
	public bool CanUpgradeTrait( EWeaponTrait trait )
	{
		if ( GlobalStatsManager.CanBeCrafted( TraitUpRecipe( trait ) ) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Stats keep neither their weapon reference nor their base value through serialisation,
	/// because both are private fields without SerializeField, so both are restored here. The rank
	/// is clamped before SetStatBaseValue so the rank multipliers are applied for a valid rank.
	/// </summary>
	public void OnLoad( )
	{
		foreach ( var stat in _stats )
		{
			stat.SetWeapon( this );
		}

		if ( _rank > BlitzConstants.WeaponMaxRank )
		{
			_rank = BlitzConstants.WeaponMaxRank;
		}

		SetStatBaseValue();
		CalculateTotalLevel();
	}

	/// <summary>
	/// Pushes the sheet's thirteen base numbers into their trait slots. Each SetBaseValue call
	/// recomputes that stat from the current rank and upgrade level.
	/// </summary>
	public void SetStatBaseValue()
	{
		SetStat( EWeaponTrait.Accuracy, _sheet.Accuracy );
		SetStat( EWeaponTrait.BaseDamage, _sheet.Damage );
		SetStat( EWeaponTrait.BurstSize, _sheet.BurstSize );
		SetStat( EWeaponTrait.CriticalChance, _sheet.CriticalChance );
		SetStat( EWeaponTrait.ElementalBuff, _sheet.BaseElementalBuff );
		SetStat( EWeaponTrait.ElementalNerf, _sheet.BaseElementalNerf );
		SetStat( EWeaponTrait.FireRate, _sheet.FireRate );
		SetStat( EWeaponTrait.Range, _sheet.ShootingRange );
		SetStat( EWeaponTrait.TotalAmmo, _sheet.BaseTotalAmmo );
		SetStat( EWeaponTrait.ShotAmount, _sheet.ShotAmount );
		SetStat( EWeaponTrait.CriticalDamage, _sheet.CriticalDamage );
		SetStat( EWeaponTrait.Multishot, _sheet.MultiShot );
		SetStat( EWeaponTrait.PrecisionDamage, _sheet.PrecisionDamage );
	}

	/// <summary>
	/// Stats are created in enum order, so slot i holds trait (EWeaponTrait)i and the getters can
	/// index by enum value. Each stat's constructor calls SetWeapon, which reads Sheet and Rank, so
	/// _sheet is assigned first.
	/// </summary>
	private void SetBaseValues( WeaponSheet sheet )
	{
		if ( !sheet )
		{
			Debug.LogError( "null sheet" );
			return;
		}
		_sheet = sheet;
		for ( int i = 0; i < 15; ++i )
		{
			var weaponStat = new RuntimeWeaponStat( (EWeaponTrait) i, this );
			_stats.Add( weaponStat );
		}

		SetStat( EWeaponTrait.Accuracy, _sheet.Accuracy );
		SetStat( EWeaponTrait.BaseDamage, _sheet.Damage );
		SetStat( EWeaponTrait.BurstSize, _sheet.BurstSize );
		SetStat( EWeaponTrait.CriticalChance, _sheet.CriticalChance );
		SetStat( EWeaponTrait.ElementalBuff, _sheet.BaseElementalBuff );
		SetStat( EWeaponTrait.ElementalNerf, _sheet.BaseElementalNerf );
		SetStat( EWeaponTrait.FireRate, _sheet.FireRate );
		SetStat( EWeaponTrait.Range, _sheet.ShootingRange );
		SetStat( EWeaponTrait.TotalAmmo, _sheet.BaseTotalAmmo );
		SetStat( EWeaponTrait.ShotAmount, _sheet.ShotAmount );
		SetStat( EWeaponTrait.CriticalDamage, _sheet.CriticalDamage );
		SetStat( EWeaponTrait.Multishot, _sheet.MultiShot );
		SetStat( EWeaponTrait.PrecisionDamage, _sheet.PrecisionDamage );
	}


	public RuntimeWeaponStat GetStat( EWeaponTrait stat )
	{
		return _stats[(int)stat];
	}

	public float GetStatValue( EWeaponTrait stat )
	{
		return _stats[(int)stat].Value;
	}

	public int GetStatLevel( EWeaponTrait stat )
	{
		return _stats[(int)stat].Level;
	}

	public void SetStat( EWeaponTrait stat, float value )
	{
		_stats[(int)stat].SetBaseValue( value );
	}



	/// <summary>
	/// Returns the highest rank whose trait budget the upgrades made already reach, or 0 if none.
	/// With budgets 5, 10 and 15 for ranks 1 to 3 and 12 upgrades, it returns 2.
	/// </summary>
	public int GetStatUpgradeLevel()
	{
		for ( int i = BlitzConstants.WeaponMaxRank; i > 0; i-- )
		{
			if ( UpgradesMade >= GlobalLootManager.WeaponStatTable.GetMaxTraits( i ) )
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// _level is a cached sum refreshed by CalculateTotalLevel; these members read it directly,
	/// while Level recalculates first.
	/// </summary>
	public int UpgradesMade => _level;
	public int UpgradesLeft => TotalTraitUpgrade - _level;
	public int TotalTraitUpgrade => GlobalLootManager.WeaponStatTable.GetMaxTraits( _rank );

	/// <summary>
	/// The level is recounted before the budget check so the cap sees current stat levels. The stat
	/// can still refuse at its own level cap, and the second recount reflects whether it did.
	/// </summary>
	public void UpgradeStat( EWeaponTrait stat )
	{
		CalculateTotalLevel();
		if ( _level >= TotalTraitUpgrade )
			return;
		_stats[(int)stat].Upgrade();
		CalculateTotalLevel();
	}

	public WeaponSheet Sheet => _sheet;
	public int Rank => _rank;
	/// <summary>
	/// Indexed by the current rank, so rank r needs at least r+1 entries on the sheet.
	/// </summary>
	public WeaponRecipe RankUpRecipe => _sheet.RankUpRecipes[_rank];
	public bool FullyUpgraded => _rank == BlitzConstants.WeaponMaxRank;
	public bool JustCrafted => _justCrafted;
	public int RecipeCount => _recipeCount;
	public bool Crafted => _crafted;

	public int Level
	{
		get
		{
			CalculateTotalLevel();
			return _level;
		}
	}

	/// <summary>
	/// Recipes are indexed by the stat's current level clamped to 0..9, so the sheet needs ten
	/// entries; level 12 logs an error and uses entry 9.
	/// </summary>
	public WeaponRecipe TraitUpRecipe( EWeaponTrait trait )
	{
		var level = GetStatLevel( trait );
		if ( level >= 10 )
		{
			Debug.LogError( $"For some reason, {Sheet.name} {trait.ToString()} is more or equal to level 10" );
		}

		var clampedLevel = Mathf.Clamp( level, 0, 9 );
		return _sheet.TraitUpRecipes[clampedLevel];
	}

	public void AddRecipes( int count )
	{
		_recipeCount += count;
	}

	/// <summary>
	/// Sums every stat's upgrade level: levels 2 and 3 on two stats and 0 elsewhere give 5.
	/// </summary>
	private void CalculateTotalLevel() 
	{ 
		_level = 0;
		for ( int i = 0; i < _stats.Count; i++ ) 
		{
			_level += _stats[i].Level;
		}
	}
}
