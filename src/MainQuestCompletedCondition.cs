/// <summary>
/// Compares the flag with whether the current hero's main quest is completed.
/// </summary>
[SerializeAll]
class MainQuestCompletedCondition : CurrentCharacterCondition {

    public MainQuestCompletedCondition() { }

    public MainQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.isMainQuestCompleted;
    }

    private bool condition;
}
