/*
 * One tank stage as BossAIDucanTank reads it: an ordered action list, a health-percentage
 * threshold that TakeHit compares against, and a drop flag checked when leaving the stage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossTankDucanStage 
{
	#region Fields
	[SerializeField] private EBossStageChange _stageChange;
	/// <summary>
	/// Full passes through Actions before the stage ends; BossAIDucanTank applies it only when
	/// StageChange is count.
	/// </summary>
	[SerializeField] private int _count;
	[SerializeField] private float _healthPercentage;
	[SerializeField] private bool _dropOnChangeState;

	[SerializeField] private List<BossAIDucanTankProperties> _actions = new List<BossAIDucanTankProperties>();
	#endregion

	#region Getters
	public List<BossAIDucanTankProperties> Actions => _actions;
	public float HealthPercentage => _healthPercentage;
	public bool DropOnChangeStage => _dropOnChangeState;
	public int Count => _count;
	public EBossStageChange StageChange => _stageChange;
	#endregion

	#region Methods
	#endregion
}
