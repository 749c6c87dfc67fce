namespace Fungus
{
	/// <summary>
	/// Supported fade modes
	/// </summary>
	public enum FadeMode
	{
		/// <summary> Fade the Window absolutely </summary>
		Alpha,
	
		/// <summary> Fade the Window to a color, staying transparent at all times</summary>
		Color
	}
}
