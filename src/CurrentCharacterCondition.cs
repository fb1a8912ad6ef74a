/// <summary>
/// Base for conditions whose evaluate takes no argument and returns a bool.
/// </summary>
[SerializeAll]
public abstract class CurrentCharacterCondition : Condition {
    public abstract bool evaluate();
}
