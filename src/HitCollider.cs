/*
 * Registers each hit target with CollisionSystem on Awake, so area effects can map a Collider2D
 * back to its character data and stats. It also resizes its circle when the character sheet loads.
 */
using Cinemachine;
using UnityEngine;

public class HitCollider : MonoBehaviour
{
    [SerializeField] private CharacterDataController _data;
    [SerializeField] private StatsController _stats;
    [SerializeField] private CircleCollider2D _circleCollider;
    public StatsController Stats => _stats;
    public CharacterDataController Data => _data;

    private void Awake()
    {
        CollisionSystem.Instance.AddHitCollider(this);
        
        if (_stats == null && _data != null)
        {
            // When no stats are assigned, it falls back to the ones held by the character data.
            _stats = _data.Stats;
        }

        if (_data != null)
        {
            _data._onCharacterLoad.AddListener(SetCollision);
        }
    }

    public void SetCollision(CharacterSheet sheet)
    {
        if (_circleCollider == null)
        {
            return;
        }
        
        _circleCollider.radius = sheet.HitCollisionSize;
        // The offset equals the radius so the circle's bottom sits at the pivot: a size of 0.4
        // puts the centre at (0, 0.4).
        _circleCollider.offset = new Vector2(0f, _circleCollider.radius);
    }
}
