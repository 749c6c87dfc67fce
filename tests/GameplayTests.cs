/*
 * Exercises a loaded stage: the layout built at level start, movement from both virtual sticks,
 * the vertical axis and a mud zone, the evade of characters 0 to 3, section portals up to the
 * level win, sprite sorting, the boss camera and weapon swapping. Start writes the character and
 * stick choice to the save before GoToGameplay and then runs one frame, so the built scene
 * reflects both. The other helpers move an enemy beside the player, kill it, fire a pooled enemy
 * shot, or leave the player standing on the portal.
 */
using System.Linq;
using Cinemachine;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
    /// <summary>Starts stage index `stage` with character `character` as the pregame screen does.</summary>
    public static CharacterDataController Start(int character = 0, int stage = 0, EJoystickType stick = EJoystickType.Dynamic)
    {
        GlobalStatsManager.PlayerSave.SelectCharacter(character);
        GlobalStatsManager.PlayerSave.SetJoystickType(stick);
        LoadingManager.GoToGameplay(GlobalStatsManager.AllStages[stage]);
        TestHost.Frames(1);
        return GameplaySceneInitializer.Instance.PlayerData;
    }

    [Fact]
    public void LevelStartBuildsSectionsPlayerAndLevel()
    {
        var player = Start();
        var sections = Object.FindObjectsOfType<SectionManager>().OrderBy(s => s.transform.parent.position.x).ToArray();
        // Sections sorted by parent x must sit at 0 and 100, so stage 0 is built as two sections
        // laid out along x.
        Assert.Equal(new[] { 0f, 100f }, sections.Select(s => s.transform.parent.position.x));
        Assert.Equal("Gameplay_NavMesh", Object.FindObjectOfType<NavMeshSurface>().navMeshData.name);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Navmesh"));

        Assert.Equal(sections[0].PlayerStartPosition, player.transform.position);
        Assert.Same(GlobalStatsManager.SelectedCharacter.Animator, player.Animation.GetComponent<Animator>().runtimeAnimatorController);
        // The equipped sheets must match the save's Loadout slot by slot, with an empty slot
        // compared as null.
        Assert.Equal(GlobalStatsManager.PlayerSave.Loadout, player.Weapons.EquipedWeapons.Select(w => w?.Sheet));
        var camera = Object.FindObjectOfType<CameraPointController>().transform.position;
        Assert.Equal((Vector2)player.transform.position, (Vector2)camera);

        var level = Object.FindObjectOfType<LevelManager>();
        Assert.Equal(sections.Sum(s => s.Enemies.Count), level.AllEnemies.Count);
        Assert.Equal(2, level.AllChests.Count);
        // Only the first section's enemies are active at the start; the second section's wait
        // inactive.
        Assert.All(sections[0].Enemies, e => Assert.True(e.gameObject.activeSelf));
        Assert.All(sections[1].Enemies, e => Assert.False(e.gameObject.activeSelf));
        Assert.Contains(RuntimeManager.Playing, e => e.Path == SoundConfiguration.Area1Music && e.IsPlaying);
    }

    static Vector3 Moved(CharacterDataController player, int frames = 10)
    {
        var from = player.transform.position;
        TestHost.Frames(frames);
        return player.transform.position - from;
    }

    static void Pointer<T>(Component target, ExecuteEvents.EventFunction<T> handler, Vector2 position) where T : IEventSystemHandler
    {
        // The event goes straight to the target's handler with a null EventSystem, carrying only
        // the given position.
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null) { position = position }, handler);
    }

    [Fact]
    public void SticksKeysAndMudMoveThePlayer()
    {
        var player = Start(stick: EJoystickType.Dynamic);
        var stick = Object.FindObjectOfType<DynamicVirtualAnalogStick>();
        Assert.Null(Object.FindObjectOfType<FixedVirtualAnalogStick>());
        // The mouse sits at (100, 100) at press time and then moves 130 pixels right with y
        // unchanged, so the walk must go right with under 0.01 vertical drift.
        Input.SetMousePosition(new Vector3(100, 100));
        Pointer(stick, ExecuteEvents.pointerDownHandler, Vector2.zero);
        Input.SetMousePosition(new Vector3(230, 100));
        var walk = Moved(player);
        Assert.True(walk.x > 1f && Mathf.Abs(walk.y) < 0.01f, walk.ToString());
        Pointer(stick, ExecuteEvents.pointerUpHandler, Vector2.zero);
        TestHost.Frames(3);
        Assert.Equal(Vector3.zero, Moved(player, 3));

        Input.SetAxis("Vertical", -1);
        var keys = Moved(player);
        var speed = player.Movement.Velocity.y;
        Input.SetAxis("Vertical", 0);
        Assert.True(keys.y < -1f && Mathf.Abs(keys.x) < 0.01f, keys.ToString());

        // A trigger circle of radius 50 carrying a MudController with multiplier 0.5 is built on
        // the player, so under the same input the vertical speed must be half the one measured
        // above, to 3 decimal places.
        ResourceLoader.Build("""{"name": "Mud", "components": [{"type": "CircleCollider2D", "fields": {"m_IsTrigger": true, "m_Radius": 50}}, {"type": "MudController", "fields": {"speedMultiplier": 0.5}}]}""")
            .transform.position = player.transform.position;
        TestHost.Frames(1);
        Input.SetAxis("Vertical", -1);
        TestHost.Frames(3);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(speed / 2, player.Movement.Velocity.y, 3);

        player = Start(stick: EJoystickType.Static);
        TestHost.Frames(2);
        // With the Static type the scene holds a FixedVirtualAnalogStick; a press offset from its
        // position by (50, 100) is expected to move the player up with under 0.01 sideways drift.
        var fixedStick = Object.FindObjectOfType<FixedVirtualAnalogStick>();
        Pointer(fixedStick, ExecuteEvents.pointerDownHandler, (Vector2)fixedStick.transform.position + new Vector2(50, 100));
        var up = Moved(player);
        Assert.True(up.y > 1f && Mathf.Abs(up.x) < 0.01f, up.ToString());
    }

    static void Evade() => Object.FindObjectsOfType<Button>().First(b => b.name == "evadeButton").onClick.Invoke();

    public static CharacterDataController NearEnemy(CharacterDataController player, Vector3 offset)
    {
        var enemy = Object.FindObjectOfType<LevelManager>().AllEnemies[0].GetComponent<CharacterDataController>();
        enemy.transform.position = player.transform.position + offset;
        return enemy;
    }

    [Fact]
    public void JimmyDashesImmuneAndTheCooldownBlocksASecondEvasion()
    {
        var player = Start(0);
        TestHost.Frames(2);
        var from = player.transform.position;
        Evade();
        // The evade makes character 0 immune at once and carries it more than 2.5 units right
        // within 20 frames.
        Assert.False(player.CanTakeDamage.Free);
        TestHost.Frames(20);
        Assert.True(player.transform.position.x - from.x > 2.5f, (player.transform.position - from).ToString());
        Assert.True(player.CanTakeDamage.Free);
        // A second press right after the dash leaves the player damageable, so the cooldown
        // ignores it; 80 frames later a press works again.
        Evade();
        Assert.True(player.CanTakeDamage.Free);
        TestHost.Frames(80);
        Evade();
        Assert.False(player.CanTakeDamage.Free);
    }

    [Fact]
    public void PinkyyDashesHiddenAndLeavesADamageArea()
    {
        var player = Start(1);
        var enemy = NearEnemy(player, Vector3.right);
        var gun = player.WeaponGraphics.GetComponentInChildren<SpriteRenderer>();
        Evade();
        TestHost.Frames(2);
        // Two frames into the dash a PlayerDamageArea exists, the gun sprite is hidden, the player
        // is immune and the enemy one unit away has lost health; 20 frames later all of this is
        // undone.
        Assert.NotNull(Object.FindObjectOfType<PlayerDamageArea>());
        Assert.False(gun.enabled);
        Assert.False(player.CanTakeDamage.Free);
        Assert.True(enemy.Stats.CurrentHealth < enemy.DefaultCharacter.Health);
        TestHost.Frames(20);
        Assert.True(gun.enabled && player.CanTakeDamage.Free);
        Assert.Null(Object.FindObjectOfType<PlayerDamageArea>());
    }

    [Fact]
    public void RaffBlastKnocksEnemiesBackAndStopsProjectiles()
    {
        var player = Start(2);
        var enemy = NearEnemy(player, new Vector3(2.8f, 0)); // near the blast's 3-unit edge
        var push = Vector2.zero;
        enemy.Stats.OnKnockback.AddListener(v => push = v);
        // The shot starts 3 units left of the player heading toward it, so the player's health
        // must be unchanged after the blast.
        Shoot(player.transform.position - new Vector3(3f, 0f), Vector2.right);
        var health = player.Stats.CurrentHealth;
        Evade();
        // The blast holds the player until it ends, and the enemy's knockback must point away from
        // the player, toward +x.
        Assert.False(player.CanMove.Free);
        TestHost.Frames(12);
        Assert.True(push.x > 0f, push.ToString());
        Assert.True(player.CanMove.Free);
        Assert.Equal(health, player.Stats.CurrentHealth);
    }

    /// <summary>An enemy rifle's shot from the projectile pool, as an enemy's weapon fires it.</summary>
    private static void Shoot(Vector3 origin, Vector2 direction)
    {
        var shot = ProjectilesManager.Instance.GetProjectile(Resources.Load<GameObject>("Prefabs/Projectiles/EnemyBullet"));
        // Detached from the pool parent before activation, then started with damage built from the
        // EnemyRifle sheet.
        shot.transform.parent = null;
        shot.SetActive(true);
        var rifle = new RuntimeWeapon(Resources.Load<WeaponSheet>("Weapons/Sheets/EnemyRifle"), true);
        shot.GetComponent<ProjectileBase>().StartBehaviour(new DamageInfo(rifle, false, false, false), origin, direction);
    }

    [Fact]
    public void AceSlowsTimeThenIsInvulnerable()
    {
        var player = Start(3);
        Evade();
        TestHost.Frames(3);
        // Three frames after the evade time runs slowed and the player is held; 40 frames later
        // time scale is back to 1 and the player can move.
        Assert.True(Time.timeScale < 1f && !player.CanMove.Free);
        TestHost.Frames(40);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.CanMove.Free && player.CanTakeDamage.Free);
        var health = player.Stats.CurrentHealth;
        // A shot fired from 2 units away must do no damage over 15 frames, and after 150 more
        // frames the Invulnerable flag is released.
        Shoot(player.transform.position - new Vector3(2f, 0f), Vector2.right);
        TestHost.Frames(15);
        Assert.Equal(health, player.Stats.CurrentHealth);
        TestHost.Frames(150);
        Assert.True(player.Stats.Invulnerable.Free);
    }

    public static void Kill(CharacterDataController enemy) =>
        enemy.Stats.TakeDamage(new DamageInfo(100000, 0, false, false, 1, 0, 0, false, EElement.Fire, 0), Vector2.zero, Vector2.zero);

    /// <summary>Stands the player in the open portal until it takes them through.</summary>
    public static void EnterPortal(CharacterDataController player)
    {
        player.transform.position = Object.FindObjectOfType<PortalController>().transform.position;
        TestHost.Frames(60);
    }

    [Fact]
    public void SectionsPortalAndLevelWon()
    {
        var player = Start();
        // Cleared first so the later assertion proves the level win unlocked stage 1.
        GlobalStatsManager.PlayerSave.StagesUnlocked[1] = false;
        var sections = Object.FindObjectsOfType<SectionManager>(true).OrderBy(s => s.transform.parent.position.x).ToArray();
        var enemies = sections[0].Enemies;
        // Every enemy but the first is killed and then hit again; the portal must not exist until
        // the first enemy dies too.
        foreach (var enemy in enemies.Skip(1)) { Kill(enemy); Kill(enemy); }
        TestHost.Frames(1);
        Assert.Null(Object.FindObjectOfType<PortalController>());
        Kill(enemies[0]);
        TestHost.Frames(1);
        var portal = Object.FindObjectOfType<PortalController>();
        Assert.Equal(sections[0].PortalSpawnPosition, portal.transform.position);
        Assert.True(Object.FindObjectOfType<PortalTrack>().transform.Find("sprite").gameObject.activeSelf);

        EnterPortal(player);
        Assert.Equal(sections[1].PlayerStartPosition, player.transform.position);
        Assert.True(player.CanMove.Free);
        // The used portal, walked into again, takes the player nowhere.
        EnterPortal(player);
        Assert.Equal(sections[0].PortalSpawnPosition, player.transform.position);
        Assert.True(player.CanMove.Free);
        Assert.All(sections[1].Enemies, e => Assert.True(e.gameObject.activeSelf));

        // Clearing section 1 moves the same portal to that section's spawn point, unlocks stage 1
        // and leaves an EndChest interaction in the scene.
        sections[1].Enemies.ForEach(Kill);
        TestHost.Frames(10);
        Assert.Equal(sections[1].PortalSpawnPosition, portal.transform.position);
        Assert.True(GlobalStatsManager.PlayerSave.StagesUnlocked[1]);
        Assert.Contains(Object.FindObjectsOfType<ChestController>(), c => c.name == "Interaction" && c.transform.parent.name.StartsWith("EndChest"));

        // The static win flag is reset first, so only this last portal entry can set it; the
        // player must then be held.
        EndGameSceneManager._playerWon = false;
        EnterPortal(player);
        Assert.True(EndGameSceneManager._playerWon);
        Assert.False(player.CanMove.Free);
    }

    [Fact]
    public void SpritesAreOrderedByHeightAndDustFollows()
    {
        var player = Start();
        Input.SetAxis("Vertical", -1);
        TestHost.Frames(10);
        Input.SetAxis("Vertical", 0);
        // The expected order is -y × 100 cast to int, which truncates toward zero: y = -2.5 gives
        // 250 and the weapon sprite 251, while y = 0.456 gives -45.
        var order = (int)(-player.transform.position.y * 100);
        Assert.Equal(order, player.Animation.SpriteRenderer.sortingOrder);
        Assert.Equal(order + 1, player.WeaponGraphics.GetComponentInChildren<SpriteRenderer>().sortingOrder);
        Assert.Equal(player.transform.position, player.transform.Find("StepDust").position);
    }

    [Fact]
    public void BossStageOpensTheCameraAfterThreeSeconds()
    {
        var stage = ScriptableObject.CreateInstance<StageData>();
        // A boss stage built in memory from JSON with a single section, in place of a stage asset.
        ResourceLoader.Populate(stage, """{"_gameMode": "boss", "_enemyLevel": 1, "_levelSections": ["Prefabs/Sections/Section1"], "_staticLoot": "Loot/Stage"}""");
        LoadingManager.GoToGameplay(stage);
        var lens = Object.FindObjectOfType<CinemachineVirtualCamera>();
        // At frame 85 the orthographic size must not yet be 4.5; by frame 95 it must be.
        TestHost.Frames(85);
        Assert.NotEqual(4.5f, lens.m_Lens.OrthographicSize);
        TestHost.Frames(10);
        Assert.Equal(4.5f, lens.m_Lens.OrthographicSize);
    }

    [Fact]
    public void SwappingWeaponsKeepsTheGunHeight()
    {
        var player = Start();
        var swap = Object.FindObjectsOfType<Button>().First(b => b.name == "swapButton");
        var first = player.Weapons.CurrentWeaponSheet;
        // Three swap presses must return to the first weapon, and the gun pivot's local y must
        // equal the selected character's WeaponHeight.
        for (int i = 0; i < 3; i++) swap.onClick.Invoke();
        Assert.Equal(first, player.Weapons.CurrentWeaponSheet);
        Assert.Equal(GlobalStatsManager.SelectedCharacter.WeaponHeight, player.WeaponGraphics.transform.Find("Pivot").localPosition.y);
    }
}
