using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Interface for objects that want to monitor writer events.
    /// </summary>
    public interface IWriterListener
    {
        /// <summary> Input has been triggered. </summary>
        void OnInput();

        /// <summary> Writing text has started. </summary>
        void OnStart(AudioClip audioClip);

        /// <summary> Writing text has paused. </summary>
        void OnPause();

        /// <summary> Writing text has resumed. </summary>
        void OnResume();

        /// <summary> Writing text has ended. </summary>
        void OnEnd(bool stopAudio);

        /// <summary> A Glyph tag was triggered. </summary>
        void OnGlyph();

        /// <summary> ALoad Voiceover clip and display it in the text box. </summary>
        void OnVoiceover(AudioClip voiceOverClip);
    }
}
