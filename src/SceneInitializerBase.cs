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
        ApplySavedVolumes();
        SceneInitializationRoutine();
    }

    /// <summary>Puts the save's music and sfx volumes on the FMOD buses.</summary>
    public static void ApplySavedVolumes()
    {
        RuntimeManager.GetBus(BlitzConstants.fmodMusicBusAdress).setVolume(GlobalStatsManager.PlayerSave.MusicVolume);
        RuntimeManager.GetBus(BlitzConstants.fmodSfxBusAdress).setVolume(GlobalStatsManager.PlayerSave.SfxVolume);
    }

    public abstract void SceneInitializationRoutine();
}
