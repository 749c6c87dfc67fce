/*
 * Turns a pivot each frame so its right axis points at a target transform. Show and Hide toggle
 * the sprite and whether the turning happens.
 */
using UnityEngine;

public class PortalTrack : MonoBehaviour
{
    [SerializeField] private GameObject _sprite;

    [SerializeField] private Transform _pivot;
    private Transform _target;

    private void Update()
    {
        if (_target == null)
        {
            return;
        }

        if (_showing)
        {
            // Uses world positions. While hidden, the pivot keeps its last direction.
            _pivot.right = _target.transform.position - transform.position;
        }
    }

    public void SetPortal(Transform portalPosition)
    {
        _target = portalPosition;
    }

    public void Hide()
    {
        _showing = false;
        _sprite.SetActive(false);
    }

    public void Show()
    {
        _sprite.SetActive(true);
        _showing = true;
    }

    /// <summary>
    /// Starts true, so tracking begins as soon as a target is set.
    /// </summary>
    private bool _showing = true;
}
