// The cutscene scene.
public static class CutsceneScene
{
    public static void Build()
    {
    }
}
