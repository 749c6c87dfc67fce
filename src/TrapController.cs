/*
 * One-shot trap set off by the first collider that resolves to a HitCollider. The trap snaps to
 * the victim, stops its movement, deals hazard damage and shows the activated sprite. After
 * duration seconds it restores movement and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class TrapController : MonoBehaviour
{
    [SerializeField] private int damage;
    [SerializeField] private float duration;
    private bool used;
    private SpriteRenderer renderer;
    [SerializeField] private Sprite activatedSprite;

    private void Start()
    {
        renderer = GetComponent<SpriteRenderer>();    
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (used)
        {
            return;
        }

        HitCollider hit = CollisionSystem.Instance.GetHitCollider(collision);

        if (hit != null)
        {
            StatsController stats = hit.Stats;
            // Set before the coroutine starts so that further entries during the hold are ignored.
            used = true;
            StartCoroutine(TrapRoutine(stats));
        }
    }

    private IEnumerator TrapRoutine(StatsController stats)
    {
        transform.position = stats.gameObject.transform.position;

        // Enemies are held through AIEntity and others through CharacterMovementController; a
        // multiplier of 0 stops movement and 1 restores it.
        if (stats.IsEnemy)
        {
            AIEntity entity = stats.gameObject.GetComponent<AIEntity>();
            entity.SetSpeedMultiplier(0);
            stats.TakeHazardDamage(damage);
            renderer.sprite = activatedSprite;
            yield return new WaitForSeconds(duration);
            entity.SetSpeedMultiplier(1);
        }
        else
        {
            CharacterMovementController moveController = stats.gameObject.GetComponent<CharacterMovementController>();
            moveController.SetSpeedMultiplier(0);
            stats.TakeHazardDamage(damage);
            renderer.sprite = activatedSprite;
            yield return new WaitForSeconds(duration);
            moveController.SetSpeedMultiplier(1);
        }

        Destroy(gameObject);
    }
}
