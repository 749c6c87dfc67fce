namespace Fungus
{
	/// <summary>
	/// The scope of a variable declaration determines it's visibility in the editor GUI. 
	/// Note that defining the same variable key in different scopes will create a collision within the engine.
	/// </summary>
	public enum VariableScope
	{
		/// Only visible to the local object.
		Private,
		
		/// Visible to all objects in the scene.
		Public,
		
		/// Visible to all scenes. Should be combined with scene loading and a persistent object.
		Global
	}
}
