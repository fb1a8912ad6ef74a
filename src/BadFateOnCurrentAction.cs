/// <summary>
/// Compares the stored flag with whether the current character's actions report HandController's
/// current action tag as bad fate through isBadFate.
/// </summary>
[SerializeAll]
class BadFateOnCurrentAction : CurrentCharacterCondition {
    public BadFateOnCurrentAction() { }

    public BadFateOnCurrentAction(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        if (HandController.Get.currentAction != null) {
            return this.condition ==
                GameStateController.Get.currentCharacter.characterActions.isBadFate(HandController.Get.currentAction.actionTag);
        }
        // With no current action the result is false, whatever the flag.
        return false;
    }

    private bool condition;
}
