/// <summary>
/// Passes when the named hero is not the current hero, is not disabled and holds at least one lead.
/// </summary>
[SerializeAll]
class OtherCharatersWithLeadsCondition : CurrentCharacterCondition {
    
    public OtherCharatersWithLeadsCondition() {}
    
    /// <summary>
    /// The hero is looked up by name once, when the rule is built, not on each evaluation.
    /// </summary>
    public OtherCharatersWithLeadsCondition(string condition) {this.condition = GameStateController.Get.GetCharacter(condition);}
    
    public OtherCharatersWithLeadsCondition(Character condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition != GameStateController.Get.currentCharacter && !this.condition.isDisabledMode() && this.condition.lead.leadSum() > 0;
    }

    private Character condition;
}
