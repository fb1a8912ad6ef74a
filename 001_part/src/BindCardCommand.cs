/// <summary>
/// Puts the card being played into the current hero's inventory, e.g. as the last step of a
/// draw task, or after a use that keeps the card.
/// </summary>
class BindCardCommand : Command
{
    public BindCardCommand(Command next = null)
    {
        this.next = next;
    }

    public override Command execute()
    {
        GameStateController.Get.currentCharacter.BindCard(GameStateController.Get.currentlyPlayedTask.CurrentCard());
        return next;
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        return new BindCardCommand(success);
    }
}
