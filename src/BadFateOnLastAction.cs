/// <summary>
/// Compares the stored flag with whether the current character's actions report HandController's
/// last action tag as bad fate through isBadFate.
/// </summary>
[SerializeAll]
class BadFateOnLastAction : CurrentCharacterCondition {
    public BadFateOnLastAction() { }

    public BadFateOnLastAction(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        if (HandController.Get.lastAction != null) {
            return this.condition ==
                GameStateController.Get.currentCharacter.characterActions.isBadFate(HandController.Get.lastAction.actionTag);
        }
        // With no last action the result is false, whatever the flag.
        return false;
    }

    private bool condition;
}
