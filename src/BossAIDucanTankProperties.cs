/*
 * Inspector settings for one tank action: the EBossTankState that BossAIDucanTank.StartAction
 * dispatches on, plus the timing, shot, speed, hand, repeat and effect values handed to the weapon
 * controller. Values come from the inspector or the field defaults, and the getters are read-only.
 */
using UnityEngine;

[System.Serializable]
public class BossAIDucanTankProperties 
{
	#region Fields
	[SerializeField] private int handIndex;
	[SerializeField] private bool _needToDelete;
	[SerializeField] private bool _needToMoveUp;
	[SerializeField] private bool _needToMoveDown;
	[SerializeField] private EBossTankState _action;
	[SerializeField] private int repeatCount;
	[SerializeField] private int shotCount = 10;
	[SerializeField] private float shotInterval = 0.05f;
	[SerializeField] private float startPointOffset = 1;
	[SerializeField] private float archAngle = 90;
	[SerializeField] private GameObject projectile;
	[SerializeField] private float time;
	[SerializeField] private GameObject vfx;
	
	/// <summary>
	/// Two separately tuned speeds, both 15 by default. Which motion each one drives is decided by
	/// whichever code reads Speed1 and Speed2.
	/// </summary>
	[SerializeField] private float speed1 = 15f;
	[SerializeField] private float speed2 = 15f;
	[SerializeField] private float anticipationTime = 1;
	[SerializeField] private float afterActionTime = 1;
	#endregion

	#region Getters
	public EBossTankState Action => _action;
	public float Time => time;
	public GameObject Projectile => projectile;
	public float StartPointOffset => startPointOffset;
	public float ArchAngle => archAngle;
	public int ShotCount => shotCount;
	public float ShotInterval => shotInterval;
	public int HandIndex => handIndex;
	public int RepeatCount => repeatCount;
	public float Speed1 => speed1;
	public float Speed2 => speed2;
	public float AnticipationTime => anticipationTime;
	public float AfterActionTime => afterActionTime;
	public GameObject Vfx => vfx;
	#endregion

	#region Methods
	#endregion
}
