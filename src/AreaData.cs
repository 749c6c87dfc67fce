/*
 * Read-only description of one area, filled in the inspector: an id, name and description tags,
 * whether it is unlocked from the start, and its list of stages.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "[AreaData] newAreaData", menuName = "Blitz/Data/Area Data", order = 1)]
public class AreaData : ScriptableObject {

    #region Private Variables
    [SerializeField]
    private int _areaID = 0;

    [SerializeField]
    private string _areaNameTag;

    [SerializeField]
    private string _areaDesriptionTag;

    [SerializeField, Space]
    private bool _startUnlocked = false;

    [SerializeField, Space]
    private List<StageData> _stages = null;
    #endregion

    #region Properties
    public int AreaID {
        get {
            return _areaID;
        }
    }

    public string AreaNameTag {
        get {
            return _areaNameTag;
        }
    }

    public string AreaDesriptionTag {
        get {
            return _areaDesriptionTag;
        }
    }

    public bool StartUnlocked {
        get {
            return _startUnlocked;
        }
    }

    /// <summary>
    /// Returns the serialized list itself, not a copy, so adding or removing stages through it
    /// changes the data for every reader of this asset.
    /// </summary>
    public List<StageData> Stages {
        get {
            return _stages;
        }
    }
    #endregion
}
