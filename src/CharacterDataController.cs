/*
 * Holds a character's component references and the permission semaphores that other systems block
 * and release with a trigger object. LoadCharacter stores a sheet and broadcasts it through
 * _onCharacterLoad, while SetSheet replaces the default sheet and hooks up damage and death
 * sounds.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterDataController : MonoBehaviour
{
    [SerializeField]
    private CharacterSheet _defaultCharacter;
    [SerializeField] 
    private StatsController _stats;
    [SerializeField]
    private CharacterMovementController _movement;
    [SerializeField]
    private WeaponsController _weapons;
    [SerializeField]
    private CharacterAnimationController _animation;

    [SerializeField]
    private WeaponGraphicsController _weaponGraphics;
    [SerializeField]
    public UnityEventCharacterSheet _onCharacterLoad = new UnityEventCharacterSheet();

    public CharacterMovementController Movement => _movement;
    public WeaponsController Weapons => _weapons;
    public CharacterAnimationController Animation => _animation;

    private CharacterSheet _characterSheet;

    public Semaphore CanMove = new();
    public Semaphore CanShot = new();
    public Semaphore CanUseSkill = new();
    public Semaphore CanTakeDamage = new();
    public Semaphore CanTakeDamageOnHazards = new();
    public Semaphore UseAmmo = new();
    public Semaphore CanMoveAim = new Semaphore();
    public CharacterSheet DefaultCharacter => _defaultCharacter;
    public StatsController Stats => _stats;
    public WeaponGraphicsController WeaponGraphics => _weaponGraphics;

    private void Start()
    {
        // Mirrors this gate onto the weapon graphics' own CanMoveAim, using this controller as the
        // trigger, so blocking aim here also blocks it there.
        CanMoveAim.OnBlock.Register(() => _weaponGraphics.CanMoveAim.Block(this));
        CanMoveAim.OnRelease.Register(()=> _weaponGraphics.CanMoveAim.Release(this));
    }

    public void SetSheet(CharacterSheet sheet)
    {
        _defaultCharacter = sheet;

        // Listeners are added on every call and not removed here. Calling SetSheet twice plays
        // each sound twice, once with each sheet's clip.
        _stats.OnTakeDamage.AddListener((damage) => SoundConfiguration.PlaySound(sheet.DamageSound, gameObject));
        _stats.OnDeath.AddListener(() => SoundConfiguration.PlaySound(sheet.DeathSound, gameObject));
    }

    public void LoadCharacter(CharacterSheet sheet)
    {
        _characterSheet = sheet;

        _onCharacterLoad.Invoke(_characterSheet);
    }

    public void BlockCharacter(object trigger)
    {
        // Covers skills, movement, shooting and damage; CanMoveAim, UseAmmo and
        // CanTakeDamageOnHazards are left as they are. ReleaseCharacter releases the same four
        // gates for the given trigger.
        CanUseSkill.Block(trigger);
        CanMove.Block(trigger);
        CanShot.Block(trigger);
        CanTakeDamage.Block(trigger);
    }

    public void ReleaseCharacter(object trigger)
    {
        CanUseSkill.Release(trigger);
        CanMove.Release(trigger);
        CanShot.Release(trigger);
        CanTakeDamage.Release(trigger);
    }
    
}
