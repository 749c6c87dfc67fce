/*
 * Start subscribes to the AllEnemiesDefeated message and answers it by raising OnGameEnd through
 * the same router. SetPlayer must be called with the spawned player to wire the movement, shot,
 * evasion and swap inputs to its components. It also stores the EvasionController that Update
 * reads every frame for the cooldown fill.
 */
using Frictionless;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Joins the HUD controls to the spawned player and ends the game once every section is cleared.
/// Only the stick of the saved joystick type is shown.
/// </summary>
public class GameUIManager : MonoBehaviour
{
    [Header("Controls")]
    [SerializeField] private DynamicVirtualAnalogStick _dynamicStick;
    [SerializeField] private FixedVirtualAnalogStick _fixedStick;
    [SerializeField] private EventTrigger _shotButton;
    [SerializeField] private Button _evadeButton;
    [SerializeField] private Button _swapButton;
    [SerializeField] private Image _evadeCooldown;

    private EvasionController _evasion;

    private void Start()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.AllEnemiesDefeated>(OnAllEnemiesDefeated);
    }

    /// <summary>
    /// Expects MovementInput, ActionsInput, EvasionController and WeaponsController on the player;
    /// each call adds listeners without removing earlier ones.
    /// </summary>
    public void SetPlayer(GameObject player)
    {
        MovementInput movement = player.GetComponent<MovementInput>();
        ActionsInput actions = player.GetComponent<ActionsInput>();
        _evasion = player.GetComponent<EvasionController>();

        bool dynamicStick = GlobalStatsManager.PlayerSave.SelectedJoystickType == EJoystickType.Dynamic;
        _dynamicStick.gameObject.SetActive(dynamicStick);
        _fixedStick.gameObject.SetActive(!dynamicStick);
        (dynamicStick ? _dynamicStick.OnMoveStick : _fixedStick.OnMoveStick).AddListener(movement.SetInputDirection);

        // EventTrigger entries report press and release separately, which a Button's click cannot.
        AddShotTrigger(EventTriggerType.PointerDown, actions.PressShot);
        AddShotTrigger(EventTriggerType.PointerUp, actions.ReleaseShot);

        _evadeButton.onClick.AddListener(_evasion.PerformEvasion);
        _swapButton.onClick.AddListener(player.GetComponent<WeaponsController>().SwapWeapon);
    }

    private void AddShotTrigger(EventTriggerType type, UnityAction action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => action());
        _shotButton.triggers.Add(entry);
    }

    /// <summary>
    /// The fill shows the part of the evasion cooldown still to run.
    /// </summary>
    private void Update()
    {
        // Null until SetPlayer runs, so the fill is not updated before a player exists.
        if (_evasion != null)
        {
            // Clamped, so a Cooldown of 1.4 shows a full fill and -0.2 an empty one.
            _evadeCooldown.fillAmount = Mathf.Clamp01(_evasion.Cooldown);
        }
    }

    private void OnAllEnemiesDefeated(MessageTypes.AllEnemiesDefeated message)
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.OnGameEnd());
    }
}
