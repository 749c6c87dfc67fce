/*
 * Describes one possible ingredient drop: which ingredient, a base count plus a random extra, and
 * a chance to drop at all. ShouldDrop and Count draw fresh random values on every read.
 */
using System;
using UnityEngine;

[Serializable]
public class DropIngredientData {
    #region Variables
    [SerializeField]
    private IngredientSheet _ingredient;

    [SerializeField]
    private int _count;

    [SerializeField]
    private Vector2 _extra;

    [SerializeField]
    private float _dropChance = 1;

    #endregion

    #region Public Properties
    public IngredientSheet Ingredient {
        get {
            return _ingredient;
        }
    }
    /// <summary>
    /// Upper bound for Count, using _extra.y truncated toward zero by the int cast. For example,
    /// _count 2 and _extra.y 3.7 give 5.
    /// </summary>
    public int MaxCount {
        get {
            return _count + (int)_extra.y;
        }
    }

    /// <summary>
    /// Draws again on every read, so reading Count twice can give two different amounts.
    /// </summary>
    public int Count {
        get {
            return _count + (int)Vector2Extensions.RandomValue(_extra);
        }
    }

    public bool ShouldDrop {
        get {
            // A chance of 1 or more drops without drawing a random number. A chance of 0 or less
            // never drops, because Random.value is never below 0. A chance of 0.25 drops on about
            // one read in four.
            return _dropChance >= 1 || UnityEngine.Random.value < _dropChance;
        }
    }

    public float DropChance {
        get {
            return _dropChance;
        }
        set {
            _dropChance = value;
        }
    }
    #endregion

    #region Public Methods
    public DropIngredientData(IngredientSheet ingredient, int count, Vector2 extra, float chance) {
        _ingredient = ingredient;
        _count = count;
        _extra = extra;
        _dropChance = chance;
    }
    #endregion
}
