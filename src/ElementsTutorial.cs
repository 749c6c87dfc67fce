/*
 * Shows and hides a tutorial panel by activating its own GameObject; the close button, wired in
 * Start, hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementsTutorial : MonoBehaviour
{
    [SerializeField] private Button _closeButton;

    void Start()
    {
        _closeButton.onClick.AddListener(Hide);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
