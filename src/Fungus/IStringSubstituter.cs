using System.Text;

namespace Fungus
{
    /// <summary>
    /// Replaces variable keys in text with their values.
    /// </summary>
    public interface IStringSubstituter
    {
        /// <summary>
        /// Shared buffer used while substituting.
        /// </summary>
        StringBuilder _StringBuilder { get; }

        /// <summary>
        /// Returns the input string with all substitutions applied.
        /// </summary>
        string SubstituteStrings(string input);

        /// <summary>
        /// Applies all substitutions in place. Returns true if anything was replaced.
        /// </summary>
        bool SubstituteStrings(StringBuilder input);
    }
}
