/// <summary>
/// A view of a deck model.
/// </summary>
public interface IDeck
{
}
