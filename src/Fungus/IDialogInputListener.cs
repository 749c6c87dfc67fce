namespace Fungus
{
	/// <summary>
	/// Interface for a script to monitor line of dialog input.
	/// </summary>
	public interface IDialogInputListener
	{
		/// <summary>
		/// Called once for each request to advance to the next dialog line.
		/// </summary>
		void OnNextLineEvent();
	}
}
