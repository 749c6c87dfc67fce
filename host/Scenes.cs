// The scene builders: each creates a scene's root objects and sets their serialized fields as the
// scene file would.
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string First = "MainMenu";

    /// <summary>Stage index from the command line for the first Gameplay scene (-1: the selected stage).</summary>
    public static int Stage = -1;

    public static void Register()
    {
        SceneManager.RegisterSceneBuilder("MainMenu", MainMenuScene.Build);
        SceneManager.RegisterSceneBuilder("Gameplay", GameplayScene.Build);
        SceneManager.RegisterSceneBuilder("Cutscene", CutsceneScene.Build);
    }
}
