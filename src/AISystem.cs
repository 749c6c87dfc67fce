/*
 * Runs the enemy AI each frame through the legacy ComponentSystem API, which finds GameObjects
 * carrying the components listed in the Player and Enemy structs. Only the first Player found is
 * the target, and with none nothing updates. Each started enemy first settles the pending walk
 * block, damage and knockback recorded on its AIEntity, then runs its state: idle, patrol or
 * seek-and-destroy, with dash driven by AIEntity's coroutine. Ranged enemies in seek-and-destroy
 * run a nested shot cycle of anticipation, optional beam charge, shooting and a pause, and
 * aggression decides when they fall back to patrol.
 */
using FMODUnity;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AI;

public class AISystem : ComponentSystem
{
    struct Player
    {
        public Transform transform;
        public StudioListener listener;
    }

    struct Enemy
    {
        public Transform transform;
        public AIEntity AI;
        public NavMeshAgent Movement;
        public WeaponsController weaponsController;
        public CharacterDataController data;
    }

    protected override void OnUpdate()
    {
        if(GetEntities<Player>().Length <= 0) return;

        Player target = GetEntities<Player>()[0];

        ComponentGroupArray<Enemy> enemies = GetEntities<Enemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            UpdateAI(enemies[i], target);
        }
    }

    /// <summary>
    /// The walk countdown, damage and knockback are handled before the state step, so the state
    /// reads this frame's aggression.
    /// </summary>
    private void UpdateAI(Enemy enemy, Player target)
    {
        if(!enemy.AI.Started) return;
 
        // While walking is blocked, the stop time set by AIEntity.BlockWalk runs down, and
        // ReleaseWalk is called once it reaches zero.
        if(!enemy.AI.CanWalk.Free)
        {
            enemy.AI.CurrentShotStopTime -= Time.deltaTime;

            if(enemy.AI.CurrentShotStopTime <= 0)
            {
                enemy.AI.ReleaseWalk();
            }
        }
        if(enemy.AI.JustTookDamage)
        {
            enemy.AI.aggression.OnTakeDamage();
            enemy.AI.JustTookDamage = false;
        }

        // The knockback becomes agent velocity once and is then cleared. During a dash SetVelocity
        // ignores it.
        if(enemy.AI.Knockingback)
        {
            SetKnockbackValues(enemy);
            enemy.AI.Knockingback = false;
        }

        switch(enemy.AI.CurrentState)
        {
            case EAIState.idle: StateIdle(enemy, target); break;
            case EAIState.patrol: StatePatrol(enemy, target); break;
            case EAIState.seekAndDestroy: StateSeekAndDestroy(enemy, target); break;
            case EAIState.dash: StateDash(enemy, target); break;
        }
    }

    /// <summary>
    /// The event gets null because idle has no target.
    /// </summary>
    private void EnterIdle(Enemy enemy)
    {
        enemy.AI.CurrentState = EAIState.idle;
        enemy.AI.OnEnterIdle.Invoke(null);
        enemy.AI.SetSpeed(enemy.AI.GetSpeed(EAIState.idle));
    }
    /// <summary>
    /// Idle only watches range: the target must be strictly closer than IdleState.AreaRadius for
    /// patrol to start.
    /// </summary>
    private void StateIdle(Enemy enemy, Player target)
    {
        if(TargetOnArea(enemy, target, enemy.AI.Sheet.IdleState))
        {
            EnterPatrol(enemy, target);
            return;
        }
    }
    /// <summary>
    /// Resetting the timer picks a new patrol point on entry instead of waiting out a leftover
    /// delay.
    /// </summary>
    private void EnterPatrol(Enemy enemy, Player target)
    {
        enemy.AI.CurrentState = EAIState.patrol;
        enemy.AI.OnEnterPatrol.Invoke(target.transform);
        enemy.AI.SetSpeed(enemy.AI.GetSpeed(EAIState.patrol));

        ResetPatrolPoint(enemy, target);
    }
    /// <summary>
    /// Patrol moves first, then drops to idle when the target is outside PatrolState.AreaRadius.
    /// Otherwise it regenerates aggression and enters seek-and-destroy once aggression reaches
    /// thresholdSnD.
    /// </summary>
    private void StatePatrol(Enemy enemy, Player target)
    {
        ManagePatrolPoint(enemy, target);

        if(!TargetOnArea(enemy, target, enemy.AI.Sheet.PatrolState))
        {
            EnterIdle(enemy);
            return;
        }

        
        if(enemy.AI.aggression.Patrol(Time.deltaTime))
        {
            EnterSeekAndDestroy(enemy, target);
            return;
        }
    }
    private void EnterSeekAndDestroy(Enemy enemy, Player target)
    {
        enemy.AI.CurrentState = EAIState.seekAndDestroy;
        enemy.AI.OnEnterSeekAndDestroy.Invoke(target.transform);
        enemy.AI.SetSpeed(enemy.AI.GetSpeed(EAIState.seekAndDestroy));
    }
    /// <summary>
    /// Dash movement and the return to idle are handled by AIEntity.DashRoutine, so this state has
    /// no per-frame work.
    /// </summary>
    private void StateDash(Enemy enemy, Player target)
    {
    }
    /// <summary>
    /// First heads for a point DistanceFromTarget away from the target. Melee enemies then dash
    /// when in range and ready, and ranged enemies run the shot cycle.
    /// </summary>
    private void StateSeekAndDestroy(Enemy enemy, Player target)
    {
        AIEntity ai = enemy.AI;
        if(ai.CurrentState != EAIState.dash)
        {
            ManageSeekAndDestroyPoint(enemy, target);
        }
        
        if(ai.CurrentState == EAIState.dash) return;

        // While CanUseMelee is blocked, the enemy keeps the offset destination. When it is free,
        // the enemy chases the target itself and dashes once strictly inside MeleeRange.
        if(ai.Melee)
        {
            if(ai.Melee && ai.CanUseMelee.Free)
            {
                if(Vector3.Distance(enemy.transform.position, target.transform.position) < ai.Sheet.MeleeRange)
                {
                    Vector3 dir = (target.transform.position - enemy.transform.position).normalized;
                    ai.StartDashAttackRoutine(dir);
                    return;
                }

                ai.SetDestination(target.transform.position);
            }
        }
        else
        {
            CharacterSheet sheet = enemy.AI.Sheet;
            // The timer grows every frame; each sub-state change zeroes it, and the none case
            // zeroes it every frame.
            ai.ShotStateTimer += Time.deltaTime;

            switch(ai.ShotState)
            {
                case AIEntity.EAIShotState.none:
                {
                    ai.ShotStateTimer = 0;
                    // In range with aggression left, the shot starts; in range with none left, the
                    // enemy returns to patrol; out of range, it chases the target.
                    if(Vector3.Distance(enemy.transform.position, target.transform.position) < enemy.weaponsController.CurrentWeaponRange)
                    {
                        if(!ai.aggression.HaveAgression())
                        {
                            EnterPatrol(enemy, target);
                            return;
                        }
                        StartAticipation(enemy, target);
                    }
                    else
                    {
                        ai.SetDestination(target.transform.position);
                    }
                } break;

                case AIEntity.EAIShotState.anticipation:
                {
                    // After TimeBeforeShot, enemies with a beam effect spend TimeBeforeShotBeam
                    // charging with aim movement blocked under "AI". Enemies without one shoot at
                    // once.
                    if(ai.ShotStateTimer >= sheet.TimeBeforeShot)
                    {
                        if(ai.BeamGraphicsEffect != null)
                        {
                            ai.ShotState = AIEntity.EAIShotState.chargingBeam;
                            ai.ShotStateTimer = 0;
                            if(ai.BeamGraphicsEffect != null)
                            {
                                ai.BeamGraphicsEffect.StopEffect();
                                enemy.data.CanMoveAim.Block("AI");
                            }
                        }
                        else
                        {
                            StartShot(enemy, target);
                        }
                    }
                } break;
                case AIEntity.EAIShotState.chargingBeam:
                {
                    if(ai.ShotStateTimer >= sheet.TimeBeforeShotBeam)
                    {
                        StartShot(enemy, target);
                    }
                } break;
                case AIEntity.EAIShotState.shoting:
                {
                    // Once the weapons controller reports the attack finished, the trigger is set
                    // to release after TimeHoldingBeam, one attack's aggression is spent and the
                    // beam visual ends.
                    if(enemy.weaponsController.UpdateEnemyAttack())
                    {
                        enemy.weaponsController.TimedStopPressing(ai.Sheet.TimeHoldingBeam);
                        ai.aggression.ConsumeAttack();
                        ai.ShotStateTimer = 0;
                        ai.ShotState = AIEntity.EAIShotState.pauseAfterShot;
                        if(ai.BeamGraphicsEffect != null)
                        {
                            ai.BeamGraphicsEffect.EndEffect();
                        }                     
                    }
                } break;
                case AIEntity.EAIShotState.pauseAfterShot:
                {
                    // After TimeAfterShot, releases the "Shot" walk block and "AI" aim block taken
                    // earlier, and returns to patrol if aggression is spent.
                    if(ai.ShotStateTimer >= sheet.TimeAfterShot)
                    {
                        ai.ShotState = AIEntity.EAIShotState.none;
                        ai.CanWalk.Release("Shot");
                        enemy.data.CanMoveAim.Release("AI");

                        if(!ai.aggression.HaveAgression())
                        {
                            EnterPatrol(enemy, target);
                        }
                    }
                } break;
            }            
        }
    }

    private void StartShot(Enemy enemy, Player target)
    {
        AIEntity ai = enemy.AI;
        ai.ShotState = AIEntity.EAIShotState.shoting;
        enemy.weaponsController.PressShot();
        ai.ShotStateTimer = 0;
    }

    /// <summary>
    /// Blocks walking under "Shot" for the whole cycle and spends one frame's worth of
    /// seek-and-destroy aggression. A spawned effect that has a BeamEffect is aimed from the shot
    /// origin to the target. One without is parented to the weapon's shot point with zero local
    /// position and zero world rotation.
    /// </summary>
    private void StartAticipation(Enemy enemy, Player target)
    {
        AIEntity ai = enemy.AI;
        ai.ShotState = AIEntity.EAIShotState.anticipation;
        ai.CanWalk.Block("Shot");
        ai.aggression.ConsumeSeekAndDestroy();

        if(ai.Sheet.ShowAnticipationEffect)
        {
            GameObject anticipationEffect = Object.Instantiate(ai.Sheet.AnticipationEffect);
            ai.BeamGraphicsEffect = anticipationEffect.GetComponent<BeamEffect>();
            if(ai.BeamGraphicsEffect != null)
            {
                ai.BeamGraphicsEffect.SetLocations(enemy.weaponsController.CustomShotOrigin, target.transform, enemy.weaponsController);
            }
            else
            {
                anticipationEffect.transform.SetParent(enemy.data.WeaponGraphics.ShotPoint);
                anticipationEffect.transform.localPosition = Vector3.zero;
                anticipationEffect.transform.eulerAngles = Vector3.zero;
            }
        }
    }

    private void SetPatrolChangePositionTime(Enemy enemy)
    {
        enemy.AI.CurrentModeTime = enemy.AI.Sheet.PatrolChangeTime.GetRandom();
    }

    private void ResetPatrolPoint(Enemy enemy, Player target)
    {
        enemy.AI.CurrentModeTime = 0;
        ManagePatrolPoint(enemy, target);
    }

    /// <summary>
    /// When the timer runs out, tries up to five times to find a point around the target, using the
    /// target-to-enemy direction as the reference; a zero vector counts as no point. If all five
    /// fail, the destination is the enemy's own position. The next change time is then drawn from
    /// PatrolChangeTime.
    /// </summary>
    private void ManagePatrolPoint(Enemy enemy, Player target)
    {
        enemy.AI.CurrentModeTime -= Time.deltaTime;

        if(enemy.AI.CurrentModeTime <= 0)
        {
            Vector2 selectedPoint = enemy.transform.position;

            int tries = 0;
            for(bool stop = false; !stop && tries < 5; tries++)
            {
                Vector2 candidatePoint = BlitzHelpers.FindValidPointOnSiegingArea(target.transform.position, 
                                                                                    (enemy.transform.position - target.transform.position),
                                                                                    enemy.AI.Sheet.PatrolPositionAngleArea,
                                                                                    enemy.AI.Sheet.PatrolPositionAngleSpread,
                                                                                    enemy.AI.Sheet.PatrolDistance.GetRandom(),
                                                                                    enemy.AI.LevelMask);

                if(candidatePoint != Vector2.zero)
                {
                    stop = true;
                    selectedPoint = candidatePoint;
                }
            }
            
            enemy.AI.SetDestination(selectedPoint);
            SetPatrolChangePositionTime(enemy);
        }
    }

    /// <summary>
    /// Example: with the target at (0,0), the enemy at (3,4) and DistanceFromTarget 2, the
    /// direction is (0.6,0.8) and the destination (1.2,1.6). The offset is built in 2D, so z comes
    /// from the target.
    /// </summary>
    private void ManageSeekAndDestroyPoint(Enemy enemy, Player target)
    {
        
        enemy.AI.SetDestination(target.transform.position + (Vector3)((Vector2)enemy.transform.position - (Vector2)target.transform.position).normalized*enemy.AI.Sheet.DistanceFromTarget);
    }


    /// <summary>
    /// Strict comparison: with AreaRadius 4, a target exactly 4 away counts as outside.
    /// </summary>
    private bool TargetOnArea(Enemy enemy, Player target, AIState state)
    {
        return BlitzHelpers.GetDistance(enemy.transform.position, target.transform.position) < state.AreaRadius;
    }

    private void SetKnockbackValues(Enemy enemy)
    {
        enemy.AI.SetVelocity(enemy.AI.KnockbackDestination);
    }

    /// <summary>
    /// Restarts the agent with no velocity, acceleration ten times its current speed and the
    /// current state's speed.
    /// </summary>
    private void SetStateValues(Enemy enemy)
    {
        enemy.AI.SetStateValues(false, Vector2.zero, 10f, enemy.AI.GetSpeed(enemy.AI.CurrentState));
    }

    /// <summary>
    /// Raycasts from the enemy toward KnockbackDestination on the Breakable and MoveBlockers
    /// layers. Returns the hit point, or the destination when nothing is hit.
    /// </summary>
    private Vector2 CalculateKnockback(Enemy enemy)
    {
        RaycastHit2D hit = Physics2D.Raycast(enemy.transform.position, enemy.AI.KnockbackDestination - (Vector2)enemy.transform.position, LayerMask.GetMask("Breakable", "MoveBlockers"));
        if(hit)
        {
            return hit.point;
        }

        return enemy.AI.KnockbackDestination;
    }
}
