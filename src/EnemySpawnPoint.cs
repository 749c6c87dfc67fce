/*
 * Holds an enemy set and a spawn radius for a point, and in the editor draws that radius as a
 * circle around it.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour
{
    [Header("Enemies")]
    [SerializeField] private EnemySet _enemySet;
    [Header("Spawn Configuration")]
    [SerializeField] private float _radius = 1f;

    public EnemySet EnemySet { get => _enemySet; set => _enemySet = value; }
    public float Radius { get => _radius; set => _radius = value; }

    private void OnDrawGizmos()
    {
        int steps = 18;
        Vector2 previousPosition = new Vector2(1, 0) * _radius;

        // Draws 18 chords of a circle in the XY plane. Because i runs 1..18, the last point lands
        // at 2π, back on (radius, 0), which closes the shape.
        for (int i = 1; i < steps + 1; i++)
        {
            float alpha = (float)i / (float)steps * Mathf.PI * 2;
            Vector2 currentPosition = new Vector2(Mathf.Cos(alpha), Mathf.Sin(alpha)) * _radius;

            Gizmos.DrawLine((Vector3)((Vector2)transform.position + previousPosition), (Vector3)((Vector2)transform.position + currentPosition));

            previousPosition = currentPosition;
        }
    }
}
