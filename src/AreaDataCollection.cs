using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CollectionsCache loads this asset from "Collections/[Collection] AreasData", which matches the
/// default file name here.
/// </summary>
[CreateAssetMenuAttribute(fileName = "[Collection] AreasData", menuName = "Blitz/Collection/Area Data Collection", order = 1)]
public class AreaDataCollection : ScriptableObject {
    #region Private Variables
    [SerializeField, ReadOnly]
    private List<AreaData> _areasData = new List<AreaData>();
    #endregion
    #region Public Properties
    public List<AreaData> AreasData {
        get {
            return _areasData;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets an area given its id.
    /// </summary>
    /// <param name="id">Area id.</param>
    /// <returns>Area or null</returns>
    public AreaData GetItem(int id) {
        // Linear scan returning the first match; a later area with the same id is never found.
        for (int i = 0; i < _areasData.Count; i++) {
            if (id == _areasData[i].AreaID) {
                return _areasData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Get an area given its name.
    /// </summary>
    /// <param name="nameTag">Area name.</param>
    /// <returns>Area or null</returns>
    public AreaData GetItem(string nameTag) {
        for (int i = 0; i < _areasData.Count; i++) {
            // String == compares ordinally and case-sensitively; a null nameTag matches only areas
            // whose tag is null.
            if (nameTag == _areasData[i].AreaNameTag) {
                return _areasData[i];
            }
        }
        return null;
    }
    #endregion
}

public class AreaDataComparer : Comparer<AreaData> {
    /// <summary>
    /// Compares two areas by their id.
    /// </summary>
    public override int Compare(AreaData x, AreaData y) {
        // Explicit comparisons instead of subtracting ids; both areas must be non-null.
        if (x.AreaID < y.AreaID) {
            return -1;
        }
        if (x.AreaID > y.AreaID) {
            return 1;
        }
        return 0;
    }
}
