/*
 * Lost-game screen whose two buttons each restore the normal time scale, process the loot
 * collected this run and load the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGamePlayerLostScreen : MonoBehaviour
{
    [SerializeField] private Button backToMenuButton;
    [SerializeField] private Button tryAgainButton;

    void Start()
    {
        backToMenuButton.onClick.AddListener(() => {
            // Time scale is set back to 1 before leaving, so the next scene runs at normal speed.
            Time.timeScale = 1;
            GlobalLootManager.OperateCurrentLoot();
            LoadingManager.GoToMenu();
        });
        tryAgainButton.onClick.AddListener(() => {
            Time.timeScale = 1;
            GlobalLootManager.OperateCurrentLoot();
            LoadingManager.GoToMenu();
            Debug.LogError("FIX REVIVE");
        });
    }

}
