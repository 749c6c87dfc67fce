// The Gameplay scene.
public static class GameplayScene
{
    public static void Build()
    {
    }
}
