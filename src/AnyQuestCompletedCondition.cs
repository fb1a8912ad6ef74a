/// <summary>
/// True when the stored flag equals the current character's anyQuestCompleted(), so passing false
/// requires that call to return false.
/// </summary>
[SerializeAll]
class AnyQuestCompletedCondition : CurrentCharacterCondition {

    public AnyQuestCompletedCondition() { }

    public AnyQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.anyQuestCompleted();
    }

    private bool condition;
}
