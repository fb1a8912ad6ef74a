/// <summary>
/// A wound a location deals to one hero type on each arrival, until it has been dealt amount times.
/// </summary>
public class LocationBasedWound
{
    private int amount;
    private int used;

    public LocationBasedWound(WoundState woundState, int amount)
    {
        WoundState = woundState;
        this.amount = amount;
    }

    public WoundState WoundState { get; private set; }

    public bool woundsActive
    {
        get { return used < amount; }
    }

    public void inceraseWoundUsed()
    {
        used++;
    }
}
