/// <summary>
/// Passes when CurrentRegionBadFateCondition or CharacterActionHasBadFateCondition passes, both
/// built with the same flag; the action check runs only if the region check fails.
/// </summary>
[SerializeAll]
class CharacterActionOrCurrentRegionHasBadFateCondition : CurrentCharacterCondition {

    public CharacterActionOrCurrentRegionHasBadFateCondition() { }

    public CharacterActionOrCurrentRegionHasBadFateCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return new CurrentRegionBadFateCondition(this.condition).evaluate()
            || new CharacterActionHasBadFateCondition(this.condition).evaluate();
    }

    private bool condition;
}
