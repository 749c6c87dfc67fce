/*
 * Spawn and loot helper serialized inside a boss. Spawn picks a random enemy set and computes one
 * point per enemy around a center, then runs SpawnEnemiesWithDelay on the caller's MonoBehaviour.
 * That coroutine reads those points and the chosen set index, destroys the enemies from the
 * previous spawn and creates the new ones one by one as children of _transform. DropChests
 * scatters three chests around _transform, and DrawGizmos shows the spawn distance range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossBaseAction
{
    [SerializeField] private Transform _transform;
    [SerializeField] private LevelLootManager _levelLootManager;
    [SerializeField] private GameObject _chestModel;
    [SerializeField] private StaticLootElement _chestLoot;

    [Header("Spawn")]
    [SerializeField] private Vector2 _spawnRange;
    [SerializeField] private List<EnemySet> _enemiesSets;
    [SerializeField] private EffectData _enemySpawnFX;

    private int _enemySetIndex;
    private Vector2 _startingPosition;

    public List<StatsController> CurrentSpawnedEnemies => _currentSpawnedEnemies;
    private List<StatsController> _currentSpawnedEnemies = new List<StatsController>();
    private List<Vector3> _enemySpawnPoints = new List<Vector3>();

    public void Spawn(MonoBehaviour routineHolder, List<EnemySet> enemiesSets, Vector3 center)
    {
        // The integer upper bound is exclusive, so any set can be picked; each point is a random
        // unit direction times a distance from _spawnRange.
        _enemySetIndex = Random.Range(0, enemiesSets.Count);
        _enemySpawnPoints.Clear();
        for (int i = 0; i < enemiesSets[_enemySetIndex].EnemyList.Count; i++)
        {
            Vector3 point = center + (new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f))).normalized * _spawnRange.RandomValue();
            _enemySpawnPoints.Add(point);
        }
        // The points and set index are stored before the coroutine starts, because it reads these
        // fields rather than parameters.
        routineHolder.StartCoroutine(SpawnEnemiesWithDelay(enemiesSets));
    }

    public void Spawn(MonoBehaviour routineHolder, Vector3 center)
    {
        Spawn(routineHolder, _enemiesSets, center);
    }

    private IEnumerator SpawnEnemiesWithDelay(List<EnemySet> enemiesSets)
    {
        //Destroy old enemies
        for (int i = 0; i < _currentSpawnedEnemies.Count; i++)
        {
            // Entries already destroyed compare equal to null under Unity's object equality and
            // are skipped.
            if (_currentSpawnedEnemies[i] != null) GameObject.Destroy(_currentSpawnedEnemies[i].gameObject);
        }
        _currentSpawnedEnemies.Clear();
        //Spawn
        for (int i = 0; i < enemiesSets[_enemySetIndex].EnemyList.Count; i++)
        {
            // Each enemy's effect plays at its point, given both relative to _transform and in
            // world space, before the enemy appears; with two 0.02-second waits per enemy, five
            // enemies take about 0.2 seconds.
            OneShotEffectParameters parameters = new OneShotEffectParameters(_transform, _transform.InverseTransformPoint(_enemySpawnPoints[i]),
            _enemySpawnPoints[i], Quaternion.identity, -1f);
            EffectsManager.Instance.PlayEffect(_enemySpawnFX, parameters, EEffectType.oneShot);
            yield return new WaitForSeconds(0.02f);
            GameObject enemy = GameObject.Instantiate(enemiesSets[_enemySetIndex].EnemyList[i].Prefab, _enemySpawnPoints[i], Quaternion.identity, _transform);
            // The list was cleared above, so index i is the enemy just added, and its default
            // character is loaded right after creation.
            _currentSpawnedEnemies.Add(enemy.GetComponent<StatsController>());
            _currentSpawnedEnemies[i].GetComponent<CharacterDataController>().LoadCharacter(_currentSpawnedEnemies[i].GetComponent<CharacterDataController>().DefaultCharacter);
            yield return new WaitForSeconds(0.02f);
        }
    }

    public void DrawGizmos()
    {
        _spawnRange.DrawAsArea(_transform.position, new Color(0.8f,0,0), new Color(0.5f, 0, 0));
    }

    public void DropChests()
    {
		int chestCount = 3;
        float angle = 0;
        // Angles build up from zero in random steps of 96 to 144 around a share of 360 / 3 = 120,
        // for example 110, 230 and 360, and each chest lands 1 to 2 units from _transform.
        int partAngle = (360 / chestCount);
        List<float> angleList = new List<float>();
        float minDist = 1f;
        float maxDist = 2f;
        for (int i = 0; i < chestCount; i++)
        {
            angle += Random.Range(partAngle * 0.8f, partAngle * 1.2f);
            angleList.Add(angle);
        }
        for (int i = 0; i < chestCount; i++)
        {
            Vector2 startPoint = _transform.position;
            startPoint += BlitzHelpers.Rotate2DVector(Vector2.up, angleList[i]) * Random.Range(minDist, maxDist);
            GameObject chest = GameObject.Instantiate(_chestModel, startPoint, Quaternion.identity);
            // Every chest gets the same static loot entry.
            chest.GetComponent<LootDropBehaviour>().SetLoot(_chestLoot);
        }
    }
}
