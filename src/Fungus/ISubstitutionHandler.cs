using System.Text;

namespace Fungus
{
    /// <summary>
    /// Interface for a component that performs text substitutions.
    /// </summary>
    public interface ISubstitutionHandler
    {
        /// <summary>
        /// Applies substitutions in place. Returns true if anything was replaced.
        /// </summary>
        bool SubstituteStrings(StringBuilder input);
    }
}
