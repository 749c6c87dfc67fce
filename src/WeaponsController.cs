/*
 * Turns fire input, targeting and weapon stats into projectiles, beams and charged shots for
 * either the player or an enemy. OnLoadCharacter must run first: it fills the weapon list, seeds
 * per-slot ammo for the player, warms the projectile pools and sets _loadedCharacter. Each frame,
 * Update refreshes the aim from the target or from the movement direction. For the player it then
 * runs the precision-shot check and the fire-mode handler chosen by the current weapon's FireMode.
 * Enemies skip that part and must call UpdateEnemyAttack themselves. The CanShot lock in _data,
 * released by the ShotDelay coroutine, sets how fast automatic and beam shots can repeat.
 */
using System.Collections;
using System.Collections.Generic;
using Frictionless;
using MessageTypes;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class WeaponsController : MonoBehaviour
{
    #region FIELDS

    [Header("Equipment")]
    protected List<RuntimeWeapon> _equipedWeapons = new List<RuntimeWeapon>();

    [Header("References")]
    [SerializeField, HideInInspector] private bool _showReferences;
    [SerializeField] private CharacterMovementController _characterMovementController;
    [SerializeField] protected CharacterDataController _data;
    [SerializeField, ShowIf("_showReferences")] private Transform _customShotOrigin;
    [SerializeField, ShowIf("_showReferences")] protected Animator _animator;

    /// <summary>
    /// Holds the last aim vector. It is rebuilt each frame in Update, either from the movement
    /// direction or toward _lastValidTargetPosition.
    /// </summary>
    protected Vector2 _aimDirection = Vector3.right;
    /// <summary>
    /// Multiplier passed into every DamageInfo. Automatic shots set it to the stat modifier, and
    /// charged shots scale it by the charge level.
    /// </summary>
    protected float _damageScale = 1f;

    [SerializeField] private LineRenderer _precisionAim;
    [SerializeField] private LineRenderer _precisionAimCenter;
    [SerializeField] private GameObject _precisionAimPoint;

    private WeaponGraphicsController _weaponGraphicsController;

    [Header("Behaviour")]
    [SerializeField] private bool _showBehaviour;
    /// <summary>
    /// While true, the active fire mode keeps firing or charging. PressShot and ReleaseShot flip
    /// it, and so does TimedStopPressing.
    /// </summary>
    [SerializeField, ShowIf("_showBehaviour"), Tooltip("Set to TRUE for autimatic shooting!")] private bool _pressingShot;
    [SerializeField, ShowIf("_showBehaviour")] private bool _onlyShotOnValidTargets;

    [Header("Events")]
    [SerializeField, HideInInspector] private bool _showEvents;
    [SerializeField, ShowIf("_showEvents")] protected UnityEventTransform _onSetTarget;
    [SerializeField, ShowIf("_showEvents")] protected UnityEventWeaponSheet _onShot;
    [SerializeField, ShowIf("_showEvents")] protected UnityEventFloat _onShotIntensity;
    [SerializeField, ShowIf("_showEvents")] protected UnityEventWeaponData _onChangeWeaponData;
    [SerializeField, ShowIf("_showEvents")] protected UnityEventFloat _onCharge;

    [Header("Hack")]
    [SerializeField, HideInInspector] private bool _showHack;
    [SerializeField, ShowIf("_showHack")] private GameObject _weaponDrop;
    [SerializeField, ShowIf("_showHack")] private bool _useWeaponRange;
    [SerializeField, ShowIf("_showHack")] private bool _useAttackTellEffect;
    [SerializeField, ShowIf("_showHack")] private LineRenderer _tellEffect;

    protected Transform _transform;
    protected Transform _canvasTransform;
    private BoolState _precisionShotActive = new BoolState(false);
    /// <summary>
    /// Seconds the character must stand still before precision aim turns on. At 0.01 this is about
    /// one frame of standing still.
    /// </summary>
    private float _precisionShotTime = 0.01f;
    private float _precisionChargeTime;

    protected bool _loadedCharacter;
    protected float _currentShotDelay;
    protected bool _isEnemy;
    private CharacterSheet _character;

    // Targeting
    private float _lastLookTargetTime;
    /// <summary>
    /// Keeps the last known target position after the target is lost, so aim, beams and the tell
    /// line still have a point to use.
    /// </summary>
    private Vector3 _lastValidTargetPosition;
    private Vector3 _movementDirection;

    protected EffectControllerBase _currentChargingEffect;
    protected EffectControllerBase _currentChargeShotEffect;

    protected bool _hasTarget;
    protected StatsController _target;
    private bool _displayingTell;
    private bool _charging;
    private float _chargeCount;
    private float _currentCharge;

    private bool _castingBeam;
    private bool _stopBeam;
    private List<ProjectileBase> _currentBeams = new List<ProjectileBase>();

    /// <summary>
    /// Enemies always use slot 0. The player reads the index from shared global stats, so it
    /// survives outside this component and can be -1 before loading picks a slot.
    /// </summary>
    protected int _currentWeaponIndex => (!_isEnemy) ? GlobalStatsManager.PlayerStats.EquipedWeaponIndex : 0;
    public WeaponSheet CurrentWeaponSheet => _equipedWeapons[_currentWeaponIndex].Sheet;
    public RuntimeWeapon CurrentWeapon => _equipedWeapons[_currentWeaponIndex];
    public WeaponData CurrentWeaponData => _equipedWeapons[_currentWeaponIndex].Sheet.WeaponData;

    public bool UseAttackTellEffect { get { return _useAttackTellEffect; } set { _useAttackTellEffect = value; } }

    public List<RuntimeWeapon> EquipedWeapons => _equipedWeapons;

    private float TimeSinceLastTarget => Time.time - _lastLookTargetTime;
    /// <summary>
    /// True once more than timeUntilLookToMovement seconds have passed since a target was last
    /// seen. After that, aim follows movement instead of the old target position.
    /// </summary>
    private bool CanLookOtherWay => TimeSinceLastTarget > BlitzConstants.timeUntilLookToMovement;

    public float CurrentWeaponRange => CurrentWeaponSheet.ShootingRange;

    public Transform CustomShotOrigin => _customShotOrigin;

    public Vector3 LastValidTargetPosition => _lastValidTargetPosition;

    #endregion

    #region MONOBEHAVIOUR METHODS

    protected virtual void Awake()
    {
        // Caches the transform and the optional graphics child. EquipWeapon and OnLoadCharacter
        // use the graphics child later.
        _transform = transform;
        _weaponGraphicsController = GetComponentInChildren<WeaponGraphicsController>();

        if (_customShotOrigin == null)
            _customShotOrigin = _transform;
    }

    protected virtual void Update()
    {
        // The target position is only refreshed while aiming is unblocked. A blocked aim therefore
        // keeps firing at the position stored before the block.
        if (_target != null && _data.CanMoveAim.Free)
        {
            _lastLookTargetTime = Time.time;
            _lastValidTargetPosition = _target.TargetPosition;
        }

        // Falls back to the movement direction only when the target has been gone long enough and
        // aiming is free. Otherwise it points from this object at the stored target position.
        if (CanLookOtherWay && _data.CanMoveAim.Free)
            _aimDirection = _movementDirection;
        else
            _aimDirection = _lastValidTargetPosition - transform.position;

        if (_displayingTell)
            UpdateTellEffect();

        // Enemy attacks are driven from outside through UpdateEnemyAttack, so only the player runs
        // the attack step here.
        if (_isEnemy)
            return;

        if (!_loadedCharacter)
            return;

        UpdatePrecisionShot();

        UpdateAttack();
    }

    /// <summary>
    /// Entry point for enemy logic. It returns true when the current fire mode fired or is holding
    /// a beam this step.
    /// </summary>
    public bool UpdateEnemyAttack()
    {
        return UpdateAttack();
    }

    private bool UpdateAttack()
    {
        // With _onlyShotOnValidTargets, a target object that was destroyed also clears _hasTarget.
        // This stops the charge and beam modes from treating it as still present.
        if (_onlyShotOnValidTargets && _target == null && _hasTarget)
            _hasTarget = false;

        if (_isEnemy && _target != null && !_target.Alive)
            return false;

        // A fire mode outside these three never fires and returns false.
        switch (CurrentWeaponSheet.FireMode)
        {
            case EWeaponFireMode.Automatic:
                return UpdateAutomaticFireMode();
            case EWeaponFireMode.Beam:
                return UpdateBeamFireMode();
            case EWeaponFireMode.Charge:
                return UpdateChargeFireMode();
        }

        return false;
    }

    private void UpdatePrecisionShot()
    {
        // Stillness time builds up across frames and resets on any movement. Precision aim
        // switches on once the total reaches _precisionShotTime.
        if (IsStoped())
            _precisionChargeTime += Time.deltaTime;
        else
            _precisionChargeTime = 0;

        if (_precisionChargeTime >= _precisionShotTime)
        {
            _precisionShotActive.SetTrue();
        }
        else
        {
            // SetFalse is only called when the value is true, which avoids a redundant change
            // while moving.
            if(_precisionShotActive.Value)
                _precisionShotActive.SetFalse();
        }
    }

    /// <summary>
    /// Handler for precision-state changes, registered in OnLoadCharacter. It also runs from
    /// SetTarget. Without a live target the aim line is always hidden, whatever value is passed in.
    /// </summary>
    private void SetPrecisionShotAim(bool value)
    {
        if (!_hasTarget || _target == null)
        {
            _precisionAim.gameObject.SetActive(false);
            return;
        }


        _precisionAim.gameObject.SetActive(value);
        UpdatePrecisionTarget();
    }

    private void UpdatePrecisionTarget()
    {
        if (_precisionShotActive.Value)
        {
            // Checks the line from the shot origin to the target against the enemy, blocker and
            // breakable layers. When the line is blocked, the aim line and marker stop at the hit
            // point instead of the target.
            var result = BlitzHelpers.CanSeeTarget(_customShotOrigin.position, _lastValidTargetPosition, LayerMask.GetMask("Enemy", "ProjectileBlockers", "Breakable"), true);
            if (!result.Result)
            {
                _precisionAim.SetPositions(new Vector3[] { _customShotOrigin.position, result.CollisionPoint });
                _precisionAimCenter.SetPositions(new Vector3[] { _customShotOrigin.position, result.CollisionPoint });
                _precisionAimPoint.transform.position = result.CollisionPoint;
            }
            else
            {
                _precisionAim.SetPositions(new Vector3[] { _customShotOrigin.position, _lastValidTargetPosition });
                _precisionAimCenter.SetPositions(new Vector3[] { _customShotOrigin.position, _lastValidTargetPosition });
                _precisionAimPoint.transform.position = _lastValidTargetPosition;
            }
        }
    }

    #endregion

    #region PUBLIC METHODS

    public virtual void OnLoadCharacter(CharacterSheet character)
    {
        // The handler is registered on every call, so loading the same component twice registers
        // it twice.
        _precisionShotActive.OnChange.Register(SetPrecisionShotAim);
        _precisionShotActive.SetFalse();

        _character = character;
        _isEnemy = (character.Type == ECharacterType.enemy);

        if (!_isEnemy)
        {
            // Resets the player's index to -1 so that the first non-empty slot found below becomes
            // the equipped weapon. For example, slots [null, A, B] give _equipedWeapons [null, A',
            // B'] and index 1.
            GlobalStatsManager.PlayerStats.EquipedWeaponIndex = -1;
            for (int i = 0; i < GlobalStatsManager.PlayerStats.EquipedWeapons.Count; i++)
            {
                if (GlobalStatsManager.PlayerStats.EquipedWeapons[i] == null)
                {
                    _equipedWeapons.Add(null);
                    continue;
                }

                if (GlobalStatsManager.PlayerStats.EquipedWeaponIndex == -1)
                    GlobalStatsManager.PlayerStats.EquipedWeaponIndex = i;
                _equipedWeapons.Add(GlobalStatsManager.GetWeapon(GlobalStatsManager.PlayerStats.EquipedWeapons[i]));
            }
        }
        else
        {
            // Enemy weapons are wrapped fresh from the sheet's start list and always fire from
            // slot 0.
            foreach (var weapon in character.StartEquipedWeapons)
            {
                _equipedWeapons.Add(new RuntimeWeapon(weapon));
            }
        }

        // Fires before ammo is seeded, so listeners get the weapon data of the chosen slot right
        // away.
        _onChangeWeaponData.Invoke(CurrentWeaponSheet.WeaponData);

        if (!_isEnemy)
        {
            // Seeds each slot's ammo from the weapon's TotalAmmo stat, cast to int, and sets 0 for
            // empty slots.
            for (int i = 0; i < _equipedWeapons.Count; i++)
            {
                if (_equipedWeapons[i] == null)
                    GlobalStatsManager.PlayerStats.SetAmmos(i, 0);
                else
                    GlobalStatsManager.PlayerStats.SetAmmos(i, (int)_equipedWeapons[i].GetStatValue(EWeaponTrait.TotalAmmo));
            }

            UpdateAmmo();

            // The canvas under this object is used as the parent for the no-ammo effect in
            // PressShot.
            _canvasTransform = GetComponentInChildren<Canvas>().GetComponent<Transform>();

            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new ChangeEquippedWeapon() { weaponSheet = CurrentWeaponSheet, currentAmmo = GlobalStatsManager.PlayerStats.CurrentAmmo });
        }

        for (int i = 0; i < _equipedWeapons.Count; i++)
        {
            if (_equipedWeapons[i] != null)
            {
                GameObject model = _isEnemy ? _equipedWeapons[i].Sheet.WeaponData.EnemyProjectile : _equipedWeapons[i].Sheet.WeaponData.PlayerProjectile;
                // The pool size is BurstSize times ShotAmount, with a floor of 3, and enemies get
                // three times that. A weapon with burst 0 and 1 shot gives max(0,3) = 3, or 9 for
                // an enemy. Burst 4 with 2 shots gives 8, or 24 for an enemy. Only the normal
                // projectile is pooled, not the critical one.
                int amount = (int)Mathf.Max(_equipedWeapons[i].GetStatValue(EWeaponTrait.BurstSize) * _equipedWeapons[i].GetStatValue(EWeaponTrait.ShotAmount), 3);
                if (_isEnemy)
                    amount *= 3;
                ProjectilesManager.Instance.InitializePool(model, amount);
            }
        }

        // Until this is set, Update skips the player's precision and attack steps.
        _loadedCharacter = true;

        if (_weaponGraphicsController != null)
        {
            _weaponGraphicsController.OnLoadWeapons(this, character);
        }
    }

    public void DropCurrentWeapon()
    {
    }

    public void SetTarget(Transform target)
    {
        // A null target clears both the reference and the flag, so later aiming falls back to the
        // stored position and then to movement.
        if (target == null)
        {
            _target = null;
            _hasTarget = false;
            return;
        }

        _hasTarget = (target != null);

        if (target != null)
        {
            // _target may still end up null if the object has no StatsController. In that case
            // _hasTarget is true but most targeting checks also need a non-null _target.
            _target = target.GetComponent<StatsController>();
            _onSetTarget.Invoke(target);

            // Refreshes the precision line for the new target using the current precision state.
            SetPrecisionShotAim(_precisionShotActive.Value);
        }
    }

    public void PressShot()
    {
        // Ignores repeated presses, so the no-ammo feedback plays once per press and not every
        // time input repeats.
        if (_pressingShot)
            return;

        _pressingShot = true;

        // Only the player gets the empty-weapon effect. The shot itself is refused later by the
        // fire-mode handlers.
        if (!HasAmmo() && !_isEnemy)
        {
            var parameters = new OneShotEffectParameters(_canvasTransform, Vector2.zero, _transform.position);
            EffectsManager.Instance.PlayEffect(CurrentWeaponData.NoAmmoEffect, parameters, EEffectType.oneShot);
        }
    }

    public void ReleaseShot()
    {
        if (!_pressingShot)
            return;

        _pressingShot = false;
    }

    public void SetAimDirection(Vector2 direc)
    {
        // Input is only stored as the movement direction, and only when non-zero, so releasing the
        // stick keeps the last heading. Update applies it to _aimDirection on later frames.
        if (CanLookOtherWay && _data.CanMoveAim.Free)
        {
            if (direc.magnitude > 0)
                _movementDirection = direc;
        }
        else
        {
            // While a target is recent or aiming is blocked, input is ignored and the aim points
            // at the stored target position.
            _aimDirection = _lastValidTargetPosition - transform.position;
        }
    }

    public void SwapWeapon()
    {
        for (int i = 0; i < BlitzConstants.loadoutSize; i++)
        {
            // Walks forward from the current slot and wraps with Mathf.Repeat. With 3 slots and
            // current index 2, i = 0 gives Repeat(3, 3) = 0. The first non-empty slot is equipped,
            // and if every other slot is empty the current one is chosen again.
            int toEquip = (int)Mathf.Repeat(_currentWeaponIndex + (i+1), _equipedWeapons.Count);
            if (_equipedWeapons[toEquip] != null)
            {
                EquipWeapon(toEquip);
                break;
            }
        }
    }

    public void EquipWeapon(int index)
    {
        // A beam belongs to the weapon that cast it, so a swap ends it.
        if (_castingBeam)
        {
            StopBeam();
            _castingBeam = false;
        }

        if (!_isEnemy)
            GlobalStatsManager.PlayerStats.EquipedWeaponIndex = Mathf.Clamp(index, 0, _equipedWeapons.Count - 1);
        
        _onChangeWeaponData.Invoke(CurrentWeaponData);
        
        // Swaps the animation set so attack animations match the new weapon.
        _animator.runtimeAnimatorController = CurrentWeaponData.AnimatorController;

        UpdateAmmo();

        _weaponGraphicsController.EquipWeapon(_equipedWeapons[_currentWeaponIndex].Sheet.WeaponData, _character);

        if (!_isEnemy)
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new ChangeEquippedWeapon() { weaponSheet = CurrentWeaponSheet, currentAmmo = GlobalStatsManager.PlayerStats.CurrentAmmo });
    }

    public void GetAmmo(int value, EAmmoType ammoType)
    {
        // Counts the weapons that share the pickup's ammo type so the pickup can be split evenly
        // between them.
        int weaponsToAdd = 0;
        for (int i = 0; i < _equipedWeapons.Count; i++)
        {
            if (_equipedWeapons[i] != null && _equipedWeapons[i].Sheet.AmmoType == ammoType)
                weaponsToAdd++;
        }

        for (int i = 0; i < _equipedWeapons.Count; i++)
        {
            // Integer division splits the pickup, and each share is capped at the slot's maximum.
            // For example, 10 ammo across 3 matching weapons gives 3 each and the remaining 1 is
            // lost. With no match this line never runs, so the zero count is never divided by.
            if (_equipedWeapons[i] != null && _equipedWeapons[i].Sheet.AmmoType == ammoType)
                GlobalStatsManager.PlayerStats.CurrentAmmo[i] = Mathf.Min(GlobalStatsManager.PlayerStats.CurrentAmmo[i] + (value / weaponsToAdd), GlobalStatsManager.PlayerStats.MaxAmmo[i]);
        }

        UpdateAmmo();
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Takes one unit from the current player slot. Enemies, a blocked UseAmmo lock and sidearms
    /// spend nothing. Beams call this through their onConsumeAmmo event, while projectiles call it
    /// once per projectile.
    /// </summary>
    private void SpendAmmo()
    {
        if (_isEnemy)
            return;

        if (!_data.UseAmmo.Free)
            return;

        if (CurrentWeapon.Sheet.WeaponType == EWeaponType.sidearm)
            return;

        GlobalStatsManager.PlayerStats.CurrentAmmo[_currentWeaponIndex]--;

        UpdateAmmo();
    }

    private void UpdateAmmo()
    {
        // Only the player has a HUD ammo readout, so enemies send no message.
        if (!_isEnemy)
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new UpdateCurrentAmmo() { current = GlobalStatsManager.PlayerStats.CurrentAmmo[_currentWeaponIndex], max = GlobalStatsManager.PlayerStats.MaxAmmo[_currentWeaponIndex]});
    }

    private bool HasAmmo() => GlobalStatsManager.PlayerStats.CurrentAmmo[_currentWeaponIndex] > 0;


    private bool UpdateAutomaticFireMode()
    {
        if (!_pressingShot)
            return false;

        if (_isEnemy && !_hasTarget)
            return false;

        if (!_data.CanShot.Free)
            return false;

        // The empty-ammo refusal only applies to slots whose MaxAmmo is non-zero.
        if (!_isEnemy && !HasAmmo() && GlobalStatsManager.PlayerStats.MaxAmmo[_currentWeaponIndex] != 0)
            return false;

        // Firing locks CanShot, so the next frame's call returns false at the check above until
        // ShotDelay releases it.
        FireAutomaticShot();

        if (_hasTarget && _target != null)
        {
            Debug.DrawRay(_lastValidTargetPosition, Vector3.up, Color.magenta);
        }

        return true;
    }

    public void FireAutomaticShot()
    {
        _data.CanShot.Block("Automatic");
        // Automatic shots deal the unscaled stat modifier. Charged shots overwrite this in
        // EvaluateCharge.
        _damageScale = _data.Stats.DamageModifier;

        // The tell path delays the real shot by enemyTellDuration. ShotDelay starts right away, so
        // the cooldown and the tell run at the same time.
        if (_useAttackTellEffect)
        {
            StartCoroutine(AttackTellRoutine());
        }
        else if (CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize) > 0)
        {
            StartCoroutine(BurstFireRoutine((int)CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize)));
        }
        else
        {
            ShotProjectile();
        }

        // Locks under the "Automatic" key for 60 / FireRate seconds, so FireRate counts shots per
        // minute. A rate of 120 gives 0.5 s between shots.
        StartCoroutine(ShotDelay("Automatic"));
    }

    private void ShotProjectile(bool firstShot = true)
    {
        if (firstShot)
        {
            // The Multishot stat works as a probability from 0 to 1. When it rolls, a second full
            // volley follows 0.1 s later.
            if (Random.value < CurrentWeapon.GetStatValue(EWeaponTrait.Multishot))
            {
                Debug.Log("Multishot triggered");
                StartCoroutine(ShotRoutine(0.1f));
            }
        }

        StartCoroutine(ShotRoutine(0));
    }


    private IEnumerator ShotRoutine(float delay)
    {
        // The direction is read after the wait, so delayed multishot volleys aim where the
        // character aims at that moment.
        yield return new WaitForSeconds(delay);

        Vector2 direc = _aimDirection;

        if (_hasTarget && _target != null && _data.CanMoveAim.Free)
        {
            direc = BlitzHelpers.GetDirection(_customShotOrigin.position, _lastValidTargetPosition);
        }
        else if (!_hasTarget || _target == null)
        {
            direc = _aimDirection;
        }

        // Spread is a random offset from -0.5 to 0.5 times (1 - Accuracy) times
        // projectileSpreadAngle. Accuracy 1 gives no spread, and accuracy 0.5 gives at most a
        // quarter of the spread angle either way.
        float accuracyRandomness = (Random.value - 0.5f) * (1f - CurrentWeaponSheet.Accuracy) * BlitzConstants.projectileSpreadAngle;
        direc = BlitzHelpers.Rotate2DVector(direc, accuracyRandomness);

        // Starts the fan at half its total width so the projectiles sit evenly around the aim.
        // With ShotAmount 3 the offsets are -spacing, 0 and +spacing.
        var shot = -((CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount) - 1) * BlitzConstants.projectileSpacingAngle) / 2;
        // A single critical roll covers the whole volley, so either all projectiles in it are
        // critical or none are.
        bool criticalHit = (Random.value <= CurrentWeapon.GetStatValue(EWeaponTrait.CriticalChance));

        for (int i = 0; i < CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount); i++)
        {
            // Each player projectile costs one ammo, and the volley stops partway once the slot is
            // empty.
            if (!_isEnemy && !HasAmmo())
                break;

            SpendAmmo();

            var thisShot = shot + (i * BlitzConstants.projectileSpacingAngle);
            var shotDirection = BlitzHelpers.Rotate2DVector(direc, thisShot);

            GameObject projectileModel = GetCurrentProjectile(criticalHit);
            ProjectileBase projectile = ProjectilesManager.Instance.GetProjectile(projectileModel).GetComponent<ProjectileBase>();

            // The projectile goes back to the pool for this model when its behaviour finishes.
            projectile.onFinishBehaviour.AddListener(go =>
            {
                ProjectilesManager.Instance.ReleaseProjectile(projectileModel, go);
            });
            // Detaches the projectile from any pool parent so it moves in world space.
            projectile.transform.parent = null;
            projectile.gameObject.SetActive(true);

            // The precision state is read when each projectile is made and passed into DamageInfo
            // twice, alongside the critical flag and the damage scale.
            DamageInfo damageInfo = new DamageInfo(CurrentWeapon, _precisionShotActive.Value, criticalHit, _precisionShotActive.Value, _damageScale);

            projectile.StartBehaviour(damageInfo, _customShotOrigin.position, shotDirection);
        }

        _onShot.Invoke(CurrentWeaponSheet);
        _onShotIntensity.Invoke(CurrentWeaponSheet.ScreenShakeValue);
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new OnScreenShake() { intensity = CurrentWeaponSheet.ScreenShakeValue });

        // A shot effect with a visual is played attached to the shot origin. Otherwise the same
        // effect is played as a sound at that position.
        if (CurrentWeaponData.ShotEffect != null)
        {
            if (CurrentWeaponData.ShotEffect.VisualEffect != null)
            {
                var parameters = new OneShotEffectParameters(_customShotOrigin, Vector2.zero, _customShotOrigin.position, _customShotOrigin.rotation);
                EffectsManager.Instance.PlayEffect(CurrentWeaponData.ShotEffect, parameters, EEffectType.oneShot);
            }
            else
            {
                var parameters = new SoundEffectParameters(_customShotOrigin.position);
                EffectsManager.Instance.PlayEffect(CurrentWeaponData.ShotEffect, parameters, EEffectType.sound);
            }
        }
    }

    private bool UpdateChargeFireMode()
    {
        // Charging starts on a press when ammo, target and range allow it. Both looping effects
        // are kept so EvaluateCharge and the release branch can stop them.
        if (!_charging && _pressingShot)
        {
            if ((!_isEnemy && !HasAmmo() && GlobalStatsManager.PlayerStats.MaxAmmo[_currentWeaponIndex] != 0) || (_onlyShotOnValidTargets && !_hasTarget))
                return false;

            if(_useWeaponRange && _target != null && BlitzHelpers.GetDistance(_transform.position, _lastValidTargetPosition) > CurrentWeaponSheet.ShootingRange)
                return false;

            var parameters = new OneShotEffectParameters(_transform, Vector2.zero, _transform.position, _transform.rotation);
            _currentChargingEffect = EffectsManager.Instance.PlayLoopingEffect(CurrentWeaponData.ChargeEffect, parameters, EEffectType.oneShot);

            _charging = true;

            ResetChargeFields();

            var shotParameters = new LoopingAnimationEffectParameters(_customShotOrigin, Vector2.zero, _customShotOrigin.position, _customShotOrigin.rotation);
            _currentChargeShotEffect = EffectsManager.Instance.PlayLoopingEffect(CurrentWeaponData.ChargeShotEffect, shotParameters, EEffectType.loopingAnimation);
            _currentChargeShotEffect.GetComponent<Animator>().Play("Charging");
        }
        else if(_charging && (!_pressingShot || ((_onlyShotOnValidTargets && !_hasTarget) || (_isEnemy && _currentCharge >= 1f) || (_useWeaponRange && _target != null && BlitzHelpers.GetDistance(_transform.position, _lastValidTargetPosition) > CurrentWeaponSheet.ShootingRange))))
        {
            EvaluateCharge();
            _charging = false;

            _currentChargingEffect.GetComponentInChildren<ParticleSystem>().Stop();
            return true;
        }
        else if (!_charging)
        {
            return false;
        }
        else
        {
            _chargeCount += Time.deltaTime;
            // Charge goes from 0 to 1 over 60 / FireRate seconds. With FireRate 60 it is full
            // after 1 s and at 0.5 after half a second.
            _currentCharge = Mathf.Clamp01(_chargeCount / (60 / CurrentWeapon.GetStatValue(EWeaponTrait.FireRate)));
            _onCharge.Invoke(_currentCharge);
        }

        return false;
    }

    public void FireChargeShot()
    {
        // Charged shots take the burst or single-shot path without the CanShot lock, because the
        // charge time itself sets their pace.
        if (CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize) > 0)
        {
            StartCoroutine(BurstFireRoutine((int)CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize)));
        }
        else
        {
            ShotProjectile();
        }
    }

    private void EvaluateCharge()
    {
        // Releasing below half charge fires nothing, but the charge-shot effect is still stopped
        // below.
        if(_currentCharge >= 0.5f)
        {
            // Damage scales linearly from chargeMinDamage + 0.35 at half charge to chargeMinDamage
            // + 0.7 at full charge, then multiplies by the stat modifier.
            _damageScale = (BlitzConstants.chargeMinDamage + (0.7f * _currentCharge)) * _data.Stats.DamageModifier;
            FireChargeShot();
        }

        _currentChargeShotEffect.GetComponent<ParticleEffectController>().StopEffect();
    }

    private void ResetChargeFields()
    {
        _chargeCount = 0;
        _currentCharge = 0;
    }


    private bool UpdateBeamFireMode()
    {
        // Beams need a free CanShot as well. The lock below stops a new beam from starting right
        // after one ends, until 60 / FireRate seconds pass.
        if (!_castingBeam && _pressingShot && _data.CanShot.Free)
        {
            if ((!_isEnemy && !HasAmmo() && GlobalStatsManager.PlayerStats.MaxAmmo[_currentWeaponIndex] != 0) || (_onlyShotOnValidTargets && !_hasTarget))
                return false;

            StartBeam();
            _castingBeam = true;
            _data.CanShot.Block("Beam");

            StartCoroutine(ShotDelay("Beam"));

        }
        else if((_castingBeam && !_pressingShot) || ((!_isEnemy && !HasAmmo() && GlobalStatsManager.PlayerStats.MaxAmmo[_currentWeaponIndex] != 0) || (_onlyShotOnValidTargets && !_hasTarget) || (_useWeaponRange && _target != null && BlitzHelpers.GetDistance(_transform.position, _lastValidTargetPosition) > CurrentWeaponSheet.ShootingRange)))
        {
            StopBeam();
            _castingBeam = false;
        }

        if (!_castingBeam)
            return false;

        // While casting, the beams are re-aimed every frame instead of being fired again.
        UpdateBeamsDirection();
        return true;
    }

    public void TimedStopPressing(float time)
    {
        // Ends the press after a delay and then runs one attack step at once, so a charge or beam
        // is released in that same step.
        StartCoroutine(TimedStopPressingRoutine(time));
    }

    private IEnumerator TimedStopPressingRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        _pressingShot = false;
        UpdateEnemyAttack();
    }

    private void StartBeam()
    {
        ShotBeam();
    }

    private void StopBeam()
    {
        // Each beam is told to stop and the list is emptied, so a later UpdateBeamsDirection has
        // nothing to steer until ShotBeam fills it again.
        for (int i = 0; i < _currentBeams.Count; i++)
        {
            _currentBeams[i].StopBehaviour();
        }

        _currentBeams.Clear();
    }

    private void ShotBeam()
    {
        Vector2 direc = _aimDirection;

        if (_hasTarget && _target != null && _data.CanMoveAim.Free)
        {
            direc = BlitzHelpers.GetDirection(_customShotOrigin.position, _lastValidTargetPosition);
        }
        else if (!_hasTarget || _target == null)
        {
            direc = _aimDirection;
        }

        float accuracyRandomness = (Random.value - 0.5f) * (1f - CurrentWeaponSheet.Accuracy) * BlitzConstants.projectileSpreadAngle;
        direc = BlitzHelpers.Rotate2DVector(direc, accuracyRandomness);

        var shot = -((CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount) - 1) * BlitzConstants.projectileSpacingAngle) / 2;
        bool criticalHit = (Random.value <= CurrentWeapon.GetStatValue(EWeaponTrait.CriticalChance));
        var projectile = GetCurrentProjectile(criticalHit);
        for (int i = 0; i < CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount); i++)
        {
            var thisShot = shot + (i * BlitzConstants.projectileSpacingAngle);
            var shotDirection = BlitzHelpers.Rotate2DVector(direc, thisShot);

            // Beams are made under the shot origin instead of taken from the pool, so they follow
            // the weapon. They spend ammo through their own onConsumeAmmo event instead of once
            // per cast.
            ProjectileBase beam = Instantiate(projectile, _customShotOrigin).GetComponent<ProjectileBase>();

            DamageInfo damageInfo = new DamageInfo(CurrentWeapon, _precisionShotActive.Value, criticalHit, _precisionShotActive.Value, _damageScale);

            beam.StartBehaviour(damageInfo, _customShotOrigin.position, shotDirection);

            beam.GetComponent<ProjectileBeam>().onConsumeAmmo.AddListener(SpendAmmo);

            _currentBeams.Add(beam);

            Debug.DrawRay(_customShotOrigin.position, shotDirection, Color.green, CurrentWeapon.GetStatValue(EWeaponTrait.FireRate) * 0.8f);
        }
    }

    private void UpdateBeamsDirection()
    {
        // Unlike ShotBeam, this ignores CanMoveAim whenever a target exists. The spread is rolled
        // again each frame, so beams jitter within the accuracy cone.
        Vector2 direc = _aimDirection;

        if (_hasTarget && _target != null)
        {
            direc = BlitzHelpers.GetDirection(_customShotOrigin.position, _lastValidTargetPosition);
        }
        else if (!_hasTarget || _target == null)
        {
            direc = _aimDirection;
        }

        float accuracyRandomness = (Random.value - 0.5f) * (1f - CurrentWeaponSheet.Accuracy) * BlitzConstants.projectileSpreadAngle;
        direc = BlitzHelpers.Rotate2DVector(direc, accuracyRandomness);

        var shot = -((CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount) - 1) * BlitzConstants.projectileSpacingAngle) / 2;
        for (int i = 0; i < CurrentWeapon.GetStatValue(EWeaponTrait.ShotAmount); i++)
        {
            var thisShot = shot + (i * BlitzConstants.projectileSpacingAngle);
            var shotDirection = BlitzHelpers.Rotate2DVector(direc, thisShot);
            // Beams are matched to fan positions by index. The ShotAmount stat must not be larger
            // than the beam count made in ShotBeam.
            _currentBeams[i].Direction = shotDirection;
        }
    }

    #region COROUTINES

    private IEnumerator ShotDelay(string key)
    {
        // Waits 60 / FireRate seconds, then frees only the lock taken under this key.
        yield return new WaitForSeconds(60 / CurrentWeapon.GetStatValue(EWeaponTrait.FireRate));
        _data.CanShot.Release(key);
    }

    /// <summary>
    /// Each burst shot calls ShotProjectile on its own, so the multishot chance is rolled once per
    /// burst shot. Shots are 60 / BurstFireRate seconds apart.
    /// </summary>
    private IEnumerator BurstFireRoutine(int shotAmount)
    {
        for (int i = 0; i < shotAmount; i++)
        {
            ShotProjectile();
            yield return new WaitForSeconds(60 / CurrentWeaponSheet.BurstFireRate);
        }
    }

    private IEnumerator AttackTellRoutine()
    {
        // The tell line is shown for enemyTellDuration seconds, then the shot fires the same way
        // FireAutomaticShot would.
        DisplayTellEffect(true);
        yield return new WaitForSeconds(BlitzConstants.enemyTellDuration);
        DisplayTellEffect(false);

        if (CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize) > 0)
        {
            StartCoroutine(BurstFireRoutine((int)CurrentWeapon.GetStatValue(EWeaponTrait.BurstSize)));
        }
        else
        {
            ShotProjectile();
        }
    }

    #endregion

    private bool IsStoped()
    {
        // Without a movement controller the character never counts as stopped, so precision aim
        // never turns on.
        if (_characterMovementController == null)
            return false;

        return _characterMovementController.Velocity.magnitude <= BlitzConstants.STOP_SPEED;
    }

    private void DisplayTellEffect(bool display)
    {
        _displayingTell = display;
        _tellEffect.gameObject.SetActive(display);
        // The endpoints are set only when a target exists. Otherwise the line keeps its old
        // positions until UpdateTellEffect runs from Update.
        if (_target)
            _tellEffect.SetPositions(new Vector3[] { _customShotOrigin.position, _lastValidTargetPosition });
    }

    private void UpdateTellEffect()
    {
        _tellEffect.SetPositions(new Vector3[] { _customShotOrigin.position, _lastValidTargetPosition });
    }

    /// <summary>
    /// Picks the projectile prefab by side and by the volley's critical roll.
    /// </summary>
    private GameObject GetCurrentProjectile(bool criticalHit)
    {
        if(_isEnemy)
        {
            if(criticalHit)
            {
                return CurrentWeaponData.EnemyCriticalProjectile;
            }

            return CurrentWeaponData.EnemyProjectile;
        }
        else
        {
            if (criticalHit)
            {
                return CurrentWeaponData.PlayerCriticalProjectile;
            }

            return CurrentWeaponData.PlayerProjectile;
        }
    }

    #endregion
}
