/// <summary>
/// Returns itself from execute until a subclass sets isDone, then returns next.
/// </summary>
public abstract class CallbackCommand : Command
{
    protected bool isDone = false;

    public override Command execute()
    {
        if (isDone)
        {
            return next;
        }
        return this;
    }
}
