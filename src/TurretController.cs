/*
 * A turret that follows its AI states. Entering patrol hides it: CanTakeDamage is blocked and
 * animator Speed is set to 1. Entering seek-and-destroy makes it peek: the block is released and
 * Speed is set to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretController : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private AIEntity _aiEntity;
    [SerializeField] private CharacterDataController _data;

    private void Start()
    {
        _aiEntity.OnEnterPatrol.AddListener(OnEnterPatrolState);
        _aiEntity.OnEnterSeekAndDestroy.AddListener(OnEnterSeekAndDestroyState);
    }
    
    private void OnEnterPatrolState(Transform target)
    {
        SetHiding();
    }
    
    private void OnEnterSeekAndDestroyState(Transform target)
    {
        SetPeeking();
    }

    private void SetPeeking()
    {
        // The turret itself is the key, matching the block made in SetHiding.
        _data.CanTakeDamage.Release(this);
        _animator.SetFloat("Speed", 0f);
    }

    private void SetHiding()
    {
        _data.CanTakeDamage.BlockButDoNotIncrease(this);
        _animator.SetFloat("Speed", 1f);
    }

    /// <summary>
    /// Exposes the turret for the given number of seconds, then hides it again.
    /// </summary>
    private IEnumerator VulnerableState(float time)
    {
        SetPeeking();
        yield return new WaitForSeconds(time);
        SetHiding();
    }
}
