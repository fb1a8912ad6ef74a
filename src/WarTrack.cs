using System;

/// <summary>
/// The war track: every obstacle phase spent in a clear region turns it one step further, and the
/// players are shown its new value.
/// </summary>
[Serializable]
public class WarTrack
{
    public int value;

    public Command getCommand(Command next = null)
    {
        value++;
        return new NotificationCommand(NotificationSystem.MessageFactory.createMsgWarWheelChange(value), next);
    }
}
