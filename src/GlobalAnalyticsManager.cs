using UnityEngine;

/// <summary>
/// Reports game events. No analytics service is linked, so each event is logged; in the editor
/// only when the global configuration allows sending from there.
/// </summary>
public static class GlobalAnalyticsManager
{
    public static void LevelSuccess(int levelId, EGameMode gameMode)
    {
        Send($"LevelSuccess level:{levelId} mode:{gameMode}");
    }

    public static void LevelFail(int levelId, EGameMode gameMode)
    {
        Send($"LevelFail level:{levelId} mode:{gameMode}");
    }

    public static void CraftWeapon(string weapon, int stage)
    {
        Send($"CraftWeapon weapon:{weapon} stage:{stage}");
    }

    public static void WeaponRankUpgrade(string weapon, int rank, int stage)
    {
        Send($"WeaponRankUpgrade weapon:{weapon} rank:{rank} stage:{stage}");
    }

    public static void WeaponTraitUpgrade(string weapon, EWeaponTrait trait, int level, int stage)
    {
        Send($"WeaponTraitUpgrade weapon:{weapon} trait:{trait} level:{level} stage:{stage}");
    }

    private static void Send(string analyticsEvent)
    {
#if UNITY_EDITOR
        if (!GlobalConfiguration.SendInEditorMode)
        {
            return;
        }
#endif
        Debug.Log("[Analytics] " + analyticsEvent);
    }
}
