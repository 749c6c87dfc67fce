/// <summary>
/// Neutral takes 0, the default value, between Weak at -1 and Strong at 1.
/// </summary>
public enum ElementRelation
{
	Neutral,
	Weak = -1,
	Strong = 1
}
