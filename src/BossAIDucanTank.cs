/*
 * Runs a boss tank through stages, where each stage is an ordered list of actions. Start loads the
 * default character data, hooks NextAction to the weapon controller's OnEndAction and starts the
 * current action. After that, each finished action advances _currentAction, and StartAction
 * dispatches on its state to a method that records _state and passes the action to the weapon
 * controller. A stage ends when its list has completed Count passes in count mode, or when TakeHit
 * sees health below the stage threshold. NextStage can drop loot, swaps to the broken animator at
 * one stage and resets the action index to -1.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class BossAIDucanTank : MonoBehaviour
{
	#region Fields
	[SerializeField] Animator _animator;
	[SerializeField] AnimatorOverrideController _brokenAnimator;

	[Header("References")]
	[SerializeField] private BossDucanTankWeaponController _weaponController;
	[SerializeField] private StatsController _stats;
	[SerializeField] private LootDropBehaviour _drop;
	[SerializeField] private BossBaseAction _baseBoss;
	
	/// <summary>
	/// NextStage spawns the break effect and swaps the animator when _currentStage equals this
	/// value. It also passes true to ChangeStage for this stage and every later one.
	/// </summary>
	[SerializeField] private int _stateToChangeGraphics = 1;
	[SerializeField] private float _changeStateLoopTime = 5;
	[SerializeField] private float _changeStateEndTime = 2;
	[SerializeField, MinMaxSlider(0f,10f)] private Vector2 _bossRange = new Vector2 (1,3);
	
	[Header("Death")]
	[SerializeField] private BossTankDeathRoutine _deathRoutine;
	[SerializeField, HideInInspector] private List<BossTankDucanStage> _stages = new List<BossTankDucanStage>();
	
	[Header("Stages")]
	[SerializeField] private GameObject _breakEffect;

	[Header("Debug")]
	[ReadOnly, SerializeField] private EBossTankState _state;
	/// <summary>
	/// Full passes through the current stage's action list; NextStage resets it.
	/// </summary>
	[SerializeField, HideInInspector] private int _currentStageCount;
	[SerializeField, HideInInspector] private int _currentStage;
	[SerializeField, HideInInspector] private int _currentAction;
	#endregion

	#region Getters
	public Vector2 BossRange => _bossRange;

	/// <summary>
	/// Precondition: _currentStage must be a valid index into _stages whenever this is read.
	/// </summary>
	private BossTankDucanStage CurrentStage => _stages[_currentStage];
	/// <summary>
	/// Must not be read while _currentAction is -1, which NextStage sets, until NextAction turns it
	/// into 0.
	/// </summary>
	private BossAIDucanTankProperties CurrentAction => CurrentStage.Actions[_currentAction];
	public List<BossTankDucanStage> Stages => _stages;
	public BossBaseAction BaseBoss => _baseBoss;
	#endregion

	#region Methods
	private void Start()
	{
		var characterData = GetComponent<CharacterDataController>();
		characterData.LoadCharacter(characterData.DefaultCharacter);
		// NextAction runs each time the weapon controller raises OnEndAction; this is what moves
		// the boss from one action to the next.
		_weaponController.OnEndAction.Register(() => NextAction());
		StartAction();
	}

	public void ReturnToIdle(BossAIDucanTankProperties action)
	{
		_state = EBossTankState.idle;
		_weaponController.Idle(action);
	}	
	public void WaitWipe(BossAIDucanTankProperties action)
	{
		_state = EBossTankState.waitEnemyWipe;
		_weaponController.WaitWipe(action);
	}

	public void Move(BossAIDucanTankProperties action)
	{
		_state = EBossTankState.move;
		_weaponController.Move(action);
	}

	public void Show(BossAIDucanTankProperties action)
	{
		_state = EBossTankState.show;
		_weaponController.Show(action);
	}

	public void Invulnerable(BossAIDucanTankProperties action)
	{
		_weaponController.Hide(action);
		_state = EBossTankState.hide;
	}

	public void Spawn(BossAIDucanTankProperties action)
	{
		_weaponController.Spawn(action);
		_state = EBossTankState.spawn;
	}

	public void AngleBurstAttack(BossAIDucanTankProperties action)
	{
		_weaponController.AngleBurst(action);
		_state = EBossTankState.angleBurst;
	}

	public void AutomaticShotAttack(BossAIDucanTankProperties action)
	{
		_weaponController.AutomaticShot(action);
		_state = EBossTankState.automaticShot;
	}

	void NextStage() 
	{
		_currentStageCount = 0;
		// Checks the outgoing stage's drop flag, because _currentStage is incremented only
		// afterwards.
		if(CurrentStage.DropOnChangeStage)
		{
			DropStuff();
		}

		_currentStage++;

		// Uses equality, so the effect and animator swap happen once, on entering that stage.
		if(_currentStage == _stateToChangeGraphics)
		{
			Instantiate(_breakEffect, transform.position + Vector3.up, Quaternion.identity);
			_animator.runtimeAnimatorController = _brokenAnimator;
		}

		// -1 makes the next NextAction start the new stage at action 0 instead of advancing past
		// it.
		_currentAction = -1;
		
		_weaponController.ChangeStage(_changeStateLoopTime, _currentStage >= _stateToChangeGraphics);
	}

	void DropStuff()
	{
		_drop.ResetDrop();
		_drop.DropResources();
	}

	void NextAction()
	{
		if(_currentAction == -1)
		{
			_currentAction = 0;
		}
		else
		{
			// Leaving the last action of the list counts one pass. For example, with 3 actions,
			// finishing index 2 raises the count.
			if(_currentAction + 1 == CurrentStage.Actions.Count)
			{
				_currentStageCount++;
			}

			// Count 2 with 3 actions: indices 0,1,2 end with count 1 and wrap, then 0,1,2 again
			// end with count 2, so NextStage runs after the sixth action. A Count of zero or less
			// ends the stage at the first action end.
			if(CurrentStage.StageChange == EBossStageChange.count && _currentStageCount >= CurrentStage.Count)
			{
				NextStage();
				return;
			}
			
			// Mathf.Repeat wraps the index after the last action. For example, 2+1 with 3 actions
			// gives 0.
			_currentAction = (int) Mathf.Repeat(_currentAction + 1, CurrentStage.Actions.Count);
		}

		StartAction();
	}

	void StartAction()
	{
		// A state missing from this switch starts nothing and leaves _state unchanged.
		switch(CurrentAction.Action)
		{
			case EBossTankState.idle:
				ReturnToIdle(CurrentAction);
				break; 
			case EBossTankState.hide:
				Invulnerable(CurrentAction);
				break; 
			case EBossTankState.angleBurst:
				AngleBurstAttack(CurrentAction);
				break; 
			case EBossTankState.automaticShot:
				AutomaticShotAttack(CurrentAction);
				break; 
			case EBossTankState.spawn:
				Spawn(CurrentAction);
				break; 
			case EBossTankState.waitEnemyWipe:
				WaitWipe(CurrentAction);
				break; 
			case EBossTankState.show:
				Show(CurrentAction);
				break; 
			case EBossTankState.move:
				Move(CurrentAction);
				break; 
		}
	}

	/// <summary>
	/// Advances at most one stage per hit, even if health fell below several later thresholds at
	/// once.
	/// </summary>
	public void TakeHit(float percentage)
	{
		if(_stats.HealthPercentage < CurrentStage.HealthPercentage)
		{
			NextStage();
		}

		// Checked after the stage test, so a killing hit can both advance the stage and start
		// death.
		if(_stats.HealthPercentage <= 0)
		{
			_weaponController.Death();
			_deathRoutine.StartDeath();
		}
	}
	#endregion
}
