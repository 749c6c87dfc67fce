/*
 * Polls for a target on a coroutine every _checkVisionInterval seconds. A zero-distance
 * CircleCastAll collects colliders on the target layers within _visionRadius, and only the first
 * hit is tested for a clear line past the blocker layers. Each poll publishes that Transform or
 * null through _onTargetChange. Once a target is seen, feedback is spawned and polling stops, so
 * the last published target stands.
 */
using System.Collections;
using UnityEngine;

public class AIVisionController : MonoBehaviour
{
    [SerializeField]
    private float _visionRadius = 7;
    [SerializeField]
    private LayerMask _possibleTargetLayers;
    [SerializeField]
    private LayerMask _visionBlockersLayers;
    [SerializeField]
    private float _checkVisionInterval = 0.25f;

    [SerializeField]
    private UnityEventTransform _onTargetChange;
    [SerializeField]
    private GameObject _seePlayerFeedback;

    private Transform _transform;
    private Coroutine _visionRoutine;

    public void OnLoadCharacter(CharacterSheet character)
    {
        _visionRadius = character.PerceptionRadius;
    }

    private void Awake()
    {
        _transform = transform;
        _visionRoutine = StartCoroutine(CheckVisionRoutine());
    }

    private void CheckVision()
    {
        // With distance 0 the cast acts as a circle overlap test, and the direction has no effect.
        RaycastHit2D[] targetsSeen = Physics2D.CircleCastAll(_transform.position, _visionRadius, Vector3.up, 0, _possibleTargetLayers);
        if(targetsSeen.Length == 0)
        {
            _onTargetChange.Invoke(null);
            return;
        }

        if (BlitzHelpers.CanSeeTarget(_transform.position, targetsSeen[0].transform.position, _visionBlockersLayers).Result)
        {
            _onTargetChange.Invoke(targetsSeen[0].transform);
            Instantiate(_seePlayerFeedback, _transform.position - Vector3.forward + Vector3.up, Quaternion.identity);
            // Stops the same coroutine that is running this check, which ends all further polling.
            StopCoroutine(_visionRoutine);
        }
        else
        {
            _onTargetChange.Invoke(null);
        }
    }

    private IEnumerator CheckVisionRoutine()
    {       
        // The first check waits a frame, so a target seen at once finds _visionRoutine assigned.
        yield return null;
        while (true)
        {
            CheckVision();
            yield return new WaitForSeconds(_checkVisionInterval);
        }        
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, _visionRadius);
        Gizmos.color = Color.white;
    }
}
