using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: the drag's offset from the background's centre over its radius gives
/// Horizontal and Vertical in -1..1, back to 0 on release.
/// </summary>
public abstract class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] protected RectTransform background;
    [SerializeField] private RectTransform _handle;
    [SerializeField] private AxisOptions _axisOptions = AxisOptions.Both;

    private Vector2 input = Vector2.zero;

    public float Horizontal { get { return _axisOptions == AxisOptions.Vertical ? 0 : input.x; } }
    public float Vertical { get { return _axisOptions == AxisOptions.Horizontal ? 0 : input.y; } }
    public AxisOptions AxisOptions { get { return _axisOptions; } set { _axisOptions = value; } }

    protected virtual void Start()
    {
        _handle.anchoredPosition = Vector2.zero;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    /// <summary>
    /// The offset is taken in the background's own units, so a canvas scale does not change the
    /// input; a cut axis is zeroed before the input is limited.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2;
        Vector2 offset = background.InverseTransformPoint(eventData.position);
        input = new Vector2(_axisOptions == AxisOptions.Vertical ? 0 : offset.x / radius.x, _axisOptions == AxisOptions.Horizontal ? 0 : offset.y / radius.y);
        HandleInput(input.magnitude, input.normalized, radius, null);
        _handle.anchoredPosition = input * radius;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        _handle.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Past the edge the input is the normalised direction, so it stays inside the unit circle.
    /// </summary>
    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1)
        {
            input = normalised;
        }
    }

    /// <summary>
    /// A screen point as an anchored position in the background's parent.
    /// </summary>
    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {
        Transform parent = background.parent;
        return parent == null ? screenPosition : (Vector2)parent.InverseTransformPoint(screenPosition);
    }
}
