using Frictionless;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns the scene names and moves between them. Every load restores the time scale and drops the
/// message handlers, whose owners the load destroys.
/// </summary>
public static class LoadingManager
{
    public const string MainMenuScene = "MainMenu";
    public const string GameplayScene = "Gameplay";
    public const string CutsceneScene = "Cutscene";

    private static StageData _nextStage;

    /// <summary>
    /// The stage the gameplay scene builds; the selected stage until GoToGameplay names one.
    /// </summary>
    public static StageData NextStage => _nextStage != null ? _nextStage : GlobalStatsManager.SelectedStage;

    public static void GoToGameplay(StageData stage)
    {
        _nextStage = stage;
        GlobalStatsManager.SelectedStage = stage;
        LoadScene(GameplayScene);
    }

    /// <summary>
    /// Does nothing when the menu is already the active scene, so several end-of-run callers may
    /// ask for it.
    /// </summary>
    public static void GoToMenu()
    {
        if (SceneManager.GetActiveScene().name == MainMenuScene)
        {
            return;
        }

        LoadScene(MainMenuScene);
    }

    private static void LoadScene(string sceneName)
    {
        Time.timeScale = 1;
        ServiceFactory.Instance.Resolve<MessageRouter>().Clear();
        SceneManager.LoadScene(sceneName);
    }
}
