/// <summary>
/// Three currency kinds, soft, hard and Allegiance, numbered 0 to 2.
/// </summary>
public enum ECurrencyType
{
	SoftCurrency,
	HardCurrency,
	Allegiance
}
