namespace Fungus
{
	/// <summary>
	/// The assignment operator to use in a Set command.
	/// </summary>
	public enum SetOperator
	{
		/// <summary>
		/// Assign is 0, so an unset operator reads Assign.
		/// </summary>
		Assign,
		Negate,
		Add,
		Subtract,
		Multiply,
		Divide
	}
}
