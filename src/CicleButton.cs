/*
 * Turns a previous/next button pair into one UnityEventInt: onButtonPressed gets -1 from previous
 * and 1 from next, so a listener can step a selection either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class CicleButton : MonoBehaviour
{
    [SerializeField] private Button _previousButton;
    [SerializeField] private Button _nextButton;

    [Header("Events")]
    [SerializeField]
    public UnityEventInt onButtonPressed;

	private void Start()
	{
        _previousButton.onClick.AddListener(() => { onButtonPressed.Invoke(-1); });
        _nextButton.onClick.AddListener(() => { onButtonPressed.Invoke(1); });
    }
	
}
