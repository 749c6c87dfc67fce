/*
 * Asset describing a weapon: its icon, graphics data and animator, a capsule prefab, projectile
 * prefabs, and the effects played for shooting, empty ammo and charging. Only the icon, graphics
 * data and animator controller have setters; the rest are set in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewWeaponData", menuName = "Blitz/Weapon/Weapon Data", order = 1)]
public class WeaponData : ScriptableObject
{
    [Header("Graphics")]
    [SerializeField] private Sprite _icon;
    [SerializeField] private WeaponGraphicsData _weaponGraphicsData;
    [SerializeField] private RuntimeAnimatorController _animatorController;
    [SerializeField] private GameObject _capsule;

    /// <summary>
    /// Separate normal and critical prefabs for player and enemy shooters, four in all.
    /// </summary>
    [Header("Projectile")]
    [SerializeField] private GameObject _playerProjectile;
    [SerializeField] private GameObject _playerCriticalProjectile;
    [SerializeField] private GameObject _enemyProjectile;
    [SerializeField] private GameObject _enemyCriticalProjectile;
    
    [Header("General Effects")]
    [SerializeField] private EffectData _shotEffect;
    [SerializeField] private EffectData _noAmmoEffect;
    
    
    /// <summary>
    /// One effect for charging and one for the charged shot.
    /// </summary>
    [Header("Charge Fire Effects")]
    [SerializeField] private EffectData _chargeEffect;
    
    [SerializeField] private EffectData _chargeShotEffect;
    
    public Sprite Icon { get => _icon; set => _icon = value; }
    public WeaponGraphicsData WeaponGraphicsData { get => _weaponGraphicsData; set => _weaponGraphicsData = value; }
    public RuntimeAnimatorController AnimatorController { get => _animatorController; set => _animatorController = value; }
    public GameObject PlayerProjectile => _playerProjectile;
    public GameObject PlayerCriticalProjectile => _playerCriticalProjectile;
    public GameObject EnemyProjectile => _enemyProjectile;
    public GameObject EnemyCriticalProjectile => _enemyCriticalProjectile;
    public EffectData ShotEffect => _shotEffect;
    public EffectData NoAmmoEffect => _noAmmoEffect;
    public EffectData ChargeEffect => _chargeEffect;
    public EffectData ChargeShotEffect => _chargeShotEffect;
    public GameObject Capsule => _capsule;
}
