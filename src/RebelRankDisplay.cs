/*
 * Shows soft currency, hard currency and rebel rank. It refreshes on start and whenever
 * GlobalStatsManager raises its change event, and removes the listener on destroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RebelRankDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _sCDisplay;

    [SerializeField] private TextMeshProUGUI _hCDisplay;

    [SerializeField] private TextMeshProUGUI _rebelRank;

    void Start()
    {
        UpdateCurrencies();
        GlobalStatsManager.OnChangeRebelOrCurrencies.AddListener(UpdateCurrencies);
    }

    void OnDestroy()
    {
        GlobalStatsManager.OnChangeRebelOrCurrencies.RemoveListener(UpdateCurrencies);
    }

    public void UpdateCurrencies()
    {
        _sCDisplay.text = GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.SoftCurrency).ToString();
        // Hard currency below zero is shown as 0, and the rank is shown plus one, so rank 0 reads
        // 1.
        _hCDisplay.text = Mathf.Max(0, GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.HardCurrency)).ToString();
        _rebelRank.text = (GlobalStatsManager.RebelRank()+1).ToString();
    }
}
