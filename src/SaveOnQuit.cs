using UnityEngine;

/// <summary>
/// Made by GlobalStatsManager; lives across scenes and saves when the app is paused or closed.
/// </summary>
public class SaveOnQuit : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            GlobalStatsManager.SaveGame();
        }
    }

    private void OnApplicationQuit()
    {
        GlobalStatsManager.SaveGame();
    }
}
