/// <summary>
/// Command whose execute picks executeInteractive or executePassive, depending on whether the
/// current character is in interactive mode.
/// </summary>
public abstract class ModedCommand : Command
{
    public override Command execute()
    {
        if (GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            return executeInteractive();
        }

        return executePassive();
    }

    public abstract Command executePassive();
    public abstract Command executeInteractive();
}
