/// <summary>
/// Three tutorial layouts, vertical, horizontal and gundexArrow, numbered 0 to 2.
/// </summary>
public enum ETutorialLayout
{
	vertical,
	horizontal,
	gundexArrow
}
