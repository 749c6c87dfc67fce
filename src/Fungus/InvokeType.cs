namespace Fungus
{
	/// <summary>
	/// Method with no arguments
	/// Method with one boolean argument
	/// Method with one integer argument
	/// Method with one float argument
	/// Method with one string argument
	/// </summary>
	public enum InvokeType
	{
		/// <summary>
		/// Static is 0; each Dynamic member passes one argument of its type.
		/// </summary>
		Static,
		DynamicBoolean,
		DynamicInteger,
		DynamicFloat,
		DynamicString
	}
}
