/*
 * Shows a dialog built from a message body and continues with the single submit command when that
 * branch is chosen. create takes the body from the JSON params and ignores the fail command.
 */
using System.Collections;

internal class NotificationDialogCommand : Command
{
    Command submit;

    NotificationSystem.MessageBody msg;

    public NotificationDialogCommand(Command submit, NotificationSystem.MessageBody msg)
    {
        this.submit = submit;
        this.msg = msg;
    }

    public override Command execute()
    {
        return new NotificationCommand(NotificationSystem.MessageFactory.createActionMsg(false, msg), submit);
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        return new NotificationDialogCommand(success, NotificationSystem.MessageBody.create((Hashtable)json["params"]));
    }
}
