// The cutscene scene: its timer and music, and the subtitle line.
public static class CutsceneScene
{
    public static void Build()
    {
        SceneKit.Build("""
            {"name": "Cutscene", "components": [{"type": "CutsceneController", "fields": {"_animationTime": 8, "_music": "event:/Music/Cutscene"}},
             {"type": "CutsceneSubtitles", "fields": {"_subtitleKeys": ["Subtitle1", "Subtitle2", "Subtitle3"], "_music": ""}}]}
            """);
    }
}
