/*
 * Drives whole runs from a fresh save to their end and checks what the player sees and keeps: the
 * win and lost screens and their timing, music, localized titles, analytics lines in
 * Debug.History, banked loot, the area unlock and the cutscene's return to MainMenu. Play prepares
 * a run in a fixed order (new save, stage load, one frame, pickups, log cleared), so log
 * assertions see only what follows the setup. Until steps frames and returns Time.time once its
 * condition holds, which lets tests measure the gaps between events. GameEnd and WinNow listen for
 * or raise router messages to reach the end screen.
 */
using System;
using System.Linq;
using Frictionless;
using FMODUnity;
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

public class EndOfRunTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Damage used wherever a test needs a character dead; the death test repeats it every frame
    /// until Stats.Dead is set rather than counting on a single hit.
    /// </summary>
    static readonly DamageInfo Lethal = new DamageInfo(100000, 0, false, false, 1, 0, 0, false, EElement.Fire, 0);
    static IngredientSheet Scrap => Resources.Load<IngredientSheet>("Ingredients/Scrap");
    static WeaponSheet Laser => Resources.Load<WeaponSheet>("Weapons/Sheets/LaserBeam");
    /// <summary>
    /// First throws when the save lists no runtime weapon with this sheet, so the weapon must
    /// already be in RuntimeWeapons.
    /// </summary>
    static int Recipes(WeaponSheet w) => GlobalStatsManager.PlayerSave.RuntimeWeapons.First(r => r.Sheet == w).RecipeCount;
    static int Soft => GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.SoftCurrency);

    /// <summary>Runs frames until done; returns the game time then.</summary>
    static float Until(Func<bool> done, int frames = 600)
    {
        // The condition is tested before each frame, so one that already holds costs no frames;
        // once the frame limit (600 by default) is used up, the Assert fails the test instead of
        // returning a time at which the condition never held.
        for (int i = 0; i < frames && !done(); i++) TestHost.Frames(1);
        Assert.True(done());
        return Time.time;
    }

    /// <summary>A fresh save, then the stage started as the pregame screen does, and the run's pickups.</summary>
    static CharacterDataController Play(StageData stage, params LootBase[] pickups)
    {
        GlobalStatsManager.GenerateNewSaveData();
        LoadingManager.GoToGameplay(stage);
        TestHost.Frames(1);
        foreach (var loot in pickups) GlobalLootManager.GetItem(loot);
        // Cleared after the pickups, so lines written while loading the stage or granting them do
        // not reach the test's log assertions.
        Debug.History.Clear();
        return GameplaySceneInitializer.Instance.PlayerData;
    }

    /// <summary>Records when OnGameEnd is raised.</summary>
    static Func<float> GameEnd()
    {
        // -1 means not raised yet; the handler closes over at, so the returned function reports
        // the latest time and callers test ended() >= 0.
        float at = -1;
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.OnGameEnd>(_ => at = Time.time);
        return () => at;
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so the button must be showing; onClick.Invoke
    /// fires the listeners without checking interactable.
    /// </summary>
    static void Click(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();

    [Fact]
    public void WinThroughThePortalsShowsOneEndScreenAndConfirmBanksTheLoot()
    {
        var player = Play(GlobalStatsManager.AllStages[0], new LootIngredient(Scrap, 3), new LootRecipe(Laser, 2), new LootCurrency(ECurrencyType.HardCurrency, 4));
        // Baselines are taken after the pickups are granted, and the expected totals below add all
        // of CurrentCollectedLoot, so the pickups are counted through that list.
        int scrap = GlobalStatsManager.GetIngredientAmount(Scrap), laser = Recipes(Laser), soft = Soft;
        var ended = GameEnd();
        // Sections are cleared in order of their parent's x; each pass waits for the section's
        // enemies to become active, kills them, waits for the portal at that section's spawn point
        // and stands the player on it.
        foreach (var section in Object.FindObjectsOfType<SectionManager>().OrderBy(s => s.transform.parent.position.x))
        {
            Until(() => section.Enemies.All(e => e.gameObject.activeInHierarchy));
            TestHost.Frames(5);
            foreach (var enemy in section.Enemies) enemy.Stats.TakeDamage(Lethal, enemy.transform.position, Vector2.right);
            // The true argument also finds the portal while it is inactive, so the wait below can
            // watch it appear.
            var portal = Object.FindObjectOfType<PortalController>(true).transform;
            Until(() => portal.gameObject.activeInHierarchy && portal.position == (Vector3)section.PortalSpawnPosition);
            player.transform.position = portal.position;
        }
        Until(() => ended() >= 0);
        Assert.Contains(Debug.History, l => l.Contains("LevelSuccess level:0 mode:story"));
        float shown = Until(() => Object.FindObjectOfType<EndgameScreenManager>() != null);
        // The end screen must open about one second after OnGameEnd; the 0.99 to 1.05 window
        // leaves room for frame steps.
        Assert.InRange(shown - ended(), 0.99f, 1.05f);
        TestHost.Frames(2);
        Assert.Single(Object.FindObjectsOfType<EndgameScreenManager>());
        Assert.Contains(RuntimeManager.Playing, e => e.Path == SoundConfiguration.VictoryMusic && e.IsPlaying);
        Assert.Contains(Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.text == RosettaStone.Interpret("AreaSecured"));
        Assert.DoesNotContain(Debug.History, l => l.Contains("LevelFail"));

        // The run's own drops come on top of the pickups above.
        var loot = GlobalLootManager.CurrentCollectedLoot;
        // One LootDisplay per collected ingredient or recipe; currency entries are left out of the
        // expected count.
        Assert.Equal(loot.Count(l => l is LootIngredient || l is LootRecipe), Object.FindObjectsOfType<LootDisplay>().Length);
        scrap += loot.OfType<LootIngredient>().Where(l => l.Sheet == Scrap).Sum(l => l.Amount);
        laser += loot.OfType<LootRecipe>().Where(l => l.Weapon == Laser).Sum(l => l.Count);
        soft += loot.OfType<LootCurrency>().Where(c => c.CurrencyType == ECurrencyType.SoftCurrency).Sum(c => c.Amount);
        Click("Confirm");
        Assert.Equal("MainMenu", Scene);
        // Confirm must bank exactly the baseline plus the collected scrap, laser recipes and soft
        // currency, all three compared in one tuple.
        Assert.Equal((scrap, laser, soft), (GlobalStatsManager.GetIngredientAmount(Scrap), Recipes(Laser), Soft));
        Assert.Empty(GlobalLootManager.CurrentCollectedLoot);
    }

    [Theory]
    [InlineData("BackToMenu")]
    [InlineData("TryAgain")]
    public void DeathShowsTheLostScreenAndEitherButtonKeepsTheLoot(string button)
    {
        var player = Play(GlobalStatsManager.AllStages[0], new LootIngredient(Scrap, 2));
        int scrap = GlobalStatsManager.GetIngredientAmount(Scrap);
        float finished = -1;
        player.Stats.OnFinishDeathAnimation.AddListener(() => finished = Time.time);
        // Damage is applied on every frame until Dead is set, and died is the time of the frame
        // that reported the death.
        float died = Until(() =>
        {
            player.Stats.TakeDamage(Lethal, player.transform.position, Vector2.right);
            return player.Stats.Dead;
        });
        float shown = Until(() => Object.FindObjectOfType<EndGamePlayerLostScreen>() != null);
        // Expected timeline: the death animation ends about 2 seconds after death and the lost
        // screen opens about 3 seconds after that, about 5 seconds in all.
        Assert.InRange(finished - died, 1.99f, 2.05f);
        Assert.InRange(shown - finished, 2.99f, 3.05f);
        TestHost.Frames(2);
        Assert.Single(Object.FindObjectsOfType<EndGamePlayerLostScreen>());
        Assert.Contains(RuntimeManager.Playing, e => e.Path == SoundConfiguration.DefeatMusic && e.IsPlaying);
        Assert.Contains(Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.text == RosettaStone.Interpret("MissionFailed"));
        Assert.Contains(Debug.History, l => l.Contains("LevelFail level:0 mode:story"));

        Click(button);
        Assert.Equal("MainMenu", Scene);
        // Both buttons must keep the 2 scrap granted at the start of the run.
        Assert.Equal(scrap + 2, GlobalStatsManager.GetIngredientAmount(Scrap));
    }

    /// <summary>Wins at once as the level's last portal does: AllEnemiesDefeated, then the end screen.</summary>
    static EndgameScreenManager WinNow()
    {
        // Raising AllEnemiesDefeated straight on the router skips clearing the sections; the
        // caller gets the end screen one frame after it first appears.
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.AllEnemiesDefeated());
        Until(() => Object.FindObjectOfType<EndgameScreenManager>() != null);
        TestHost.Frames(1);
        return Object.FindObjectOfType<EndgameScreenManager>();
    }

    static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.name == name).text;

    [Fact]
    public void CountUpWaitsForTheLongerCountAndAClickSkipsIt()
    {
        LootBase[] Run() => new LootBase[] { new LootIngredient(Scrap, 1), new LootCurrency(ECurrencyType.SoftCurrency, 40), new LootCurrency(ECurrencyType.HardCurrency, 2), new LootCurrency(ECurrencyType.Allegiance, 5) };
        Play(GlobalStatsManager.AllStages[0], Run());
        WinNow();
        // Only the single ingredient gets a LootDisplay, so Single finds it; the test watches its
        // Icon child to see when the count-up is over.
        var icon = Object.FindObjectsOfType<LootDisplay>().Single().transform.Find("Icon").gameObject;
        // Hard currency (2) finishes counting before soft currency (40); the icon must stay hidden
        // on every frame until the soft count reaches 40 and then appear within 30 frames.
        Until(() => Text("Hard") == "2");
        while (Text("Soft") != "40")
        {
            Assert.False(icon.activeSelf);
            TestHost.Frames(1);
        }
        Until(() => icon.activeSelf, 30);

        Play(GlobalStatsManager.AllStages[0], Run());
        var bar = WinNow().GetComponentInChildren<Slider>();
        // A mouse press held for one frame and released skips the count-up: the icon must show
        // within 15 frames with every total already final.
        Input.SetMouseButton(0, true);
        TestHost.Frames(1);
        Input.SetMouseButton(0, false);
        icon = Object.FindObjectsOfType<LootDisplay>().Single().transform.Find("Icon").gameObject;
        Until(() => icon.activeSelf, 15);
        Assert.Equal(("40", "2", "5"), (Text("Soft"), Text("Hard"), Text("Earned")));
        Assert.True(bar.value > 0);
    }

    [Fact]
    public void AnalyticsReportNoFailureOnAPatrolWinOrOnALossOfAClearedStage()
    {
        // A patrol is won: its level id is an area, and a win is never a failure.
        GlobalStatsManager.GenerateNewSaveData();
        TestHost.Load("MainMenu");
        Object.FindObjectOfType<PatrolsScreen>(true).GoToPatrol();
        TestHost.Frames(1);
        Click("playButton");
        TestHost.Frames(1);
        Assert.Equal(EGameMode.patrols, GlobalStatsManager.SelectedStage.GameMode);
        Debug.History.Clear();
        WinNow();
        Assert.DoesNotContain(Debug.History, l => l.Contains("LevelFail"));

        // A stage already cleared is lost: not a first failure.
        GlobalStatsManager.GenerateNewSaveData();
        GlobalStatsManager.SelectedStage = GlobalStatsManager.AllStages[0];
        // Stage 0 is marked completed before this run, so losing it must write no analytics line
        // at all; the log was cleared just before the loss.
        GlobalStatsManager.LevelCompleted();
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[0]);
        TestHost.Frames(1);
        Debug.History.Clear();
        var player = GameplaySceneInitializer.Instance.PlayerData;
        player.Stats.TakeDamage(Lethal, player.transform.position, Vector2.right);
        Until(() => Object.FindObjectOfType<EndGamePlayerLostScreen>() != null);
        Assert.DoesNotContain(Debug.History, l => l.Contains("[Analytics]"));
    }

    [Fact]
    public void OnlyABossWinOpensTheNextAreaOnTheMap()
    {
        GlobalStatsManager.GenerateNewSaveData();
        GlobalStatsManager.SelectArea(0);
        // The unlock is checked on the id of area 1 while area 0 is selected; stage 10 is played
        // for both the loss and the win.
        int next = GlobalStatsManager.AllAreas[1].AreaID;
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[10]);
        TestHost.Frames(1);
        var player = GameplaySceneInitializer.Instance.PlayerData;
        player.Stats.TakeDamage(Lethal, player.transform.position, Vector2.right);
        Until(() => Object.FindObjectOfType<EndGamePlayerLostScreen>() != null);
        TestHost.Frames(2);
        Click("BackToMenu");
        Assert.False(GlobalStatsManager.GetAreaUnlocked(next));

        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[10]);
        TestHost.Frames(1);
        WinNow();
        Click("Confirm");
        // Only the win followed by Confirm unlocks the next area, and selecting area 1 on the
        // level screen then makes it the current area.
        Assert.True(GlobalStatsManager.GetAreaUnlocked(next));
        Object.FindObjectOfType<LevelScreenController>(true).SelectArea(1);
        Assert.Equal(1, GlobalStatsManager.GetCurrentAreaId());
    }

    [Fact]
    public void CutscenePlaysMusicAndSubtitlesThenReturnsToMenu()
    {
        TestHost.Load("Cutscene", 2);
        Assert.Contains(RuntimeManager.Playing, e => e.Path == "event:/Music/Cutscene" && e.IsPlaying);
        var text = Object.FindObjectOfType<TextMeshLocalizer>().GetComponent<TextMeshProUGUI>();
        Assert.Equal(RosettaStone.Interpret("Subtitle1"), text.text);
        // The cutscene's animation keys the subtitle index: the next lines follow in turn.
        Until(() => text.text == RosettaStone.Interpret("Subtitle2"), 100);
        Until(() => text.text == RosettaStone.Interpret("Subtitle3"), 100);
        // The scene must still be Cutscene after 50 more frames and MainMenu within 10 after that.
        TestHost.Frames(50);
        Assert.Equal("Cutscene", Scene);
        TestHost.Frames(10);
        Assert.Equal("MainMenu", Scene);

        TestHost.Load("Cutscene", 2);
        Input.SetMouseButton(0, true);
        TestHost.Frames(1);
        Input.SetMouseButton(0, false);
        Assert.Equal("MainMenu", Scene);
    }
}
