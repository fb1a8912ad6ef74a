/// <summary>
/// Base for commands that receive a finished dice roll through OnDone.
/// </summary>
internal abstract class DiceRollCallbackCommand : CallbackCommand
{
    public abstract void OnDone(DiceSidesSet rollResult);

}
