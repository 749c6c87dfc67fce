namespace Fungus
{
	/// <summary>
	/// Interface for an object that has text to be localized.
	/// </summary>
	public interface ILocalizable
	{
		/// <summary>
		/// Gets the standard (fallback) text.
		/// </summary>
		string GetStandardText();

        /// <summary>
        /// Gets notes for translators about the text.
        /// </summary>
        string GetDescription();

        /// <summary>
        /// Gets the unique ID for the localization item
        /// </summary>
        string GetStringId();

        /// <summary>
        /// Sets the standard (fallback) for the text.
        /// </summary>
        void SetStandardText(string standardText);
	}
}
