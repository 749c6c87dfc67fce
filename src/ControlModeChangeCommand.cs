/*
 * Undoable command that writes a joystick type into the player save. Execute stores the new type
 * and Revert stores the type captured at construction. Neither call saves the game itself.
 */
using CommandSystem;

public class ControlModeChangeCommand : ICommand
{
    private EJoystickType _previousJoystickType;

    private EJoystickType _newJoystickType;

    public ControlModeChangeCommand(EJoystickType previousJoystickType, EJoystickType newJoystickType)
    {
        _previousJoystickType = previousJoystickType;
        _newJoystickType = newJoystickType;
    }

    public void Execute()
    {
        GlobalStatsManager.PlayerSave.SetJoystickType(_newJoystickType);
    }

    public void Revert()
    {
        GlobalStatsManager.PlayerSave.SetJoystickType(_previousJoystickType);
    }
}
