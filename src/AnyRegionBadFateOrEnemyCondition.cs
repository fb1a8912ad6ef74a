/// <summary>
/// Passes when AnyRegionBadFateCondition or AnyRegionEnemyCondition passes, each built with the
/// same flag; the enemy check is skipped once the first passes.
/// </summary>
[SerializeAll]
class AnyRegionBadFateOrEnemyCondition : CurrentCharacterCondition {

    public AnyRegionBadFateOrEnemyCondition() { }

    public AnyRegionBadFateOrEnemyCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return new AnyRegionBadFateCondition(this.condition).evaluate()
            || new AnyRegionEnemyCondition(this.condition).evaluate();
    }

    private bool condition;
}
