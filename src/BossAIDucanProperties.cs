/*
 * Holds inspector settings for one boss-area action: the EBossAreaState it runs, plus idle, shot,
 * projectile, animation and invulnerability timing values, all exposed through read-only
 * properties. Instances sit in BossAreaDucanStage action lists. Nothing here changes them at run
 * time, so every value comes from the inspector or the field defaults.
 */
using UnityEngine;
using NaughtyAttributes;

[System.Serializable]
public class BossAIDucanProperties 
{
	#region Fields
	[SerializeField] private bool _needToDelete;
	[SerializeField] private bool _needToMoveUp;
	[SerializeField] private bool _needToMoveDown;
	[SerializeField] private EBossAreaState _action;
	/// <summary>
	/// ShowIf("IsIdle") makes NaughtyAttributes show this field in the inspector only while _action
	/// is idle. The value is still serialized and still returned by IdleTime for other actions.
	/// </summary>
	[SerializeField, ShowIf("IsIdle")] float idleTime;
	[SerializeField] private int shotCount = 10;
	[SerializeField] private float shotInterval = 0.05f ;
	[SerializeField] private float startPointOffset = 1 ;
	[SerializeField] private float archAngle = 90 ;
	[SerializeField] private float semicircleAntecipation = 1 ;
	[SerializeField] private float semicircleEndAnimationTime = 1 ;
	[SerializeField] private float spreadEndAnimationTime = 1;
	[SerializeField] private float spreadAntecipation = 1 ;
	[SerializeField] private float spawnAntecipation = 0.5f ;
	[SerializeField] private float spawnAnimationTime = 2f ;
	[SerializeField] private float invulnerableTime = 10 ;
	[SerializeField] private float invulnerableAntecipation = 0.5f ;
	[SerializeField] GameObject projectile;
	#endregion

	#region Getters
	public EBossAreaState Action => _action;
	public float IdleTime => idleTime;
	public GameObject Projectile => projectile;
	public float StartPointOffset => startPointOffset;
	public float ArchAngle => archAngle;
	public float SemicircleAntecipation => semicircleAntecipation;
	public float SemicircleEndAnimationTime => semicircleEndAnimationTime;
	public float SpreadEndAnimationTime => spreadEndAnimationTime;
	public float SpreadAntecipation => spreadAntecipation;
	public float SpawnAntecipation => spawnAntecipation;
	public float SpawnAnimationTime => spawnAnimationTime;
	public float InvulnerableTime => invulnerableTime;
	public float InvulnerableAntecipation => invulnerableAntecipation;
	public int ShotCount => shotCount;
	public float ShotInterval => shotInterval;
	#endregion

	#region Methods
	#endregion
	/// <summary>
	/// IsIdle is referenced by name from the ShowIf on idleTime, so renaming it breaks that
	/// inspector condition without a compile error. The other methods test _action against one
	/// state each in the same way.
	/// </summary>
	bool IsIdle() => _action == EBossAreaState.idle;
	bool IsInvulnerable() => _action == EBossAreaState.invulnerable;
	bool IsAttack1() => _action == EBossAreaState.semicircleAttack;
	bool IsAttack2() => _action == EBossAreaState.spreadAttack;
	bool IsSpawn() => _action == EBossAreaState.spawn;
}
