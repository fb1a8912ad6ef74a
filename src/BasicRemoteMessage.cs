/// <summary>
/// Base for every message sent between peers; receivers call Execute after deserializing it.
/// </summary>
[SerializeAll]
public abstract class BasicRemoteMessage {
    public abstract void Execute();
}
