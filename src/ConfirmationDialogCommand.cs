/*
 * Chooses between a submit and a cancel branch. executeInteractive shows a notification dialog
 * offering both, and executePassive lets the current character's AI pick one of the two commands.
 * create builds the message from the JSON params and uses the success and fail commands as the
 * branches.
 */
using System.Collections;

internal class ConfirmationDialogCommand : ModedCommand
{
    Command submit;
    Command cancel;

    NotificationSystem.MessageBody msg;

    public ConfirmationDialogCommand(Command submit, Command cancel, NotificationSystem.MessageBody msg)
    {
        this.submit = submit;
        this.cancel = cancel;

        this.msg = msg;
    }

    public override Command executeInteractive()
    {
        return new NotificationCommand(NotificationSystem.MessageFactory.createActionMsg(true, msg), submit, cancel);
    }

    public override Command executePassive()
    {
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        return ai.makeDecision(submit, cancel);
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        return new ConfirmationDialogCommand(success, fail,
                                             NotificationSystem.MessageBody.create((Hashtable)json["params"]));
    }
}
