namespace Fungus
{
	/// <summary>
	/// Set the display type for a Character's portrait on a Stage.
	/// </summary>
	public enum DisplayType
	{
		// No change to the Character Portrait display.
		None,
		
		/// Show the Character Portrait on the Stage in the position specified in the DisplayType.
		Show,
		
		/// Hide the Character Portrait if it is currently shown on a Stage. Does nothing if the Character is not currently shown on a Stage.
		Hide,
		
		/// Replace a Character already shown on the Stage with another. The new Character Portrait
		/// inherits the position and order of the previous Character. The previous Character is
		/// removed from the Stage. No action is taken if the first Character is not already shown
		Replace,
		
		/// Move the Character that is shown on the Stage and is in front to the back. No action is taken if no Character is shown on the Stage.
		MoveToFront
	}
}
