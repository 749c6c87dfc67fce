/*
 * Drives a boss's two attacks from outside calls instead of from Update. OnLoadCharacter equips
 * the sheet's weapons, fills the projectile pools and starts both cooldown coroutines. Those
 * coroutines set the DefaultAttackReady and SpecialAttackReady flags, which a caller can read
 * before calling UseBossAttackDefault or UseBossAttackSpecial. The default attack shows a charge
 * effect, waits half a second, fires a burst of fan shots aimed at the player and restarts its
 * cooldown. The special attack fires one pooled projectile in a fixed direction. Both shot methods
 * read the shared _weaponIndex to pick a shot origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BossWeaponsController : WeaponsController
{
    /// <summary>
    /// Shot origins line up by index with _equipedWeapons. The default attack picks index 0 or 1,
    /// and the special attack cycles through every entry.
    /// </summary>
    [SerializeField]
    private UnityEngine.Transform[] _customShotOrigins;
    [SerializeField]
    private UnityEngine.Animator[] _weaponAnimators;
    [Header("Boss Fields")]
    [SerializeField]
    private Vector2 _aimingDirection = Vector2.down;
    [SerializeField]
    private Transform _playerTransform;        
    [SerializeField]
    private EffectData _chargeFX;
    [SerializeField]
    private GameObject _specialProjectile;

    [Header("Special Shot Configurations")]
    [SerializeField]
    private float _cooldown = 3;

    /// <summary>
    /// Shared by both attacks. The default attack sets it at random and reads it again on every
    /// burst shot, while each special shot advances it. A special shot fired during a burst
    /// therefore moves the rest of that burst to another origin and weapon.
    /// </summary>
    private int _weaponIndex = 0;

    private bool _defaultAttackReady;
    public bool DefaultAttackReady
    {
        get => _defaultAttackReady;
        set => _defaultAttackReady = value;
    }
    private bool _specialAttackReady;
    public bool SpecialAttackReady
    {
        get => _specialAttackReady;
        set => _specialAttackReady = value;
    }

    /// <summary>
    /// Added to the player's position when aiming, so default shots aim half a unit above the
    /// player's pivot.
    /// </summary>
    Vector2 _playerPositionOffset = new(0f, 0.5f);

    public override void OnLoadCharacter(CharacterSheet character)
    {
        _isEnemy = true;
        for (int i = 0; i < character.StartEquipedWeapons.Count; i++)
        {
            _equipedWeapons.Add(new RuntimeWeapon(character.StartEquipedWeapons[i]));
        }

        for (int i = 0; i < _equipedWeapons.Count; i++)
        {
            GameObject projectileModel = _equipedWeapons[i].Sheet.WeaponData.EnemyProjectile;

            // Pool size is three times the larger of (burst size × shot amount) and 3. For
            // example, burst 4 and 2 shots give max(8, 3) × 3 = 24. The burst size is read from
            // CurrentWeapon, not from the weapon being pooled.
            int projectileCount = (int)Mathf.Max(CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize) * _equipedWeapons[i].GetStatValue(EWeaponTrait.ShotAmount), 3) * 3;

            ProjectilesManager.Instance.InitializePool(projectileModel, projectileCount);
        }

        ProjectilesManager.Instance.InitializePool(_specialProjectile, 10);

        // Both coroutines start here, so the special attack becomes ready after _cooldown seconds
        // and the default one after one fire-rate interval.
        StartCoroutine(CooldownSpecialAttack());
        StartCoroutine(CooldownDefaultAttack());
        
        _loadedCharacter = true;
    }
    /// <summary>
    /// Left empty, so nothing fires per frame; attacks happen only through the public attack
    /// methods.
    /// </summary>
    protected override void Update()
    {
    }

    public void UseBossAttackDefault()
    {
        // Random.Range with ints excludes the upper bound, so this is 0 or 1. The default attack
        // only ever uses the first two weapons and origins.
        _weaponIndex = Random.Range(0, 2);

        WeaponSheet weaponSheet = _equipedWeapons[_weaponIndex].Sheet;

        OneShotEffectParameters effectParameters = new(_customShotOrigins[_weaponIndex], Vector2.zero, _customShotOrigins[_weaponIndex].position, Quaternion.identity, -1);

        EffectsManager.Instance.PlayEffect(_chargeFX, effectParameters, EEffectType.oneShot);

        // Cleared before the delay and set again only when CooldownDefaultAttack finishes. The
        // flag stays false for the 0.5 s charge plus one fire-rate interval.
        _defaultAttackReady = false;

        StartCoroutine(ExecuteWithDelay(() => { 
            StartCoroutine(BurstFireRoutine(weaponSheet));
            StartCoroutine(CooldownDefaultAttack());
        }, .5f));
    }

    public void UseBossAttackSpecial()
    {
        // No readiness flag is checked here. CooldownSpecialAttack clears SpecialAttackReady
        // before its first yield, so the flag is already false when this method returns.
        ShotProjectileSpecial(_aimingDirection);

        StartCoroutine(CooldownSpecialAttack());
    }

    void ShotProjectileDefault()
    {
        WeaponSheet weaponSheet = _equipedWeapons[_weaponIndex].Sheet;
        WeaponData weaponData = weaponSheet.WeaponData;

        if (_playerTransform == null)
        {
            // Looked up once and cached; later shots reuse this transform.
            _playerTransform = FindObjectOfType<LevelManager>().Player.transform;
        }

        Vector2 shotDirection = (Vector2)_playerTransform.position + _playerPositionOffset - (Vector2)_customShotOrigins[_weaponIndex].position;

        // (value - 0.5) lies in [-0.5, 0.5] and is scaled by (1 - Accuracy) and the spread angle.
        // An accuracy of 1 gives no spread; an accuracy of 0 gives up to half the spread angle
        // either way.
        float rotationOffset = (UnityEngine.Random.value - 0.5f) * (1 - weaponSheet.Accuracy) * BlitzConstants.projectileSpreadAngle;
        shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, rotationOffset);

        // Centers the fan on the aimed direction. With 3 shots and a spacing of 10, the start is
        // -10 and the shots are rotated by -10, 0 and 10.
        float initialRotation = -((_equipedWeapons[_weaponIndex].GetStatValue(EWeaponTrait.ShotAmount) - 1) * BlitzConstants.projectileSpacingAngle / 2);

        for (int i = 0; i < _equipedWeapons[_weaponIndex].GetStatValue(EWeaponTrait.ShotAmount); i++)
        {
            float rotationAngle = initialRotation + (i * BlitzConstants.projectileSpacingAngle);
            Vector2 rotatedShotDirection = BlitzHelpers.Rotate2DVector(shotDirection, rotationAngle);

            GameObject projectileModel = weaponData.EnemyProjectile;
            ProjectileBase projectile = ProjectilesManager.Instance.GetProjectile(projectileModel).GetComponent<ProjectileBase>();
            // Returns the projectile to its pool when its behaviour finishes.
            projectile.onFinishBehaviour.AddListener((go) => ProjectilesManager.Instance.ReleaseProjectile(projectileModel, go));
            // Moved to the scene root before activation, so it does not follow any previous
            // parent.
            projectile.transform.parent = null;
            projectile.gameObject.SetActive(true);

            DamageInfo damageInfo = new(_equipedWeapons[_weaponIndex], false, false, false);
            projectile.StartBehaviour(damageInfo, _customShotOrigins[_weaponIndex].position, rotatedShotDirection);
        }

        _onShot.Invoke(weaponSheet);

        // An effect with a visual plays as a one-shot at the origin; otherwise the same effect
        // plays as a sound at the origin's position.
        if (weaponData.ShotEffect != null)
            if (weaponData.ShotEffect.VisualEffect != null)
            {
                OneShotEffectParameters effectParameters = new(_customShotOrigins[_weaponIndex], Vector2.zero, _customShotOrigins[_weaponIndex].position, _customShotOrigins[_weaponIndex].rotation, -1);
                EffectsManager.Instance.PlayEffect(weaponData.ShotEffect, effectParameters, EEffectType.oneShot);
            }
            else
            {
                SoundEffectParameters soundEffectParameters = new(_customShotOrigins[_weaponIndex].position);
                EffectsManager.Instance.PlayEffect(weaponData.ShotEffect, soundEffectParameters, EEffectType.sound);
            }
    }
    
    void ShotProjectileSpecial(Vector2 shotDirection)
    {
        // Steps to the next origin and wraps around. With 3 origins the index goes 0, 1, 2, 0.
        _weaponIndex = (_weaponIndex + 1) % _customShotOrigins.Length;

        GameObject projectileModel = _specialProjectile;
        var projectile = ProjectilesManager.Instance.GetProjectile(projectileModel).GetComponent<ProjectileBase>();
        projectile.onFinishBehaviour.AddListener((go) => ProjectilesManager.Instance.ReleaseProjectile(projectileModel, go));
        projectile.transform.parent = null;
        projectile.gameObject.SetActive(true);

        // Damage, the shot event and the shot effect come from CurrentWeapon rather than from the
        // weapon at _weaponIndex; only the origin follows the index.
        DamageInfo damageInfo = new(CurrentWeapon, false, false, false);
        projectile.StartBehaviour(damageInfo, _customShotOrigins[_weaponIndex].position, shotDirection);


        _onShot.Invoke(CurrentWeaponSheet);

        if (CurrentWeaponData.ShotEffect != null)
            if (CurrentWeaponData.ShotEffect.VisualEffect != null)
            {
                OneShotEffectParameters effectParameters = new(_customShotOrigins[_weaponIndex], Vector2.zero, _customShotOrigins[_weaponIndex].position, _customShotOrigins[_weaponIndex].rotation, -1);
                EffectsManager.Instance.PlayEffect(CurrentWeaponData.ShotEffect, effectParameters, EEffectType.oneShot);
            }
            else
            {
                SoundEffectParameters soundEffectParameters = new(_customShotOrigins[_weaponIndex].position);
                EffectsManager.Instance.PlayEffect(CurrentWeaponData.ShotEffect, soundEffectParameters, EEffectType.sound);
            }
    }

    IEnumerator BurstFireRoutine(WeaponSheet weaponSheet)
    {
        for (int i = 0; i < weaponSheet.BurstSize; i++)
        {
            ShotProjectileDefault();

            // Rates are per minute, so 600 gives 0.1 s between shots. The wait also runs after the
            // last shot.
            yield return new WaitForSeconds(60f / weaponSheet.BurstFireRate);
        }
    }

    IEnumerator CooldownSpecialAttack()
    {
        _specialAttackReady = false;

        yield return new WaitForSeconds(_cooldown);

        _specialAttackReady = true;
    }

    IEnumerator CooldownDefaultAttack()
    {
        // Fire rate is per minute too: 120 gives a 0.5 s cooldown.
        yield return new WaitForSeconds(60f / CurrentWeaponSheet.FireRate);

        _defaultAttackReady = true;        
    }

    IEnumerator ExecuteWithDelay(UnityAction action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action.Invoke();
    }
}
