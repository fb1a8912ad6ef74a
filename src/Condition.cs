/// <summary>
/// Abstract base for DiceRollCondition and CurrentCharacterCondition; it holds no state.
/// </summary>
[SerializeAll]
public abstract class Condition {
    protected Condition() { }
}
