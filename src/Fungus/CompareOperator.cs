namespace Fungus
{
	/// <summary>
	/// Supported comparison operations for integer and float variables.
	/// </summary>
	public enum CompareOperator
	{
		/// <summary> Left value variable is equal to right value</summary>
		Equals,
		
		/// <summary> Left value variable is not equal to the selected value </summary>
		NotEquals,
		
		/// <summary> Left value variable is less than the selected value  </summary>
		LessThan,
		
		/// <summary> Left value variable is greater than the selected value </summary>
		GreaterThan,
		
		/// <summary> Left value variable is less than or equal to the selected value </summary>
		LessThanOrEquals,
		
		/// <summary> Left value variable is greater than or equal to the selected value </summary>
		GreaterThanOrEquals
	}
}
