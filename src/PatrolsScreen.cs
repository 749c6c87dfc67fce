/*
 * Small panel whose patrol button turns the current patrol into a stage, stores both as the global
 * selection, opens the pregame screen and then hides itself; the back button only hides it.
 */
using K10.Localization;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class PatrolsScreen : MonoBehaviour
{
    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private Button _patrolButton;

    [SerializeField]
    private PregameScreenManager _preGameScreen;

    [SerializeField]
    private TextMeshLocalizer _nextTimeDisplay;

    private void Start()
    {
        _backButton.onClick.AddListener(Hide);
        _patrolButton.onClick.AddListener(GoToPatrol);
    }

    public void GoToPatrol()
    {
        var patrolData = GlobalStatsManager.GetCurrentPatrolData();

        GlobalStatsManager.SelectedPatrol = patrolData;
        var stageData = new StageData(patrolData);
        // SelectedStage is set before EnableScreen because the pregame screen reads its loot from
        // GlobalStatsManager.SelectedStage, not from the passed argument.
        GlobalStatsManager.SelectedStage = stageData;
        _preGameScreen.EnableScreen(stageData);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
