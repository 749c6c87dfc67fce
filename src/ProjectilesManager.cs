using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of projectile instances per prefab. Idle instances wait inactive under this object,
/// which belongs to the scene, so a scene load drops the pools with it.
/// </summary>
public class ProjectilesManager : MonoBehaviour
{
    private static ProjectilesManager _instance;

    private readonly Dictionary<GameObject, ObjectPool<GameObject>> _pools = new Dictionary<GameObject, ObjectPool<GameObject>>();
    private readonly Dictionary<GameObject, List<GameObject>> _idle = new Dictionary<GameObject, List<GameObject>>();

    public static ProjectilesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ProjectilesManager>();
            }

            if (_instance == null)
            {
                _instance = new GameObject("ProjectilesManager").AddComponent<ProjectilesManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Adds count idle instances to the prefab's pool; every shooter that loads adds its share.
    /// </summary>
    public void InitializePool(GameObject prefab, int count)
    {
        if (!_pools.ContainsKey(prefab))
        {
            _idle[prefab] = new List<GameObject>();
            _pools[prefab] = new ObjectPool<GameObject>(_idle[prefab], () => CreateInstance(prefab));
        }

        for (int i = 0; i < count; i++)
        {
            _idle[prefab].Add(CreateInstance(prefab));
        }
    }

    /// <summary>
    /// An inactive instance parented here; the caller unparents and activates it.
    /// </summary>
    public GameObject GetProjectile(GameObject prefab)
    {
        InitializePool(prefab, 0);
        return _pools[prefab].GetObject();
    }

    public void ReleaseProjectile(GameObject prefab, GameObject instance)
    {
        if (instance == null)
        {
            return;
        }

        instance.SetActive(false);
        instance.transform.SetParent(transform);
        InitializePool(prefab, 0);
        _pools[prefab].ReleaseObject(instance);
    }

    private GameObject CreateInstance(GameObject prefab)
    {
        GameObject instance = Instantiate(prefab, transform);
        instance.SetActive(false);
        return instance;
    }
}
