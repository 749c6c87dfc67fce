/*
 * Plays the tank boss's death sequence. StartDeath detaches the object, removes two components,
 * records the level as completed and starts the coroutine. The coroutine sets off three waves of
 * explosions with loot drops between them. It then hides the sprite, spawns a final explosion and
 * plays an onEnemiesDefeated cutscene if one exists, then activates the boss portal. The portal
 * opens right away with no cutscene, or when the cutscene ends.
 */
using System.Collections;
using UnityEngine;

public class BossTankDeathRoutine : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _smallExplosion;
    [SerializeField] private GameObject _bigExplosion;
    [SerializeField] private GameObject _lastExplosion;
    [SerializeField] private Vector3 _lastExplosionOffset;
    [SerializeField] private float _deathAnimationTime = 2f;
    [SerializeField] private float _bodySize;
    [SerializeField] private float _extraBodySize;
    [SerializeField] private Vector3 _centerBodyOffset;
    [SerializeField] private StaticLootElement _dropSmall;
    [SerializeField] private StaticLootElement _bossDeathLoot;
    [SerializeField] private LootDropBehaviour _lootDropBehaviour;

    /// <summary>
    /// Range of the random delay between explosions. _timeScale shrinks on each draw, so the
    /// explosions speed up.
    /// </summary>
    private float _minTime = 0.1f;
    private float _maxTime = 0.2f;
    private float _timeScale = 1f;

    public void StartDeath()
    {
        enabled = true;
        gameObject.SetActive(true);
        transform.SetParent(null);
        Destroy(GetComponent<CharacterAnimationController>());
        Destroy(GetComponent<CharacterExtraEffects>());
        StartCoroutine(DeathRoutine());
        GlobalStatsManager.LevelCompleted();
    }

    private IEnumerator DeathRoutine()
    {
        // Waits one frame so the components destroyed in StartDeath are gone before the first
        // explosion, since Destroy takes effect only at the end of the frame.
        yield return null;
        for (int i = 0; i < 2; i++)
        {
            // The first two explosions stay within the body radius.
            CreateEffect(true, _smallExplosion);
            yield return new WaitForSeconds(GetRandomTime());
        }

        _lootDropBehaviour.SetLoot(_dropSmall);
        _lootDropBehaviour.Drop();
        _lootDropBehaviour.ResetDrop();

        for (int i = 0; i < 3; i++)
        {
            // In this wave each explosion is equally likely to be small or big.
            CreateEffect(false, Random.value > 0.5f ? _smallExplosion : _bigExplosion);
            yield return new WaitForSeconds(GetRandomTime());
        }

        _lootDropBehaviour.SetLoot(_dropSmall);
        _lootDropBehaviour.Drop();
        _lootDropBehaviour.ResetDrop();

        for (int i = 0; i < 5; i++)
        {
            // A small explosion needs a roll above 0.9, so about one explosion in ten here is
            // small.
            CreateEffect(false, Random.value > 0.9f ? _smallExplosion : _bigExplosion);
            yield return new WaitForSeconds(GetRandomTime());
        }
        yield return new WaitForSeconds(1f);

        _lootDropBehaviour.SetLoot(_bossDeathLoot);
        _lootDropBehaviour.Drop();
        _lootDropBehaviour.ResetDrop();

        GetComponent<SpriteRenderer>().enabled = false;
        Instantiate(_lastExplosion, transform.position + _lastExplosionOffset, Quaternion.identity);
        yield return new WaitForSeconds(_deathAnimationTime);
        Fungus.Flowchart cutsceneFlowchart = null;
        // Plays the first onEnemiesDefeated cutscene trigger found. The portal listener is added
        // after the cutscene has started.
        foreach (var item in FindObjectsOfType<CutsceneTrigger>())
        {
            if(item.Trigger == ECutsceneTriggerType.onEnemiesDefeated)
            {
                cutsceneFlowchart = item.PlayCutscene();
                break;
            }
        }

        if(cutsceneFlowchart != null)
        {
            cutsceneFlowchart.OnCustsceneEnd.AddListener(() =>
            {
                FindObjectOfType<LevelManager>().ActivatePortalForBossDefeated();
            });
        }
        else
        {
            FindObjectOfType<LevelManager>().ActivatePortalForBossDefeated();

        }
        // The object is deactivated once the portal is opened or scheduled to open.
        gameObject.SetActive(false);
    }

    private float GetRandomTime()
    {
        // Each call lowers the scale by 0.01. The routine calls this ten times, so the last delay
        // is 0.1 to 0.2 scaled by 0.9, which gives 0.09 to 0.18.
        _timeScale -= 0.01f;
        return Random.Range(_minTime, _maxTime) * _timeScale;
    }

    private void CreateEffect(bool onBody, GameObject effect)
    {
        // Picks a random direction in the lower half (x from -0.6 to 0.6, y from -1 to 0) and
        // normalizes it. It then scales it by a random distance up to the body size or the extra
        // body size, and offsets it from the body center.
        Vector3 randomPos = new Vector3(Random.Range(-0.6f, 0.6f), Random.Range(-1f, 0f)).normalized *
            Random.Range(0f, onBody ? _bodySize : _extraBodySize);
        randomPos += _centerBodyOffset;
        randomPos += transform.position;
        Instantiate(effect, randomPos, Quaternion.identity);
    }
}
