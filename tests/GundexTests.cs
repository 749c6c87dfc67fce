/*
 * Drives the gundex, weapon info and craft screens of the MainMenu scene by clicks. Start writes a
 * fresh save with the requested scrap, circuits, fire cores, soft currency and railgun recipes,
 * loads MainMenu and raises ChangeScreen from main to gundex; tests then switch tabs, press tiles
 * and buttons, and read the screens' private fields by name through F. The checks cover tile
 * backgrounds and tab badges, locked and crafted weapon info, crafting, rank-ups and trait-ups
 * with their costs and allegiance rewards, analytics lines, the saved file, and the trait and rank
 * caps.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Frictionless;
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Gundex, weapon info and craft screens of the MainMenu scene, driven by clicks.</summary>
public class GundexTests
{
    /// <summary>
    /// Screens are looked up by key on each access and cast, so a key bound to another type throws
    /// InvalidCastException.
    /// </summary>
    private static GundexScreenManager Gundex => (GundexScreenManager)ResourceLoader.SceneObject("gundex");
    private static WeaponInfoScreenManager Info => (WeaponInfoScreenManager)ResourceLoader.SceneObject("weaponInfo");
    private static CraftScreenManager Craft => (CraftScreenManager)ResourceLoader.SceneObject("craft");
    private static RuntimeWeapon Weapon(string name) => GlobalStatsManager.GetWeapon(name);
    private static Sprite Sprite(string path) => Resources.Load<Sprite>("Sprites/" + path);
    /// <summary>
    /// Looks up the save's material entry by ingredient id; the tests read only ids 0 to 2, the ids
    /// Start grants.
    /// </summary>
    private static int Held(int ingredient) => GlobalStatsManager.PlayerSave.Materials.Find(m => m.Ingredient.Id == ingredient).Amount;
    private static int Currency(ECurrencyType type) => GlobalStatsManager.PlayerSave.GetCurrencyValue(type);
    private static bool Played(ETutorialKey key) => GlobalStatsManager.PlayerSave.Tutorials.Contains((int)key);

    /// <summary>
    /// Reads an instance field of any visibility by its exact name; a misspelt name makes GetField
    /// return null and GetValue throw, and a wrong T fails the cast.
    /// </summary>
    private static T F<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    private static string Text(object o, string field) => F<TextMeshProUGUI>(o, field).text;

    /// <summary>A pointer click (honours interactable), then a frame.</summary>
    private static void Click(Button button)
    {
        // This route, unlike onClick.Invoke, lets the tests show that a disabled button does
        // nothing.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        TestHost.Frames(1);
    }

    private static void ChangeScreen(EMenuScreen from, EMenuScreen to)
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.ChangeScreen { from = from, to = to });
        TestHost.Frames(1);
    }

    /// <summary>A new save holding the crafting materials asked for, the MainMenu scene, and the gundex opened from the main screen.</summary>
    private static void Start(int scrap = 0, int circuits = 0, int soft = 0, int railgunRecipes = 0, int fireCores = 0)
    {
        GlobalStatsManager.GenerateNewSaveData();
        // Ingredient ids 0, 1 and 2 take the scrap, circuit and fire core counts; Held reads them
        // back by the same ids.
        GlobalStatsManager.ReceiveIngredient(0, scrap);
        GlobalStatsManager.ReceiveIngredient(1, circuits);
        GlobalStatsManager.ReceiveIngredient(2, fireCores);
        GlobalStatsManager.ReceiveCurrency(ECurrencyType.SoftCurrency, soft);
        GlobalStatsManager.ReceiveWeaponRecipe(Weapon("Railgun").Sheet, railgunRecipes);
        TestHost.Load("MainMenu");
        ChangeScreen(EMenuScreen.main, EMenuScreen.gundex);
    }

    /// <summary>
    /// Tests call this after RankUp, before reading a tile's background again.
    /// </summary>
    private static void Reopen()
    {
        ChangeScreen(EMenuScreen.gundex, EMenuScreen.main);
        ChangeScreen(EMenuScreen.main, EMenuScreen.gundex);
    }

    /// <summary>
    /// Single throws unless exactly one visible tile shows this weapon, so the weapon's tab must be
    /// open.
    /// </summary>
    private static GundexDisplayElement Tile(string weapon) =>
        Object.FindObjectsOfType<GundexDisplayElement>().Single(e => e.MyWeapon.Sheet.name == weapon);

    private static Sprite Background(string weapon) => F<Image>(Tile(weapon), "_backgroundImage").sprite;

    private static void OpenInfo(string weapon)
    {
        // The tab index is the weapon type's enum value, so the right tab is open before the tile
        // is clicked.
        Click(F<Button[]>(Gundex, "_tabButtons")[(int)Weapon(weapon).Sheet.WeaponType]);
        Click(Tile(weapon).GetComponent<Button>());
    }

    private static Button Upgrade => F<Button>(Info, "_upgradeButton");
    private static Button CraftButton => F<Button>(Craft, "_craftButton");
    private static Button TraitButton(int i) => F<StatUpgradeButton[]>(Info, "_statUpgradeButtons")[i].GetComponent<Button>();
    private static string Stat(int i) => Text(F<WeaponStatDisplay[]>(Info, "_weaponStats")[i], "_statValue");
    private static bool Badge(NotificatioController n) => F<GameObject>(n, "_badge").activeSelf;

    private static int _log;
    /// <summary>
    /// Only lines written after _log are checked, so exceptions logged by earlier tests do not fail
    /// this one.
    /// </summary>
    private static void NoExceptionsSince() => Assert.DoesNotContain(Debug.History.Skip(_log), l => l.StartsWith("[Exception]"));

    [Fact]
    public void GundexTilesShowEachWeaponsStateAndOpenItsInfo()
    {
        _log = Debug.History.Count;
        Start();
        var tabs = F<Button[]>(Gundex, "_tabButtons");
        var badges = F<NotificatioController[]>(Gundex, "_tabNotifications");
        Assert.True(Gundex.isActiveAndEnabled);
        // The open tab is the non-interactable one: tab 0 at first, tab 1 after it is clicked
        // below.
        Assert.Equal(new[] { false, true, true }, tabs.Select(t => t.interactable));
        Assert.Same(Sprite("Gundex/Valid"), Background("AssaultRifle"));
        Assert.Same(Sprite("Gundex/Locked"), Background("Railgun"));
        Assert.All(badges, b => Assert.False(Badge(b)));

        // With 5 scrap, 1 circuit, 100 soft and 2 railgun recipes the rifle is upgradeable, the
        // railgun craftable, and every tab shows a badge.
        Start(scrap: 5, circuits: 1, soft: 100, railgunRecipes: 2);
        tabs = F<Button[]>(Gundex, "_tabButtons");
        badges = F<NotificatioController[]>(Gundex, "_tabNotifications");
        Assert.Same(Sprite("Gundex/Upgradeable"), Background("AssaultRifle"));
        Assert.Same(Sprite("Gundex/Craftable"), Background("Railgun"));
        Assert.All(badges, b => Assert.True(Badge(b)));

        Click(tabs[1]);
        Assert.Equal(new[] { true, false, true }, tabs.Select(t => t.interactable));
        // Tab 1 lists exactly the LaserBeam and Shotgun tiles, sorted by name for a stable
        // comparison.
        Assert.Equal(new[] { "LaserBeam", "Shotgun" },
            Object.FindObjectsOfType<GundexDisplayElement>().Select(e => e.MyWeapon.Sheet.name).OrderBy(n => n));

        // At rank 1 the tile asks for the rank-2 recipe, which this save cannot pay.
        Weapon("AssaultRifle").RankUp();
        Click(tabs[0]);
        Assert.Same(Sprite("Gundex/Valid"), Background("AssaultRifle"));
        // After two more RankUp calls, rank 3, the tile shows Maxed once the gundex is reopened.
        Weapon("AssaultRifle").RankUp();
        Weapon("AssaultRifle").RankUp();
        Reopen();
        Assert.Same(Sprite("Gundex/Maxed"), Background("AssaultRifle"));

        Click(Tile("Railgun").GetComponent<Button>());
        // Clicking the locked railgun's tile selects it and opens the info screen with the button
        // reading Craft.
        Assert.Same(Weapon("Railgun"), Gundex.SelectedWeapon);
        Assert.True(Info.isActiveAndEnabled);
        Assert.Equal("Craft", F<TextMeshLocalizer>(Info, "_upgradeButtonText").TextCode);
        NoExceptionsSince();
    }

    [Fact]
    public void WeaponInfoShowsCraftedAndLockedWeaponsAndReturnsToTheGundex()
    {
        _log = Debug.History.Count;
        Start(railgunRecipes: 1);
        OpenInfo("Railgun");
        // With one recipe the railgun shows as locked: a hidden name, ??? stats, no trait buttons,
        // and an upgrade button that is visible but disabled, so clicking it opens no craft
        // screen.
        Assert.Equal("WEAPONLOCKEDNAME", F<TextMeshLocalizer>(Info, "_weaponNameText").TextCode);
        Assert.Equal("???", Stat(0));
        Assert.False(TraitButton(0).gameObject.activeSelf);
        Assert.True(Upgrade.gameObject.activeSelf);
        Assert.False(Upgrade.interactable);
        Click(Upgrade);
        Assert.False(Craft.gameObject.activeSelf);

        Click(F<Button>(Info, "_returnButton"));
        Assert.False(Info.gameObject.activeSelf);
        Assert.True(Gundex.isActiveAndEnabled);
        // A second recipe received while the gundex is open enables the button once the tile is
        // clicked again.
        GlobalStatsManager.ReceiveWeaponRecipe(Weapon("Railgun").Sheet, 1);
        Click(Tile("Railgun").GetComponent<Button>());
        Assert.True(Upgrade.interactable);

        OpenInfo("AssaultRifle");
        var sheet = Weapon("AssaultRifle").Sheet;
        Assert.Equal(sheet.NameTag, F<TextMeshLocalizer>(Info, "_weaponNameText").TextCode);
        Assert.Equal(sheet.Element.ToString(), F<TextMeshLocalizer>(Info, "_weaponElementText").TextCode);
        Assert.Equal("primary", F<TextMeshLocalizer>(Info, "_weaponClassText").TextCode);
        Assert.Equal(RosettaStone.Interpret(sheet.AmmoType.ToString()), Text(Info, "_weaponAmmoText"));
        Assert.Same(Sprite("Ranks/Rank0"), F<Image>(Info, "_rankStarsImage").sprite);
        // Rank-0 rifle stats as displayed: 12, 400 and 85%; the first is BaseDamage, which the
        // rank-up and trait tests raise from 12.
        Assert.Equal(new[] { "12", "400", "85%" }, new[] { Stat(0), Stat(1), Stat(2) });
        // Rank 0 allows 5 trait points; later tests show 10 at rank 1 and 20 at rank 3.
        Assert.Equal("0/5", Text(Info, "_traitPoints"));
        Assert.All(Enumerable.Range(0, 4), i => Assert.True(TraitButton(i).gameObject.activeSelf));
        Assert.Equal("Upgrade", F<TextMeshLocalizer>(Info, "_upgradeButtonText").TextCode);
        NoExceptionsSince();
    }

    [Fact]
    public void CraftingConsumesTheRecipeAwardsAllegianceAndSaves()
    {
        _log = Debug.History.Count;
        Start(scrap: 5, circuits: 1, soft: 100, railgunRecipes: 2);
        OpenInfo("Railgun");
        Click(Upgrade);
        var recipe = F<RecipeDisplayManager>(Craft, "_recipeDisplayManager");
        Assert.True(Craft.isActiveAndEnabled);
        // The recipe needs 5 scrap, 1 circuit and 100 soft, all held here, and crafting is worth
        // 120 allegiance.
        Assert.Equal(new[] { "5/5", "1/1" }, F<TextMeshProUGUI[]>(recipe, "_ingredientText").Select(t => t.text));
        Assert.Equal("100/100", Text(recipe, "_softCurrencyText"));
        Assert.Equal("120", Text(Craft, "_rebelPtsText"));
        Assert.True(CraftButton.interactable);

        Click(CraftButton);
        Assert.True(Weapon("Railgun").Crafted);
        // Crafting spends all of it and adds 120 allegiance; the ppd.rhr file in
        // persistentDataPath must already hold the crafted flag and the 120.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Held(0), Held(1), Currency(ECurrencyType.SoftCurrency) });
        Assert.Equal(120, Currency(ECurrencyType.Allegiance));
        Assert.False(Craft.gameObject.activeSelf);
        Assert.Contains("[Analytics] CraftWeapon weapon:Railgun stage:1", Debug.History.Skip(_log));
        Assert.Same(Sprite("Gundex/Valid"), Background("Railgun"));
        var save = JsonUtility.FromJson<PlayerSave>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "ppd.rhr")));
        Assert.True(save.RuntimeWeapons.Find(w => w.Sheet.name == "Railgun").Crafted);
        Assert.Equal(120, save.GetCurrencyValue(ECurrencyType.Allegiance));

        var bar = (AllegianceBarTooltip)ResourceLoader.SceneObject("allegianceBar");
        // Bar timeline after crafting: hidden at frame 45, shown by frame 125 with 100/100 for the
        // 120 earned, hidden again by frame 155, with the rebel rank tutorial marked played.
        TestHost.Frames(45);
        Assert.Equal("Railgun", F<TextMeshLocalizer>(Info, "_weaponNameText").TextCode);
        Assert.False(F<GameObject>(bar, "_container").activeSelf);
        TestHost.Frames(80);
        Assert.True(F<GameObject>(bar, "_container").activeSelf);
        Assert.Equal("100/100", Text(bar, "_finalValue"));
        TestHost.Frames(30);
        Assert.False(F<GameObject>(bar, "_container").activeSelf);
        Assert.True(Played(ETutorialKey.rebelRank));
        NoExceptionsSince();
    }

    [Fact]
    public void RankUpRaisesTheRankAndTheStats()
    {
        _log = Debug.History.Count;
        // 5 scrap and 50 soft pay for the first rank-up, which the info screen flags with a badge
        // and which is worth 30 allegiance.
        Start(scrap: 5, soft: 50);
        OpenInfo("AssaultRifle");
        Assert.True(Played(ETutorialKey.weaponRank));
        Assert.True(Badge(F<NotificatioController>(Info, "_craftNotification")));
        Click(Upgrade);
        Assert.True(F<GameObject>(Craft, "_rankUpGO").activeSelf);
        Assert.Equal("RankUp", F<TextMeshLocalizer>(Craft, "_buttonText").TextCode);
        Assert.Equal("30", Text(Craft, "_rebelPtsText"));

        Click(CraftButton);
        var rifle = Weapon("AssaultRifle");
        Assert.Equal(1, rifle.Rank);
        // BaseDamage goes from 12 to 15 at rank 1: 12 × 1.25 = 15, the same per-rank factor the
        // rank-cap test uses.
        Assert.Equal(15f, rifle.GetStatValue(EWeaponTrait.BaseDamage));
        Assert.Equal("15", Stat(0));
        Assert.Same(Sprite("Ranks/Rank1"), F<Image>(Info, "_rankStarsImage").sprite);
        Assert.Equal("0/10", Text(Info, "_traitPoints"));
        Assert.Equal(new[] { 0, 0, 30 }, new[] { Held(0), Currency(ECurrencyType.SoftCurrency), Currency(ECurrencyType.Allegiance) });
        Assert.Contains("[Analytics] WeaponRankUpgrade weapon:AssaultRifle rank:1 stage:1", Debug.History.Skip(_log));

        // The bar fills to the 30 earned of the 100 the next rebel rank needs, not past it.
        var bar = (AllegianceBarTooltip)ResourceLoader.SceneObject("allegianceBar");
        TestHost.Frames(40);
        Assert.True(F<GameObject>(bar, "_container").activeSelf);
        Assert.Equal("30/100", Text(bar, "_finalValue"));
        // 30 of 100 fills the slider to 0.3.
        Assert.Equal(0.3f, F<Slider>(bar, "_bar").value, 3);
        NoExceptionsSince();
    }

    [Fact]
    public void TraitUpRaisesTheTraitLevel()
    {
        _log = Debug.History.Count;
        Start(scrap: 1, soft: 20);
        GlobalStatsManager.PlayerSave.StagesUnlocked[2] = true;
        OpenInfo("AssaultRifle");
        Assert.True(Played(ETutorialKey.weaponTrait));
        Assert.True(Badge(F<StatUpgradeButton[]>(Info, "_statUpgradeButtons")[0].GetComponent<NotificatioController>()));
        Click(TraitButton(0));
        Assert.True(F<GameObject>(Craft, "_traitUpGO").activeSelf);
        Assert.Equal("BaseDamage", F<TextMeshLocalizer>(Craft, "_traitTitleText").TextCode);
        // One BaseDamage level adds 1.2, so 12 becomes 13.2, for 1 scrap and 20 soft, giving 10
        // allegiance.
        Assert.Equal(new[] { "12", "13.2" }, new[] { Text(Craft, "_currentTraitValue"), Text(Craft, "_nextTraitValue") });
        Assert.Equal("10", Text(Craft, "_rebelPtsText"));
        Click(F<Button>(Craft, "_help"));
        Assert.True(F<TraitTooltip>(Craft, "_traitTooltip").gameObject.activeSelf);
        Assert.Equal("StatBaseDamageTutorial", F<TextMeshLocalizer>(F<TraitTooltip>(Craft, "_traitTooltip"), "_traitDescription").TextCode);

        Click(CraftButton);
        var rifle = Weapon("AssaultRifle");
        Assert.Equal(1, rifle.GetStatLevel(EWeaponTrait.BaseDamage));
        Assert.Equal("13.2", Stat(0));
        // The trait-up uses 1 of the 5 rank-0 trait points.
        Assert.Equal("1/5", Text(Info, "_traitPoints"));
        Assert.Equal(new[] { 0, 0, 10 }, new[] { Held(0), Currency(ECurrencyType.SoftCurrency), Currency(ECurrencyType.Allegiance) });
        Assert.Contains("[Analytics] WeaponTraitUpgrade weapon:AssaultRifle trait:BaseDamage level:1 stage:1", Debug.History.Skip(_log));
        NoExceptionsSince();
    }

    /// <summary>
    /// Each row is short by exactly one thing: a scrap, the circuit, one soft currency or the
    /// second recipe.
    /// </summary>
    [Theory]
    [InlineData(4, 1, 100, 2)]
    [InlineData(5, 0, 100, 2)]
    [InlineData(5, 1, 99, 2)]
    [InlineData(5, 1, 100, 1)]
    public void CraftingNeedsTheRecipesAndTheWholeCost(int scrap, int circuits, int soft, int recipes)
    {
        Start(scrap, circuits, soft, recipes);
        OpenInfo("Railgun");
        // Without both recipes the upgrade button is disabled and the craft screen never opens;
        // with them the screen opens but its craft button is disabled.
        Assert.Equal(recipes == 2, Upgrade.interactable);
        Assert.False(Weapon("Railgun").CanCraft());
        Assert.False(Badge(F<NotificatioController>(Info, "_craftNotification")));
        Click(Upgrade);
        Assert.Equal(recipes == 2, Craft.gameObject.activeSelf);
        if (recipes == 2)
        {
            Assert.False(CraftButton.interactable);
            // Invoking onClick directly bypasses interactable, so this also checks that the craft
            // itself does not go through, leaving every amount unchanged.
            CraftButton.onClick.Invoke();
        }
        Assert.False(Weapon("Railgun").Crafted);
        Assert.Equal(new[] { scrap, circuits, soft, 0 },
            new[] { Held(0), Held(1), Currency(ECurrencyType.SoftCurrency), Currency(ECurrencyType.Allegiance) });
    }

    [Fact]
    public void TraitUpsStopAtTheRankBudgetAndRanksStopAtThree()
    {
        // Enough for five trait-ups and three rank-ups, including the 5 circuits and 1 fire core
        // the rank-ups use up.
        Start(scrap: 100, circuits: 5, soft: 5000, fireCores: 1);
        OpenInfo("AssaultRifle");
        var rifle = Weapon("AssaultRifle");
        for (int i = 0; i < 5; i++)
        {
            // Alternating traits 0 and 1 over five clicks gives BaseDamage three levels and trait
            // 1 two, filling the 5-point rank-0 budget.
            Click(TraitButton(i % 2));
            Click(CraftButton);
        }
        Assert.Equal(5, rifle.Level);
        Assert.False(rifle.CanUpgradeAnyTrait());
        Assert.False(Badge(F<StatUpgradeButton[]>(Info, "_statUpgradeButtons")[2].GetComponent<NotificatioController>()));
        // With the budget spent, trait 2's badge is off and its button opens no craft screen.
        Click(TraitButton(2));
        Assert.False(Craft.gameObject.activeSelf);
        Assert.Equal(0, rifle.GetStatLevel(EWeaponTrait.Accuracy));

        // Three rank-ups reach rank 3, after which the upgrade button is hidden and the tile shows
        // Maxed.
        for (int rank = 1; rank <= 3; rank++)
        {
            Click(Upgrade);
            Click(CraftButton);
            Assert.Equal(rank, rifle.Rank);
        }
        Assert.Equal(new[] { 0, 0 }, new[] { Held(1), Held(2) });
        Assert.False(rifle.CanRankUp());
        Assert.False(Upgrade.gameObject.activeSelf);
        Assert.Same(Sprite("Gundex/Maxed"), Background("AssaultRifle"));
        // The expected value multiplies base 12 by 1.25 three times, giving 23.4375, and adds 3 ×
        // 1.2 = 3.6 for the three BaseDamage levels, giving 27.0375.
        Assert.Equal(12f * 1.25f * 1.25f * 1.25f + 3 * 1.2f, rifle.GetStatValue(EWeaponTrait.BaseDamage), 3);
        Click(TraitButton(2));
        Click(CraftButton);
        // Rank 3 raises the budget to 20, so trait 2 (Accuracy) can now go up, leaving 6 of 20
        // used.
        Assert.Equal(1, rifle.GetStatLevel(EWeaponTrait.Accuracy));
        Assert.Equal("6/20", Text(Info, "_traitPoints"));
    }
}
