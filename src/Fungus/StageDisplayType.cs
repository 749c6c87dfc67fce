namespace Fungus
{
	/// <summary>
	/// None is 0; MoveToFront is 4 here, the same as DisplayType.MoveToFront.
	/// </summary>
	public enum StageDisplayType
	{
		None,
		Show,
		Hide,
		Swap,
		MoveToFront,		// Specify a portrait object to move in front of all other currently visible portraits
		UndimAllPortraits,  // When set the writer will undim all portraits
		DimNonSpeakingPortraits // When set the writer will dim all portraits except the currently speaking one
	}
}
