/// <summary>
/// Two joystick types, with Dynamic at 0 and Static at 1.
/// </summary>
public enum EJoystickType
{
    Dynamic,
    Static
}
