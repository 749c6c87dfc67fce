namespace Fungus
{
	/// <summary>
	/// The type of key press input which will satisfy the wait condition.
	/// </summary>
	public enum KeyPressType
	{
		/// KeyCode.GetKeyDown
		KeyDown,
		/// KeyCode.GetKeyUp
		KeyUp,
		/// KeyCode.GetKey
		KeyRepeat
	}
}
