/*
 * Exercises combat in the Gameplay scene. Begin seeds Unity's Random and loads stage 0, Spawn
 * places enemies as a section would, and Fire launches any projectile prefab by hand. F reads
 * private fields through reflection to check state that has no public accessor. Tests change
 * global state in GlobalStatsManager (loadout, ammo, power level, health); the ones that change
 * the loadout or power level restore it in finally. Waiting uses BossTests.Until, and killing and
 * portal travel use GameplayTests helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Combat in the Gameplay scene the host builds: shooting, projectiles, damage, enemies, hazards.</summary>
public class CombatTests
{
    /// <summary>
    /// Hand-placed grunts, the player for enemy weapons, and every shot origin are laid out
    /// relative to this point.
    /// </summary>
    static readonly Vector3 Far = new Vector3(30f, -20f, 0f);

    /// <summary>
    /// Walks from the runtime type up the base chain, because GetField does not return private
    /// fields declared on a base class. Returns the first match cast to T, or default(T) (0, false
    /// or null) when no class in the chain has the field.
    /// </summary>
    static T F<T>(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return (T)f.GetValue(o);
        }
        return default;
    }

    static StatsController Begin(int seed = 1)
    {
        // Random resolves to UnityEngine.Random here; seeding it makes random choices repeat
        // across runs.
        Random.InitState(seed);
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[0]);
        TestHost.Frames(2);
        // The object that carries ActionsInput is the player, so its StatsController is returned.
        return Object.FindObjectOfType<ActionsInput>().GetComponent<StatsController>();
    }

    /// <summary>As SectionManager spawns one: instantiate the sheet's prefab and load the sheet.</summary>
    static StatsController Spawn(string enemy, Vector3 at)
    {
        // Loads the prefab from Resources under Prefabs/Enemies and loads the prefab's default
        // character before the first frame runs.
        var go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/" + enemy), at, Quaternion.identity);
        var data = go.GetComponent<CharacterDataController>();
        data.LoadCharacter(data.DefaultCharacter);
        TestHost.Frames(1);
        return data.Stats;
    }

    /// <summary>Clears the first section and takes the player through its portal into the second.</summary>
    static SectionManager SecondSection(StatsController player)
    {
        // Includes inactive sections and orders them by their parent's x, so index 0 is the
        // leftmost.
        var sections = Object.FindObjectsOfType<SectionManager>(true).OrderBy(s => s.transform.parent.position.x).ToArray();
        // Kills the first section's enemies so its portal works, then one frame before entering
        // it.
        sections[0].Enemies.ForEach(GameplayTests.Kill);
        TestHost.Frames(1);
        GameplayTests.EnterPortal(player.GetComponent<CharacterDataController>());
        return sections[1];
    }

    static ProjectileBase Fire(GameObject prefab, DamageInfo info, Vector2 from, Vector2 dir)
    {
        // Beams are instantiated by the weapon, the rest come from the pool.
        var p = (prefab.GetComponent<ProjectileBeam>() ? Object.Instantiate(prefab) : ProjectilesManager.Instance.GetProjectile(prefab)).GetComponent<ProjectileBase>();
        // The finish listener hands the object back to the pool under the prefab key.
        p.onFinishBehaviour.AddListener(go => ProjectilesManager.Instance.ReleaseProjectile(prefab, go));
        // Unparented, placed, activated and only then started, so the behaviour begins at the
        // given point in world space.
        p.transform.parent = null;
        p.transform.position = from;
        p.gameObject.SetActive(true);
        p.StartBehaviour(info, from, dir);
        return p;
    }

    /// <summary>
    /// Loads the sheet from Weapons/Sheets and wraps it in a runtime weapon; the last flag is
    /// always false.
    /// </summary>
    static DamageInfo Info(string sheet = "Pistol", bool precision = false, bool crit = false) =>
        new DamageInfo(new RuntimeWeapon(Resources.Load<WeaponSheet>("Weapons/Sheets/" + sheet)), precision, crit, false);

    [Fact]
    public void ShotButton_FiresAtTheSectionsGrunt_SpendsAndShowsAmmo()
    {
        var player = Begin();
        // Every AIEntity in stage 0 is tracked, since the assertion only needs one of them hurt.
        var grunts = System.Array.ConvertAll(Object.FindObjectsOfType<AIEntity>(), a => a.GetComponent<StatsController>());
        var grunt = grunts[0];
        var hud = Object.FindObjectOfType<GameUIManager>();
        TestHost.Frames(30); // past the first second, when the aim still faces the last target's place
        // Holds the stick toward the grunt's target point for 20 frames, then centres it so the
        // aim stays there.
        Vector2 aim = (grunt.TargetPosition - player.transform.position).normalized;
        Input.SetAxis("Horizontal", aim.x);
        Input.SetAxis("Vertical", aim.y);
        TestHost.Frames(20);
        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Vertical", 0f);
        TestHost.Frames(1);

        var button = F<EventTrigger>(hud, "_shotButton").gameObject;
        // Clears FMOD's recorded one-shots so only sounds from this press are seen.
        FMODUnity.RuntimeManager.ClearRecord();
        ExecuteEvents.Execute(button, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        TestHost.Frames(30);
        ExecuteEvents.Execute(button, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
        TestHost.Frames(30);

        Assert.Contains(grunts, g => g.CurrentHealth < 60f);
        Assert.Contains("event:/Weapons/Shot", FMODUnity.RuntimeManager.OneShots);
        int ammo = GlobalStatsManager.PlayerStats.CurrentAmmo[0];
        // Holding for 30 frames must spend between 2 and 20 rounds from slot 0.
        Assert.InRange(ammo, GlobalStatsManager.PlayerStats.MaxAmmo[0] - 20, GlobalStatsManager.PlayerStats.MaxAmmo[0] - 2);
        // The HUD's ammo text matches the stored count.
        Assert.Equal(ammo.ToString(), F<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<WeaponDisplay>(), "_currentAmmoText").text);
        TestHost.Frames(30);
        // 30 frames after release no more ammo is spent.
        Assert.Equal(ammo, GlobalStatsManager.PlayerStats.CurrentAmmo[0]);
    }

    [Fact]
    public void SwapButton_CyclesTheLoadout_AndEquipClampsToTheLastSlot()
    {
        Begin();
        var weapons = Object.FindObjectOfType<ActionsInput>().GetComponent<WeaponsController>();
        var first = weapons.CurrentWeaponSheet;
        F<UnityEngine.UI.Button>(Object.FindObjectOfType<GameUIManager>(), "_swapButton").onClick.Invoke();
        Assert.Equal(1, GlobalStatsManager.PlayerStats.EquipedWeaponIndex);
        Assert.NotEqual(first, weapons.CurrentWeaponSheet);
        // The first icon slot shows the newly equipped weapon's icon.
        Assert.Equal(weapons.CurrentWeaponSheet.WeaponData.Icon, F<UnityEngine.UI.Image[]>(Object.FindObjectOfType<WeaponDisplay>(), "_weaponIcons")[0].sprite);
        // Asking for slot 3 lands on slot 2, the last one.
        weapons.EquipWeapon(3);
        Assert.Equal(2, GlobalStatsManager.PlayerStats.EquipedWeaponIndex);
        // Swapping from the last slot wraps back to the first weapon.
        weapons.SwapWeapon();
        Assert.Equal(first, weapons.CurrentWeaponSheet);
    }

    [Fact]
    public void LostTarget_NextShotStillFacesWhereItWas()
    {
        Begin();
        var weapons = Object.FindObjectOfType<ActionsInput>().GetComponent<WeaponsController>();
        // A grunt 4 units to the right becomes the target for 5 frames, then the target is cleared
        // before firing.
        weapons.SetTarget(Spawn("Grunt", weapons.transform.position + new Vector3(4f, 0f)).transform);
        TestHost.Frames(5);
        weapons.SetTarget(null);
        weapons.PressShot();
        TestHost.Frames(3);
        Assert.True(Object.FindObjectOfType<ProjectileDefault>().Direction.x > 0f);
    }

    [Fact]
    public void ArmoredBoss_BurstsOfCurvingShotsAndAcceleratingShells_HitThePlayer()
    {
        Random.InitState(1);
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[10]);
        TestHost.Frames(1);
        var player = Object.FindObjectOfType<ActionsInput>().GetComponent<StatsController>();
        var live = new Dictionary<ProjectileBase, Vector2>();
        var hitBy = new HashSet<System.Type>();
        int curves = 0, shells = 0;
        float health = player.CurrentHealth;
        // Runs for up to 3600 frames, or until both projectile kinds have been credited with a
        // hit.
        for (int i = 0; i < 3600 && !(hitBy.Contains(typeof(ProjectileCurve)) && hitBy.Contains(typeof(ProjectileAccelerating))); i++)
        {
            TestHost.Frames(1);
            // Damage is detected by comparing with the health restored after the previous frame.
            bool hurt = player.CurrentHealth < health;
            GlobalStatsManager.PlayerStats.Health = health; // the player stands through the fight
            foreach (var shot in live.Keys.Where(p => !p.gameObject.activeSelf).ToArray())
            {
                // A shot that went inactive on a frame the player was hurt counts as the hit if
                // its last position, recorded one frame earlier, was within 1.5 of the player.
                if (hurt && Vector2.Distance(live[shot], player.TargetPosition) < 1.5f) hitBy.Add(shot.GetType());
                live.Remove(shot);
            }
            foreach (var shot in Object.FindObjectsOfType<ProjectileBase>()) live[shot] = shot.transform.position;
            // The largest number of each kind alive at once shows whether whole bursts were fired.
            curves = Mathf.Max(curves, live.Keys.Count(p => p is ProjectileCurve));
            shells = Mathf.Max(shells, live.Keys.Count(p => p is ProjectileAccelerating));
        }
        Assert.True(curves >= 3 && shells >= 4, (curves, shells).ToString()); // whole bursts: the blaster's three, the cannon's four
        Assert.Contains(typeof(ProjectileCurve), hitBy);
        Assert.Contains(typeof(ProjectileAccelerating), hitBy);
    }

    [Theory]
    [InlineData("Railgun", 0)]
    [InlineData("LaserBeam", 1)]
    [InlineData("Shotgun", 1)]
    [InlineData("Pistol", 2)]
    public void FireModes_SpendAmmoAsTheWeaponSays(string sheet, int slot)
    {
        var loadout = GlobalStatsManager.PlayerSave.Loadout;
        var kept = loadout[slot];
        // Puts the sheet into the slot for this case only; the finally block restores the original
        // sheet whatever the result.
        loadout[slot] = Resources.Load<WeaponSheet>("Weapons/Sheets/" + sheet);
        try
        {
            Begin();
            var weapons = Object.FindObjectOfType<ActionsInput>().GetComponent<WeaponsController>();
            weapons.EquipWeapon(slot);
            var grunt = Spawn("Grunt", weapons.transform.position + new Vector3(3f, -0.5f));
            weapons.SetTarget(grunt.transform);
            int before = GlobalStatsManager.PlayerStats.CurrentAmmo[slot];
            int log = Debug.History.Count;
            var actions = weapons.GetComponent<ActionsInput>();
            actions.PressShot();
            // The railgun is given 10 frames of charge; the rest get 3 frames of fire.
            TestHost.Frames(sheet == "Railgun" ? 10 : 3);
            // Beam sound instances are captured while the beams exist, so they can be checked
            // after release.
            var beamSounds = Object.FindObjectsOfType<ProjectileBeam>().Select(b => F<FMOD.Studio.EventInstance>(b, "_soundEffectInstance")).ToList();
            actions.ReleaseShot();
            TestHost.Frames(2);
            // Ammo spent by this first press and release.
            int spent = before - GlobalStatsManager.PlayerStats.CurrentAmmo[slot];
            switch (sheet)
            {
                case "Railgun": // released under half charge: no shot; two thirds charged: one shot, scaled damage, one ammo
                    Assert.Equal(0, spent);
                    Assert.Equal(60f, grunt.CurrentHealth);
                    actions.PressShot();
                    TestHost.Frames(20);
                    Assert.Contains(Object.FindObjectsOfType<Animator>(), a => a.CurrentState == "Charging");
                    actions.ReleaseShot();
                    TestHost.Frames(5);
                    Assert.DoesNotContain(Debug.History.Skip(log), l => l.StartsWith("[Exception]"));
                    Assert.Equal(1, before - GlobalStatsManager.PlayerStats.CurrentAmmo[slot]);
                    Assert.InRange(grunt.CurrentHealth, -15f, -1f); // 60 * (0.3 + 0.7 * 0.63) + 50 % precision (standing) = 66, unscaled 90
                    break;
                case "LaserBeam": // ammo each frame the beam touches the target
                    // Two to four ammo for three frames of contact.
                    Assert.InRange(spent, 2, 4);
                    Assert.True(grunt.CurrentHealth < 60f);
                    Assert.Empty(Object.FindObjectsOfType<ProjectileBeam>());
                    Assert.NotEmpty(beamSounds);
                    Assert.All(beamSounds, sound => Assert.False(sound.isValid())); // released with its beam
                    actions.PressShot();
                    TestHost.Frames(3);
                    // Swapping while the beam is held must also end it.
                    F<UnityEngine.UI.Button>(Object.FindObjectOfType<GameUIManager>(), "_swapButton").onClick.Invoke();
                    actions.ReleaseShot();
                    TestHost.Frames(3);
                    Assert.Empty(Object.FindObjectsOfType<ProjectileBeam>()); // a swap ends the beam
                    break;
                case "Shotgun": // a fan of five pellets, one ammo each
                    Assert.Equal(5, spent);
                    break;
                default: // sidearm: endless
                    Assert.Equal(0, spent);
                    Assert.True(grunt.CurrentHealth < 60f);
                    break;
            }
        }
        finally
        {
            loadout[slot] = kept;
        }
    }

    /// <summary>A weapon's own shot (its critical one, or a boss action's prefab) with the weapon's damage:
    /// player weapons at two Grunts in a row, enemy weapons at the player.</summary>
    [Theory]
    [InlineData("AssaultRifle", null, 3f, 1)]
    [InlineData("Railgun", null, 3f, 2)] // pierces the first
    [InlineData("Railgun", "crit", 3f, 1)] // hitscan
    [InlineData("LaserBeam", null, 3f, 2)] // stops on the first, reaches the second once the first falls
    [InlineData("BossCannon", null, 8f, 1)] // accelerating
    [InlineData("BossBlaster", null, 1.5f, 1)] // curving, near and far
    [InlineData("BossBlaster", null, 3.5f, 1)]
    [InlineData("EnemyClaw", null, 1.2f, 1)] // melee box 2 x 1 turned to face up
    [InlineData("BossBlaster", "Prefabs/Bosses/Projectiles/Bomb", 3f, 1)] // the area boss's spread
    public void WeaponShots_HitWhatTheyShould_AndStop_AlsoWhenReused(string sheet, string shot, float distance, int hits)
    {
        var player = Begin();
        var weapon = Resources.Load<WeaponSheet>("Weapons/Sheets/" + sheet);
        var data = weapon.WeaponData;
        // "crit" picks the weapon's critical projectile, any other text is a Resources path, and
        // null picks the enemy or player projectile by the sheet's EnemyWeapon flag.
        var prefab = shot == "crit" ? data.PlayerCriticalProjectile : shot != null ? Resources.Load<GameObject>(shot)
            : weapon.EnemyWeapon ? data.EnemyProjectile : data.PlayerProjectile;
        Vector2 from = Far + new Vector3(0f, 0.5f);
        // The second round runs the same shot again, so a pooled projectile is reused after its
        // first release.
        for (int round = 0; round < 2; round++)
        {
            var a = player;
            var b = player;
            // For enemy weapons a and b are both the player, placed distance above Far; otherwise
            // two grunts stand in line, 2 units apart.
            if (weapon.EnemyWeapon)
            {
                player.transform.position = Far + new Vector3(0f, distance);
            }
            else
            {
                a = Spawn("Grunt", Far + new Vector3(0f, distance));
                b = Spawn("Grunt", Far + new Vector3(0f, distance + 2f));
            }
            float health = a.CurrentHealth;
            var p = Fire(prefab, new DamageInfo(new RuntimeWeapon(weapon), false, shot == "crit", false), from, Vector2.up * distance); // unnormalised, as weapons aim
            // Area and beam shots get 70 frames, all others 40.
            TestHost.Frames(p is ProjectileAOE || p is ProjectileBeam ? 70 : 40);
            // A beam must be stopped by hand and is destroyed one frame later; every other shot
            // must have deactivated itself.
            if (p is ProjectileBeam)
            {
                p.StopBehaviour();
                TestHost.Frames(1);
                Assert.True(p == null);
            }
            else
            {
                Assert.False(p.gameObject.activeSelf);
            }
            // Counts a if hurt, plus b only when it is a distinct grunt below 60 health. A
            // piercing railgun scores 2, a stopped shot scores 1.
            Assert.Equal(hits, (a.CurrentHealth < health ? 1 : 0) + (b != a && b.CurrentHealth < 60f ? 1 : 0));
            if (a != player)
            {
                // Deactivating the grunts keeps them from absorbing the second round's shot.
                a.gameObject.SetActive(false);
                b.gameObject.SetActive(false);
            }
        }
    }

    [Fact]
    public void Damage_Formula_Branches()
    {
        Begin();
        // Each call spawns a fresh grunt at 60 health, applies one hit, returns the damage dealt
        // and deactivates the grunt.
        float Hit(DamageInfo info)
        {
            var g = Spawn("Grunt", Far);
            g.TakeDamage(info, Far, Vector2.right);
            float dealt = 60f - g.CurrentHealth;
            g.gameObject.SetActive(false);
            return dealt;
        }
        // Every argument is fixed except element and crit, so each assertion changes one input.
        DamageInfo Plain(EElement e, bool crit = false) => new DamageInfo(20f, 0.5f, false, crit, 1f, 0.25f, 0.25f, false, e, 0f);
        Assert.Equal(20f, Hit(Plain(EElement.Fire)));
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(), t => t.text == "20"); // damage text
        // A critical hit raises 20 to 30.
        Assert.Equal(30f, Hit(Plain(EElement.Fire, true)));
        Assert.Equal(25f, Hit(Plain(EElement.Plant)));    // Plant is strong on Earth
        Assert.Equal(15f, Hit(Plain(EElement.Air)));      // Air is weak on Earth
        Assert.Equal(18f, Hit(Info("Pistol", precision: true))); // 10 + 50 % precision, +25 % Plant on Earth

        var grunt = Spawn("Grunt", Far);
        // A blocked CanTakeDamage leaves the grunt at full health.
        grunt.GetComponent<CharacterDataController>().CanTakeDamage.Block("test");
        grunt.TakeDamage(Plain(EElement.Fire), Far, Vector2.right);
        Assert.Equal(60f, grunt.CurrentHealth);

        int level = GlobalStatsManager.PowerLevel.Value;
        try
        {
            // At power level 0 the player counts as weaker, and damage scales by the power
            // relation. Both sides are truncated to int before they are compared. The finally
            // block restores the level.
            GlobalStatsManager.PowerLevel.Value = 0;
            float relation = GlobalStatsManager.DamagePowerRelation;
            Assert.True(GlobalStatsManager.IsWeakerThanLevel);
            Assert.Equal((int)(20 * relation), (int)Hit(Plain(EElement.Fire)));
        }
        finally
        {
            GlobalStatsManager.PowerLevel.Value = level;
        }
    }

    [Fact]
    public void KillingHit_DefeatsOnce_KnocksBackOnce_AndHides()
    {
        Begin();
        var grunt = Spawn("Grunt", Far);
        int defeated = 0, knocks = 0;
        // Only defeats of this grunt are counted, in case other enemies die meanwhile.
        Object.FindObjectOfType<LevelManager>().EnemyDefeated.AddListener(go => defeated += go == grunt.gameObject ? 1 : 0);
        grunt.OnKnockback.AddListener(v => knocks++);
        // Two killing hits in a row must yield one defeat and one knockback, and the grunt must be
        // hidden after 3 frames.
        grunt.TakeDamage(new DamageInfo(100f, 0f, false, false, 1f, 0f, 0f, false, EElement.Fire, 1f), Far, Vector2.right);
        grunt.TakeDamage(new DamageInfo(100f, 0f, false, false, 1f, 0f, 0f, false, EElement.Fire, 1f), Far, Vector2.right);
        TestHost.Frames(3);
        Assert.Equal(1, defeated);
        Assert.Equal(1, knocks);
        Assert.False(grunt.gameObject.activeSelf);
    }

    [Fact]
    public void Grunt_PatrolsWhenNear_SeeksAndShootsThePlayer_DamageRaisesAggression()
    {
        var player = Begin();
        // Spawned 6 units to the right with aggression zeroed, so it starts out patrolling.
        var ai = Spawn("Grunt", player.transform.position + new Vector3(6f, 0f)).GetComponent<AIEntity>();
        ai.aggression.current = 0f;
        GlobalStatsManager.PlayerStats.CurrentAmmo[0] = 0; // the player's dry slot does not stop enemies
        TestHost.Frames(2);
        Assert.Equal(EAIState.patrol, ai.CurrentState);
        // Even while patrolling, its weapon targets the player, read from a private field.
        Assert.Equal(player, F<StatsController>(ai.GetComponent<WeaponsController>(), "_target"));
        // A 1-damage hit must raise aggression by at least 3 within one frame.
        ai.GetComponent<StatsController>().TakeDamage(new DamageInfo(1f, 0f, false, false, 1f, 0f, 0f, false, EElement.Fire, 0f), Vector2.zero, Vector2.zero);
        float aggression = ai.aggression.current;
        TestHost.Frames(1);
        Assert.True(ai.aggression.current >= aggression + 3f);
        float health = player.CurrentHealth;
        // 120 frames later it is seeking and has hurt the player.
        TestHost.Frames(120);
        Assert.Equal(EAIState.seekAndDestroy, ai.CurrentState);
        Assert.True(player.CurrentHealth < health);
        var weapons = ai.GetComponent<WeaponsController>();
        weapons.SetTarget(null);
        Assert.False(F<bool>(weapons, "_hasTarget"));
    }

    [Fact]
    public void SecondSection_BruteDashes_SlasherClaws_TurretHidesPeeksAndShoots()
    {
        var player = Begin();
        var enemies = SecondSection(player).Enemies;
        // Activates only the enemies whose names start with name, places the single match at
        // offset from the player, and sets its aggression; Single throws unless exactly one name
        // matches.
        AIEntity Only(string name, Vector3 offset, float aggression)
        {
            enemies.ForEach(e => e.gameObject.SetActive(e.name.StartsWith(name)));
            var ai = enemies.Single(e => e.name.StartsWith(name)).GetComponent<AIEntity>();
            ai.transform.position = player.transform.position + offset;
            ai.aggression.current = aggression;
            return ai;
        }
        var brute = Only("Brute", new Vector3(2.5f, 0f), 9f);
        float health = player.CurrentHealth;
        // The brute must start a dash within 60 frames and hurt the player within 40 more.
        Assert.True(BossTests.Until(() => brute.CurrentState == EAIState.dash, 60));
        TestHost.Frames(40);
        Assert.True(player.CurrentHealth < health);

        Only("Slasher", new Vector3(3f, 0f), 9f);
        health = player.CurrentHealth;
        // The slasher's claw appears within 90 frames; two frames later exactly 15 health is gone.
        Assert.True(BossTests.Until(() => Object.FindObjectOfType<ProjectileMelee>() != null, 90));
        TestHost.Frames(2);
        Assert.Equal(health - 15f, player.CurrentHealth); // the claw

        // Six units above the player with no aggression, the turret patrols hidden and cannot take
        // damage; after 90 frames it seeks, can be hit, and hurts the player within 300 frames.
        var turret = Only("Turret", new Vector3(0f, 6f), 0f);
        var data = turret.GetComponent<CharacterDataController>();
        TestHost.Frames(2);
        Assert.Equal(EAIState.patrol, turret.CurrentState);
        Assert.False(data.CanTakeDamage.Free);
        TestHost.Frames(90);
        Assert.Equal(EAIState.seekAndDestroy, turret.CurrentState);
        Assert.True(data.CanTakeDamage.Free);
        health = player.CurrentHealth;
        Assert.True(BossTests.Until(() => player.CurrentHealth < health, 300));
    }

    [Fact]
    public void SecondSection_SpikesHurt_MudSlows_TrapHoldsAndHurts()
    {
        var player = Begin();
        var section = SecondSection(player);
        // Both sections' enemies are dead, so only hazards hurt the player from here on.
        section.Enemies.ForEach(GameplayTests.Kill);
        TestHost.Frames(120); // their drops reach the player
        // Looks the hazard up among the section parent's children by name; once the trap is gone,
        // this lookup returns null.
        Vector3 Hazard(string name) => section.transform.parent.Find(name).position;
        var move = player.GetComponent<CharacterMovementController>();
        player.transform.position = Hazard("Mud");
        TestHost.Frames(2);
        // Mud halves speed, and three units away the multiplier returns to 1.
        Assert.Equal(0.5f, F<float>(move, "speedMultiplier"));
        player.transform.position = Hazard("Mud") + new Vector3(3f, 0f);
        TestHost.Frames(2);
        Assert.Equal(1f, F<float>(move, "speedMultiplier"));

        float health = player.CurrentHealth;
        player.transform.position = Hazard("Trap");
        TestHost.Frames(2);
        // The trap deals 20 at once, holds the player at zero speed, and after 40 frames releases
        // it and is removed.
        Assert.Equal(health - 20f, player.CurrentHealth);
        Assert.Equal(0f, F<float>(move, "speedMultiplier"));
        TestHost.Frames(40);
        Assert.Equal(1f, F<float>(move, "speedMultiplier"));
        Assert.Null(section.transform.parent.Find("Trap"));

        health = player.CurrentHealth;
        player.transform.position = Hazard("Spikes");
        TestHost.Frames(2);
        // Spikes deal 10 on contact, then another 10 after 18 more frames, 20 in all.
        Assert.Equal(health - 10f, player.CurrentHealth);
        TestHost.Frames(18);
        Assert.Equal(health - 20f, player.CurrentHealth);

        int deaths = 0; // a corpse left on spikes dies once
        player.OnDeath.AddListener(() => deaths++);
        // At 15 health the spikes kill the player, and over 60 frames OnDeath must fire only once.
        GlobalStatsManager.PlayerStats.Health = 15f;
        player.transform.position = Hazard("Spikes");
        TestHost.Frames(60);
        Assert.Equal(1, deaths);
    }
}
