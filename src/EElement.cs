/// <summary>
/// Eight elements in alphabetical order from 0 to 7, then none at 8.
/// </summary>
public enum EElement
{
	Air,
	Earth,
	Fire,
	Ice,
	Metal,
	Plant,
	Rock,
	Water,
	none
}
