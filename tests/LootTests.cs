/*
 * Checks how loot is rolled, dropped and collected in a gameplay stage started by
 * GameplayTests.Start. Small helpers query the scene: Level and Actors find the stage's enemies
 * and chests, Dropped lists drops still lying in the scene, and Units and Amounts total ingredient
 * or currency entries in a loot list or in GlobalLootManager.CurrentCollectedLoot. Tests set state
 * directly on actors and player stats, advance frames with TestHost.Frames, then compare what was
 * rolled on the actors with what was collected or saved. DropAt spawns a single drop on the player
 * so one pick-up effect can be tested on its own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using Xunit;

public class LootTests
{
    /// <summary>
    /// Searched again on every access, so each test sees the LevelManager of the scene it has just
    /// loaded, not one cached from an earlier test.
    /// </summary>
    static LevelManager Level => Object.FindObjectOfType<LevelManager>();

    /// <summary>
    /// A new list on each call, enemies first and chests after, so indexes into it follow that
    /// order.
    /// </summary>
    static List<LootDropBehaviour> Actors => Level.AllEnemies.Concat(Level.AllChests).ToList();

    /// <summary>
    /// Only LootIngredient entries whose sheet has the given name count, and their Amount values
    /// are added; other loot kinds are ignored and no match gives 0.
    /// </summary>
    static int Units(IEnumerable<LootBase> loot, string ingredient) =>
        loot.OfType<LootIngredient>().Where(l => l.Sheet.name == ingredient).Sum(l => l.Amount);

    /// <summary>
    /// Lists the loot of every DropBehaviour still in the scene, so an empty result means every
    /// drop has been picked up or none has spawned yet.
    /// </summary>
    static List<LootBase> Dropped() => Object.FindObjectsOfType<DropBehaviour>().Select(d => d.LootBase).ToList();

    [Fact]
    public void StageLootIsSplitOverEnemiesAndChests()
    {
        GameplayTests.Start();
        var actors = Actors;
        Assert.Equal(7, actors.Count); // five enemies (the second section's turret among them) and two chests
        // even shares, the last actor also taking what they leave: the whole roll is handed out
        Assert.All(actors, a => Assert.InRange(a.Currencies[0], 20 / 7, 30 / 7 + 6));
        // The per-actor bounds above use integer division: 20 / 7 is 2 and 30 / 7 + 6 is 10, a
        // share of the lowest roll rounded down up to a share of the highest plus at most 6 left
        // over for the last actor. Here the totals over all actors must fall within the roll
        // itself.
        Assert.InRange(actors.Sum(a => a.Currencies[0]), 20, 30);
        Assert.InRange(actors.Sum(a => a.Currencies[1]), 30, 50);
        // Index 2 is never rolled onto stage actors here, so every actor holds zero of it.
        Assert.All(actors, a => Assert.Equal(0, a.Currencies[2]));
        var loot = actors.SelectMany(a => a.LootsToDrop).ToList();
        // Ingredient totals are summed across every actor's drop list, so these ranges bound the
        // whole stage, not one actor.
        Assert.InRange(Units(loot, "Scrap"), 3, 5);
        Assert.InRange(Units(loot, "Circuit"), 0, 2);
        Assert.All(loot.OfType<LootRecipe>(), r => Assert.Equal("Railgun", r.Weapon.name));
    }

    /// <summary>
    /// The scene object must be a GameObject or the cast throws; any TextMeshProUGUI under it whose
    /// text matches exactly is enough.
    /// </summary>
    static bool Shows(string id, string text) =>
        ((GameObject)ResourceLoader.SceneObject(id)).GetComponentsInChildren<TextMeshProUGUI>().Any(t => t.text == text);

    [Fact]
    public void DyingEnemyDropsLootThatIsPickedUpWithToasts()
    {
        var player = GameplayTests.Start();
        var enemy = GameplayTests.NearEnemy(player, new Vector3(1.5f, 0));
        var actor = enemy.GetComponent<LootDropBehaviour>();
        // Snapshots taken before the kill, so later comparisons use the amounts rolled onto this
        // enemy.
        var currencies = actor.Currencies.ToArray();
        var items = actor.LootsToDrop.ToList();
        var stats = GlobalStatsManager.PlayerStats;
        // Emptying ammo slot 1 makes the value checked after pick-up equal to exactly what the
        // kill's drops added, 15.
        stats.CurrentAmmo[1] = 0;
        GameplayTests.Kill(enemy);
        // Right after the kill exactly one drop lies in the scene, and it carries Allegiance; the
        // rest of the loot is checked only as collected.
        Assert.Equal(ECurrencyType.Allegiance, Assert.IsType<LootCurrency>(Dropped().Single()).CurrencyType);
        TestHost.Frames(90);

        var got = GlobalLootManager.CurrentCollectedLoot;
        Assert.Empty(Object.FindObjectsOfType<DropBehaviour>());
        // Currencies index 1 maps to SoftCurrency and index 0 to Allegiance; each must arrive as a
        // single collected entry with the full amount.
        Assert.Equal(currencies[1], got.OfType<LootCurrency>().Single(c => c.CurrencyType == ECurrencyType.SoftCurrency).Amount);
        Assert.Equal(currencies[0], got.OfType<LootCurrency>().Single(c => c.CurrencyType == ECurrencyType.Allegiance).Amount);
        Assert.All(items, i => Assert.Contains(i, got));
        Assert.Equal(15, stats.CurrentAmmo[1]);
        // The "bounty" toast shows the soft currency and the "rebel" toast the allegiance, each as
        // "+" and the amount.
        Assert.True(Shows("bounty", "+" + currencies[1]) && Shows("rebel", "+" + currencies[0]));

        // From half health the medkit must leave health at 80% of max, compared to 3 decimal
        // places.
        stats.Health = stats.MaxHealth / 2;
        var animator = player.GetComponentInChildren<Animator>();
        // Clearing the Hit trigger and recorded one-shots first means the checks below see only
        // what the medkit pick-up caused.
        animator.ResetTrigger("Hit");
        FMODUnity.RuntimeManager.OneShots.Clear();
        DropAt(player, new LootMedkit());
        TestHost.Frames(60);
        Assert.Equal(stats.MaxHealth * 0.8f, stats.Health, 3);
        // A heal is no hurt: no hurt sound, no hit reaction.
        Assert.DoesNotContain(FMODUnity.RuntimeManager.OneShots, p => p.EndsWith("/Hurt") || p.EndsWith("/Hit"));
        Assert.False(animator.IsTriggerSet("Hit"));
        // By now the currency toast shown for the kill has been hidden again.
        Assert.False(((GameObject)ResourceLoader.SceneObject("bounty")).activeSelf);

        // Ammo kinds share one toast: one kind's timer hides it, the other kind's next pick-up shows it again.
        DropAt(player, new LootAmmo(EAmmoType.medium, 15));
        // Trace: medium at frame 0, heavy at 60, heavy again at 110, checked at 140; the medium
        // toast's timer hiding it must not keep the second heavy pick-up from showing it.
        TestHost.Frames(60);
        DropAt(player, new LootAmmo(EAmmoType.heavy, 15));
        TestHost.Frames(50);
        DropAt(player, new LootAmmo(EAmmoType.heavy, 15));
        TestHost.Frames(30);
        // Passing true finds the toast even when its object is inactive, so the activeSelf check
        // below can fail cleanly instead of the lookup returning null.
        var toast = player.GetComponentInChildren<GameplatLootDisplay>(true);
        Assert.True(toast.gameObject.activeSelf);
        // "+30" is the two heavy pick-ups of 15 added together in the one toast.
        Assert.Contains(toast.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "+30");
    }

    /// <summary>
    /// Spawns the global drop prefab on the player with the given loot and starts it; the pick-up
    /// itself happens over the frames the caller advances.
    /// </summary>
    static void DropAt(Component player, LootBase loot)
    {
        var drop = Object.Instantiate(GlobalLootManager.DropObjectModel, player.transform.position, Quaternion.identity).GetComponent<DropBehaviour>();
        drop.SetLootBase(loot);
        drop.StartDrop();
    }

    /// <summary>
    /// One entry per collected currency drop, not a sum, so a chest that drops in chunks yields
    /// several values.
    /// </summary>
    static List<int> Amounts(ECurrencyType type) =>
        GlobalLootManager.CurrentCollectedLoot.OfType<LootCurrency>().Where(c => c.CurrencyType == type).Select(c => c.Amount).ToList();

    [Fact]
    public void HoldingByAChestOpensItAndItDropsItsLootInChunks()
    {
        var player = GameplayTests.Start();
        var chest = Level.AllChests[0];
        // Sets index 1, the soft currency, to 120 so the chunked drop below has a known total.
        chest.SetCurrency(1, 120);
        player.transform.position = chest.transform.position;
        // After 15 frames standing on the chest the hold indicator is only partly filled and
        // nothing has dropped yet.
        TestHost.Frames(15);
        var indicator = Object.FindObjectOfType<InteractionCanvas>().GetComponentsInChildren<UnityEngine.UI.Image>().Single();
        Assert.InRange(indicator.fillAmount, 0.3f, 0.7f);
        Assert.Empty(Dropped());
        // At 35 frames in total the hold is complete and the chest's interaction object has been
        // switched off.
        TestHost.Frames(20);
        Assert.False(chest.GetComponentInChildren<InteractionBehaviour>(true).gameObject.activeSelf);
        TestHost.Frames(90);
        // 120 is paid out in chunks of at most 50: 50, 50 and 20; sorting descending makes the
        // check independent of pick-up order.
        Assert.Equal(new[] { 50, 50, 20 }, Amounts(ECurrencyType.SoftCurrency).OrderDescending());
        Assert.All(chest.LootsToDrop, i => Assert.Contains(i, GlobalLootManager.CurrentCollectedLoot));
    }

    [Fact]
    public void EndChestDropsTheEndLootThatIsKeptAfterTheRun()
    {
        var player = GameplayTests.Start();
        // Sorting by the parent's x position puts the sections in play order, left to right.
        var sections = Object.FindObjectsOfType<SectionManager>(true).OrderBy(s => s.transform.parent.position.x).ToArray();
        sections[0].Enemies.ForEach(GameplayTests.Kill);
        TestHost.Frames(1);
        GameplayTests.EnterPortal(player);
        sections[1].Enemies.ForEach(GameplayTests.Kill);
        TestHost.Frames(10);
        var chest = Object.FindObjectsOfType<LootDropBehaviour>().Single(c => c.name.StartsWith("EndChest"));
        // The end chest holds fixed amounts: 50 Allegiance, 100 SoftCurrency and 0 of index 2.
        Assert.Equal(new[] { 50, 100, 0 }, chest.Currencies);
        Assert.InRange(Units(chest.LootsToDrop, "Circuit"), 2, 3);
        Assert.InRange(Units(chest.LootsToDrop, "FireCore"), 0, 1);

        var save = GlobalStatsManager.PlayerSave;
        var before = new[] { ECurrencyType.Allegiance, ECurrencyType.SoftCurrency, ECurrencyType.HardCurrency }.Select(save.GetCurrencyValue).ToArray();
        before[0] -= Amounts(ECurrencyType.Allegiance).Sum();
        player.transform.position = chest.transform.position;
        TestHost.Frames(200);
        var soft = Amounts(ECurrencyType.SoftCurrency).Sum();
        var hard = Amounts(ECurrencyType.HardCurrency).Sum();
        var allegiance = Amounts(ECurrencyType.Allegiance).Sum();
        // Greater-or-equal because the earlier kills also added currency to the collected list.
        Assert.True(soft >= 100 && allegiance >= 50, $"{soft} {allegiance}");
        Assert.Equal(before[0] + allegiance, save.GetCurrencyValue(ECurrencyType.Allegiance));
        // Soft currency is still only collected, not yet in the save, until OperateCurrentLoot
        // runs.
        Assert.Equal(before[1], save.GetCurrencyValue(ECurrencyType.SoftCurrency));

        // Moves the collected loot into the save and empties the list, so soft and hard currency
        // reach the save only now.
        GlobalLootManager.OperateCurrentLoot();
        Assert.Empty(GlobalLootManager.CurrentCollectedLoot);
        Assert.Equal(before[0] + allegiance, save.GetCurrencyValue(ECurrencyType.Allegiance));
        Assert.Equal(before[1] + soft, save.GetCurrencyValue(ECurrencyType.SoftCurrency));
        Assert.Equal(before[2] + hard, save.GetCurrencyValue(ECurrencyType.HardCurrency));
    }

    [Fact]
    public void AmmoDropsByNeedAndRecipesOnlyForLockedWeapons()
    {
        GameplayTests.Start();
        var manager = Object.FindObjectOfType<LevelLootManager>();
        // With ammo as it starts, nothing is needed, so nothing is offered.
        Assert.Empty(manager.GetAmmoAndMedkitToDrop());
        for (int i = 0; i < 3; i++) GlobalStatsManager.PlayerStats.CurrentAmmo[i] = 0;
        // All three slots empty gives one LootAmmo per slot.
        Assert.Equal(3, manager.GetAmmoAndMedkitToDrop().OfType<LootAmmo>().Count());

        var chest = Level.AllChests[1];
        chest.LootsToDrop.Clear();
        var sheets = CollectionsCache.WeaponSheetCollection.Weapons;
        chest.AddWeaponToDrop(sheets.First(w => w.name == "Pistol"), 1);
        // The Pistol adds nothing while the Railgun adds a recipe, which is the locked-weapon rule
        // the test name states.
        Assert.Empty(chest.LootsToDrop);
        chest.AddWeaponToDrop(sheets.First(w => w.name == "Railgun"), 1);
        Assert.Single(chest.LootsToDrop.OfType<LootRecipe>());
    }
}
