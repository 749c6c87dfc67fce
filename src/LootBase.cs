using Frictionless;
using K10;
using MessageTypes;
using UnityEngine;

/// <summary>
/// Loot base is the base class for all loot elements in the game.
/// It allows us to create a reference for any type of loot to interact with
/// </summary>
[System.Serializable]
public abstract class LootBase
{
    private Sprite _sprite;
    /// <summary>
    /// Each subclass constructor sets this. Collect and AddToInventory are empty here, so a
    /// subclass without an override does nothing on that call.
    /// </summary>
    protected ELootType _type;

    public Sprite Sprite
    {
        get 
        { 
            return _sprite; 
        }

        set 
        {
            _sprite = value;

        }
    }

    public ELootType Type => _type;

    /// <summary>
    /// Called when the player gets the loot element
    /// </summary>
    public virtual void Collect()
    {
        
    }
    /// <summary>
    /// Called when the player gets the loot element
    /// With Side Effects
    /// </summary>
    public virtual void AddToInventory()
    {

    }
}
