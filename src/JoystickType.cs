/// <summary>
/// Three joystick placement modes: fixed, floating, or dynamic.
/// </summary>
public enum JoystickType { Fixed, Floating, Dynamic }
