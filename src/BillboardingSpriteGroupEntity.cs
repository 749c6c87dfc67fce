/*
 * Sets a SortingGroup's order from its world y, so lower objects draw in front. Static objects do
 * this once in Start and then remove the component, and OnValidate keeps the editor view current.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;

[System.Serializable]
internal class OrderableSpriteRenderer
{
    public SpriteRenderer       SpriteRenderer;
    public Transform            TransformReference;
    public int                  PositionOffset;
}

public class OrderableSortingGroupEntity : MonoBehaviour
{
    [SerializeField] private SortingGroup _sortingGroup;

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
    
    [Button]
    public void SetDepth()
    {
        _sortingGroup.sortingOrder = (int)(-transform.position.y*100);
    }
}
