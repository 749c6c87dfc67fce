/*
 * Hands out pooled objects and takes them back, moving each one between an available list and an
 * in-use list. When nothing is available, GetObject first creates expansionFactor new objects
 * through the supplied function.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T>
{
    private List<T> _available;
    private List<T> _inUse;
    private Func<T> poolExpansionFunction;

    private int expansionFactor = 1;
    public ObjectPool(List<T> _initialObjects, Func<T> poolExpansionFunction, int expansionFactor = 2)
    {
        // The caller's list itself becomes the available list, so the pool and the caller share
        // it.
        this._available = _initialObjects;
        this._inUse = new List<T>();
        this.poolExpansionFunction = poolExpansionFunction;
        this.expansionFactor = expansionFactor;
    }

    public T GetObject()
    {
        if (_available.Count == 0)
        {
            for(int i = 0; i < expansionFactor; i++)
            {
                var item = poolExpansionFunction();
                _available.Add(item);
            }
        }
        // Example: with a factor of 2 and an empty pool, two objects are created, one is returned
        // and one stays available.
        var pooledObject = _available[0];
        _inUse.Add(pooledObject);
        _available.Remove(pooledObject);

        return pooledObject;
    }

    public void ReleaseObject(T pooledObject)
    {
        if(pooledObject == null)
        {
            Debug.Log("Trying to Remove a null Object");
        }

        _available.Add(pooledObject);
        if (!_inUse.Remove(pooledObject))
        {    
            Debug.Log("Failed to remove an element from the _inUse list!");
        }
    }
}
