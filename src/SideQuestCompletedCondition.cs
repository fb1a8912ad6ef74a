/// <summary>
/// Compares the flag with whether the current hero's side quest is completed.
/// </summary>
[SerializeAll]
class SideQuestCompletedCondition : CurrentCharacterCondition {

    public SideQuestCompletedCondition() { }

    public SideQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.isSideQuestCompleted;
    }

    private bool condition;
}
