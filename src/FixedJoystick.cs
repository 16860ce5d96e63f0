/// <summary>
/// Joystick that adds nothing, keeping the base Joystick behaviour unchanged.
/// </summary>
public class FixedJoystick : Joystick
{

}
