/// <summary>
/// Compile-time tuning values for loot, timing, projectiles, criticals, knockback, spawning, waves,
/// weapon progression and audio bus paths. Because they are const fields, each value is baked into
/// the code that reads it when that code is compiled, so changing one means rebuilding every
/// assembly that uses it.
/// </summary>
public static class BlitzConstants
{
   public const int lootCurrencySplitValue = 50;

   public const float materialPickupTime = 0.4f;

   public const float allegianceAttractionSpeed = 2f;

   public const float timeUntilLookToMovement = 1f;

   public const int loadoutSize = 3;

   public const float projectileSpreadAngle = 90f;

   public const float projectileSpacingAngle = 10f;

   public const float chargeMinTime = 0.5f;

   public const float chargeMinDamage = 0.3f;

   public const float criticalMultiplier = 1.5f;

   public const float enemySpawnPointsUsage = 1f;

   public const float chestSpawnPointsUsage = 1f;

   public const int ammoDropAmount = 15;

   public const int maxAmountPerDrop = 3;

   public const float knockbackVelocity = 7.5f;

   public const float knockbackCriticalModifier = 2.13f;

   public const float DynamicStickMovementThreshold = 2f;

   /// <summary>
   /// Both bus constants use the FMOD "bus:/" path form.
   /// </summary>
   public const string fmodMusicBusAdress = "bus:/Music";

   public const string fmodSfxBusAdress = "bus:/Sfx";

   public const int wavesPerStep = 1;

   public const float attributeIncreasePerStep = 0.3f;

   public const float enemyTellDuration = 1f;

   public const int WeaponUpgradePowerValue = 20;

   /// <summary>
   /// This is five times WeaponUpgradePowerValue: 100 against 20.
   /// </summary>
   public const int WeaponRankUpPowerValue = 100;

   public const int WeaponMaxRank = 3;

   public const float STOP_PUSH_TOLERANCE = 0.1f;

   public const float FREEZE_FRAME_TIME = 0.01f;

   public const float SLOW_DOWN_MIN_TIMESCALE = 0.5f;

   public const float TIME_TRANSITION_SPEED = 1f;

   public const float STOP_SPEED = 0.1f;
}
