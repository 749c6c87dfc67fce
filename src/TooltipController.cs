/*
 * Holds the two localized text components of a tooltip, title and content, and exposes both
 * through read-write properties.
 */
using K10.Localization;
using UnityEngine;

public class TooltipController : MonoBehaviour
{
	[SerializeField] private TextMeshLocalizer _tooltipTitle;
	[SerializeField] private TextMeshLocalizer _tooltipContent;

	public TextMeshLocalizer TooltipTitle
	{
		get => _tooltipTitle;
		set => _tooltipTitle = value;
	}

	public TextMeshLocalizer TooltipContent
	{
		get => _tooltipContent;
		set => _tooltipContent = value;
	}
}
