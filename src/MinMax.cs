/*
 * Serializable float pair; GetRandom returns Random.Range(min, max), both ends inclusive.
 */
using UnityEngine;

[System.Serializable]
public class MinMax
{
    public float min;
    public float max;

    public float GetRandom()
    {
        return Random.Range(min, max);
    }
}
