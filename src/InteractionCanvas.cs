using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space canvas that shows a filling indicator above each interaction being held.
/// </summary>
public class InteractionCanvas : MonoBehaviour
{
    private static InteractionCanvas _instance;

    [SerializeField] private GameObject _indicatorModel;

    private List<InteractionBehaviour> _items = new List<InteractionBehaviour>();
    private List<Image> _indicators = new List<Image>();

    /// <summary>
    /// Found in the scene on first access.
    /// </summary>
    public static InteractionCanvas Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InteractionCanvas>();
            }

            return _instance;
        }
    }

    public void AddItem(InteractionBehaviour item)
    {
        if (_items.Contains(item))
        {
            return;
        }

        _items.Add(item);

        if (_indicators.Count < _items.Count)
        {
            _indicators.Add(Instantiate(_indicatorModel, transform).GetComponent<Image>());
        }
    }

    public void RemoveItem(InteractionBehaviour item)
    {
        _items.Remove(item);
    }

    /// <summary>
    /// Items destroyed while held are dropped. The fill is the hold fraction, for example 0.5
    /// halfway through the interaction time.
    /// </summary>
    private void LateUpdate()
    {
        _items.RemoveAll(item => item == null);

        for (int i = 0; i < _indicators.Count; i++)
        {
            bool used = i < _items.Count && _items[i].isActiveAndEnabled;
            _indicators[i].gameObject.SetActive(used);

            if (used)
            {
                _indicators[i].transform.position = _items[i].transform.position + Vector3.up * _items[i].IndicatorHeight;
                _indicators[i].fillAmount = Mathf.Clamp01(_items[i].InteractionPercentage);
            }
        }
    }
}
