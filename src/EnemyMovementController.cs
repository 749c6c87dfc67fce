/*
 * Feeds a NavMeshAgent's speed into the animator's Speed parameter each frame. It writes 0 while
 * the agent is stopped and does nothing while the agent is off the NavMesh.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyMovementController : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent _navMeshAgent;
    [SerializeField]
    private Animator _animator;

    private void Update()
    {
        if (!_navMeshAgent.isOnNavMesh)
        {
            return;
        }

        if (!_navMeshAgent.isStopped)
        {
            _animator.SetFloat("Speed", _navMeshAgent.velocity.magnitude);
        }
        else
        {
            _animator.SetFloat("Speed", 0);
        }
    }
}
