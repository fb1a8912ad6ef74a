/// <summary>
/// True when the stored flag equals the current character's isBeforeMainQuestCompleted, so false
/// requires that property to be false.
/// </summary>
[SerializeAll]
class BeforeMainQuestCompletedCondition : CurrentCharacterCondition {

    public BeforeMainQuestCompletedCondition() { }

    public BeforeMainQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.isBeforeMainQuestCompleted;
    }

    private bool condition;
}
