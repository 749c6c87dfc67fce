/*
 * Undoable volume change for the music or sfx FMOD bus. It stores a delta rather than a level, and
 * mirrors each new level into the player save.
 */
#region

using System;
using CommandSystem;
using FMODUnity;

#endregion

/// <summary>
///     Command used to change the audio volume
/// </summary>
public class VolumeChangeCommand : ICommand
{
    private float _volumeDelta;
    private String _busAdress;
    private EAudioType _audioType;

    public VolumeChangeCommand(float volumeDelta, EAudioType audioType)
    {
        _volumeDelta = volumeDelta;
        _audioType = audioType;

        // Only music and sfx map to a bus address.
        switch (audioType)
        {
            case EAudioType.music:
                _busAdress = BlitzConstants.fmodMusicBusAdress;
                break;
            case EAudioType.sfx:
                _busAdress = BlitzConstants.fmodSfxBusAdress;
                break;
        }
    }

    public void Execute()
    {
        // Reads the bus level at run time and adds the delta, e.g. 0.5 plus 0.3 gives 0.8. Revert
        // subtracts the delta instead, so the reverts of all steps in a drag add back to the
        // starting level.
        RuntimeManager.GetBus(_busAdress).getVolume(out var prevVolume);
        RuntimeManager.GetBus(_busAdress).setVolume(prevVolume + _volumeDelta);
        UpdateGlobalVolumeValue(prevVolume + _volumeDelta);
    }

    public void Revert()
    {
        RuntimeManager.GetBus(_busAdress).getVolume(out var prevVolume);
        RuntimeManager.GetBus(_busAdress).setVolume(prevVolume - _volumeDelta);
        UpdateGlobalVolumeValue(prevVolume - _volumeDelta);
    }

    private void UpdateGlobalVolumeValue(float value)
    {
        switch (_audioType)
        {
            case EAudioType.music:
                GlobalStatsManager.PlayerSave.MusicVolume = value;
                break;
            case EAudioType.sfx:
                GlobalStatsManager.PlayerSave.SfxVolume = value;
                break;
        }
    }
}
