/// <summary>
/// Nine menu screens, from main at 0 to info at 8.
/// </summary>
public enum EMenuScreen
{
	main,
	gundex,
	craft,
	options,
	market,
	video,
	pregame,
	inventory,
	info
}
