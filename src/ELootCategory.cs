/// <summary>
/// Three loot sizes, small, medium and big, numbered 0 to 2.
/// </summary>
public enum ELootCategory
{
	small,
	medium,
	big
}
