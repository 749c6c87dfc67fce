namespace Fungus
{
	/// <summary>
	/// Available axis options for constraining the target object with iTween
	/// </summary>
	public enum iTweenAxis
	{
		/// <summary>
		/// None is 0, so by default no axis is constrained.
		/// </summary>
		None,
		X,
		Y,
		Z
	}
}
