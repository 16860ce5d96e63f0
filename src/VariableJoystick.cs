using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A joystick placed as its JoystickType says: Fixed stays put, Floating shows at the touch, Dynamic
/// also follows the finger past its threshold.
/// </summary>
public class VariableJoystick : Joystick
{
    [SerializeField] private float _moveThreshold = 1;
    [SerializeField] private JoystickType _joystickType = JoystickType.Fixed;

    protected override void Start()
    {
        base.Start();
        if (_joystickType != JoystickType.Fixed)
        {
            background.gameObject.SetActive(false);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (_joystickType != JoystickType.Fixed)
        {
            background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
            background.gameObject.SetActive(true);
        }
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (_joystickType != JoystickType.Fixed)
        {
            background.gameObject.SetActive(false);
        }
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (_joystickType == JoystickType.Dynamic && magnitude > _moveThreshold)
        {
            background.anchoredPosition += normalised * (magnitude - _moveThreshold) * radius;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
