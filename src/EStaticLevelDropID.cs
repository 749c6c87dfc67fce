/// <summary>
/// Has a single member, level1a, whose value is 0.
/// </summary>
public enum EStaticLevelDropID
{
	level1a
}
