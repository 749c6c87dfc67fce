namespace Fungus
{
	/// <summary>
	/// The type of audio control activity to perform.
	/// </summary>
	public enum ControlAudioType 
	{ 
		/// <summary> Play an audio one time. </summary>
		PlayOnce, 
		/// <summary> Play an audio and loop until stopped when this command is called. </summary>
		PlayLoop, 
		/// <summary> Pause an audio that was playing as a loop when this command was called. </summary>
		PauseLoop,
		/// <summary> Stop an audio that was playing as a loop when this command was called. </summary>
		StopLoop,
		/// <summary> Change the volume of a playing audio. </summary>
		ChangeVolume
	}
}
