/*
 * Implements a fixed-position analog stick on a UI rect. Pointer down and drag convert the pointer
 * into a direction of length up to 1, move the pointer graphic to match and send it through
 * OnMoveStick. Pointer up recentres the graphic and sends zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedVirtualAnalogStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [Header("References")]
    [SerializeField] private RectTransform _stickPointer;
    [SerializeField] private RectTransform _rectTransform;

    [Header("Events")]
    [SerializeField] public UnityEventVector2 OnMoveStick;

    // Control attributes

    private Vector2 _touchPosition;
    private Vector2 _dragDirection;
    private Vector2 _normalizedDragDirection;

    private bool _touching;


    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any inspector reference with this object's own RectTransform.
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        UpdateTouchPosition(eventData.position);
        OnMoveStick.Invoke(_normalizedDragDirection);
        _touching = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _stickPointer.anchoredPosition = Vector2.zero;
        OnMoveStick.Invoke(Vector2.zero);
        _touching = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        UpdateTouchPosition(eventData.position);
        OnMoveStick.Invoke(_normalizedDragDirection);
    }

    public Vector2 GetRectPosition(Vector2 screenPos)
    {
        Vector2 rectPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPos, Camera.main, out rectPos);
        return rectPos;
    }

    /// <summary>
    /// The offset is taken from half the rect size, which is the centre when the pivot sits at the
    /// lower-left corner. Each axis is divided by that half size before the length is clamped to 1.
    /// On a 200x200 rect, local point (150,100) gives offset (50,0), output (0.5,0) and pointer
    /// position (50,0).
    /// </summary>
    private void UpdateTouchPosition(Vector2 position)
    {
        _touchPosition = GetRectPosition(position);
        _dragDirection = _touchPosition - (_rectTransform.sizeDelta / 2);

        float angle = Mathf.Atan2(_dragDirection.y, _dragDirection.x);
        float magnitude = Mathf.Clamp01((_dragDirection / (_rectTransform.sizeDelta / 2)).magnitude);

        _normalizedDragDirection.x = Mathf.Cos(angle) * magnitude;
        _normalizedDragDirection.y = Mathf.Sin(angle) * magnitude;

        _stickPointer.anchoredPosition = _normalizedDragDirection * (_rectTransform.sizeDelta / 2);
    }
}
