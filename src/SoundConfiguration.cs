/*
 * Gathers FMOD event paths for portal, interface, music and combat sounds into one
 * ScriptableObject asset. The static SoundConfig accessor loads that asset from Resources on first
 * use and caches it, and every static property reads one field through it. Callers can therefore
 * name a sound without holding the asset. The PlaySound overloads pass a path to FMOD's
 * RuntimeManager as a one-shot, either unpositioned, attached to a GameObject or at a world
 * position.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "SoundConfiguration", menuName = "Blitz/SoundConfiguration", order = 1)]
public class SoundConfiguration : ScriptableObject
{
    #region Portal
    /// <summary>
    /// Each field holds an FMOD event path picked in the Inspector through EventRef. The paths are
    /// grouped under headers that mirror the static properties below.
    /// </summary>
    [Header("Portal")]
    [SerializeField, EventRef] string _portalSpawn;
    [SerializeField, EventRef] string _enterPortal;
    #endregion

    #region UserInterface
    [Header("GUI")]
    [SerializeField, EventRef] string _clickOnButton;
    [SerializeField, EventRef] string _back;
    [SerializeField, EventRef] string _cancel;
    [SerializeField, EventRef] string _confirm;
    [SerializeField, EventRef] string _switchArrow;
    [SerializeField, EventRef] string _gundexCategory;
    [SerializeField, EventRef] string _gundexClickGun;
    [SerializeField, EventRef] string _gunCraft;
    [SerializeField, EventRef] string _barFill;
    [SerializeField, EventRef] string _lobbyEmptyGunSlot;
    [SerializeField, EventRef] string _lobbySelectGun;
    [SerializeField, EventRef] string _playButton;
    [SerializeField, EventRef] string _dialogBeep;
    [SerializeField, EventRef] string _combatMenuResume;
    #endregion

    #region Music
    [Header("Music")]
    [SerializeField, EventRef] string _menuMusic;
    [SerializeField, EventRef] string _area1Music;
    [SerializeField, EventRef] string _area2Music;
    [SerializeField, EventRef] string _area3Music;
    [SerializeField, EventRef] string _area4Music;
    [SerializeField, EventRef] string _bossMusic;
    [SerializeField, EventRef] string _defeatMusic;
    [SerializeField, EventRef] string _victoryMusic;
    #endregion

    #region Combat
    [Header("Combat")]
    [SerializeField, EventRef] string _playerFootsteps;
    [SerializeField, EventRef] string _dash;
    [SerializeField, EventRef] string _playerDeath;
    [SerializeField, EventRef] string _switchWeapon;
    [SerializeField, EventRef] string _pickUpAmmo;
    [SerializeField, EventRef] string _pickUpLoot;
    [SerializeField, EventRef] string _pickUpBounty;
    [SerializeField, EventRef] string _pickUpHealth;
    [SerializeField, EventRef] string _pickUpRebelPoints;
    #endregion

    /// <summary>
    /// Caches the asset loaded by SoundConfig. If the asset is missing from Resources, the load
    /// returns null and every property read throws a NullReferenceException.
    /// </summary>
    private static SoundConfiguration _soundConfig;
    public static SoundConfiguration SoundConfig
    {
        get
        {
            if (_soundConfig == null)
            {
                _soundConfig = Resources.Load<SoundConfiguration>("Collections/Sound Configuration");
            }
            return _soundConfig;
        }
    }

    /// <summary>
    /// Each accessor goes through SoundConfig, so whichever property is read first triggers the
    /// Resources load.
    /// </summary>
    public static string PortalSpawn => SoundConfig._portalSpawn;
    public static string EnterPortal => SoundConfig._enterPortal;
    public static string ClickOnButton => SoundConfig._clickOnButton;
    public static string Back => SoundConfig._back;
    public static string Cancel => SoundConfig._cancel;
    public static string Confirm => SoundConfig._confirm;
    public static string SwitchArrow => SoundConfig._switchArrow;
    public static string GundexCategory => SoundConfig._gundexCategory;
    public static string GundexClickGun => SoundConfig._gundexClickGun;
    public static string GunCraft => SoundConfig._gunCraft;
    public static string BarFill => SoundConfig._barFill;
    public static string LobbyEmptyGunSlot => SoundConfig._lobbyEmptyGunSlot;
    public static string LobbySelectGun => SoundConfig._lobbySelectGun;
    public static string PlayButton => SoundConfig._playButton;
    public static string DialogBeep => SoundConfig._dialogBeep;
    public static string CombatMenuResume => SoundConfig._combatMenuResume;

    public static string MenuMusic => SoundConfig._menuMusic;
    public static string Area1Music => SoundConfig._area1Music;
    public static string Area2Music => SoundConfig._area2Music;
    public static string Area3Music => SoundConfig._area3Music;
    public static string Area4Music => SoundConfig._area4Music;
    public static string BossMusic => SoundConfig._bossMusic;
    public static string DefeatMusic => SoundConfig._defeatMusic;
    public static string VictoryMusic => SoundConfig._victoryMusic;

    public static string PlayerFootsteps => SoundConfig._playerFootsteps;
    public static string Dash => SoundConfig._dash;
    public static string PlayerDeath => SoundConfig._playerDeath;
    public static string SwitchWeapon => SoundConfig._switchWeapon;
    public static string PickUpAmmo => SoundConfig._pickUpAmmo;
    public static string PickUpLoot => SoundConfig._pickUpLoot;
    public static string PickUpBounty => SoundConfig._pickUpBounty;
    public static string PickUpHealth => SoundConfig._pickUpHealth;
    public static string PickUpRebelPoints => SoundConfig._pickUpRebelPoints;


    /// <summary>
    /// Plays the event once with no position, and FMOD releases the instance when it finishes.
    /// </summary>
    public static void PlaySound(string sound)
    {
        FMODUnity.RuntimeManager.PlayOneShot(sound);
    }

    /// <summary>
    /// The attached one-shot follows the target GameObject as it moves.
    /// </summary>
    public static void PlaySound(string sound, GameObject target)
    {
        RuntimeManager.PlayOneShotAttached(sound, target);
    }

    /// <summary>
    /// Plays the event once at a fixed world position that does not track any object.
    /// </summary>
    public static void PlaySound(string sound, Vector3 target)
    {
        RuntimeManager.PlayOneShot(sound, target);
    }
}
