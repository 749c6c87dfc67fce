using FMODUnity;
using UnityEngine;

/// <summary>
/// Start-up object of a scene. Awake applies the saved music and sfx volumes to the FMOD buses,
/// then runs the scene's routine, which nothing else calls. Awake, because a derived Start hides
/// a base one.
/// </summary>
public abstract class SceneInitializerBase : MonoBehaviour
{
    private void Awake()
    {
        RuntimeManager.GetBus(BlitzConstants.fmodMusicBusAdress).setVolume(GlobalStatsManager.PlayerSave.MusicVolume);
        RuntimeManager.GetBus(BlitzConstants.fmodSfxBusAdress).setVolume(GlobalStatsManager.PlayerSave.SfxVolume);
        SceneInitializationRoutine();
    }

    public abstract void SceneInitializationRoutine();
}
