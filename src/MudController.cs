/*
 * Applies speedMultiplier to whatever enters this trigger and resets it to 1 on exit. The collider
 * is resolved through CollisionSystem to its stats. Enemies get the change on their AIEntity and
 * everything else on its CharacterMovementController, and entities lacking the matching component
 * are left alone.
 */
using UnityEngine;

public class MudController : MonoBehaviour
{
    // Inspector Attributes

    [SerializeField] private float speedMultiplier;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        HitCollider hit = CollisionSystem.Instance.GetHitCollider(collision);

        if (hit != null)
        {
            StatsController statsController = hit.Stats;

            // Enemies and non-enemies use different movement components, so this stats flag picks
            // which one receives the multiplier.
            if (statsController.IsEnemy)
            {
                AIEntity ai = statsController.GetComponent<AIEntity>();
                if (ai != null)
                {
                    ai.SetSpeedMultiplier(speedMultiplier);
                }
            }
            else
            {
                CharacterMovementController movementController = statsController.GetComponent<CharacterMovementController>();
                if (movementController != null)
                {
                    movementController.SetSpeedMultiplier(speedMultiplier);
                }
            }
        }
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        HitCollider hit = CollisionSystem.Instance.GetHitCollider(collision);

        if (hit != null)
        {
            StatsController statsController = hit.Stats;

            if (statsController.IsEnemy)
            {
                AIEntity ai = statsController.GetComponent<AIEntity>();
                if (ai != null)
                {
                    // Exit writes a fixed 1 rather than a value saved on entry.
                    ai.SetSpeedMultiplier(1f);
                }
            }
            else
            {
                CharacterMovementController movementController = statsController.GetComponent<CharacterMovementController>();
                if (movementController != null)
                {
                    movementController.SetSpeedMultiplier(1f);
                }
            }
        }
    }
}
