using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded by CollectionsCache from "Collections/[Collection] CharacterSheet", the default file name
/// here.
/// </summary>
[CreateAssetMenu(fileName = "[Collection] CharacterSheet", menuName = "Blitz/Collection/Character Sheet Collection", order = 1)]
public class CharacterSheetCollection : ScriptableObject {
    #region Private Variables
    [SerializeField, ReadOnly]
    private List<CharacterSheet> _characters = new List<CharacterSheet>();
    #endregion

    #region Public Properties
    public List<CharacterSheet> Characters {
        get {
            return _characters;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets a character given its id.
    /// </summary>
    /// <param name="id">Character id.</param>
    /// <returns>Character or null</returns>
    public CharacterSheet GetCharacter(int id) {
        // List.Find returns the first sheet whose Id matches, or null; a null entry in the list
        // would throw.
        return _characters.Find(x => x.Id == id);
    }

    /// <summary>
    /// Gets a character given its name.
    /// </summary>
    /// <param name="nameTag">Character name.</param>
    /// <returns>Character or null</returns>
    public CharacterSheet GetCharacter(string nameTag) {
        return _characters.Find(x => x.NameTag == nameTag);
    }
    #endregion
}

public class CharacterSheetComparer : Comparer<CharacterSheet> {
    /// <summary>
    /// Compares two character sheets by their id.
    /// </summary>
    public override int Compare(CharacterSheet x, CharacterSheet y) {
        // Explicit comparisons instead of subtracting ids; both sheets must be non-null.
        if (x.Id < y.Id) {
            return -1;
        }
        if (x.Id > y.Id) {
            return 1;
        }
        return 0;
    }
}
