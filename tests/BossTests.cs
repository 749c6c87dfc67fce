/*
 * Drives each boss fight through the real gameplay loop. StartBoss loads an area's boss stage,
 * makes the player invulnerable and returns the boss component. The tests then step frames through
 * Until, shoot or Hit the boss, and read animator states, stats flags, live projectiles, drops and
 * save flags. Player and the save data are shared globals, so StartBoss must run before anything
 * reads Player. CombatTests also uses Until.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Each area's stage 10 started like any stage; the player's weapon beats the boss.</summary>
public class BossTests
{
    /// <summary>
    /// Resolved again on each access through the scene initializer singleton, so it always follows
    /// the scene the last GoToGameplay built.
    /// </summary>
    static CharacterDataController Player => GameplaySceneInitializer.Instance.PlayerData;

    /// <summary>
    /// Example: area 1 loads AllStages[21] and clears unlock flag 22, the flag Completed(1) reads.
    /// Clearing it first means Completed can only pass if the fight itself sets it; area 3 and
    /// above skip the reset. One frame is stepped so the scene's objects exist before
    /// FindObjectOfType returns the first T.
    /// </summary>
    static T StartBoss<T>(int area) where T : Component
    {
        if (area < 3) GlobalStatsManager.PlayerSave.StagesUnlocked[area * 11 + 11] = false;
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[area * 11 + 10]);
        TestHost.Frames(1);
        Player.Stats.Invulnerable.Block("test"); // the player stands through the whole fight
        return Object.FindObjectOfType<T>();
    }

    /// <summary>Lands the player's current weapon on the target through its hit collider.</summary>
    static void Hit(Component target, int shots = 1)
    {
        // Damage goes to the stats that the first HitCollider in the target's hierarchy points at,
        // not necessarily the target's own StatsController.
        var hit = target.GetComponentInChildren<HitCollider>();
        // Each shot builds a fresh DamageInfo from whatever weapon the player holds now: not
        // precision, not critical, last flag false.
        for (int i = 0; i < shots; i++)
            hit.Stats.TakeDamage(new DamageInfo(Player.Weapons.CurrentWeapon, false, false, false), hit.transform.position, Vector2.up);
    }

    /// <summary>
    /// Checks done before every step and once more at the end, returning that last result for the
    /// caller to assert. The defaults give 3000 steps of 1/30 s, 100 s of game time. A predicate
    /// with side effects, such as one that hits the boss, runs one extra time after it first
    /// returns true.
    /// </summary>
    internal static bool Until(Func<bool> done, int frames = 3000, float dt = 1f / 30f)
    {
        for (int i = 0; i < frames && !done(); i++) TestHost.Frames(1, dt);
        return done();
    }

    /// <summary>
    /// True while any active PortalController exists in the scene.
    /// </summary>
    static bool PortalOpen => Object.FindObjectOfType<PortalController>() != null;
    /// <summary>
    /// Reads the unlock flag that StartBoss cleared for the same area.
    /// </summary>
    static bool Completed(int area) => GlobalStatsManager.PlayerSave.StagesUnlocked[area * 11 + 11];
    /// <summary>
    /// Unity's FindObjectsOfType without the include-inactive flag skips inactive objects, so
    /// pooled projectiles that have finished are not counted.
    /// </summary>
    static T[] Live<T>() where T : Object => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Reads the damage info a projectile keeps for its own shot; volleys are grouped and checked
    /// by it.
    /// </summary>
    static DamageInfo DamageOf(ProjectileBase shot) =>
        (DamageInfo)typeof(ProjectileBase).GetField("_damageInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shot);

    [Fact]
    public void ArmoredBossBreaksOnlyInIdleAndFallsToThePlayersShots()
    {
        var boss = StartBoss<BossAIController>(0);
        var stats = boss.GetComponent<StatsController>();
        Player.Weapons.EquipWeapon(2); // the endless sidearm, in a slot the boss has no weapon for after the break
        // The player aims at the boss and holds fire from here on, so every attack and idle phase
        // meets incoming shots.
        Player.Weapons.SetTarget(boss.transform);
        Player.Weapons.PressShot();

        // The idle window is the first time armorMayTakeDamage turns on.
        Assert.True(Until(() => stats.armorMayTakeDamage));
        Assert.Equal((1f, 1f), (stats.ArmorPercentage, stats.HealthPercentage)); // the attack phase shrugs the shots off
        // Each frame the predicate compares against the previous frame: armour that drops on a
        // frame where neither that frame nor the one before was in the idle window marks a break
        // outside idle.
        bool wasIdle = true, brokeOutsideIdle = false;
        float armour = 1;
        Assert.True(Until(() =>
        {
            brokeOutsideIdle |= stats.ArmorPercentage < armour && !wasIdle && !stats.armorMayTakeDamage;
            armour = stats.ArmorPercentage;
            wasIdle = stats.armorMayTakeDamage;
            return stats.bossVulnerable;
        }));
        Assert.False(brokeOutsideIdle);
        Assert.False(boss.intactArmor);
        // Compared as an ordered sequence of sheet names, so the order of the two weapons matters
        // too.
        Assert.Equal(new[] { "BossBlaster", "BossCannon" }, boss.GetComponent<BossWeaponsController>().EquipedWeapons.Select(w => w.Sheet.name));

        // Vulnerable, it keeps cycling attack and idle with its bare weapons until it falls.
        Player.Weapons.ReleaseShot();
        // Waits for an attack phase to start, then for the next idle within 600 steps (20 s),
        // proving the cycle continues after the armour breaks.
        Assert.True(Until(() => !stats.armorMayTakeDamage) && Until(() => stats.armorMayTakeDamage, 600));
        Player.Weapons.PressShot();
        Assert.True(Until(() => !stats.Alive));
        Player.Weapons.ReleaseShot();
        // One frame lets the death open the portal.
        TestHost.Frames(1);
        Assert.True(PortalOpen);
        Assert.True(Completed(0));
        var flying = Live<ProjectileBase>();
        // Each frame the live shots are compared with the previous frame's, so any projectile that
        // is newly spawned fails the test.
        for (int i = 0; i < 60; i++) // its body lies there 2 s and fires no new volley
        {
            TestHost.Frames(1);
            Assert.Empty(Live<ProjectileBase>().Except(flying));
            flying = Live<ProjectileBase>();
        }
    }

    [Fact]
    public void ArmoredBossSpawnsAFreshWaveEachTimeItsEnergyRunsOut()
    {
        var boss = StartBoss<BossAIController>(0);
        var col = boss.GetComponent<Collider2D>();
        // With 0.1 s steps, 1000 steps allow 100 s of game time.
        Assert.True(Until(() => !col.enabled, 1000, 0.1f)); // energy empty, armour left: defense
        // 16 steps of 0.1 s give the wave 1.6 s to appear.
        Assert.True(Until(() => Live<AIEntity>().Any(), 16, 0.1f)); // looked at as they appear: then they walk off
        var first = Live<AIEntity>();
        Assert.Equal(2, first.Length);
        foreach (var x in new[] { -3f, 3f })
            Assert.Contains(first, e => Vector2.Distance(e.transform.position, new Vector2(x, 1)) <= 0.26f);
        Assert.All(first, e => Assert.Null(e.GetComponent<LootDropBehaviour>()));
        // Marks the log so that only entries written from here on are checked for exceptions.
        int log = Debug.History.Count;
        TestHost.Frames(1);
        GlobalStatsManager.PlayerStats.CurrentAmmo[0] = 0; // any drop would hold ammo
        var minion = first[0].GetComponent<StatsController>();
        // Hits the first minion once per step, for up to 100 steps, until it dies.
        Assert.True(Until(() => { Hit(minion); return !minion.Alive; }, 100));
        // 30 frames give any drop time to spawn before the absence is checked.
        TestHost.Frames(30);
        Assert.Empty(Live<DropBehaviour>()); // a minion's death drops nothing
        Assert.DoesNotContain(Debug.History.Skip(log), l => l.StartsWith("[Exception]"));

        // Waits for defense to end, then for the next time the energy runs out.
        Assert.True(Until(() => col.enabled, 1000, 0.1f) && Until(() => !col.enabled, 1000, 0.1f));
        TestHost.Frames(16, 0.1f);
        // The second wave again holds two minions; Unity's overloaded == reports the destroyed
        // first-wave objects as null.
        Assert.Equal(2, Live<AIEntity>().Length);
        Assert.All(first, e => Assert.True(e == null));
    }

    [Fact]
    public void ArmoredBossFiresEachVolleyWithTheFanAndDamageOfTheWeaponThatFiresIt()
    {
        StartBoss<BossAIController>(0);
        // A DamageInfo already in the set is skipped, so each shot is counted only in the frame it
        // first appears.
        var seen = new HashSet<DamageInfo>();
        var volleys = new List<(Type kind, int shots, EElement element, float damage)>();
        Assert.True(Until(() =>
        {
            // A volley's shots start in one frame, each with its own DamageInfo.
            var fresh = Live<ProjectileBase>().Where(p => p is ProjectileCurve || p is ProjectileAccelerating)
                .Select(p => (p, d: DamageOf(p))).Where(x => x.d != null && seen.Add(x.d)).ToList();
            // One volley per frame with fresh shots, keyed by the first shot's type, element and
            // damage, with the count of fresh shots.
            if (fresh.Count > 0) volleys.Add((fresh[0].p.GetType(), fresh.Count, fresh[0].d.Element, fresh[0].d.Damage));
            // Every shot started in one frame must share the first shot's type and element.
            Assert.All(fresh, x => Assert.Equal((fresh[0].p.GetType(), fresh[0].d.Element), (x.p.GetType(), x.d.Element)));
            // Stops once volleys of both projectile kinds have been seen.
            return volleys.Select(v => v.kind).Distinct().Count() == 2;
        }));
        // Curving volleys must be 3 shots of Metal at 12; accelerating ones must be 1 shot of Fire
        // at 20.
        Assert.All(volleys, v => Assert.Equal(v.kind == typeof(ProjectileCurve) ? (3, EElement.Metal, 12f) : (1, EElement.Fire, 20f), (v.shots, v.element, v.damage)));
    }

    [Fact]
    public void DucanAreaLoopsItsStageActionsChangesStageAndDies()
    {
        var boss = StartBoss<BossAIDucanArea>(1);
        var anim = boss.GetComponentInChildren<Animator>();
        var data = boss.GetComponent<CharacterDataController>();
        var stats = data.Stats;

        Assert.True(Until(() => anim.CurrentState == "Attack1End"));
        // The eight default projectiles are counted at Attack1End.
        Assert.Equal(8, Live<ProjectileDefault>().Length); // semicircle volley
        Assert.True(Until(() => anim.CurrentState == "Attack2End"));
        var bombs = Live<ProjectileAOE>();
        Assert.Equal(4, bombs.Length); // spread bombardment, the first on the player
        // The first bomb of the spread lands within 0.01 of the player's position.
        Assert.Contains(bombs, b => Vector2.Distance(b.transform.position, Player.transform.position) < 0.01f);
        Assert.True(Until(() => anim.CurrentState == "Hide"));
        // 12 frames into Hide, five hits must leave health at full.
        TestHost.Frames(12);
        Hit(boss, 5);
        Assert.Equal(1f, stats.HealthPercentage);
        // After Spawn, two minions must exist within 60 steps.
        Assert.True(Until(() => anim.CurrentState == "Spawn") && Until(() => Live<AIEntity>().Length == 2, 60));
        // Returning to the first attack's preparation shows that the stage's action list loops.
        Assert.True(Until(() => anim.CurrentState == "PrepareAttack1Start"));

        // Ten hits per step until health is under 60 %; the stage change must already show in that
        // same frame.
        Assert.True(Until(() => { Hit(boss, 10); return stats.HealthPercentage < 0.6f; }));
        Assert.Equal("ChangeStage", anim.CurrentState);
        // Six drops must appear within 60 steps of the stage change.
        Assert.True(Until(() => Live<DropBehaviour>().Length == 6, 60)); // the stage change's ammo, two per equipped weapon
        var health = stats.HealthPercentage;
        Hit(boss, 10);
        // Ten more hits during the change leave health unchanged.
        Assert.Equal(health, stats.HealthPercentage);
        Assert.True(Until(() => anim.CurrentState == "PrepareAttack2Start")); // stage 1 opens with a spread

        Assert.True(Until(() => { Hit(boss, 10); return !stats.Alive; }));
        Assert.Equal("Death", anim.CurrentState);
        Assert.True(PortalOpen);
        Assert.True(Completed(1));
    }

    [Fact]
    public void DucanAreaSpreadAfterAnInterruptedOneAimsAtThePlayerAgain()
    {
        var boss = StartBoss<BossAIDucanArea>(1);
        var anim = boss.GetComponentInChildren<Animator>();
        // Waits for the first bomb of the first spread.
        Assert.True(Until(() => Live<ProjectileAOE>().Length == 1));
        // Hits until ChangeStage, which interrupts the spread in progress.
        Assert.True(Until(() => { Hit(boss, 10); return anim.CurrentState == "ChangeStage"; }));
        // Moving the player makes a bomb aimed at its old position fail the check.
        Player.transform.position = new Vector3(4, -4, 0);
        // The old bombs must clear before the next spread's first bomb is awaited.
        Assert.True(Until(() => Live<ProjectileAOE>().Length == 0) && Until(() => Live<ProjectileAOE>().Length == 1));
        Assert.Equal((Vector2)Player.transform.position, (Vector2)Live<ProjectileAOE>()[0].transform.position);
    }

    [Fact]
    public void DucanAreaSpreadFindsThePlayerWhenTheFirstSemicircleIsCutShort()
    {
        var boss = StartBoss<BossAIDucanArea>(1);
        var anim = boss.GetComponentInChildren<Animator>();
        int log = Debug.History.Count;
        // Forty hits per step push the boss into ChangeStage before its first semicircle can fire.
        Assert.True(Until(() => { Hit(boss, 40); return anim.CurrentState == "ChangeStage"; }));
        Assert.Empty(Live<ProjectileDefault>()); // the semicircle never fired
        Assert.True(Until(() => Live<ProjectileAOE>().Length > 0, 600)); // stage 1 opens with a spread
        Assert.Contains(Live<ProjectileAOE>(), b => Vector2.Distance(b.transform.position, Player.transform.position) < 0.01f);
        // No exception may be logged while the spread starts without a preceding semicircle.
        Assert.DoesNotContain(Debug.History.Skip(log), l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void DucanTankChangesStageByLoopsAndHealthThenExplodesIntoTheCutsceneAndPortal()
    {
        var boss = StartBoss<BossAIDucanTank>(2);
        var weapons = boss.GetComponentInChildren<BossDucanTankWeaponController>();
        var body = weapons.transform;
        var anim = body.GetComponentInChildren<Animator>();
        var data = boss.GetComponent<CharacterDataController>();
        var stats = data.Stats;

        // Stage 0 runs idle, angle burst, aimed shots and a move once, then changes by loop count.
        Assert.True(Until(() => anim.runtimeAnimatorController?.name == "DucanTankBroken"));
        // By then the body has moved left past x = -4 and the stage change has dropped loot.
        Assert.True(body.position.x < -4f && Live<DropBehaviour>().Length > 0);
        // Stage 1 hides, spawns a wave and waits for it to be wiped before it shows again.
        Assert.True(Until(() => Live<AIEntity>().Length == 2));
        // While hidden the boss cannot take damage; 60 more frames with the wave alive leave it
        // hidden.
        Assert.False(data.CanTakeDamage.Free);
        TestHost.Frames(60);
        Assert.False(data.CanTakeDamage.Free);
        // Fifty hits on each minion wipe the wave.
        foreach (var minion in Live<AIEntity>()) Hit(minion, 50);
        Assert.True(Until(() => data.CanTakeDamage.Free));
        // Stage 2 comes by health and never hides again.
        Assert.True(Until(() => { Hit(boss, 10); return stats.HealthPercentage < 0.4f; }));
        // Attack2Loop must start within 300 steps, and the boss must still be damageable then.
        Assert.True(Until(() => anim.CurrentState == "Attack2Loop", 300));
        Assert.True(data.CanTakeDamage.Free);

        // Baseline for the drops the death must add.
        var drops = Live<DropBehaviour>().Length;
        Assert.True(Until(() => { Hit(boss, 10); return !stats.Alive; }));
        Assert.True(Completed(2));
        // Exactly one death routine exists, and it sits at the scene root.
        var death = Live<BossTankDeathRoutine>().Single();
        Assert.Null(death.transform.parent);
        TestHost.Frames(1);
        // One frame after death the weapon controller has been destroyed.
        Assert.True(weapons == null);
        Assert.True(Until(() => PortalOpen, 300));
        // Once the portal opens, the death routine has been deactivated and the single Fungus
        // flowchart has no blocks still executing.
        Assert.False(death.gameObject.activeSelf);
        Assert.False(Live<Fungus.Flowchart>().Single().HasExecutingBlocks());
        Assert.True(Live<DropBehaviour>().Length > drops);
    }

    [Fact]
    public void FinalBossWalksChangesElementDashesAndShootsWithTheElementsWeapon()
    {
        var boss = StartBoss<BossAIFinalBoss>(3);
        var stats = boss.GetComponent<StatsController>();
        var data = boss.GetComponent<CharacterDataController>();
        var anim = boss.GetComponentInChildren<Animator>();
        var start = boss.transform.position;
        // Waits for the first action, a walk, to finish.
        Assert.True(Until(() => boss.CurrentActionIndex == 1));
        Assert.InRange(Vector2.Distance(start, boss.transform.position), 1.4f, 4.1f); // within its range, or up to a wall
        Assert.NotEqual(Vector2.zero, (Vector2)boss.transform.position); // not the world origin

        Assert.True(Until(() => anim.CurrentState == "SpinEnd"));
        // Among the default projectiles, only one on the RangedProjectiles layer counts as the
        // boss's shot.
        var shot = Live<ProjectileDefault>().First(p => p.gameObject.layer == LayerMask.NameToLayer("RangedProjectiles"));
        var damage = DamageOf(shot);
        Assert.Equal((EElement.Fire, 20f), (damage.Element, damage.Damage)); // the fire element's cannon

        float low = 99, high = -99;
        int dashHits = 0;
        // Lifts the test's invulnerability block so dash contact registers; the listener counts
        // only hits taken during MultipleDashLoop.
        Player.Stats.Invulnerable.Release("test");
        Player.Stats.OnTakeDamage.AddListener(_ => dashHits += anim.CurrentState == "MultipleDashLoop" ? 1 : 0);
        // Tracks the lowest and highest y the boss reaches until the dash ends.
        Assert.True(Until(() => { low = Mathf.Min(low, boss.transform.position.y); high = Mathf.Max(high, boss.transform.position.y); return anim.CurrentState == "MultipleDashEnd"; }));
        // The block goes back on at once so the rest of the fight cannot kill the player.
        Player.Stats.Invulnerable.Block("test");
        Assert.InRange(dashHits, 1, 2); // at most once a pass, over its two passes
        Assert.True(low < -7f && low > -9.5f && high < 9.5f && boss.transform.position.y > low + 3f); // bounced off the walls

        // Ten hits per step until health is below 50 %; the boss then loops its stage change and
        // cannot be damaged.
        Assert.True(Until(() => { Hit(boss, 10); return stats.HealthPercentage < 0.5f; }));
        Assert.Equal("ChangeStageLoop", anim.CurrentState);
        Assert.False(data.CanTakeDamage.Free);
        // The new stage starts by changing element.
        Assert.True(Until(() => boss.CurrentStageIndex == 1 && anim.CurrentState == "ChangeElement"));
        var drops = Live<DropBehaviour>();
        Assert.Equal(6, drops.Length); // the stage change's ammo
        Player.transform.position = drops[0].transform.position; // the room's walls stay out of the attractor
        // Every drop must be collected within 90 steps, with six ammo loot entries recorded as
        // collected.
        Assert.True(Until(() => Live<DropBehaviour>().Length == 0, 90));
        Assert.Equal(6, GlobalLootManager.CurrentCollectedLoot.OfType<LootAmmo>().Count());
        Assert.True(Until(() => { Hit(boss, 10); return !stats.Alive; }));
        Assert.Equal("Death", anim.CurrentState);
        Assert.True(PortalOpen);
    }
}
