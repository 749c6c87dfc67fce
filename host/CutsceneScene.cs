// The cutscene scene: its timer and music, the subtitle line, and the animation that keys the subtitle index.
public static class CutsceneScene
{
    public static void Build()
    {
        SceneKit.Build("""
            {"name": "Cutscene", "components": [{"type": "CutsceneController", "fields": {"_animationTime": 8, "_music": "event:/Music/Cutscene"}},
             {"type": "CutsceneSubtitles", "fields": {"_subtitleKeys": ["Subtitle1", "Subtitle2", "Subtitle3"], "_music": ""}},
             {"type": "Animator", "fields": {"m_Clip": {"component": "CutsceneSubtitles", "field": "_currentSubtitle", "keys": [[0, 0], [3, 1], [6, 2]]}}}]}
            """);
    }
}
