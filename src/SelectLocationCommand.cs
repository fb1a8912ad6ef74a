/// <summary>
/// Selects a location after first setting it idle, then continues with next.
/// </summary>
internal class SelectLocationCommand : Command
{
    private Location location;

    public SelectLocationCommand(Location location, Command next = null)
    {
        this.next = next;
        this.location = location;
    }

    public override Command execute()
    {
        location.SetIdle();
        location.SetSelected();

        return next;
    }
}
