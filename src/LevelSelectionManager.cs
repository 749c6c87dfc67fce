using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage buttons of one area map, in stage order (the last one is the boss). A stage opens
/// once unlocked and the rebel rank reaches it; below that rank its gate shows the rank needed.
/// Choosing a stage selects it and opens the pregame screen.
/// </summary>
public class LevelSelectionManager : MonoBehaviour
{
    [SerializeField] private List<Button> _stageButtons;
    [SerializeField] private List<GameObject> _completedMarks;
    [SerializeField] private List<AllegianceGateNumber> _rebelRankGates;
    [SerializeField] private PregameScreenManager _pregameScreen;

    private void Awake()
    {
        for (int i = 0; i < _stageButtons.Count; i++)
        {
            int stageIndex = i;
            _stageButtons[i].onClick.AddListener(() => SelectStage(stageIndex));
        }
    }

    public void EnableScreen()
    {
        for (int i = 0; i < _stageButtons.Count; i++)
        {
            _stageButtons[i].interactable = GlobalStatsManager.GetLevelUnlockFromCurrentArea(i);
            _completedMarks[i].SetActive(GlobalStatsManager.GetLevelCompleteFromCurrentArea(i));

            if (GlobalStatsManager.GetLevelRebelRankUnlock(i))
            {
                _rebelRankGates[i].Hide();
            }
            else
            {
                // The gate takes the 0-based rank; the tooltip shows it one higher.
                _rebelRankGates[i].Show(GlobalStatsManager.GetLevelFromCurrentArea(i).AllegianceLevelToUnlock - 1);
            }
        }
    }

    private void SelectStage(int stageIndex)
    {
        StageData stage = GlobalStatsManager.GetLevelFromCurrentArea(stageIndex);
        GlobalStatsManager.SelectedStage = stage;
        _pregameScreen.EnableScreen(stage);
    }
}
