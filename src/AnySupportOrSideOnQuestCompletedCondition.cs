/// <summary>
/// Compares the stored flag with whether the current character's GetQuestCount() is above zero; a
/// count of zero matches false.
/// </summary>
[SerializeAll]
class AnySupportOrSideOnQuestCompletedCondition : CurrentCharacterCondition {

    public AnySupportOrSideOnQuestCompletedCondition() { }

    public AnySupportOrSideOnQuestCompletedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == (GameStateController.Get.currentCharacter.GetQuestCount() > 0);
    }

    private bool condition;
}
