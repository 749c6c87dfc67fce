/*
 * Holds a StageData reference set in the Inspector and lets code read or replace it.
 */
using UnityEngine;

public class StageSelector : MonoBehaviour
{
    [SerializeField] private StageData _stageData;

    public StageData StageData
	{
        get { return _stageData; }
        set => _stageData = value;
    }
}
