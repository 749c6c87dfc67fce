/*
 * Stores the tunable values for one character, player or enemy, as a ScriptableObject asset read
 * through properties. NaughtyAttributes drives the inspector layout. ShowIf and HideIf attributes
 * name the IsEnemy or CanUseMeleeAttack methods, or the _showAnticipationEffect field, so evasion
 * settings appear only for non-enemies, AI settings only for enemies and melee settings only when
 * melee is ticked. Only a few members can be written from code: the four identity properties,
 * DistanceFromTarget, and the prefab through SetPrefab.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "Character Sheet", menuName = "Blitz/Character Sheet", order = 1)]
public class CharacterSheet : ScriptableObject {
    #region Private Variables
    //IMPORTANT: For the purpose of simplicity, any Character sheets will also be their own prefab reference.

    [SerializeField]
    private int id = 0;
    [SerializeField]
    private string nameTag;
    [SerializeField]
    private string descriptionTag;
    [SerializeField]
    private Sprite portraitSprite = null;
    /// <summary>
    /// _character is a separate value from _type. Only _type feeds IsEnemy and IsPlayer, and so the
    /// inspector's ShowIf and HideIf switches.
    /// </summary>
    [SerializeField, Header("Menu Fields")]
    private ECharacter _character = ECharacter.Enemy;

    [Header("Evasion")]
    [SerializeField, HideIf("IsEnemy")]
    private float _evasionCooldown = 3f;
    [SerializeField, HideIf("IsEnemy")]
    private GameObject _startParticle = null;
    [SerializeField, HideIf("IsEnemy")]
    private GameObject _loopParticle = null;
    [SerializeField, HideIf("IsEnemy")]
    private GameObject _endParticle = null;
    [SerializeField, HideIf("IsEnemy")]
    private GameObject _evasionSpecialObject = null;

    [Header("Gameplay Fields")]
    [SerializeField]
    private ECharacterType _type;
    [Tooltip("The offset to this character's position to which other characters should aim at")]
    [SerializeField]
    private Vector3 _targetPositionOffset;
    [Header("Collision")]
    [SerializeField]
    private float _navmeshAgentSize = 0.3f;
    [SerializeField]
    private float _hitCollisionSize = 1f;
    [Header("Stats")]
    [SerializeField]
    private int _health = 100;
    [Header("Movement")]
    [SerializeField]
    private float _movementSpeed = 4;
    [SerializeField]
    private float _autoAimRadius = 4;
    [Header("Inventory")]
    [SerializeField]
    private List<WeaponSheet> _equipedWeapons = null;

    [Header("Graphics")]
    [SerializeField]
    private RuntimeAnimatorController _animator = null;
    [SerializeField]
    private Sprite _sampleSprite = null;

    /// <summary>
    /// Fields marked ShowIf("IsEnemy") are shown only while _type is ECharacterType.enemy. Hiding
    /// affects only the inspector, so their values stay serialized on non-enemy sheets.
    /// </summary>
    [Header("AI")]
    [SerializeField, ShowIf("IsEnemy")]
    private EElement _element;

    [Header("Behaviour")]
    [SerializeField, ShowIf("IsEnemy")]
    private int _perceptionRadius = 7;
    [SerializeField, ShowIf("IsEnemy")]
    private Aggression _aggression;
    [SerializeField, ShowIf("IsEnemy")]
    private float _stopDistance = 3;

    [Header("States Configuration")]
    [SerializeField, ShowIf("IsEnemy")]
    private AIState _idleState;
    [SerializeField, ShowIf("IsEnemy"), Space]
    private AIState _patrolState;
    /// <summary>
    /// These start as null in code, so MinMax is a reference type whose value comes from the
    /// serialized asset.
    /// </summary>
    [SerializeField, ShowIf("IsEnemy")]
    private MinMax _patrolChangeTime = null;
    [SerializeField, ShowIf("IsEnemy")]
    private MinMax _patrolDistance = null;
    [SerializeField, ShowIf("IsEnemy")]
    private float _PatrolPositionAngleArea = 45;
    [SerializeField, ShowIf("IsEnemy")]
    private float _PatrolPositionAngleSpread = 135;
    [SerializeField, ShowIf("IsEnemy"), Space]
    private AIState _seekAndDestroyState;
    [SerializeField, ShowIf("IsEnemy")]
    private float _distanceFromTarget = 4;


    [Header("General Feedbacks")]
    [SerializeField]
    private EffectData _onDamageEffect = null;
    [SerializeField]
    private EffectData _onCriticalEffect = null;
    [SerializeField]
    private EffectData _onHealEffect = null;
    [SerializeField]
    private EffectData _onDeathEffect = null;

    /// <summary>
    /// FMODUnity.EventRef shows these strings as FMOD event pickers in the inspector. The stored
    /// strings are event paths and stay null until one is chosen.
    /// </summary>
    [Header("Sound")]
    [SerializeField, FMODUnity.EventRef] private string _damageSound = null;
    [SerializeField, FMODUnity.EventRef] private string _deathSound = null;

    /// <summary>
    /// _isMelee alone decides CanUseMeleeAttack. The ShowIf attributes below name that method to
    /// show the melee range, the melee weapon and the dash timing fields.
    /// </summary>
    [Header("Melee")]
    [SerializeField]
    private bool _isMelee = false;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _meleeRange = 3;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private WeaponSheet _meleeWeapon = null;

    [Header("Melee timing")]
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _dashAnticipation = 0.5f;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _dashTime = 0.5f;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _dashSpeed = 10f;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _dashStopedTime = 1.5f;
    [SerializeField, ShowIf("CanUseMeleeAttack")]
    private float _dashCooldown = 4f;

    [Header("Generation properties")]
    [SerializeField]
    private bool _boss = false;
    [SerializeField]
    private float _weaponScale = 1f;
    [SerializeField]
    private float _weaponDistance;
    [SerializeField]
    private float _weaponHeight;

    [SerializeField]
    private float _lifebarHeight;

    /// <summary>
    /// The ShowIf on the next field names this field rather than a method, so the anticipation
    /// effect slot is visible only while this box is ticked.
    /// </summary>
    [SerializeField]
    private bool _showAnticipationEffect;
    [SerializeField, ShowIf("_showAnticipationEffect")]
    private GameObject _anticipationEffect = null;

    /// <summary>
    /// Two headers stacked on one field are both drawn above the first shot setting.
    /// </summary>
    [Header("Behavior")]
    [Header("Shot")]
    [SerializeField]
    private bool _stopAimWhileShooting = true;
    [SerializeField]
    private float _timeBeforeShot = 0.5f;
    [SerializeField]
    private float _timeAfterShot = 0.5f;
    [Header("Beam")]
    [SerializeField]
    private float _timeBeforeShotBeam = 1f;
    [SerializeField]
    private float _timeHoldingBeam = 0.5f;

    /// <summary>
    /// The inspector can assign this field, but code can write it only through SetPrefab. Prefab
    /// exposes it read-only.
    /// </summary>
    [Header("Generated references")]
    [SerializeField]
    private GameObject _prefab = null;

    [SerializeField]
    private ELootCategory _lootCategory;
    #endregion

    #region Public Properties
    /// <summary>
    /// The identity members use expression-bodied properties with setters, so code that creates or
    /// renames sheets can write them directly.
    /// </summary>
    public int Id { get => id; set => id = value; }
    public string NameTag { get => nameTag; set => nameTag = value; }
    public string DescriptionTag { get => descriptionTag; set => descriptionTag = value; }
    public Sprite PortraitSprite { get => portraitSprite; set => portraitSprite = value; }

    public ECharacterType Type {
        get {
            return _type;
        }
    }
    public Vector3 TargetPositionOffset {
        get {
            return _targetPositionOffset;
        }
    }
    public int Health {
        get {
            return _health;
        }
    }
    public float MovementSpeed {
        get {
            return _movementSpeed;
        }
    }

    public RuntimeAnimatorController Animator {
        get {
            return _animator;
        }
    }

    public float AutoAimRadius {
        get {
            return _autoAimRadius;
        }
    }
    public Aggression AggressionConfiguration {
        get {
            return _aggression;
        }
    }

    public int PerceptionRadius {
        get {
            return _perceptionRadius;
        }
    }

    public float StopDistance {
        get {
            return _stopDistance;
        }
    }

    public AIState IdleState {
        get {
            return _idleState;
        }
    }

    public AIState PatrolState {
        get {
            return _patrolState;
        }
    }

    public MinMax PatrolChangeTime {
        get {
            return _patrolChangeTime;
        }
    }

    public MinMax PatrolDistance {
        get {
            return _patrolDistance;
        }
    }

    public float PatrolPositionAngleArea {
        get {
            return _PatrolPositionAngleArea;
        }
    }

    public float PatrolPositionAngleSpread {
        get {
            return _PatrolPositionAngleSpread;
        }
    }

    public AIState SeekAndDestroyState {
        get {
            return _seekAndDestroyState;
        }
    }

    /// <summary>
    /// Unlike the other behaviour values, this one has a setter. Writing it changes the value for
    /// every object that reads this same sheet instance.
    /// </summary>
    public float DistanceFromTarget {
        get {
            return _distanceFromTarget;
        }
        set {
            _distanceFromTarget = value;
        }
    }

    public EffectData OnDamageEffect {
        get {
            return _onDamageEffect;
        }
    }

    public EffectData OnCriticalEffect {
        get {
            return _onCriticalEffect;
        }
    }

    public EffectData OnHealEffect {
        get {
            return _onHealEffect;
        }
    }

    public EffectData OnDeathEffect {
        get {
            return _onDeathEffect;
        }
    }

    /// <summary>
    /// IsMelee and CanUseMeleeAttack return the same field. The ShowIf attributes refer to the
    /// method form by name.
    /// </summary>
    public bool IsMelee {
        get {
            return _isMelee;
        }
    }

    public float MeleeRange {
        get {
            return _meleeRange;
        }
    }

    public bool Boss {
        get {
            return _boss;
        }
    }

    public GameObject Prefab {
        get {
            return _prefab;
        }
    }

    public float WeaponScale {
        get {
            return _weaponScale;
        }
    }

    public float WeaponDistance {
        get {
            return _weaponDistance;
        }
    }

    public float WeaponHeight {
        get {
            return _weaponHeight;
        }
    }

    public float LifebarHeight {
        get {
            return _lifebarHeight;
        }
    }

    public float DashAnticipation {
        get {
            return _dashAnticipation;
        }
    }

    public float DashTime {
        get {
            return _dashTime;
        }
    }

    public float DashSpeed {
        get {
            return _dashSpeed;
        }
    }

    public float DashStopedTime {
        get {
            return _dashStopedTime;
        }
    }

    public float DashCooldown {
        get {
            return _dashCooldown;
        }
    }

    public WeaponSheet MeleeWeapon {
        get {
            return _meleeWeapon;
        }
    }

    /// <summary>
    /// Returns the menu-side _character, not the gameplay _type that IsEnemy and IsPlayer test.
    /// </summary>
    public ECharacter Character {
        get {
            return _character;
        }
    }

    public float EvasionCooldown {
        get {
            return _evasionCooldown;
        }
    }

    public GameObject StartParticle {
        get {
            return _startParticle;
        }
    }

    public GameObject LoopParticle {
        get {
            return _loopParticle;
        }
    }

    public GameObject EndParticle {
        get {
            return _endParticle;
        }
    }

    public GameObject EvasionSpecialObject {
        get {
            return _evasionSpecialObject;
        }
    }

    public string DamageSound {
        get {
            return _damageSound;
        }
    }

    public string DeathSound {
        get {
            return _deathSound;
        }
    }

    public float NavmeshAgentSize {
        get {
            return _navmeshAgentSize;
        }
    }
    public float HitCollisionSize {
        get {
            return _hitCollisionSize;
        }
    }
    public Sprite SampleSprite {
        get {
            return _sampleSprite;
        }
    }

    public ELootCategory LootCategory {
        get {
            return _lootCategory;
        }
    }

    /// <summary>
    /// Returns the serialized _equipedWeapons list itself, not a copy, so changes made through it
    /// alter the sheet's starting weapons.
    /// </summary>
    public List<WeaponSheet> StartEquipedWeapons {
        get {
            return _equipedWeapons;
        }
    }

    public EElement Element {
        get {
            return _element;
        }
    }

    public bool ShowAnticipationEffect {
        get {
            return _showAnticipationEffect;
        }
    }

    public GameObject AnticipationEffect {
        get {
            return _anticipationEffect;
        }
    }

    public float TimeBeforeShot {
        get {
            return _timeBeforeShot;
        }
    }

    public float TimeAfterShot {
        get {
            return _timeAfterShot;
        }
    }

    public float TimeBeforeShotBeam {
        get {
            return _timeBeforeShotBeam;
        }
    }

    public bool StopAimWhileShooting {
        get {
            return _stopAimWhileShooting;
        }
    }

    public float TimeHoldingBeam {
        get {
            return _timeHoldingBeam;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Tests _type only. A sheet whose _character is Enemy but whose _type is not enemy returns
    /// false here and shows the evasion fields.
    /// </summary>
    public bool IsEnemy() {
        return _type == ECharacterType.enemy;
    }

    /// <summary>
    /// IsEnemy and IsPlayer are both false for any _type other than enemy or player.
    /// </summary>
    public bool IsPlayer() {
        return _type == ECharacterType.player;
    }
    public bool CanUseMeleeAttack() {
        return _isMelee;
    }

    /// <summary>
    /// Overwrites any earlier reference and accepts null. Prefab then returns whatever was passed
    /// last.
    /// </summary>
    public void SetPrefab(GameObject prefab) {
        _prefab = prefab;
    }

    #endregion
}
