/*
 * Asset giving a weapon's sprite, one offset for placing the graphics, and one for where
 * projectiles spawn.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewWeaponGraphics", menuName = "Blitz/Weapon/Weapon Graphics", order = 1)]
public class WeaponGraphicsData : ScriptableObject
{
    [Header("Graphics")]
    [SerializeField] private Sprite _weaponSprite;
    
    [Header("Positioning Offsets")]
    [SerializeField] private Vector2 _graphicsOffset;
    [SerializeField] private Vector2 _projectileSpawnOffset;

    public Sprite WeaponSprite => _weaponSprite;
    public Vector2 GraphicsOffset => _graphicsOffset;
    public Vector2 ProjectileSpawnOffset => _projectileSpawnOffset;
}
