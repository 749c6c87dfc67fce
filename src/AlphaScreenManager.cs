/*
 * Shows a screen once per app run. The static flag outlives scene reloads, so after the button has
 * dismissed the screen once, later instances deactivate themselves in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaScreenManager : MonoBehaviour
{
    [SerializeField] Button _touchToContinueButton;
    static bool _screenDisplayed;

	void Start()
	{
        if (_screenDisplayed)
            gameObject.SetActive(false);

        _touchToContinueButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            _screenDisplayed = true;
        });
	}
	
}
