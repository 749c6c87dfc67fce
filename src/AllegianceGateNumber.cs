/*
 * Show stores a required level and shows the object. Clicking its button opens the requirement
 * tooltip for that level with isPatrols false, which selects the map wording. Hide only
 * deactivates the object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AllegianceGateNumber : MonoBehaviour
{
    [SerializeField] AllegianceRequirementTooltip _tooltip;
    [SerializeField] Button _button;

    private int _level;

    void Start()
    {
        _button.onClick.AddListener(ShowTooltip);
    }

    private void ShowTooltip()
    {
        _tooltip.Show(_level,false);
    }

    public void Show(int requirementLevel)
    {
        _level = requirementLevel;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
