using System.Collections.Generic;
using K10.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows each tutorial once per save. A tutorial appears on the panel of its layout, with the text
/// "&lt;key&gt;Tutorial"; the panel's button closes it and raises OnEndTutorial.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private static TutorialController _instance;

    [Tooltip("Panel per ETutorialLayout, each with a TextMeshLocalizer and a close Button.")]
    [SerializeField] private GameObject[] _layoutPanels;
    [Tooltip("Layout per ETutorialKey.")]
    [SerializeField] private List<ETutorialLayout> _keyLayouts;

    public UnityEvent OnEndTutorial = new UnityEvent();

    private GameObject _currentPanel;

    /// <summary>
    /// Found in the scene on first access.
    /// </summary>
    public static TutorialController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorialController>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        foreach (GameObject panel in _layoutPanels)
        {
            panel.GetComponentInChildren<Button>(true).onClick.AddListener(EndTutorial);
        }
    }

    /// <summary>
    /// A tutorial already seen is skipped. While another is shown, only a forced one replaces it;
    /// an unforced one is left for a later call.
    /// </summary>
    public void PlayTutorial(ETutorialKey key, bool force = false)
    {
        List<int> seen = GlobalStatsManager.PlayerSave.Tutorials;

        if (seen.Contains((int)key) || (_currentPanel != null && !force))
        {
            return;
        }

        if (_currentPanel != null)
        {
            _currentPanel.SetActive(false);
        }

        seen.Add((int)key);
        GlobalStatsManager.SaveGame();

        _currentPanel = _layoutPanels[(int)_keyLayouts[(int)key]];
        _currentPanel.SetActive(true);
        _currentPanel.GetComponentInChildren<TextMeshLocalizer>(true).TextCode = key + "Tutorial";
    }

    private void EndTutorial()
    {
        _currentPanel.SetActive(false);
        _currentPanel = null;
        OnEndTutorial.Invoke();
    }
}
