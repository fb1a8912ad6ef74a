/// <summary>
/// Compares the stored flag with whether the current character's actions report
/// anyBadFateActionToRemove() or anyActionToHeal(). With false, both calls must return false.
/// </summary>
[SerializeAll]
class CharacterActionHasBadFateOrWoundedCondition : CurrentCharacterCondition {

    public CharacterActionHasBadFateOrWoundedCondition() { }

    public CharacterActionHasBadFateOrWoundedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == (GameStateController.Get.currentCharacter.characterActions.anyBadFateActionToRemove()
            || GameStateController.Get.currentCharacter.characterActions.anyActionToHeal());
    }

    private bool condition;
}
