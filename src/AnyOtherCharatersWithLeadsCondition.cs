/// <summary>
/// Compares the stored flag with whether any character from GetOtherCharacters passes
/// OtherCharatersWithLeadsCondition, so a flag of false requires that none does.
/// </summary>
[SerializeAll]
class AnyOtherCharatersWithLeadsCondition : CurrentCharacterCondition {
    
    public AnyOtherCharatersWithLeadsCondition() {}
    
    public AnyOtherCharatersWithLeadsCondition(bool condition) {this.condition = condition;}

    private bool testOtherCharatersLead() {
        var otherCharacters = GameStateController.Get.GetOtherCharacters();
        // The loop stops at the first character that passes, and an empty list gives false.
        foreach (Character character in otherCharacters) {
            if (new OtherCharatersWithLeadsCondition(character).evaluate()) {
                return true;
            }
        }
        return false;
    }

    public override bool evaluate() {
        return this.condition == this.testOtherCharatersLead();
    }

    private bool condition;
}
