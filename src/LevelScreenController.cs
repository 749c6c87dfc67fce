/*
 * Switches the level screen between the world map and one area map. Each area button calls
 * SelectArea with its index, which opens the area only if the save marks it unlocked and otherwise
 * shows the locked panel. The back button returns to the world map, and MapObjects groups the
 * objects shown for one map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelScreenController : MonoBehaviour
{
    [SerializeField ]private MapObjects _worldMap;
    [SerializeField] private List<MapObjects> _areaMaps;

    [SerializeField] private Button _areaBack;

    [SerializeField] private GameObject _areaLockedPanel;
    private void Start()
    {
        _areaBack.onClick.AddListener(GoToWorldMap);
        for (int i = 0; i < _areaMaps.Count; i++)
        {
            // Copied so each listener keeps its own index instead of sharing the loop variable.
            int index = i;
            _areaMaps[i].AreaActivationButton.onClick.AddListener(()=> {
                SelectArea(index);
            }); 
        }
    }

    public void SelectArea(int areaIndex)
    {
        // _areaMaps and GlobalStatsManager.AllAreas must use the same order, since one index
        // serves both.
        if(GlobalStatsManager.GetAreaUnlocked(GlobalStatsManager.AllAreas[areaIndex].AreaID))
        {
            GlobalStatsManager.SelectArea(areaIndex);
            _worldMap.SetState(false);
            _areaMaps[areaIndex].SetState(true);
        }
        else
        {
            _areaLockedPanel.SetActive(true);
        }

    }

    public void GoToWorldMap()
    {
        foreach (MapObjects _mapObject in _areaMaps)
        {
            _mapObject.SetState(false);
        }
        _worldMap.SetState(true);
    }

}

[System.Serializable]
public class MapObjects
{
    [SerializeField] private Button _areaActivationButton;
    [SerializeField] private List<GameObject> _objects;
    [SerializeField] private LevelSelectionManager _levelSelectionController;
    public Button AreaActivationButton => _areaActivationButton;

    public List<GameObject> Objects => _objects;
    public LevelSelectionManager LevelSelectionController => _levelSelectionController;

    public void SetState(bool state)
    {
        // The level selection screen is enabled only when showing, and only if one is assigned.
        if (state)
        {
            if (_levelSelectionController != null)
                _levelSelectionController.EnableScreen();
        }

        foreach (GameObject _object in _objects)
        {
            _object.SetActive(state);
        }
    }
}
