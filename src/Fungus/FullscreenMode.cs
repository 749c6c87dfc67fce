namespace Fungus
{
	/// <summary>
	/// Defines the activity to perform on the fullscreen mode.
	/// </summary>
	public enum FullscreenMode
	{
		/// <summary>
		/// Switches from fullscreen to windowed mode or vice versa using the current
		/// fullscreen resolution, then it sets the selected resolution for the new mode.
		/// </summary>
		Toggle,

		/// <summary>
		/// Switch to fullscreen mode using the display's current fullscreen resolution.
		/// </summary>
		Fullscreen,

		/// <summary>
		/// Set windowed mode with the selected resolution.
		/// </summary>
		Windowed
	}
}
