/// <summary>
/// Four rarities: common at 0, then uncommon and rare, with epic at 3.
/// </summary>
public enum ERarity
{
	common,
	uncommon,
	rare,
	epic
}
