/// <summary>
/// Fifteen tutorial keys, from basicControls at 0 to gundex2 at 14.
/// </summary>
public enum ETutorialKey
{
	basicControls,
	precisionShot,
	evasionControls,
	weaponSwitch,
	elementalDamage,
	gundex,
	weaponCraft,
	weaponTrait,
	rebelRank,
	patrols,
	shop,
	weaponRank,
	endOfDemo,
	gundexArrow,
	gundex2
}
