/// <summary>
/// Compares the stored flag with anyBadFateActionToRemove() on the current character's actions, so
/// false requires that call to return false.
/// </summary>
[SerializeAll]
class CharacterActionHasBadFateCondition : CurrentCharacterCondition {

    public CharacterActionHasBadFateCondition() { }

    public CharacterActionHasBadFateCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition ==
            GameStateController.Get.currentCharacter.characterActions.anyBadFateActionToRemove();
    }

    private bool condition;
}
