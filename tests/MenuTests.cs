/*
 * Drives the main menu scene the way a player would, through button clicks, slider moves, raised
 * messages and stepped frames, then checks screen visibility, FMOD bus volumes, save fields and
 * the current culture. Menu and FreshMenu build the scene, Go and F reach scene objects and
 * private fields, Click fires a button and advances one frame, and Raise sends a message through
 * the shared MessageRouter. Save data, culture and router handlers outlive a scene load, so most
 * tests begin with FreshMenu, and those that switch culture set it back to "en" before they
 * finish.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using Frictionless;
using K10.Localization;
using MessageTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu as the host builds it, driven by clicks, slider moves and frames.</summary>
public class MenuTests
{
    /// <summary>A fresh menu scene (handlers of the last one dropped, as LoadingManager does).</summary>
    internal static void Menu()
    {
        // Clearing has to come before the load; done after, it would also remove the handlers the
        // new scene has just registered.
        ServiceFactory.Instance.Resolve<MessageRouter>().Clear();
        TestHost.Load("MainMenu", 2);
    }

    /// <summary>
    /// SceneObject may return a GameObject or a Component: "as" gives null for a component, and the
    /// fallback casts it and takes its GameObject. Anything else makes the cast throw.
    /// </summary>
    internal static GameObject Go(string id) => ResourceLoader.SceneObject(id) as GameObject ?? ((Component)ResourceLoader.SceneObject(id)).gameObject;

    internal static void Click(string id) => Click(Go(id).GetComponent<Button>());

    internal static void Click(Button button)
    {
        // Invoking onClick calls the listeners directly, whether or not the button is
        // interactable.
        button.onClick.Invoke();
        // One frame lets changes made in the following update show before the caller asserts.
        TestHost.Frames(1);
    }

    /// <summary>A serialized widget or other private field of a scene component.</summary>
    internal static T F<T>(object o, string field)
    {
        // Walks from the runtime type up through each base type with DeclaredOnly, because
        // GetField on a derived type does not return private fields declared in a base class. The
        // first, most derived match wins.
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) is FieldInfo f)
                return (T)f.GetValue(o);
        // No type in the chain declares the field; a wrong T instead makes the cast above throw.
        throw new System.MissingFieldException(field);
    }

    internal static void Raise(object message) => ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(message);

    private static float Bus(string path)
    {
        // Reads the volume FMOD reports for the bus path, so the checks see what is heard rather
        // than what a slider shows.
        RuntimeManager.GetBus(path).getVolume(out var v);
        return v;
    }

    [Fact]
    public void MainMenuStartsTheMenuMusic()
    {
        Menu();
        // Passes when any playing event has the menu music path.
        Assert.Contains(RuntimeManager.Playing, e => e.Path == SoundConfiguration.MenuMusic && e.IsPlaying);
    }

    [Fact]
    public void MainButtonsOpenTheScreensAndChangeScreenSwitchesThem()
    {
        Menu();
        var main = Go("main");
        Click("optionsButton");
        Assert.True(Go("options").activeSelf && !main.activeSelf);
        // A ChangeScreen message alone switches screens, with no click.
        Raise(new ChangeScreen { from = EMenuScreen.options, to = EMenuScreen.main });
        Assert.True(main.activeSelf && !Go("options").activeSelf);

        Click("gundexButton");
        Assert.True(Go("gundex").activeSelf && !main.activeSelf);
        Click("gundexBack");
        Assert.True(main.activeSelf && !Go("gundex").activeSelf);
        Click("gundexButton");
        // The gundex closes both by its back button and by the message.
        Raise(new ChangeScreen { from = EMenuScreen.gundex, to = EMenuScreen.main });
        Assert.True(main.activeSelf && !Go("gundex").activeSelf);

        Click("mapButton");
        // The map button opens the level screen with the world map, not a single area.
        Assert.True(Go("levelScreen").activeSelf && Go("worldMap").activeSelf && !main.activeSelf);
        Click("mapBack");
        Assert.True(main.activeSelf && !Go("levelScreen").activeSelf);

        Click("patrolsButton");
        Assert.True(Go("patrols").activeSelf && !main.activeSelf);
        Click("patrolsBack");
        Assert.True(main.activeSelf && !Go("patrols").activeSelf);

        Raise(new ChangeScreen { from = EMenuScreen.main, to = EMenuScreen.pregame });
        Assert.True(Go("pregame").activeSelf && !main.activeSelf);
        Raise(new ChangeScreen { from = EMenuScreen.pregame, to = EMenuScreen.main });
        Assert.True(main.activeSelf && !Go("pregame").activeSelf);
    }

    private static OptionsScreenManager OpenOptions()
    {
        Click("optionsButton");
        return Go("options").GetComponent<OptionsScreenManager>();
    }

    /// <summary>
    /// Presses the named cycle button's private next or previous button once; only the sign of
    /// delta counts.
    /// </summary>
    private static void Step(OptionsScreenManager o, string cicle, int delta) =>
        Click(F<Button>(F<CicleButton>(o, cicle), delta > 0 ? "_nextButton" : "_previousButton"));

    /// <summary>A new save with the given music volume, in English, and the menu started on it.</summary>
    internal static void FreshMenu(float music = 1f)
    {
        // The save, volume and culture are set before the scene loads, so the menu reads them as
        // it starts.
        GlobalStatsManager.GenerateNewSaveData();
        GlobalStatsManager.PlayerSave.MusicVolume = music;
        RosettaStone.ChangeCulture("en");
        Menu();
    }

    [Fact]
    public void OptionsShowTheSaveAndApplyKeepsEveryChange()
    {
        FreshMenu(0.5f);
        var o = OpenOptions();
        var music = F<Slider>(o, "_musicVolumeSlider");
        // Sliders show the save's values when opened: 0.5 as passed in, and 1 for sfx from the new
        // save.
        Assert.Equal(0.5f, music.value);
        Assert.Equal(1f, F<Slider>(o, "_sfxVolumeSlider").value);
        Assert.Equal("ControlModeDynamic", F<TextMeshLocalizer>(o, "_controlTextLocalizer").TextCode);

        music.value = 0.8f;
        F<Slider>(o, "_sfxVolumeSlider").value = 0.25f;
        // Moving a slider changes the bus and the save at once, before Apply is pressed.
        Assert.Equal(0.8f, Bus("bus:/Music"), 4);
        Assert.Equal(0.8f, GlobalStatsManager.PlayerSave.MusicVolume, 4);
        Assert.Equal(0.25f, Bus("bus:/Sfx"), 4);
        Assert.Equal(0.25f, GlobalStatsManager.PlayerSave.SfxVolume, 4);

        Step(o, "_languageSelectionCicleButton", 1);
        Assert.Equal("zh", RosettaStone.CurrentCulture);
        Step(o, "_languageSelectionCicleButton", 1);
        // Two forward steps return to "en", and a backward step from "en" wraps to "zh", so the
        // language cycle here holds two cultures.
        Assert.Equal("en", RosettaStone.CurrentCulture);
        Step(o, "_languageSelectionCicleButton", -1);
        Assert.Equal("zh", RosettaStone.CurrentCulture);

        // One step back from the starting Dynamic mode gives Static, and the label's text code
        // follows.
        Step(o, "_controlModeSelectionCicleButton", -1);
        Assert.Equal(EJoystickType.Static, GlobalStatsManager.PlayerSave.SelectedJoystickType);
        Assert.Equal("ControlModeStatic", F<TextMeshLocalizer>(o, "_controlTextLocalizer").TextCode);

        Click(F<Button>(o, "_applyChangesButton"));
        Assert.True(Go("main").activeSelf && !o.gameObject.activeSelf);
        // After Apply, every change made on the screen is still in effect.
        Assert.Equal(("zh", EJoystickType.Static, 0.8f), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType, Bus("bus:/Music")));
        // Culture is global, so it is reset for the tests that follow.
        RosettaStone.ChangeCulture("en");
    }

    [Fact]
    public void CloseUndoesEveryChangeNewestFirstAndTheArrowsStepFromWhatIsShown()
    {
        FreshMenu();
        var o = OpenOptions();
        F<Slider>(o, "_musicVolumeSlider").value = 0.4f;
        // Two moves of the same slider, so Close has two music changes to undo in order.
        F<Slider>(o, "_musicVolumeSlider").value = 0.7f;
        Assert.Equal(0.7f, Bus("bus:/Music"), 4);
        F<Slider>(o, "_sfxVolumeSlider").value = 0.2f;
        Step(o, "_languageSelectionCicleButton", 1);
        Step(o, "_controlModeSelectionCicleButton", 1);
        Step(o, "_controlModeSelectionCicleButton", 1);
        Click(F<Button>(o, "_closeScreenButton"));
        Assert.True(Go("main").activeSelf && !o.gameObject.activeSelf);
        // Every volume is back at the fresh save's 1, heard and stored.
        Assert.Equal((1f, 1f, 1f, 1f), (Bus("bus:/Music"), Bus("bus:/Sfx"), GlobalStatsManager.PlayerSave.MusicVolume, GlobalStatsManager.PlayerSave.SfxVolume));
        Assert.Equal(("en", EJoystickType.Dynamic), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType));

        // Reopened, each arrow steps from the value on show.
        o = OpenOptions();
        // Each arrow steps from what is on show: "en" goes to "zh" and Dynamic to Static, not from
        // where the closed screen's cycle was left.
        Step(o, "_languageSelectionCicleButton", 1);
        Step(o, "_controlModeSelectionCicleButton", 1);
        Assert.Equal(("zh", EJoystickType.Static), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType));
        Click(F<Button>(o, "_applyChangesButton"));
        o = OpenOptions();
        Step(o, "_languageSelectionCicleButton", 1);
        Step(o, "_controlModeSelectionCicleButton", 1);
        // One step from the applied "zh" and Static goes back to "en" and Dynamic.
        Assert.Equal(("en", EJoystickType.Dynamic), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType));
        Click(F<Button>(o, "_closeScreenButton"));
        // Close returns to the applied values, not to the fresh save's.
        Assert.Equal(("zh", EJoystickType.Static), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType));
        RosettaStone.ChangeCulture("en");
    }

    [Fact]
    public void ClearDataStartsANewSaveThatStillTracksThePowerLevel()
    {
        FreshMenu();
        // Allegiance earned before clearing, so the check below can show it was dropped.
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, 300);
        var o = OpenOptions();
        F<Slider>(o, "_musicVolumeSlider").value = 0.5f;
        Click(F<Button>(o, "_clearSaveDataButton"));
        Assert.Equal(0, GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
        Assert.Equal((1f, 1f, 1f), (Bus("bus:/Music"), F<Slider>(o, "_musicVolumeSlider").value, GlobalStatsManager.PlayerSave.MusicVolume)); // the new save's volume, heard and shown
        // The new save starts at 0 allegiance, so the level matches GetBasePowerLevel(0); 300 more
        // allegiance must move it to GetBasePowerLevel(2), so the level is recomputed from the new
        // save.
        Assert.Equal(GlobalStatsManager.GetBasePowerLevel(0), GlobalStatsManager.PowerLevel.Value);
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, 300);
        Assert.Equal(GlobalStatsManager.GetBasePowerLevel(2), GlobalStatsManager.PowerLevel.Value);
    }

    private static string Text(object o, string field) => F<TextMeshProUGUI>(o, field).text;

    [Fact]
    public void RebelRankFollowsCurrenciesAndTheAllegianceTooltipShowsProgress()
    {
        FreshMenu();
        var rank = Go("main").GetComponent<RebelRankDisplay>();
        Assert.Equal("1", Text(rank, "_rebelRank"));
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.SoftCurrency, 40);
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, 150);
        GlobalStatsManager.ConsumeCurrency(ECurrencyType.HardCurrency, 5);
        // The hard currency display reads 0 after the consume, and 150 allegiance gives rank 2.
        Assert.Equal(("40", "0", "2"), (Text(rank, "_sCDisplay"), Text(rank, "_hCDisplay"), Text(rank, "_rebelRank")));

        Click("allegianceButton");
        var tip = Go("allegianceTip").GetComponent<AllegianceTooltipController>();
        Assert.True(tip.gameObject.activeSelf);
        // Rank 2 is reached at 100 allegiance and spans 150, so 150 shows 50 of 150 and the bar is
        // 50 / 150 = 1/3.
        Assert.Equal(("2", "50 / 150"), (Text(tip, "_rebelRankValue"), Text(tip, "_rebelPointsCurrentText")));
        Assert.Equal(1f / 3f, F<Slider>(tip, "_rebelRankBar").value, 4);
        Click(tip.GetComponentInChildren<Button>());
        Assert.False(tip.gameObject.activeSelf);
    }

    /// <summary>Opens the area map from the main screen and chooses an area.</summary>
    internal static LevelSelectionManager OpenArea(int area)
    {
        // Starts from the main screen, since the map button is on it.
        Click("mapButton");
        Click("areaButton" + area);
        return Go("stageList").GetComponent<LevelSelectionManager>();
    }

    [Fact]
    public void AnUnlockedAreaListsItsStagesAndAStageOpensThePregameScreen()
    {
        FreshMenu();
        // Stage 1 is unlocked by hand; stage 2 stays locked.
        GlobalStatsManager.PlayerSave.StagesUnlocked[1] = true;
        OpenArea(0);
        Assert.True(Go("area0").activeSelf && Go("stageList").activeSelf && !Go("worldMap").activeSelf);
        Assert.Equal((true, true, false), (Go("stage0").GetComponent<Button>().interactable, Go("stage1").GetComponent<Button>().interactable, Go("stage2").GetComponent<Button>().interactable));
        Assert.Equal((true, false), (Go("done0").activeSelf, Go("done1").activeSelf));
        Assert.False(Go("gate0").activeSelf);

        Click("stage1");
        // Same, not Equal: the selected stage must be the very object from AllStages.
        Assert.Same(GlobalStatsManager.AllStages[1], GlobalStatsManager.SelectedStage);
        Assert.True(Go("pregame").activeSelf && !Go("levelScreen").activeSelf);
        Assert.Equal("Stage1_2", F<TextMeshLocalizer>(Go("pregame").GetComponent<PregameScreenManager>(), "_stageName").TextCode);

        // Back on the map: a locked area shows its panel and leaves the map; back returns to the world map.
        Raise(new ChangeScreen { from = EMenuScreen.pregame, to = EMenuScreen.main });
        OpenArea(2);
        // A locked area shows its panel over the world map and does not open the area.
        Assert.True(Go("lockedPanel").activeSelf && Go("worldMap").activeSelf && !Go("area2").activeSelf);
        Click("lockedClose");
        OpenArea(0);
        Click(F<Button>(Go("levelScreen").GetComponent<LevelScreenController>(), "_areaBack"));
        Assert.True(Go("worldMap").activeSelf && !Go("area0").activeSelf && !Go("stageList").activeSelf);
    }

    [Fact]
    public void ABossWinUnlocksTheNextAreaWhoseStagesAreGatedByRank()
    {
        FreshMenu();
        OpenArea(0);
        // From area 0 this unlocks area 1.
        GlobalStatsManager.UnlockNextArea();
        Click(F<Button>(Go("levelScreen").GetComponent<LevelScreenController>(), "_areaBack"));
        Click("areaButton1");
        Assert.True(Go("area1").activeSelf && !Go("lockedPanel").activeSelf);
        Assert.Equal(1, GlobalStatsManager.GetCurrentAreaId());
        // Area 1's first stage is gated by rank, not by stage progress.
        Assert.True(Go("gate0").activeSelf && !Go("stage0").GetComponent<Button>().interactable);

        Click(F<Button>(Go("gate0").GetComponent<AllegianceGateNumber>(), "_button"));
        var tip = Go("gateTooltip").GetComponent<AllegianceRequirementTooltip>();
        Assert.True(tip.gameObject.activeSelf);
        // The text is English because FreshMenu set the "en" culture.
        Assert.Equal("Reach rebel rank 3 to unlock this stage.", F<TextMeshLocalizer>(tip, "_text").GetComponent<TextMeshProUGUI>().text);
        Click(F<Button>(tip, "_backButton"));
        Assert.False(tip.gameObject.activeSelf);

        // Rank 3 opens the gate; area 3 stays locked, and the unlock holds in the saved file.
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, 250);
        // Leaving and reopening the area makes the stage list show the new rank.
        Click(F<Button>(Go("levelScreen").GetComponent<LevelScreenController>(), "_areaBack"));
        Click("areaButton1");
        Assert.False(Go("gate0").activeSelf);
        // Index 2, the next area, stays locked; only the boss win unlocks an area.
        Assert.False(GlobalStatsManager.GetAreaUnlocked(2));
        GlobalStatsManager.SaveGame();
        // Reads the file just written and parses it with JsonUtility, so the check covers the
        // stored data, not the save in memory.
        Assert.True(JsonUtility.FromJson<PlayerSave>(System.IO.File.ReadAllText(Application.persistentDataPath + "/ppd.rhr")).AreasUnlocked[1]);
    }

    [Fact]
    public void TheHostsStageIsForTheFirstLoadWithItsAreaAndArea4ListsItsStages()
    {
        // Started on the area-3 boss stage, as `Gameplay 600 32` does: its win opens area 4.
        FreshMenu();
        Scenes.Stage = 32;
        TestHost.Load("Gameplay", 2);
        // Raising the message ends the stage as if every enemy were beaten; the wait allows up to
        // 300 frames for the endgame screen.
        Raise(new AllEnemiesDefeated());
        Assert.True(BossTests.Until(() => Object.FindObjectOfType<EndgameScreenManager>() != null, 300));
        TestHost.Frames(2);
        Click(Object.FindObjectsOfType<Button>().First(b => b.name == "Confirm"));
        // The area-3 boss win unlocks index 3 while indexes 1 and 2 stay locked.
        Assert.Equal(new[] { true, false, false, true }, GlobalStatsManager.PlayerSave.AreasUnlocked);
        OpenArea(3);
        Assert.True(Go("area3").activeSelf && Go("stageList").activeSelf);
        // All 11 of the new area's stages are gated and none is marked done.
        Assert.All(Enumerable.Range(0, 11), i => Assert.True(Go("gate" + i).activeSelf && !Go("done" + i).activeSelf));

        // A stage picked in the menu is the one played.
        GlobalStatsManager.PlayerSave.StagesUnlocked[1] = true;
        Click(F<Button>(Go("levelScreen").GetComponent<LevelScreenController>(), "_areaBack"));
        Click("areaButton0");
        Click("stage1");
        Click(Object.FindObjectsOfType<Button>().First(b => b.name == "playButton"));
        // Gameplay loads with the stage picked in the menu, so the Scenes.Stage set earlier does
        // not override it.
        Assert.Equal(("Gameplay", GlobalStatsManager.AllStages[1]), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, GlobalStatsManager.SelectedStage));
    }

    [Fact]
    public void APatrolBuildsARandomStageFromTheAreasPatrolDataAndOpensThePregameScreen()
    {
        FreshMenu();
        // Area 1 selects the patrol data at index 1.
        GlobalStatsManager.SelectArea(1);
        Click("patrolsButton");
        var patrols = Go("patrols").GetComponent<PatrolsScreen>();
        Click(F<Button>(patrols, "_patrolButton"));
        var data = GlobalStatsManager.GlobalCollections.PatrolDatas[1];
        var stage = GlobalStatsManager.SelectedStage;
        Assert.Same(data, GlobalStatsManager.SelectedPatrol);
        Assert.Equal((EGameMode.patrols, data.Stages[0].StageNameTag), (stage.GameMode, stage.StageNameTag));
        // The section count lies in the range SectionCount.x to SectionCount.y, truncated to ints.
        Assert.InRange(stage.LevelSections.Count, (int)data.SectionCount.x, (int)data.SectionCount.y);
        // Every chosen section must come from one of the patrol data's stages.
        Assert.All(stage.LevelSections, s => Assert.Contains(data.Stages, d => d.LevelSections.Contains(s)));
        Assert.Same(data.Loot, stage.StaticLoot);
        Assert.True(Go("pregame").activeSelf && !patrols.gameObject.activeSelf);
        // The pregame screen holds the same built stage object, not a copy.
        Assert.Same(stage, F<StageData>(Go("pregame").GetComponent<PregameScreenManager>(), "_selectedStage"));
    }

    [Fact]
    public void ChosenOptionsHoldInTheNextRunAndTakeEffectAtItsStart()
    {
        FreshMenu();
        var o = OpenOptions();
        F<Slider>(o, "_musicVolumeSlider").value = 0.3f;
        F<Slider>(o, "_sfxVolumeSlider").value = 0.6f;
        Step(o, "_languageSelectionCicleButton", 1);
        Step(o, "_controlModeSelectionCicleButton", 1);
        Click(F<Button>(o, "_applyChangesButton"));
        // Ends the run; the steps below rebuild what a new run would start from.
        EngineLoop.Quit();
        try
        {
            // The next run: FMOD's buses at their defaults, the save and the chosen culture read back from the data folder.
            RuntimeManager.GetBus("bus:/Music").setVolume(1f);
            RuntimeManager.GetBus("bus:/Sfx").setVolume(1f);
            // Culture and save are read back from disk, not kept from memory; LoadFromPrefs is
            // private and static, so it is found by reflection and invoked with a null target.
            RosettaStone.Reload();
            typeof(GlobalStatsManager).GetMethod("LoadFromPrefs", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Menu();
            // Rounded to 4 places first, because tuple equality compares exactly.
            Assert.Equal((0.3f, 0.6f), ((float)System.Math.Round(Bus("bus:/Music"), 4), (float)System.Math.Round(Bus("bus:/Sfx"), 4)));
            Assert.Equal(("zh", EJoystickType.Static), (RosettaStone.CurrentCulture, GlobalStatsManager.PlayerSave.SelectedJoystickType));
            o = OpenOptions();
            Assert.Equal(0.3f, F<Slider>(o, "_musicVolumeSlider").value, 4);
            var label = F<TextMeshLocalizer>(o, "_controlTextLocalizer");
            // The label must match its code as interpreted in the loaded culture, and must not be
            // "Fixed stick".
            Assert.Equal(RosettaStone.Interpret("ControlModeStatic"), label.GetComponent<TextMeshProUGUI>().text);
            Assert.NotEqual("Fixed stick", label.GetComponent<TextMeshProUGUI>().text);
        }
        finally
        {
            // Runs even when an assertion fails, so the "zh" culture does not leak into other
            // tests.
            RosettaStone.ChangeCulture("en");
        }
    }

    private static void OpenRifleInfo()
    {
        // Reads the gundex screen's private tile list and clicks the AssaultRifle tile, which
        // opens its info screen.
        var tiles = F<System.Collections.Generic.List<GundexDisplayElement>>(ResourceLoader.SceneObject("gundex"), "_gridElements");
        Click(tiles.Find(t => t.MyWeapon.Sheet.name == "AssaultRifle").GetComponent<Button>());
    }

    [Fact]
    public void TheAlphaOverlayShowsOncePerRunAndScreensPlayEachTutorialOncePerSave()
    {
        // The flag is static and outlives scene loads, so it is cleared here to make the overlay
        // show as at the start of a run.
        typeof(AlphaScreenManager).GetField("_screenDisplayed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        FreshMenu();
        Assert.True(Go("alpha").activeSelf);
        Click(F<Button>(Go("alpha").GetComponent<AlphaScreenManager>(), "_touchToContinueButton"));
        Assert.False(Go("alpha").activeSelf);
        Menu();
        // Reloading the menu in the same run does not bring the overlay back.
        Assert.False(Go("alpha").activeSelf);

        // The weapon info screen asks for the rank tutorial once a rank-up can be paid.
        GlobalStatsManager.ReceiveIngredient(0, 5);
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.SoftCurrency, 50);
        Click("gundexButton");
        var tutorials = Object.FindObjectOfType<TutorialController>();
        var ended = 0;
        // Counts how often the tutorial ends, so one close can be told from none or several.
        tutorials.OnEndTutorial.AddListener(() => ended++);
        OpenRifleInfo();
        // The first layout panel is where the tutorial shows.
        var panel = F<GameObject[]>(tutorials, "_layoutPanels")[0];
        Assert.True(panel.activeSelf);
        Assert.Equal("weaponRankTutorial", panel.GetComponentInChildren<TextMeshLocalizer>().TextCode);
        Click(panel.GetComponentInChildren<Button>());
        // Closing the panel ends the tutorial exactly once.
        Assert.Equal((false, 1), (panel.activeSelf, ended));
        Raise(new ChangeScreen { from = EMenuScreen.info, to = EMenuScreen.gundex });
        OpenRifleInfo();
        // Opening the same info screen again in this save does not repeat the tutorial.
        Assert.False(panel.activeSelf);
    }
}
