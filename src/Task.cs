/// <summary>
/// A card ability as written in the deck definition. The command chain is built from it each time
/// it is played, so its commands read the game as it is then.
/// </summary>
public class Task
{
    private object json;

    /// <summary>
    /// parent is the card the ability belongs to; the card is pushed on the played-task stack by
    /// whoever plays the ability, not here.
    /// </summary>
    public Task(object json, Card parent)
    {
        this.json = json;
    }

    /// <summary>
    /// The chain of the ability's commands, followed by next.
    /// </summary>
    public Command getCommand(Command next = null)
    {
        return CardFactory.Get.parseCommand(json, next);
    }
}
