/// <summary>
/// Compares the flag with whether the current hero's support quest is completed.
/// </summary>
[SerializeAll]
class SupportQuestCompletedCondition : CurrentCharacterCondition {

    public SupportQuestCompletedCondition() { }

    public SupportQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.isSupportQuestCompleted;
    }

    private bool condition;
}
