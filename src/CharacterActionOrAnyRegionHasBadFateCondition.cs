/// <summary>
/// Passes when AnyRegionBadFateCondition or CharacterActionHasBadFateCondition passes, both built
/// with the same flag; the action check runs only if the region check fails.
/// </summary>
[SerializeAll]
class CharacterActionOrAnyRegionHasBadFateCondition : CurrentCharacterCondition {

    public CharacterActionOrAnyRegionHasBadFateCondition() { }

    public CharacterActionOrAnyRegionHasBadFateCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return new AnyRegionBadFateCondition(this.condition).evaluate()
            || new CharacterActionHasBadFateCondition(this.condition).evaluate();
    }

    private bool condition;
}
