/*
 * Keeps one FMOD event instance as the current music track, reached through a lazily created
 * singleton. Starting a new track stops the previous one immediately.
 */
using FMOD.Studio;
using FMODUnity;

public class MusicManager
{
    private static MusicManager _instance;
    public static MusicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MusicManager();
            }

            return _instance;
        }
    }

    bool _haveMusic;
    FMOD.Studio.EventInstance _currentMusic;

    public void Stop()
    {
        _currentMusic.stop(STOP_MODE.IMMEDIATE);
    }

    public void PlayMusic(string musicPath)
    {
        if (musicPath == string.Empty) return;

        // _haveMusic skips the stop on the first track, when no instance exists yet.
        if (_haveMusic) _currentMusic.stop(STOP_MODE.IMMEDIATE);
        _haveMusic = true;
        _currentMusic = RuntimeManager.CreateInstance(musicPath);
        _currentMusic.start();
    }

}
