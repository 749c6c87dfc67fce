/*
 * Drives the pregame screen, which switches between a player panel and a loadout panel and shows
 * data for the selected stage. A slot click opens the loadout panel for that slot. The
 * LoadoutWeaponSelected message from that panel writes the weapon into the save's loadout and
 * returns to the player panel. CharacterSelected messages keep the play button usable only for
 * unlocked characters. EnableScreen must receive the stage before UpdateDisplayData runs, since
 * the name, level and element icons come from it, while the loot list is read from
 * GlobalStatsManager.SelectedStage.
 */
#region

using System.Collections.Generic;
using Cinemachine;
using Frictionless;
using K10.Localization;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

/// <summary>
///     Script that controls the pregame screen
/// </summary>
public class PregameScreenManager : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private PregameScreenPlayerManager _playerManager;

    [SerializeField]
    private PregameScreenLoadoutManager _loadoutManager;

    [SerializeField]
    private Button _playButton;

    [SerializeField]
    private Button _returnToMainScreen;

    [SerializeField]
    private TextMeshLocalizer _stageName;

    [SerializeField]
    private AreaInfoPanel _panel;

    /// <summary>
    /// Four icons: the first two show what the stage element is strong against, and the last two
    /// what it is weak from.
    /// </summary>
    [SerializeField]
    private ElementIcon[] _elements;

    [SerializeField]
    private TextMeshProUGUI _enemyLevel;

    [SerializeField]
    private Color _normalEnemyLevelColor = Color.blue;

    [SerializeField]
    private Color _dangerEnemyLevelColor = Color.red;

    [SerializeField]
    private GameObject _dangeIndicator;

    [SerializeField]
    private Button _elementalHelpButton;

    [SerializeField]
    private ElementsTutorial _elementsTutorial;

    /// <summary>
    /// Loadout slot being edited; it is set by OnChangeLoadoutWeapon and used when the selection
    /// message comes back.
    /// </summary>
    private int _currentSelectedLoadoutIndex;
    private StageData _selectedStage;
    private List<IngredientValue> _ingredients = new List<IngredientValue>();
    private List<WeaponSheet> _weapons = new List<WeaponSheet>();

    private void Start()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>()
                      .AddHandler<MessageTypes.LoadoutWeaponSelected>(OnSelectLoadoutWeapon);
        ServiceFactory.Instance.Resolve<MessageRouter>()
                      .AddHandler<MessageTypes.CharacterSelected>(OnCharacterSelected);
        _loadoutManager.gameObject.SetActive(false);
        _playerManager.gameObject.SetActive(true);
        _playButton.onClick.AddListener(OnPlayGame);
        // Set once here for the character selected at start; later changes arrive through
        // OnCharacterSelected.
        _playButton.interactable =
            GlobalStatsManager.GetCharacterUnlocked(GlobalStatsManager.SelectedCharacter.Id);
        _returnToMainScreen.onClick.AddListener(OnReturnToMainScreen);
        _elementalHelpButton.onClick.AddListener(() => { _elementsTutorial.Show(); });
    }

    public void EnableScreen(StageData stageData)
    {
        gameObject.SetActive(true);
        _selectedStage = stageData;
        UpdateDisplayData();
    }

    public void DisableScreen()
    {
        gameObject.SetActive(false);
    }

    public void OnChangeLoadoutWeapon(int index)
    {
        _currentSelectedLoadoutIndex = index;
        _playerManager.gameObject.SetActive(false);
        _loadoutManager.gameObject.SetActive(true);
        if (GlobalStatsManager.PlayerSave.Loadout[_currentSelectedLoadoutIndex] == null)
            SoundConfiguration.PlaySound(SoundConfiguration.LobbyEmptyGunSlot);

        else
            SoundConfiguration.PlaySound(SoundConfiguration.ClickOnButton);

        // The slot index is also cast to EWeaponType, so slot i only offers weapons of type i.
        _loadoutManager.EnableScreen((EWeaponType) index, GlobalStatsManager.PlayerSave.Loadout[
                                         _currentSelectedLoadoutIndex]);
    }

    private void OnSelectLoadoutWeapon(MessageTypes.LoadoutWeaponSelected loadoutWeaponSelected)
    {
        // Only the weapon's sheet is stored in the save's loadout slot.
        GlobalStatsManager.PlayerSave.Loadout[_currentSelectedLoadoutIndex] = loadoutWeaponSelected.selectedWeapon
           .Sheet;
        _loadoutManager.gameObject.SetActive(false);
        _playerManager.gameObject.SetActive(true);
        _playerManager.EnableScreen();
    }

    private void OnCharacterSelected(MessageTypes.CharacterSelected message)
    {
        _playButton.interactable = GlobalStatsManager.GetCharacterUnlocked(message.characterSheet.Id);
    }

    private void OnReturnToMainScreen()
    {
        // Back first closes an open loadout panel; it leaves to the main screen only from the
        // player panel.
        if (_loadoutManager.gameObject.activeInHierarchy)
        {
            _loadoutManager.gameObject.SetActive(false);
            _playerManager.gameObject.SetActive(true);
            _playerManager.EnableScreen();
        }
        else
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.ChangeScreen
            {
                from = EMenuScreen.pregame,
                to = EMenuScreen.main
            });
        }
    }

    private void OnPlayGame()
    {
        SoundConfiguration.PlaySound(SoundConfiguration.PlayButton);
        MusicManager.Instance.Stop();
        LoadingManager.GoToGameplay(_selectedStage);
    }

    private void UpdateDisplayData()
    {
        _stageName.TextCode = _selectedStage.StageNameTag;
        _enemyLevel.text = _selectedStage.EnemyLevel.ToString();
        // The danger styling comes from GlobalStatsManager, not from the stage data.
        var isDanger = GlobalStatsManager.IsWeakerThanLevel;
        _enemyLevel.color = isDanger ? _dangerEnemyLevelColor : _normalEnemyLevelColor;
        _enemyLevel.fontStyle = isDanger ? FontStyles.Bold : FontStyles.Normal;
        _dangeIndicator.SetActive(isDanger);
        // The lists are recreated so loot from a previously shown stage does not carry over.
        _ingredients = new List<IngredientValue>();
        _weapons = new List<WeaponSheet>();

        // Static and end-chest loot are merged with duplicates removed, then sorted by rarity.
        ProcessLoot(GlobalStatsManager.SelectedStage.StaticLoot);
        ProcessLoot(GlobalStatsManager.SelectedStage.EndChestLoot);
        _ingredients = BlitzHelpers.SortIngredientsByRarity(_ingredients);
        _panel.BuildPanel(_ingredients, _weapons);

        List<EElement> weakFrom = ConfigurationsCache.ElementsTable.GetWeaks(_selectedStage.Element);
        List<EElement> strongAgainst = ConfigurationsCache.ElementsTable.GetStrongs(_selectedStage.Element);

        // Needs at least one entry in each element list. A second entry shows the extra icon;
        // otherwise that icon is hidden.
        _elements[0].SetElement(strongAgainst[0]);
        if (strongAgainst.Count > 1)
        {
            _elements[1].gameObject.SetActive(true);
            _elements[1].SetElement(strongAgainst[1]);
        }
        else
        {
            _elements[1].gameObject.SetActive(false);
        }

        _elements[2].SetElement(weakFrom[0]);
        if (weakFrom.Count > 1)
        {
            _elements[3].gameObject.SetActive(true);
            _elements[3].SetElement(weakFrom[1]);
        }
        else
        {
            _elements[3].gameObject.SetActive(false);
        }

        // The player panel is refreshed last so the loadout shown matches the save.
        _playerManager.EnableScreen();
    }

    private void ProcessLoot(StaticLootElement loot)
    {
        if (loot == null)
            return;
        for (var i = 0; i < loot.Weapons.Count; i++)
        {
            // Weapons whose Range.y is zero or less are left out, as are weapons already listed.
            if (loot.Weapons[i].Range.y <= 0f)
                continue;
            if (_weapons.Contains(loot.Weapons[i].Weapon))
                continue;

            _weapons.Add(loot.Weapons[i].Weapon);
        }

        for (var i = 0; i < loot.Ingredients.Count; i++)
        {
            IngredientSheet current = loot.Ingredients[i].Ingredient;
            // Ingredients with a MaxCount of zero or less are skipped, and each ingredient appears
            // once, matched by sheet reference.
            if (loot.Ingredients[i].MaxCount <= 0)
                continue;
            var contains = false;
            foreach (IngredientValue ingredient in _ingredients)
            {
                if (ingredient.Ingredient == current)
                {
                    contains = true;
                    break;
                }
            }

            if (contains)
                continue;
            // Amount is fixed at 1 rather than taken from the loot entry.
            var ingredientValue = new IngredientValue
            {
                Ingredient = current,
                Amount = 1
            };
            _ingredients.Add(ingredientValue);
        }
    }
}
