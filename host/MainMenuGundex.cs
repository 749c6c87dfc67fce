// The MainMenu scene's gundex, weapon info and craft screens (ids "gundex", "weaponInfo", "craft"), the
// allegiance bar shown after a craft and the references between them.
using System.Linq;

public static partial class MainMenuScene
{
    static partial void BuildGundex()
    {
        string[] stats = { "BaseDamage", "FireRate", "Accuracy", "Range", "CriticalChance", "TotalAmmo" };
        // count copies of node, "#" = index, "@" = stats[index]
        string Nodes(int count, string node) => string.Join(", ", Enumerable.Range(0, count).Select(i => node.Replace("#", i.ToString()).Replace("@", stats[i])));
        string Refs(string id, int count) => Nodes(count, "{\"ref\": \"" + id + "#\"}");

        SceneKit.Build("""
{"name": "GundexScreens", "children": [
 {"name": "Gundex", "active": false, "components": [{"type": "GundexScreenManager", "id": "gundex", "fields": {"_weaponInfoScreen": {"ref": "weaponInfo"},
   "_gundexDisplayElementModel": "Prefabs/UI/GundexDisplayElement", "_tabButtons": [TABS], "_tabNotifications": [TABS]}}],
  "children": [TAB_NODES, GUNDEX_BACK]},
 {"name": "WeaponInfo", "active": false, "components": [{"type": "WeaponInfoScreenManager", "id": "weaponInfo", "fields": {
   "_weaponClassIcons": ["Sprites/WeaponTypes/primary", "Sprites/WeaponTypes/secondary", "Sprites/WeaponTypes/sidearm"],
   "_rankSprites": ["Sprites/Ranks/Rank0", "Sprites/Ranks/Rank1", "Sprites/Ranks/Rank2", "Sprites/Ranks/Rank3"],
   "_weaponAmmoText": {"ref": "ammo"}, "_weaponStats": [STATS], "_statUpgradeButtons": [TRAITS],
   "_craftNotification": {"ref": "craftBadge"}, "_upgradeScreen": {"ref": "craft"}, "_weaponAnimator": {"ref": "weapon"}}}],
  "children": [{"name": "Weapon", "id": "weapon", "components": [{"type": "Animator"}]},
   {"name": "Ammo", "id": "ammo", "components": [{"type": "TextMeshProUGUI"}, {"type": "TextMeshLocalizer"}]},
   {"name": "CraftBadge", "components": [{"type": "NotificatioController", "id": "craftBadge"}]}, STAT_NODES, TRAIT_NODES]},
 {"name": "Craft", "active": false, "components": [{"type": "CraftScreenManager", "id": "craft", "fields": {"_weaponInfo": {"ref": "weaponInfo"},
   "_allegianceBarTooltip": {"ref": "allegianceBar"}, "_recipeDisplayManager": {"ref": "recipe"}, "_weaponInfoScreenManager": {"ref": "weaponInfo"},
   "_buttonTexts": ["Craft", "RankUp", "TraitUp"], "_rankUpGO": {"ref": "rankUp"}, "_traitUpGO": {"ref": "traitUp"}, "_traitTooltip": {"ref": "traitTooltip"},
   "_gundexScreen": {"ref": "gundex"}}}],
  "children": [{"name": "RankUp", "id": "rankUp", "active": false}, {"name": "TraitUp", "id": "traitUp", "active": false},
   {"name": "TraitTooltip", "active": false, "components": [{"type": "TraitTooltip", "id": "traitTooltip"}]},
   {"name": "Recipe", "components": [{"type": "RecipeDisplayManager", "id": "recipe", "fields": {"_ingredientAvailableSprite": "Sprites/Recipe/Available",
     "_ingredientInsufficientSprite": "Sprites/Recipe/Insufficient", "_ingredientUnavailableSprite": "Sprites/Recipe/Unavailable",
     "_ingredientIcon": [ICONS], "_ingredientText": [TEXTS], "_ingredientIconBackground": [ICON_BGS], "_ingredientTextBackground": [TEXT_BGS]}}],
    "children": [SLOT_NODES]}]},
 {"name": "AllegianceBar", "components": [{"type": "AllegianceBarTooltip", "id": "allegianceBar", "fields": {"_allegianceBallPrototype": {"ref": "ball"},
   "_container": {"ref": "barContainer"}, "_background": {"ref": "barBackground"}, "_rebelRankDisplay": {"ref": "barRank"}}}],
  "children": [{"name": "Container", "id": "barContainer", "active": false, "children": [{"name": "Ball", "id": "ball", "components": [{"type": "RectTransform"}, {"type": "Image"}]}]},
   {"name": "Background", "id": "barBackground", "active": false}, {"name": "RebelRank", "components": [{"type": "RebelRankDisplay", "id": "barRank"}]}]}]}
""".Replace("TAB_NODES", Nodes(3, """{"name": "Tab#", "id": "tab#", "components": [{"type": "Button"}, {"type": "NotificatioController"}]}"""))
            .Replace("GUNDEX_BACK", Button("gundexBack", "main", "SetActive", true)).Replace("TABS", Refs("tab", 3)).Replace("STATS", Refs("stat", stats.Length)).Replace("TRAITS", Refs("trait", 4))
            .Replace("STAT_NODES", Nodes(stats.Length, """{"name": "@", "id": "stat#", "components": [{"type": "TextMeshProUGUI"}, {"type": "TextMeshLocalizer"}, {"type": "WeaponStatDisplay", "fields": {"_stat": "@", "_statName": {"ref": "stat#"}}}]}"""))
            .Replace("TRAIT_NODES", Nodes(4, """{"name": "Trait#", "id": "trait#", "components": [{"type": "Button"}, {"type": "NotificatioController"}, {"type": "StatUpgradeButton", "fields": {"_weaponScreen": {"ref": "weaponInfo"}, "_notification": {"ref": "trait#"}}}]}"""))
            .Replace("ICONS", Refs("icon", 2)).Replace("TEXTS", Refs("text", 2)).Replace("ICON_BGS", Refs("iconBg", 2)).Replace("TEXT_BGS", Refs("textBg", 2))
            .Replace("SLOT_NODES", Nodes(2, """{"id": "iconBg#", "components": [{"type": "Image"}], "children": [{"id": "icon#", "components": [{"type": "Image"}]}]}, {"id": "textBg#", "components": [{"type": "Image"}], "children": [{"id": "text#", "components": [{"type": "TextMeshProUGUI"}]}]}""")));
    }
}
