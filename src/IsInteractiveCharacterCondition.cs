/// <summary>
/// Compares the flag with whether the current hero is in interactive mode.
/// </summary>
[SerializeAll]
class IsInteractiveCharacterCondition : CurrentCharacterCondition {

    public IsInteractiveCharacterCondition() { }

    public IsInteractiveCharacterCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == GameStateController.Get.currentCharacter.isInteractiveMode();
    }

    private bool condition;
}
