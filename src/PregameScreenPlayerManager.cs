/*
 * Shows the loadout slots and a character card that the left and right buttons cycle through.
 * Character sprites, name keys, description keys and unlock flags are copied in Start into
 * parallel lists, indexed the same as GlobalStatsManager.AllCharacters. Each switch updates the
 * global selected character and raises CharacterSelected at once, then a coroutine animates the
 * card swap. Slot clicks are forwarded to the pregame screen.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Frictionless;
using K10.Localization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

/// <summary>
///     Script that manager the preview of the currently selected loadout and allow players to equip new things
/// </summary>
public class PregameScreenPlayerManager : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField]
    private List<LoadoutSelectionElement> _loadoutSelectionElements;

    [SerializeField]
    private Button _leftButton;

    [SerializeField]
    private Button _rightButton;

    [SerializeField]
    private Image _characterCard;

    [SerializeField]
    private TextMeshLocalizer _characterNameText;

    [SerializeField]
    private TextMeshLocalizer _characterDescriptionText;

    [SerializeField]
    private PregameScreenManager _preGameScreen;

    private int _currentCharacterIndex;
    private List<Sprite> _characterCardSprites;
    private List<string> _characterCardNames;
    private List<string> _characterDescription;
    private List<bool> _characterUnlocked;
    /// <summary>
    /// True while the card animation runs; further switches are ignored until it ends.
    /// </summary>
    private bool isChanging;

    private void Start()
    {
        isChanging = false;
        for (int i = 0; i < _loadoutSelectionElements.Count; i++)
        {
            // A copy is made on each pass because the for loop variable is shared, and every
            // lambda would otherwise see its final value.
            int index = i;
            _loadoutSelectionElements[i].Button.onClick.AddListener(() =>
            {
                _preGameScreen.OnChangeLoadoutWeapon(index);
            });
        }

        _leftButton.onClick.AddListener(() => { UpdateCharacterCard(_currentCharacterIndex - 1); });
        _rightButton.onClick.AddListener(() => { UpdateCharacterCard(_currentCharacterIndex + 1); });
        _characterCardSprites = new List<Sprite>();
        _characterCardNames = new List<string>();
        _characterDescription = new List<string>();
        _characterUnlocked = new List<bool>();

        for (var i = 0; i < GlobalStatsManager.AllCharacters.Count; i++)
        {
            _characterCardSprites.Add(GlobalStatsManager.AllCharacters[i].PortraitSprite);
            _characterCardNames.Add(GlobalStatsManager.AllCharacters[i].NameTag);
            _characterDescription.Add(GlobalStatsManager.AllCharacters[i].DescriptionTag);
            // Unlock flags are captured here once, so the card tint reflects the unlock state at
            // the time the panel started.
            _characterUnlocked.Add(
                GlobalStatsManager.GetCharacterUnlocked(GlobalStatsManager.AllCharacters[i].Id));
        }

        UpdateCharacterCard(0);
        UpdateLoadoutInfo();
    }

    public void EnableScreen()
    {
        UpdateLoadoutInfo();
    }

    private void UpdateLoadoutInfo()
    {
        List<WeaponSheet> currentEquippedWeapons = GlobalStatsManager.PlayerSave.Loadout;
        // Assumes there are at least as many selection elements as loadout slots; an empty slot is
        // shown with a null weapon.
        for (int i = 0; i < currentEquippedWeapons.Count; i++)
        {
            if (currentEquippedWeapons[i] == null)
            {
                _loadoutSelectionElements[i].UpdateDisplay(null, i, true);
            }
            else
            {
                RuntimeWeapon weapon = GlobalStatsManager.GetWeapon(currentEquippedWeapons[i].name);
                _loadoutSelectionElements[i].UpdateDisplay(weapon, i, true);
            }
        }
    }

    private void UpdateCharacterCard(int newValue)
    {
        if (isChanging)
            return;
        // Wraps both ways: with four characters, -1 becomes 3, and 4 becomes 0 through the modulo.
        if (newValue < 0)
            newValue = GlobalStatsManager.AllCharacters.Count - 1;
        
        _currentCharacterIndex = newValue % GlobalStatsManager.AllCharacters.Count;
        GlobalStatsManager.UpdateSelectedCharacter(_currentCharacterIndex);
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.CharacterSelected
        {
            characterSheet = GlobalStatsManager.SelectedCharacter
        });
        // StartCoroutine runs the routine up to its first yield at once, so isChanging is already
        // true when this method returns.
        StartCoroutine(UpdateCharacterCardRoutine());
    }
    
    private IEnumerator UpdateCharacterCardRoutine()
    {
        isChanging = true;
        _characterCard.GetComponent<Animator>().Play("SpinOut");
        // The card is swapped after SpinOut has played for 0.222 seconds, and the description
        // after SpinIn has played for 0.167 seconds; locked characters are tinted black.
        yield return new WaitForSeconds(0.222f);
        _characterCard.sprite = _characterCardSprites[_currentCharacterIndex];
        _characterCard.color = _characterUnlocked[_currentCharacterIndex] ? Color.white : Color.black;
        _characterNameText.TextCode = _characterCardNames[_currentCharacterIndex];
        _characterCard.GetComponent<Animator>().Play("SpinIn");
        yield return new WaitForSeconds(0.167f);
        _characterDescriptionText.TextCode = _characterDescription[_currentCharacterIndex];
        isChanging = false;
    }
}
