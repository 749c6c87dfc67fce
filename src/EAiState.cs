/// <summary>
/// Four AI states: idle, patrol, seekAndDestroy and dash.
/// </summary>
public enum EAIState
{
	idle,
	patrol,
	seekAndDestroy,
	dash
}
