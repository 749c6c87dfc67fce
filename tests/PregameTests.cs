/*
 * Drives the MainMenu pregame lobby with simulated clicks and frame steps, then reads private
 * fields of the screen components to check what they show or send. Each test starts from
 * OpenStage, which rebuilds the menu on a new save, unlocks one stage, opens it from area 1's list
 * and returns the lobby's manager. Handled captures the message an action sends, so a test can
 * check both the save and the broadcast.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Frictionless;
using MessageTypes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

/// <summary>The pregame lobby of the MainMenu scene, reached from the stage list or a patrol.</summary>
public class PregameTests
{
    /// <summary>
    /// Expression-bodied, so every read looks the object up again and gets the manager of the
    /// current menu, not one from an earlier FreshMenu.
    /// </summary>
    private static PregameScreenManager Pregame => Go("pregame").GetComponent<PregameScreenManager>();
    private static PlayerSave Save => GlobalStatsManager.PlayerSave;

    /// <summary>A new save, the menu, and the stage chosen on area 1's stage list.</summary>
    private static PregameScreenManager OpenStage(int stage)
    {
        FreshMenu();
        // The unlock is written to the save before the area opens and its stage button is clicked.
        Save.StagesUnlocked[stage] = true;
        OpenArea(0);
        Click("stage" + stage);
        return Pregame;
    }

    /// <summary>
    /// The handler is added before act runs, so only messages sent during or after it are caught;
    /// each one overwrites got, so the last wins, and if none is sent the result stays default. The
    /// handler is not removed afterwards.
    /// </summary>
    private static T Handled<T>(System.Action act)
    {
        T got = default;
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<T>(m => got = m);
        act();
        return got;
    }

    [Fact]
    public void ThePreviewShowsTheStageItsDangerItsLootAndItsElements()
    {
        var p = OpenStage(0);
        // Stage 0 is compared by localization text code, not displayed text, together with its
        // enemy level.
        Assert.Equal(("Stage1_1", "1"), (F<K10.Localization.TextMeshLocalizer>(p, "_stageName").TextCode, F<TextMeshProUGUI>(p, "_enemyLevel").text));
        Assert.False(F<GameObject>(p, "_dangeIndicator").activeSelf);
        // Blue here and no indicator, against red and bold for the boss stage below.
        Assert.Equal(Color.blue, F<TextMeshProUGUI>(p, "_enemyLevel").color);

        // Only active rows count, so spare hidden rows in the panel's list are ignored.
        var rows = F<List<GameObject>>(F<AreaInfoPanel>(p, "_panel"), "_guis").Where(r => r.activeSelf).Select(r => r.GetComponent<LootDisplay>()).ToList();
        Assert.Equal(new[] { "Blueprint", "Blueprint", "Scrap", "Circuit", "FireCore" }, rows.Select(r => F<K10.Localization.TextMeshLocalizer>(r, "_title").TextCode));
        // The two Blueprint rows name their weapons in this order.
        Assert.Equal(new[] { "Railgun", "LaserBeam" }, rows.Take(2).Select(r => F<K10.Localization.TextMeshLocalizer>(r, "_description").TextCode));

        // A fire stage: water is strong against it, ice weak; each list has one entry, so icons 1 and 3 hide.
        var icons = F<ElementIcon[]>(p, "_elements");
        // Names are compared through the localizer on each icon's name text, so the check is on
        // the code, not the translation.
        Assert.Equal(new[] { "Water", "Ice" }, new[] { icons[0], icons[2] }.Select(i => F<TextMeshProUGUI>(i, "_name").GetComponent<K10.Localization.TextMeshLocalizer>().TextCode));
        Assert.Equal(ConfigurationsCache.ElementsInfo.ElementSprites[(int)EElement.Water], F<Image>(icons[0], "_icon").sprite);
        Assert.False(icons[1].gameObject.activeSelf || icons[3].gameObject.activeSelf);

        var help = F<ElementsTutorial>(p, "_elementsTutorial");
        Click(F<Button>(p, "_elementalHelpButton"));
        Assert.True(help.gameObject.activeSelf);
        Click(F<Button>(help, "_closeButton"));
        Assert.False(help.gameObject.activeSelf);

        // The boss stage's enemies outrank a new save: a danger.
        p = OpenStage(10);
        Assert.True(F<GameObject>(p, "_dangeIndicator").activeSelf);
        Assert.Equal((Color.red, FontStyles.Bold), (F<TextMeshProUGUI>(p, "_enemyLevel").color, F<TextMeshProUGUI>(p, "_enemyLevel").fontStyle));
    }

    [Fact]
    public void TheCarouselStepsThroughTheCharactersAndALockedOneDisablesPlay()
    {
        var p = OpenStage(0);
        var player = Go("player").GetComponent<PregameScreenPlayerManager>();
        var play = F<Button>(p, "_playButton");
        var card = F<Image>(player, "_characterCard");
        // Fifteen frames at the default 1/30 s step is half a second.
        TestHost.Frames(15);
        // A click while the card spins is ignored.
        var picked = Handled<CharacterSelected>(() => { Click(F<Button>(player, "_rightButton")); Click(F<Button>(player, "_rightButton")); });
        TestHost.Frames(15);
        Assert.Equal((1, 1), (Save.SelectedCharacter, picked.characterSheet.Id));
        // Character 1 is locked on a new save, so Play is disabled and its portrait is shown
        // tinted black.
        Assert.False(play.interactable);
        Assert.Equal((GlobalStatsManager.AllCharacters[1].PortraitSprite, Color.black), (card.sprite, card.color));

        Click(F<Button>(player, "_leftButton"));
        TestHost.Frames(15);
        Assert.Equal((0, true, Color.white), (Save.SelectedCharacter, play.interactable, card.color));
        Click(F<Button>(player, "_leftButton"));
        // No frames are run before this check, so the save changes at the click; going left from 0
        // wraps to 3.
        Assert.Equal(3, Save.SelectedCharacter);
    }

    /// <summary>
    /// Sheet names of the active grid entries, in grid order.
    /// </summary>
    private static List<string> Listed(PregameScreenLoadoutManager picker) =>
        F<List<LoadoutSelectionElement>>(picker, "_gridElements").Where(e => e.gameObject.activeSelf).Select(e => F<RuntimeWeapon>(e, "_weapon").Sheet.name).ToList();

    [Fact]
    public void ASlotListsTheCraftedWeaponsOfItsTypeAndTakesThePick()
    {
        var p = OpenStage(0);
        var slot = Go("slot0").GetComponent<LoadoutSelectionElement>();
        var picker = Go("loadout").GetComponent<PregameScreenLoadoutManager>();
        Click(slot.Button);
        Assert.True(picker.gameObject.activeSelf && !Go("player").activeSelf);
        // A new save has only this weapon for slot 0's type.
        Assert.Equal(new[] { "AssaultRifle" }, Listed(picker));
        Click(F<Button>(p, "_returnToMainScreen"));

        GlobalStatsManager.GetWeapon("Railgun").Craft();
        GlobalStatsManager.GetWeapon("LaserBeam").Craft();
        Click(slot.Button);
        // LaserBeam is crafted too but not listed, so the list filters by the slot's weapon type.
        Assert.Equal(new[] { "AssaultRifle", "Railgun" }, Listed(picker));
        // Index 1 is the Railgun, by the order just checked.
        var railgun = F<List<LoadoutSelectionElement>>(picker, "_gridElements")[1];
        var chosen = Handled<LoadoutWeaponSelected>(() => Click(railgun.Button));
        Assert.Equal("Railgun", chosen.selectedWeapon.Sheet.name);
        Assert.Equal("Railgun", Save.Loadout[0].name);
        Assert.True(Go("player").activeSelf && !picker.gameObject.activeSelf);
        // The slot shows the very sprite of the saved weapon's data.
        Assert.Same(Save.Loadout[0].WeaponData.Icon, F<Image>(slot, "_weaponIcon").sprite);

        // The slot's weapon comes first; Back closes the picker, then leaves for the main screen.
        Click(slot.Button);
        Assert.Equal(new[] { "Railgun", "AssaultRifle" }, Listed(picker));
        Click(F<Button>(p, "_returnToMainScreen"));
        Assert.True(p.gameObject.activeSelf && Go("player").activeSelf && !picker.gameObject.activeSelf);
        // The first Back only closed the picker; this second one leaves the lobby.
        Click(F<Button>(p, "_returnToMainScreen"));
        Assert.True(Go("main").activeSelf && !p.gameObject.activeSelf);
    }

    [Fact]
    public void PlayStopsTheMenuMusicAndLoadsTheGameplaySceneWithTheStage()
    {
        var p = OpenStage(0);
        var stage = GlobalStatsManager.SelectedStage;
        // Clearing the record leaves only sounds started by the Play click.
        RuntimeManager.ClearRecord();
        // The scene switch is checked right after the invoke, with no frames run.
        F<Button>(p, "_playButton").onClick.Invoke();
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        // The same stage object is handed on to the loading step.
        Assert.Same(stage, LoadingManager.NextStage);
        Assert.Contains(SoundConfiguration.PlayButton, RuntimeManager.OneShots);
        Assert.DoesNotContain(RuntimeManager.Playing, e => e.Path == SoundConfiguration.MenuMusic && e.IsPlaying);
    }
}
