/*
 * On scene load, picks victory or defeat music and the header text from the static _playerWon
 * flag, which must be set beforehand.
 */
using UnityEngine;

public class EndGameSceneManager : MonoBehaviour
{
    public static bool _playerWon;
    [SerializeField] private EndgameScreenManager _endgame;
    private void Awake()
    {
        MusicManager.Instance.PlayMusic(_playerWon ? SoundConfiguration.VictoryMusic : SoundConfiguration.DefeatMusic);
        _endgame.UpdateHeaderText(_playerWon);
    }

}
