/// <summary>
/// Something the hand places on action slots: how many, and on which action (null for any).
/// </summary>
public interface IPlaceable
{
    int getAmount();
    UIAction getAction();
}
