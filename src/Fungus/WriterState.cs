namespace Fungus
{
	/// <summary>
	/// Invalid is 0, so default(WriterState) is the idle state.
	/// </summary>
	public enum WriterState
	{
		// Writer is idle.
		Invalid,
		
		// Writer has started writing text.
		Start,

		// Writer has paused writing.
		Pause,

		// Writer has resumed writing.
		Resume,

		// Writer has stopped writing text.
		End
	}
}
