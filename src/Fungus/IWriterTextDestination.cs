using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Generic interface for UI text output.
    /// </summary>
    public interface IWriterTextDestination
    {
        /// <summary>
        /// Callers can check HasTextObject and SupportsRichText before relying on Text.
        /// </summary>
        string Text { get; set; }
        void ForceRichText();
        void SetTextColor(Color textColor);
        void SetTextAlpha(float textAlpha);
        bool HasTextObject();
        bool SupportsRichText();
    }
}
