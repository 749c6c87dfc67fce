namespace Fungus
{
	/// <summary>
	/// The current execution state of the block. This is specified here to avoid a dependency on BlockX.
	/// </summary>
	public enum ExecutionState
	{
		/// <summary>
		/// Idle is 0, so default(ExecutionState) is Idle.
		/// </summary>
		Idle,
		Executing
	}
}
