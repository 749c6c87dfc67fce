/*
 * Applies a unit's health rules. It seeds a HealthController either from an inspector value or
 * from a character sheet, turns incoming hits into damage, and drives death. Non-characters load
 * in Start, while characters load through OnLoadCharacter. There are three damage entry points:
 * hazard, special and full DamageInfo hits. Each one is gated by the dead flag and, when character
 * data exists, by a semaphore, and each may end in DeathRoutine. DeathRoutine blocks the
 * character, plays effects, tells the level manager about defeated enemies and, after an optional
 * wait, deactivates the object. In boss mode, damage goes to armor instead of health until the
 * boss is marked vulnerable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class StatsController : MonoBehaviour
{
    /// <summary>
    /// Used only when this is not a character; it is multiplied by _maxHPModifier to seed both
    /// current and max health.
    /// </summary>
    [SerializeField, HideIf(nameof(_isCharacter))] private float _healthValue;
    [SerializeField, ShowIf(nameof(_isCharacter))] private CharacterDataController _data;
    [SerializeField] private HealthController _health;
    [SerializeField] private EElement _myElementType;

    /// <summary>
    /// When set, death waits 2 seconds before OnFinishDeathAnimation and the post-death step.
    /// Otherwise the wait is 0 seconds.
    /// </summary>
    [SerializeField] private bool _waitForDeathAnimation = false;

    [SerializeField] private bool _isCharacter = true;
    [SerializeField] private bool _destroyOnDeath = true;
    [SerializeField] private bool _knockbackable;

    /// <summary>
    /// Scales the knockback from TakeDamage; 0 cancels that knockback while _knockbackable stays
    /// set.
    /// </summary>
    [Range(0f, 1f), SerializeField] private float _knockbackIntensity = 1f;

    [Space] [SerializeField] private UnityEventFloat OnStart;
    [SerializeField] public UnityEventFloat OnTakeDamage;

    [SerializeField] private UnityEvent OnTakeDamageCritical;
    [SerializeField] private UnityEvent OnHealthLow;
    public UnityEventVector2 OnKnockback;

    [SerializeField, Header("Effects")] private EffectData _onSpawnEffect;
    [SerializeField] private EffectData _onDamageEffect;
    [SerializeField] private EffectData _onDamageText;
    [SerializeField] private EffectData _onCriticalEffect;
    [SerializeField] private EffectData _onHealEffect;
    [SerializeField] private EffectData _onDeathEffect;
    [SerializeField] private EffectData _postDeathEffect;

    /// <summary>
    /// How long the "Hazard" block from a hazard hit stays in place before InvincibilityRoutine
    /// releases it.
    /// </summary>
    [SerializeField] float _invincibilityTime = 0.5f;
    private LevelManager _levelManager;
    [SerializeField] public UnityEvent OnDeath = new UnityEvent();
    [SerializeField] public UnityEvent OnFinishDeathAnimation = new UnityEvent();
    private Transform _transform;

    /// <summary>
    /// Both current and max health are multiplied by this value when they are loaded.
    /// </summary>
    private float _maxHPModifier = 1f;
    private float _damageModifier = 1f;
    private Vector3 _targetPositionOffset;

    /// <summary>
    /// Boss mode is on when notBoss is false; only then do the armor and energy events below take
    /// part.
    /// </summary>
    [Header("Hacks para o Boss")]
    public bool notBoss = true;
    [HideIf("notBoss")]
    public float bossArmor = 100f;
    [HideIf("notBoss")]
    public UnityEventFloat OnTakeArmorDamage;
    [HideIf("notBoss")]
    public UnityEventFloat OnTakeEnergyDamage;
    public bool armorMayTakeDamage;
    public bool bossVulnerable;
    
    private bool _isEnemy = false;

    private Canvas _canvas;
    private bool _dead = false;

    public float HealthPercentage => _health.HealthPercentage();
    /// <summary>
    /// True while the health percentage is above zero.
    /// </summary>
    public bool Alive => _health.HealthPercentage() > 0;

    public bool IsEnemy => _isEnemy;
    /// <summary>
    /// Aim point: the position plus the offset from the character sheet. Non-characters keep a zero
    /// offset.
    /// </summary>
    public Vector3 TargetPosition => _targetPositionOffset + _transform.position;

    private float _armor;
    private float _currentArmor;
    public float ArmorPercentage => _currentArmor / _armor;

    public float DamageModifier
    {
        get => _damageModifier;
        set => _damageModifier = value;
    }

    public float CurrentHealth => _health.CurrentHealth();

    public bool Dead
    {
        get => _dead;
        set => _dead = value;
    }

    public Semaphore Invulnerable = new Semaphore();

    private void Start()
    {
        _transform = transform;
        _canvas = GetComponentInChildren<Canvas>();
        // Characters skip this step; their values are set by OnLoadCharacter instead.
        if (!_isCharacter)
        {
            OnLoadNonCharacter();
        }
    }

    private void OnLoadNonCharacter()
    {
        // A non-character always counts as an enemy.
        _isEnemy = true;
        _health.SetCurrentHealth(_healthValue * _maxHPModifier);
        _health.SetMaxHealth(_healthValue * _maxHPModifier);
        // Listeners get the starting percentage, which is 1 when current and max health are seeded
        // equal.
        OnStart.Invoke(_health.HealthPercentage());
        _levelManager = FindObjectOfType<LevelManager>();
    }

    public void OnLoadCharacter(CharacterSheet character)
    {
        _isEnemy = character.Type == ECharacterType.enemy;
        _health.SetCurrentHealth(character.Health * _maxHPModifier);
        _health.SetMaxHealth(character.Health * _maxHPModifier);
        
        // Set armor for hacky harcoded boss healthbar
        if (!notBoss)
        {
            // In boss mode, armor is refilled to bossArmor on every load.
            _armor = bossArmor;
            _currentArmor = _armor; 
        }
        
        _myElementType = character.Element;
        _onDamageEffect = character.OnDamageEffect;
        _onCriticalEffect = character.OnCriticalEffect;
        _onHealEffect = character.OnHealEffect;
        _onDeathEffect = character.OnDeathEffect;
        _targetPositionOffset = character.TargetPositionOffset;
        OnStart.Invoke(_health.HealthPercentage());
        _levelManager = FindObjectOfType<LevelManager>();
    }

    public void InitializeEnemy()
    {
        if (_onSpawnEffect != null)
        {
            OneShotEffectParameters effectParameters = new OneShotEffectParameters(null,
                (Vector2)transform.position + new Vector2(0f, -0.5f), transform.position, Quaternion.identity);

            EffectsManager.Instance.PlayEffect(_onSpawnEffect, effectParameters,
                EEffectType.oneShot);
        }
    }

    public void TakeHazardDamage(int damage)
    {
        if (_dead)
        {
            return;
        }

        if (_data != null)
        {
            // A hazard hit checks only the hazard semaphore, not CanTakeDamage. The hit blocks
            // that semaphore, so further hazard damage is ignored until InvincibilityRoutine
            // releases it _invincibilityTime later.
            if (!_data.CanTakeDamageOnHazards.Free)
            {
                return;
            }

            _data.CanTakeDamageOnHazards.Block("Hazard");
        }
        _health.TakeDamage(damage);

        // Death is handled before the damage events, so OnDeath listeners run before OnTakeDamage
        // listeners.
        if (_health.CurrentHealth() <= 0f)
        {
            _dead = true;
            DeathRoutine();
        }

        // The value is damage relative to remaining health, not max health: 10 damage that leaves
        // 40 gives 0.25.
        OnTakeDamage.Invoke(damage / _health.CurrentHealth());
        
        // This fires on every hit while health is below 15%, not only on the hit that crosses the
        // line.
        if(HealthPercentage < .15f)
        {
            OnHealthLow.Invoke();
        }
        
        // A coroutine can only start on an active, enabled component.
        if (isActiveAndEnabled)
        {
            StartCoroutine(InvincibilityRoutine());
        }
        

        if (_onDamageText)
        {
            DamageTextEffectParameters effectParameters = new DamageTextEffectParameters(
                _canvas ? _canvas.transform : null, new Vector2(0f, 0.5f),
                (Vector2)_transform.position + new Vector2(0f, 0.5f), Quaternion.identity,
                damage.ToString(), false, false, false, false);

            EffectsManager.Instance.PlayEffect(_onDamageText, effectParameters,
                EEffectType.damageText);
        }
    }

    private IEnumerator InvincibilityRoutine()
    {
        yield return new WaitForSeconds(_invincibilityTime);
        if (_data != null)
        {
            _data.CanTakeDamageOnHazards.Release("Hazard");
        }
    }

    public void TakeDamageSpecial(float damage)
    {
        if (_dead)
        {
            return;
        }

        if (_data)
        {
            if (!_data.CanTakeDamage.Free)
            {
                return;
            }
        }

        // Special damage skips CalculateDamage, so element, critical and power multipliers do not
        // apply.
        float effectiveDamage = damage;
        if (!notBoss)
        {
            // In boss mode the energy event fires even when the hit is later ignored.
            OnTakeEnergyDamage.Invoke(effectiveDamage / _health.CurrentHealth());
        }
        // Hack para boss
        if (!notBoss && armorMayTakeDamage && !bossVulnerable)
        {
            _currentArmor -= effectiveDamage;
            _currentArmor = Math.Max(_currentArmor, 0);
            OnTakeArmorDamage.Invoke(effectiveDamage / _armor);
        }
        else if (notBoss || bossVulnerable)
        {
            effectiveDamage *= notBoss ? 1 : 3;
            _health.TakeDamage(effectiveDamage);
        }
        else
        {
            return;
        }
        
        if (_health.CurrentHealth() <= 0f)
        {
            _dead = true;
            DeathRoutine();
        }

        if (_onDamageText)
        {
            DamageTextEffectParameters effectParameters = new DamageTextEffectParameters(
                _canvas ? _canvas.transform : null, new Vector2(0f, 0.5f),
                (Vector2)_transform.position + new Vector2(0f, 0.5f), Quaternion.identity,
                ((int)effectiveDamage).ToString(), false, false, false, false);

            EffectsManager.Instance.PlayEffect(_onDamageText, effectParameters,
                EEffectType.damageText);
        }

        OnTakeDamage.Invoke(effectiveDamage / _health.CurrentHealth());
        
        if(HealthPercentage < .15f)
        {
            OnHealthLow.Invoke();
        }
    }

    public void TakeDamage(DamageInfo damageInfo, Vector2 damagePoint,Vector2 knockbackDirection)
    {
        if (_dead)
        {
            return;
        }

        if (_data)
        {
            if (!_data.CanTakeDamage.Free)
            {
                return;
            }
        }
        
        #region Salvando Raff do cão

        // The multiplier changes only when the global flag is set and this is a character. The
        // non-enemy side uses TakeDamagePowerRelation and the enemy side uses DamagePowerRelation;
        // non-characters always use 1.
        float dmgMultiplier = 1f;
        if (GlobalStatsManager.IsWeakerThanLevel && _isCharacter)
        {
            if (!_isEnemy && _isCharacter)
            {
                dmgMultiplier = GlobalStatsManager.TakeDamagePowerRelation;
            }
            else if (_isEnemy)
            {
                dmgMultiplier = GlobalStatsManager.DamagePowerRelation;
            }
        }
        // CalculateDamage returns an int, so the multiplier scales the truncated value: 27 times
        // 1.5 gives 40.5.
        float damage = CalculateDamage(damageInfo) * dmgMultiplier;

        #endregion

        // The relation is looked up again here only to flag strong or weak hits in the damage
        // text.
        ElementRelation relation = ConfigurationsCache.ElementsTable.GetRelation(damageInfo.Element, _myElementType);
        bool isStrong = relation == ElementRelation.Strong;
        bool isWeak = relation == ElementRelation.Weak;
        
        if (!notBoss)
        {
            OnTakeEnergyDamage.Invoke(damage / _health.CurrentHealth());
        }
        // Hack para boss
        if (!notBoss && armorMayTakeDamage && !bossVulnerable)
        {
            _currentArmor -= damage;
            _currentArmor = Math.Max(_currentArmor, 0);
            OnTakeArmorDamage.Invoke(damage / _armor);
        }
        else if (notBoss || bossVulnerable)
        {
            damage *= notBoss ? 1 : 3;
            _health.TakeDamage(damage);
        }
        else
        {
            return;
        }
        
        if (_health.CurrentHealth() <= 0f)
        {
            _dead = true;
            DeathRoutine();
        }
        else if (damageInfo.IsCritical && _onCriticalEffect)
        {
            OneShotEffectParameters criticalOneShotEffectParameters = new OneShotEffectParameters(null,
                (Vector2)_transform.position + new Vector2(0f, 0.5f),
                (Vector2)_transform.position + new Vector2(0f, 0.5f), Quaternion.identity);

            EffectsManager.Instance.PlayEffect(_onCriticalEffect, criticalOneShotEffectParameters,
                EEffectType.oneShot);

            OnTakeDamageCritical.Invoke();
        }

        // Knockback is applied even on a lethal hit. The direction is scaled by the global
        // constant, the hit's force and _knockbackIntensity.
        ApplyKnockback(BlitzConstants.knockbackVelocity * damageInfo.KnockbackForce * _knockbackIntensity *
                         knockbackDirection);

        if (_onDamageText)
        {
            DamageTextEffectParameters damageTextEffectParameters = new DamageTextEffectParameters(
                _canvas ? _canvas.transform : null, new Vector2(0f, 0.5f),
                (Vector2)_transform.position + new Vector2(0f, 0.5f), Quaternion.identity,
                ((int)damage).ToString(), damageInfo.IsCritical, isStrong, isWeak, damageInfo.IsPrecision);

            EffectsManager.Instance.PlayEffect(_onDamageText, damageTextEffectParameters,
                EEffectType.damageText);
        }
        
        if (_onDamageEffect)
        {
            OneShotEffectParameters effectParameters = new OneShotEffectParameters(null, damagePoint, damagePoint,
                Quaternion.identity);

            EffectsManager.Instance.PlayEffect(_onDamageEffect, effectParameters,
                EEffectType.oneShot);
        }
        
        OnTakeDamage.Invoke(damage / _health.CurrentHealth());
        
        if(HealthPercentage < .15f)
        {
            OnHealthLow.Invoke();
        }
    }

    public void DeathRoutine()
    {
        if (_data != null)
        {
            _data.CanMove.Block("Death");
            // All four blocks use the key "Death".
            _data.CanTakeDamage.Block("Death");
            _data.CanShot.Block("Death");
            _data.WeaponGraphics.ShowWeapon.Block("Death");
        }

        if (_onDeathEffect)
        {
            OneShotEffectParameters deathEffectParameters = new OneShotEffectParameters(null, _transform.position,
                _transform.position, Quaternion.identity);

            EffectsManager.Instance.PlayEffect(_onDeathEffect, deathEffectParameters,
                EEffectType.oneShot);
        }

        OnDeath.Invoke();
        if (_isEnemy && _isCharacter)
        {
            // Relies on _levelManager, which is found during loading.
            _levelManager.OnEnemyDefeated(gameObject);
        }

        StartCoroutine(WaitForDeathAnimation(_waitForDeathAnimation ? 2f : 0f));
    }


    private IEnumerator WaitForDeathAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        OnFinishDeathAnimation.Invoke();
        ProcessDeathResult();
    }

    private void ProcessDeathResult()
    {
        // Post Death Effect
        if (_postDeathEffect)
        {
            Vector3 offset = new Vector3(0.5f, 0f);
            
            // The effect sits 0.5 units to the right, mirrored to the left when the sprite is not
            // flipped. Without character data it stays on the right.
            if (_data != null && !_data.Animation.FlipX)
            {
                offset *= -1;
            }
            
            OneShotEffectParameters postDeathEffectParameters = new OneShotEffectParameters(null,
                _transform.position + offset,
                _transform.position, Quaternion.identity, 1.4f);

            EffectsManager.Instance.PlayEffect(_postDeathEffect, postDeathEffectParameters,
                EEffectType.oneShot);
        }

        if (_destroyOnDeath)
        {
            // The object is deactivated rather than destroyed.
            gameObject.SetActive(false);
        }
    }

    public void RecoverHealth(float recover)
    {
        // recover is a fraction of max health: 0.25 of 200 gives 50, and the player's Cure then
        // clamps the result to max.
        float addHealth = _health.MaxHealth() * recover;

        _health.Cure(addHealth);

        OneShotEffectParameters effectParameters = new OneShotEffectParameters(_transform, Vector3.zero,
            _transform.position, Quaternion.identity);

        EffectsManager.Instance.PlayEffect(_onHealEffect, effectParameters,
            EEffectType.oneShot);

        // OnStart is reused to report the new percentage after healing.
        OnStart.Invoke(_health.HealthPercentage());
    }

    /// <summary>
    /// Critical and precision each add a share of the running total, so they compound. For example,
    /// 10 times a scale of 1.5 is 15; a 0.5 critical adds 7.5 for 22.5; a 0.2 precision adds 4.5
    /// for 27; a 0.1 strong buff adds 2.7 for 29.7; and the result is truncated to 29.
    /// </summary>
    private int CalculateDamage(DamageInfo damageInfo)
    {
        ElementRelation relation = ConfigurationsCache.ElementsTable.GetRelation(damageInfo.Element, _myElementType);

        float damage = damageInfo.Damage * damageInfo.DamageScale;

        damage += damageInfo.IsCritical ? damageInfo.CriticalMultiplier * damage : 0f;
        damage += damageInfo.IsPrecision ? damageInfo.PrecisionDamage * damage : 0f;

        switch (relation)
        {
            case ElementRelation.Weak:
                damage -= (damageInfo.ElementalNerf * damage);
                break;
            case ElementRelation.Strong:
                damage += (damageInfo.ElementalBuff * damage);
                break;
        }

        return (int)damage;
    }

    public void ApplyKnockback(Vector2 knockbackDistance)
    {
        // Units that are not knockbackable ignore every push, including those from area effects.
        if (!_knockbackable)
        {
            return;
        }

        OnKnockback.Invoke(knockbackDistance);
    }
}
