using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points an arrow at the edge of the (orthographic) view towards each living enemy of the section
/// that is off screen.
/// </summary>
public class EdgeArrowController : MonoBehaviour
{
    [SerializeField] private GameObject _arrowModel;
    /// <summary>
    /// Gap between the arrows and the screen edge, as a fraction of the screen.
    /// </summary>
    [SerializeField, Range(0f, 0.5f)] private float _edgeMargin = 0.05f;

    private List<CharacterDataController> _enemies = new List<CharacterDataController>();
    private List<Transform> _arrows = new List<Transform>();
    private Camera _camera;

    public void SetEnemies(List<CharacterDataController> enemies)
    {
        _enemies = enemies;
    }

    public void Initialize()
    {
        _camera = Camera.main;

        while (_arrows.Count < _enemies.Count)
        {
            _arrows.Add(Instantiate(_arrowModel, transform).transform);
        }

        foreach (Transform arrow in _arrows)
        {
            arrow.gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        if (_camera == null)
        {
            return;
        }

        Vector3 cameraPosition = _camera.transform.position;
        Vector2 halfView = new Vector2(_camera.orthographicSize * _camera.aspect, _camera.orthographicSize);

        for (int i = 0; i < _arrows.Count; i++)
        {
            CharacterDataController enemy = i < _enemies.Count ? _enemies[i] : null;
            bool alive = enemy != null && enemy.gameObject.activeInHierarchy && enemy.Stats.Alive;
            Vector2 offset = alive ? (Vector2)(enemy.transform.position - cameraPosition) : Vector2.zero;
            // Above 1 the enemy is outside the view, e.g. 2 for twice the half width away.
            float edgeDistance = Mathf.Max(Mathf.Abs(offset.x) / halfView.x, Mathf.Abs(offset.y) / halfView.y);
            bool show = alive && edgeDistance > 1f;

            _arrows[i].gameObject.SetActive(show);

            if (!show)
            {
                continue;
            }

            Vector2 position = (Vector2)cameraPosition + offset * ((1f - 2f * _edgeMargin) / edgeDistance);

            _arrows[i].position = new Vector3(position.x, position.y, _arrows[i].position.z);
            _arrows[i].rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg);
        }
    }
}
