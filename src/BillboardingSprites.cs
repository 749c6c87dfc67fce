/*
 * Orders individual sprite renderers by the world y of a chosen reference transform plus a
 * per-renderer offset. OrderableSpriteEntity applies this once for static objects, every frame
 * when _useUpdate is set, or from an editor button. SpriteOrderSystem applies the same formula
 * each frame to every entity it finds with this component.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

public class OrderableSpriteEntity : MonoBehaviour
{
    [SerializeField] private List<OrderableSpriteRenderer> _orderableSpriteRenderers = new List<OrderableSpriteRenderer>();

    [SerializeField] private bool _useUpdate;

    internal List<OrderableSpriteRenderer> OrderableSpriteRenderers { get => _orderableSpriteRenderers; }

    private void OnValidate()
    {
        if(gameObject.isStatic)
            SetDepth();
    }

    private void Start()
    {   
        if(gameObject.isStatic)
        {
            SetDepth();
            Destroy(this);
        }
    }
    
    private void Update()
    {
        if (!_useUpdate) return;

        SetDepth();
    }

    [Button]
    public void SetDepth()
    {
        for(int i = 0; i < _orderableSpriteRenderers.Count; i++)
        {
            float yPosition = _orderableSpriteRenderers[i].TransformReference.position.y;
            // The cast truncates toward zero: y 1.234 gives -123, and an offset of 5 makes -118.
            _orderableSpriteRenderers[i].SpriteRenderer.sortingOrder = (int)(-yPosition*100) + _orderableSpriteRenderers[i].PositionOffset;
        }
    }
}

/// <summary>
/// Runs regardless of each component's _useUpdate setting.
/// </summary>
internal class SpriteOrderSystem : ComponentSystem
{
    private struct SingleComponents
    {
        public Transform transform;
        public OrderableSpriteEntity orderableSprite;
    }

    protected override void OnUpdate()
    {
        foreach (var singleComponents in GetEntities<SingleComponents>())
        {
            for (int i = 0; i < singleComponents.orderableSprite.OrderableSpriteRenderers.Count; i++)
            {
                OrderableSpriteRenderer orderable = singleComponents.orderableSprite.OrderableSpriteRenderers[i];

                float yPosition = orderable.TransformReference.position.y;
                orderable.SpriteRenderer.sortingOrder = (int)(-yPosition * 100) + orderable.PositionOffset;
            }
        }
    }
}
