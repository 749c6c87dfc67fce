/// <summary>
/// Five effect kinds, from sound at 0 to loopingAnimation at 4.
/// </summary>
public enum EEffectType
{
	sound,
	particle,
	oneShot,
	damageText,
	loopingAnimation
}
