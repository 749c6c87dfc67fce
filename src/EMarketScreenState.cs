/// <summary>
/// Three market screen states, trade, offer and iap, numbered 0 to 2.
/// </summary>
public enum EMarketScreenState
{
	trade,
	offer,
	iap
}
