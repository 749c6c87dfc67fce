/*
 * Shows the rebel rank one-based and fills a bar and "current / needed" text with the player's
 * progress inside the current allegiance level. The first Button found in the children closes the
 * tooltip. UpdateValues has to be called after activation, which AllegianceButton does.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AllegianceTooltipController : MonoBehaviour
{
    [SerializeField] Slider _rebelRankBar;
    [SerializeField] TextMeshProUGUI _rebelPointsCurrentText;
    [SerializeField] TextMeshProUGUI _rebelRankValue;

    [Header("Localization Keys")]
    [SerializeField] string _titleKey;
    [SerializeField] string _descriptionKey;

    public void Start()
    {
        GetComponentInChildren<Button>().onClick.AddListener(() => { this.gameObject.SetActive(false); });
    }
    public  void UpdateValues()
    {

        int currentLevel = GlobalStatsManager.GetAllegianceLevel(GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
        int totalAllegianceAtLevel = GlobalStatsManager.GetTotalAllegianceAtLevel(currentLevel);
        // Subtracts the amount reported for the current level from the player's total allegiance,
        // so the bar tracks progress within the level rather than overall.
        int currentAllegiance = GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance)- totalAllegianceAtLevel;
        // The requirement is looked up for the next level. For example, 30 of 120 needed fills the
        // bar to 0.25.
        int totalAllegianceToLevelUp = GlobalStatsManager.GetAllegianceNeededToLevelUp(currentLevel+1);
        
        _rebelRankValue.text = (GlobalStatsManager.RebelRank() + 1).ToString();
        _rebelRankBar.GetComponent<Slider>().value = (float)currentAllegiance/ (float)totalAllegianceToLevelUp;
        _rebelPointsCurrentText.text = currentAllegiance + " / " + totalAllegianceToLevelUp;
    }
}
