/*
 * On click, writes the player's allegiance level into a label as a one-based number (level 0 reads
 * 1), then activates the tooltip and asks it to refresh its bar and text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AllegianceButton : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _allegianceLevelText;
    [SerializeField] AllegianceTooltipController _allegianceTooltipController;
    [SerializeField] TextMeshProUGUI _rebelRankValue;

	void Start()
	{
        GetComponent<Button>().onClick.AddListener(() =>
        {
            _allegianceLevelText.text = (GlobalStatsManager.GetAllegianceLevel(GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance))+1).ToString();
            _allegianceTooltipController.gameObject.SetActive(true);
            _allegianceTooltipController.UpdateValues();
        });
	}
}
