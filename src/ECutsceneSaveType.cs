/// <summary>
/// Two cutscene save timings: right after it plays, or after the level ends.
/// </summary>
public enum ECutsceneSaveType
{
    immediatelyAfterPlay,
    afterLevelEnd
}
