/*
 * Undoable command that switches the localization culture and saves the game after each switch, so
 * both Execute and Revert persist their result. The two culture strings are fixed when the command
 * is built.
 */
#region

using CommandSystem;
using K10.Localization;

#endregion

/// <summary>
///     Command that changes the language
/// </summary>
public class LanguageChangeCommand : ICommand
{
    private string _previousCulture;
    private string _newCulture;

    public LanguageChangeCommand(string currentLanguage, string newLanguage)
    {
        _previousCulture = currentLanguage;
        _newCulture = newLanguage;
    }

    public void Execute()
    {
        RosettaStone.ChangeCulture(_newCulture);
        GlobalStatsManager.SaveGame();
    }

    public void Revert()
    {
        RosettaStone.ChangeCulture(_previousCulture);
        GlobalStatsManager.SaveGame();
    }
}
