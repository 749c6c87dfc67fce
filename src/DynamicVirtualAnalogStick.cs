/*
 * Drives an on-screen analog stick that appears where a touch begins. StartTouch and EndTouch
 * switch per-frame tracking in Update on and off and fade the graphics. Each frame Update reads a
 * touch or the mouse and measures its offset from the start point. It clamps that offset for
 * drawing, drags the start point along when the finger strays too far, and sends a scaled
 * direction through OnMoveStick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicVirtualAnalogStick : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform _stick;
    [SerializeField] private RectTransform _stickBackground;
    [SerializeField] private RectTransform _rectangle;
    [SerializeField] private CanvasGroupAlphaAnimator _alphaAnimator;

    [Header("Events")]
    [SerializeField] public UnityEventVector2 OnMoveStick;

    // Control attributes

    [SerializeField] private float _analogMaxDistance = 130f;
    private Vector2 _touchStartPosition;
    private Vector2 _touchCurrentPosition;
    private Vector2 _touchDirection;
    private Vector2 _realTouchPosition;
    private Vector2 _clampedDirection;
    private Vector2 _exceedingRange;
    /// <summary>
    /// Index into Input.touches chosen by GetClosestTouch, or -1 when no touch qualifies, in which
    /// case the mouse position is read instead.
    /// </summary>
    private int _touchIndex;

    private bool _touching;

    public void StartTouch(BaseEventData data)
    {
        // Set touch start position

        GetClosestTouch();

        _touchStartPosition = _touchIndex == -1 ? (Vector2)Input.mousePosition : Input.touches[_touchIndex].position;

        _stickBackground.anchoredPosition = GetRectPosition(_touchStartPosition);
        _stick.anchoredPosition = _stickBackground.anchoredPosition;

        _touching = true;

        _alphaAnimator.FadeIn();
    }

    public void EndTouch(BaseEventData data)
    {
        _touching = false;
        _alphaAnimator.FadeOut();

        // Sends a zero vector so listeners stop moving once the touch ends.
        OnMoveStick.Invoke(Vector2.zero);
    }

    public void OutOfArea(BaseEventData data)
    {
    }

    private void OnValidate()
    {
    }

    /// <summary>
    /// Picks the touch with the smallest BlitzHelpers.GetDistance from the screen origin and stores
    /// its index in _touchIndex. Callers read that index rather than the returned position. Touches
    /// not closer than 10000 are skipped, leaving -1.
    /// </summary>
    private Vector2 GetClosestTouch()
    {

        // Set touch position

        float closestDistance = 10000f;
        int closestIndex = -1;

        for (int i = 0; i < Input.touchCount; i++)
        {
            float distance = BlitzHelpers.GetDistance(Vector2.zero, Input.touches[i].position);
            if (distance < closestDistance)
            {
                closestIndex = i;
                closestDistance = distance;
            }
        }

        _touchIndex = closestIndex;

        if (closestIndex < 0)
        {
            return Vector2.zero;
        }
        else
        {
            return Input.touches[_touchIndex].position;
        }
    }

    private void Update()
    {
        if (!_touching)
        {
            return;
        }

        // Set touch joystick direction

        GetClosestTouch();

        _touchCurrentPosition = _touchIndex == -1 ? (Vector2)Input.mousePosition : Input.touches[_touchIndex].position;

        // Calculate direction

        _touchDirection = _touchCurrentPosition - _touchStartPosition;

        _clampedDirection = Vector2.ClampMagnitude(_touchDirection, _analogMaxDistance);

        _realTouchPosition = _touchStartPosition + _clampedDirection;

        // If is exceeding the area, move the entire area

        if (_touchDirection.magnitude > _clampedDirection.magnitude * 2)
        {
            _exceedingRange = _touchDirection - (_clampedDirection * 2);
            _touchStartPosition = _touchStartPosition + _exceedingRange;

            _stickBackground.anchoredPosition = GetRectPosition(_touchStartPosition);
        }

        _stick.anchoredPosition = GetRectPosition(_realTouchPosition);

        // Vector2.Lerp clamps its factor to 0..1, so a 65 drag with max 130 sends length 0.5, and
        // anything past 130 sends length 1.
        OnMoveStick.Invoke(Vector2.Lerp(Vector3.zero, _touchDirection.normalized, _touchDirection.magnitude / _analogMaxDistance));
    }

    public Vector2 GetRectPosition(Vector2 screenPos)
    {
        Vector2 rectPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectangle, screenPos, Camera.main, out rectPos);
        return rectPos;
    }
}
