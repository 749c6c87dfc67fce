// Stand-in for FMOD / FMOD.Studio / FMODUnity: events and buses as plain state, a record of what played; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    /// <summary>Handle to an event instance (a struct, like FMOD's: a default one is invalid).</summary>
    public struct EventInstance
    {
        internal sealed class State
        {
            public string Path;
            public bool Playing;
            public bool Released;
        }

        internal State state;

        internal EventInstance(string path)
        {
            state = new State { Path = path };
        }

        /// <summary>Stand-in's own: the event path this instance was created from.</summary>
        public string Path => state?.Path;

        /// <summary>Stand-in's own: true between start() and stop().</summary>
        public bool IsPlaying => state != null && state.Playing;

        public bool isValid()
        {
            return state != null && !state.Released;
        }

        public FMOD.RESULT start()
        {
            if (!isValid())
            {
                return FMOD.RESULT.ERR_INVALID_HANDLE;
            }
            if (!state.Playing)
            {
                state.Playing = true;
                FMODUnity.RuntimeManager.playing.Add(this);
                UnityEngine.Debug.Log("[FMOD] start " + state.Path);
            }
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return FMOD.RESULT.ERR_INVALID_HANDLE;
            }
            State s = state;
            s.Playing = false;
            FMODUnity.RuntimeManager.playing.RemoveAll(e => e.state == s);
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT release()
        {
            if (!isValid())
            {
                return FMOD.RESULT.ERR_INVALID_HANDLE;
            }
            state.Released = true;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = IsPlaying ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return isValid() ? FMOD.RESULT.OK : FMOD.RESULT.ERR_INVALID_HANDLE;
        }

        public override string ToString()
        {
            return state == null ? "EventInstance(invalid)" : $"EventInstance({state.Path}, {(state.Playing ? "playing" : "stopped")})";
        }
    }

    /// <summary>Handle to a mixer bus; its volume is kept by RuntimeManager per path (1 by default).</summary>
    public struct Bus
    {
        internal string path;

        public string Path => path;

        public bool isValid()
        {
            return path != null;
        }

        public FMOD.RESULT getVolume(out float volume)
        {
            volume = 0f;
            if (path == null)
            {
                return FMOD.RESULT.ERR_INVALID_HANDLE;
            }
            volume = FMODUnity.RuntimeManager.busVolumes.TryGetValue(path, out float v) ? v : 1f;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT setVolume(float volume)
        {
            if (path == null)
            {
                return FMOD.RESULT.ERR_INVALID_HANDLE;
            }
            FMODUnity.RuntimeManager.busVolumes[path] = volume;
            return FMOD.RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    /// <summary>Marks a string field as an FMOD event path.</summary>
    public class EventRefAttribute : PropertyAttribute
    {
    }

    /// <summary>The listener component (the player carries it; AISystem finds the player by it).</summary>
    public class StudioListener : MonoBehaviour
    {
    }

    public static class RuntimeManager
    {
        internal static readonly List<EventInstance> playing = new List<EventInstance>();
        internal static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();

        /// <summary>Stand-in's own: instances started and not stopped.</summary>
        public static IReadOnlyList<EventInstance> Playing => playing;

        /// <summary>Stand-in's own: every one-shot path played, in order (attached ones too).</summary>
        public static readonly List<string> OneShots = new List<string>();

        /// <summary>Stand-in's own: forget what played and the bus volumes.</summary>
        public static void ClearRecord()
        {
            playing.Clear();
            OneShots.Clear();
            busVolumes.Clear();
        }

        /// <summary>An empty or null path gives an invalid instance (nothing to play).</summary>
        public static EventInstance CreateInstance(string path)
        {
            return string.IsNullOrEmpty(path) ? default : new EventInstance(path);
        }

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            if (!string.IsNullOrEmpty(path))
            {
                OneShots.Add(path);
            }
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            if (!string.IsNullOrEmpty(path))
            {
                OneShots.Add(path);
            }
        }

        public static Bus GetBus(string path)
        {
            return new Bus { path = path };
        }
    }
}
