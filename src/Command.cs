/// <summary>
/// Base of a linked command chain; execute returns the command to run next, or null.
/// </summary>
public abstract class Command
{
    public Command next;
    public abstract Command execute();
}
