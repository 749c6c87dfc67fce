/*
 * Shows a localized unlock message whose code is chosen by isPatrols, and hides when its back
 * button is pressed.
 */
using UnityEngine;
using K10.Localization;
using UnityEngine.UI;

public class AllegianceRequirementTooltip : MonoBehaviour
{
    [SerializeField] TextMeshLocalizer _text;
    [SerializeField] Button _backButton;

	private void Start()
	{
        _backButton.onClick.AddListener(Hide);
    }

    public void Show(int level, bool isPatrols)
    {
        gameObject.SetActive(true);
        // The code is a key plus "&<" plus the level shown one-based. For example, map level 2
        // gives "MapUnlockTooltip&<3".
        if(isPatrols)
            _text.TextCode = "FeatureUnlockTooltip&<" + (level + 1).ToString();
        else
            _text.TextCode = "MapUnlockTooltip&<" + (level + 1).ToString();
    }

    public void Hide()
    {

        gameObject.SetActive(false);
    }
	
}
