/// <summary>
/// Compares the stored flag with whether the current character's actions report
/// anyBadFateActionToRemove() or anyActionToHealSevere(). With false, both calls must return false.
/// </summary>
[SerializeAll]
class CharacterActionHasBadFateOrSevereWoundedCondition : CurrentCharacterCondition {

    public CharacterActionHasBadFateOrSevereWoundedCondition() { }

    public CharacterActionHasBadFateOrSevereWoundedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == (GameStateController.Get.currentCharacter.characterActions.anyBadFateActionToRemove()
            || GameStateController.Get.currentCharacter.characterActions.anyActionToHealSevere());
    }

    private bool condition;
}
