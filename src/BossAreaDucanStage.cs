/*
 * One area-boss stage: a health-percentage threshold, a drop-on-change flag and the ordered
 * BossAIDucanProperties actions the stage runs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossAreaDucanStage 
{
	#region Fields
	[SerializeField] private float _healthPercentage;
	[SerializeField] private bool _dropOnChangeState;

	[SerializeField] private List<BossAIDucanProperties> _actions = new List<BossAIDucanProperties>();
	#endregion

	#region Getters
	public List<BossAIDucanProperties> Actions => _actions;
	public float HealthPercentage => _healthPercentage;
	public bool DropOnChangeStage => _dropOnChangeState;
	#endregion
}
