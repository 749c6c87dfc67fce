/*
 * Runs a timed hold-to-interact prompt on an object. StartInteraction shows the prompt on the
 * InteractionCanvas and starts the clock, and Update fires once InteractionPercentage passes 1.
 * TriggerInteraction then invokes the callbacks and, for non-loot objects, raises
 * ObjectUnreadyToInteract and may deactivate the object.
 */
using Frictionless;
using UnityEngine;
using UnityEngine.Events;

public class InteractionBehaviour : MonoBehaviour
{
    [Header("Interaction indicator")]
    [SerializeField] private float _interactionTime = 1;
    [SerializeField] private float _indicatorHeight = 1;
    
    [Header("Callbacks"),SerializeField]
    public UnityEvent OnInteractionTrigger = new UnityEvent();
    [Header("Configuration Fields")]
    [SerializeField] private bool _repeatableInteraction;
    [SerializeField] private float _minimumInteractionInterval;
    
    private float _interactionStartTime;
    private bool _canInteract = true;
    private bool _alreadyFired;
    private bool _playerInside;
    
    private float _lastTimeInteracted;
    private bool _isLoot;

    public float InteractionTime => _interactionTime;
    /// <summary>
    /// Elapsed share of _interactionTime: with 1 second started at 10.0, a read at 10.5 gives 0.5;
    /// returns 0 while interaction is disabled.
    /// </summary>
    public float InteractionPercentage
    {
        get
        {
            if (!_canInteract) return 0;
            return (Time.time - _interactionStartTime) / _interactionTime;
        }
    }
    
    public float IndicatorHeight => _indicatorHeight;
    public bool CanInteract => _canInteract;
    private float TimeSinceInteraction => Time.time - _lastTimeInteracted;
    /// <summary>
    /// _lastTimeInteracted starts at 0, so before any trigger this only requires Time.time to
    /// exceed the minimum interval.
    /// </summary>
    private bool CanInteractAgain => TimeSinceInteraction > _minimumInteractionInterval;

    public void SetCanInteract(bool value)
    {
        _canInteract = value;
        if (_canInteract)
            _interactionStartTime = Time.time;
    }

    public void SetType(bool loot)
    {
        _isLoot = loot;
    }

    public void SetPickTime(float time) {
        _interactionTime = time;
    }

    private void Start()
    {
        FindObjectOfType<InteractablesManager>().AddInteraction(this);
        
    }

    public void StartInteraction()
    {
        if (!CanInteractAgain) return;

        _playerInside = true;
        InteractionCanvas.Instance.AddItem(this);
        _interactionStartTime = Time.time;

    }

    public void KillInteraction()
    {
        if (!_playerInside) return;
        _playerInside = false;
        InteractionCanvas.Instance.RemoveItem(this);
        _interactionStartTime = 0;
    }

    private void Update()
    {
        if(_canInteract && _playerInside && InteractionPercentage > 1)
        {
            // Removing the prompt first clears _playerInside, so Update fires at most once per
            // entry.
            KillInteraction();
            TriggerInteraction();
        }
    }

    public void TriggerInteraction()
    {
        if (_alreadyFired && !_repeatableInteraction) return;

        _alreadyFired = true;
        OnInteractionTrigger.Invoke();

        // Loot objects skip the message and are not deactivated here.
        if (!_isLoot)
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.ObjectUnreadyToInteract());
            if (!_repeatableInteraction)
                gameObject.SetActive(false);
        }

        _lastTimeInteracted = Time.time;
        
    }

}
