/*
 * Holds the inspector-assigned sprite and tint for each ammo kind, plus a medkit sprite, and maps
 * an EAmmoType to the matching sprite or color. GetSprite and GetColor use the same three-way
 * switch over light, medium and heavy. Both fall back to the light entry for any other value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AmmoConfiguration", menuName = "Blitz/Configuration/Ammo", order = 1)]
public class AmmoConfiguration : ScriptableObject {
    #region Private Variables
    [Header("Light Ammo")]
    [SerializeField]
    private Sprite _lightAmmoSprite = null;
    [SerializeField]
    private Color _lightAmmoColor;
    [Header("Medium Ammo")]
    [SerializeField]
    private Sprite _mediumAmmoSprite = null;
    [SerializeField]
    private Color _mediumAmmoColor;
    [Header("Heavy Ammo")]
    [SerializeField]
    private Sprite _heavyAmmoSprite = null;
    [SerializeField]
    private Color _heavyAmmoColor;
    [Header("MedKit")]
    [SerializeField]
    private Sprite _medKitSprite = null;
    #endregion
    #region Public Properties
    /// <summary>
    /// This is the only settable member. The per-type sprites and colors can be changed only
    /// through the inspector.
    /// </summary>
    public Sprite MedKitSprite {
        get {
            return _medKitSprite;
        }
        set {
            _medKitSprite = value;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Get sprite based on given AmmoType.
    /// </summary>
    /// <param name="ammoType">AmmoType</param>
    /// <returns>Sprite of the given ammoType</returns>
    public Sprite GetSprite(EAmmoType ammoType) {
        // A value outside light, medium and heavy, such as an arbitrary integer cast to EAmmoType,
        // matches no case and reaches the light-ammo fallback below.
        switch (ammoType) {
            case EAmmoType.light:
                return _lightAmmoSprite;
            case EAmmoType.medium:
                return _mediumAmmoSprite;
            case EAmmoType.heavy:
                return _heavyAmmoSprite;
        }

        return _lightAmmoSprite;
    }

    /// <summary>
    /// Get color from AmmoConfiguration.
    /// </summary>
    /// <param name="ammoType">AmmoType.</param>
    /// <returns>Color based on ammo type</returns>
    public Color GetColor(EAmmoType ammoType) {
        // Mirrors GetSprite case for case. A new ammo type must be added to both switches, or it
        // gets light ammo's sprite and color.
        switch (ammoType) {
            case EAmmoType.light:
                return _lightAmmoColor;
            case EAmmoType.medium:
                return _mediumAmmoColor;
            case EAmmoType.heavy:
                return _heavyAmmoColor;
        }

        return _lightAmmoColor;
    }
    #endregion
}
