/// <summary>
/// Splits audio into music and sfx, with values 0 and 1.
/// </summary>
public enum EAudioType
{
	music,
	sfx
}
