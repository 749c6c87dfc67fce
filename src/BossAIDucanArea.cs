/*
 * Drives a staged boss as a sequence of actions. Each stage in _stages holds a list of actions,
 * and StartAction hands the current one to the weapon controller and records it in _state. The
 * weapon controller's OnEndAction callback moves to the next action, cycling through the stage's
 * list. TakeHit moves to the next stage once health falls below the current stage's threshold,
 * dropping loot first if the stage asks for it. At zero health TakeHit starts the death sequence.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossAIDucanArea : MonoBehaviour
{
    #region InspectorValues
    [Header("References")]
    [SerializeField] private BossDucanAreaWeaponController _weaponController;
    [SerializeField] private StatsController _stats;
    [SerializeField] private LootDropBehaviour _drop;
    [Header("Death")]
    [SerializeField] private float _deathTime = 2;
    [SerializeField, HideInInspector] private List<BossAreaDucanStage> _stages = new List<BossAreaDucanStage>();
    [Header("Stages")]
    [SerializeField] private float _changeStateLoopTime = 5;
    [SerializeField] private float _changeStateEndTime = 2;
    [SerializeField, MinMaxSlider(0, 10)] private Vector2 _bossRange = new Vector2(1,3);
    [SerializeField] private BossBaseAction _baseBoss;

    [Header("Debug"), SerializeField, ReadOnly] private EBossAreaState _state;
    #endregion

    private int _currentStage;
    private int _currentAction;

    public Vector2 BossRange => _bossRange;

    public List<BossAreaDucanStage> Stages => _stages;

    /// <summary>
    /// CurrentAction is valid only while _currentAction is 0 or more. NextStage sets it to -1, and
    /// NextAction turns that into 0 before it is read.
    /// </summary>
    private BossAreaDucanStage CurrentStage => _stages[_currentStage];
    private BossAIDucanProperties CurrentAction => CurrentStage.Actions[_currentAction];

    public BossBaseAction BaseBoss => _baseBoss;

    private void Start()
    {
        CharacterDataController characterData = GetComponent<CharacterDataController>();
        characterData.LoadCharacter(characterData.DefaultCharacter);
        // The end-of-action callback is registered before the first action starts, so its end is
        // not missed.
        _weaponController.OnEndAction.Register(NextAction);
        StartAction();
        _stats.OnDeath.AddListener(() => { FindObjectOfType<LevelManager>().ActivatePortalForBossDefeated(); GlobalStatsManager.LevelCompleted(); });
    }

    #region StateManagement
    public void ReturnToIdle(BossAIDucanProperties action)
    {
        _state = EBossAreaState.idle;
        _weaponController.Idle(action);
    }

    public void Invulnerable(BossAIDucanProperties action)
    {
        _weaponController.Hide(action);
        _state = EBossAreaState.invulnerable;
    }

    public void Spawn(BossAIDucanProperties action)
    {
        _weaponController.Spawn(action);
        _state = EBossAreaState.spawn;
    }

    public void SemicircleAttack(BossAIDucanProperties action)
    {
        _weaponController.SemicircleAttack(action);
        _state = EBossAreaState.semicircleAttack;
    }

    public void SpreadAttack(BossAIDucanProperties action)
    {
        _weaponController.SpreadAttack(action);
        _state = EBossAreaState.spreadAttack;
    }

    #endregion

    private void NextStage()
    {
        if (CurrentStage.DropOnChangeStage)
        {
            DropStuff();

        }
        _currentStage++;
        // -1 marks a fresh stage, and NextAction maps it to the first action.
        _currentAction = -1;
        _weaponController.ChangeStage(_changeStateLoopTime, _changeStateEndTime);
    }

    private void DropStuff()
    {
        _drop.DropSpecial(); 
    }

    private void NextAction()
    {
        // Mathf.Repeat wraps the index: with 3 actions, index 2 goes back to 0.
        if (_currentAction == -1) _currentAction = 0;
        else _currentAction =(int) Mathf.Repeat(_currentAction + 1, CurrentStage.Actions.Count);

        StartAction();

    }

    private void StartAction()
    {
        switch (CurrentAction.Action)
        {
            case EBossAreaState.idle:
                ReturnToIdle(CurrentAction);
                break;
            case EBossAreaState.invulnerable:
                Invulnerable(CurrentAction);
                break;
            case EBossAreaState.semicircleAttack:
                SemicircleAttack(CurrentAction);
                break;
            case EBossAreaState.spreadAttack:
                SpreadAttack(CurrentAction);
                break;
            case EBossAreaState.spawn:
                Spawn(CurrentAction);
                break;
            default:
                break;
        }
    }

    public void TakeHit(float percentage)
    {
        // Only one stage advances per hit. A hit that skips several thresholds moves one stage now
        // and the rest on later hits.
        if (_stats.HealthPercentage < CurrentStage.HealthPercentage)
        {
            NextStage();
        }

        // Death is checked after the stage test, so a lethal hit can first advance the stage.
        if (_stats.HealthPercentage <= 0)
        {
            _weaponController.Death(_deathTime);
        }
    }
}
