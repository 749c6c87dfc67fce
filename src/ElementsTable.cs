/*
 * Reads a flat array of ElementRelation values as a square grid, with one row per attacking
 * element and one column per defending element. All three methods take the row width as the count
 * of EElement names minus one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
[CreateAssetMenu(fileName = "ElementsTable", menuName = "Blitz/Configuration/Elements Table", order = 1)]
public class ElementsTable : ScriptableObject {
    [SerializeField]
    private ElementRelation[] _elementRelations = null;
    public ElementRelation[] ElementRelations {
        get {
            return _elementRelations;
        }
        set {
            _elementRelations = value;
        }
    }

    public ElementRelation GetRelation(EElement attack, EElement defense) {
        int totalElements = (Enum.GetNames(typeof(EElement)).Length) - 1;

        // The index is defense plus attack times width. With a width of 3, attack 2 against
        // defense 1 reads entry 7. An index outside the array throws IndexOutOfRangeException.
        return _elementRelations[((int)defense) + ((int)attack * totalElements)];
    }

    public List<EElement> GetWeaks(EElement element) {
        int totalElements = (Enum.GetNames(typeof(EElement)).Length) - 1;
        List<EElement> toReturn = new List<EElement>();

        // Walks down the attacker rows in the given element's column and collects each attacker
        // whose relation against that element is Weak. GetStrongs does the same for Strong.
        for(int i = 0; i < totalElements ; i++){
            if(_elementRelations[((int)element) + (i * totalElements)] == ElementRelation.Weak){
                toReturn.Add((EElement)i);
            }
        }
        return toReturn;
    }

    public List<EElement> GetStrongs(EElement element) {
        int totalElements = (Enum.GetNames(typeof(EElement)).Length) - 1;
        List<EElement> toReturn = new List<EElement>();

        for(int i = 0; i < totalElements ; i++){
            if(_elementRelations[((int)element) + (i * totalElements)] == ElementRelation.Strong){
                toReturn.Add((EElement)i);
            }
        }
        return toReturn;
    }
}
