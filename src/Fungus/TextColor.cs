namespace Fungus
{
	/// <summary>
	/// Default is 0, so an unset value leaves the color unchanged.
	/// </summary>
	public enum TextColor
	{
		/// No change to the text color
		Default,
		
		/// Sets the text alpha to 1. Other color components are unchanged
		SetVisible,
		
		/// Sets the text alpha to a different value. Other color components are unchanged
		SetAlpha,
		
		/// Sets the text color and alpha to a different value
		SetColor,
	}
}
