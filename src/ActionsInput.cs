/*
 * Turns presses and releases of one inspector-chosen key into two inspector-wired events.
 * PressShot and ReleaseShot raise the same events from code or other event sources.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActionsInput : MonoBehaviour
{
    [SerializeField] private KeyCode _shotKey;
    [SerializeField] private UnityEvent _onShotDown;
    [SerializeField] private UnityEvent _onShotUp;

    private void Update()
    {
        // Down is checked first, so a frame reporting both raises only the down event.
        if (Input.GetKeyDown(_shotKey))
        {
            _onShotDown.Invoke();
        }
        else if (Input.GetKeyUp(_shotKey))
        {
            _onShotUp.Invoke();
        }
    }

    public void PressShot()
    {
        _onShotDown.Invoke();
    }

    public void ReleaseShot()
    {
        _onShotUp.Invoke();
    }
}
