/*
 * Holds serialized scene references for a character screen (camera, player manager, friendship
 * meter images, return button) plus a selected loadout index and stage; it declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Frictionless;
using MessageTypes;
using K10.Localization;

public class CharScreenManager : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField] private Camera _camera;
    [SerializeField] private PregameScreenPlayerManager _playerManager;
    [SerializeField] private Image[] _friendshipMeter;
    [SerializeField] private Button _returnToMainScreen;

    private int _currentSelectedLoadoutIndex;
    private StageData _selectedStage;

}
