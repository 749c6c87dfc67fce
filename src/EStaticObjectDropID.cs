/// <summary>
/// Two object drop IDs, with chest1a at 0 and enemy1a at 1.
/// </summary>
public enum EStaticObjectDropID
{
	chest1a,
	enemy1a
}
