/*
 * Starts the menu music when the scene starts; its scene initialization routine does nothing.
 */
using UnityEngine;

public class MainMenuSceneInitializer : SceneInitializerBase
{
    private void Start()
    {
        MusicManager.Instance.PlayMusic(SoundConfiguration.MenuMusic);
    }

    public override void SceneInitializationRoutine()
    { }
}
