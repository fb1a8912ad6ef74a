/// <summary>
/// True when the current character's actions have at least placeBadFate free bad fate slots; for
/// example, 2 needed and 3 free passes.
/// </summary>
[SerializeAll]
class CharacterActionPlaceBadFateCondition : CurrentCharacterCondition {
    public CharacterActionPlaceBadFateCondition() { }

    public CharacterActionPlaceBadFateCondition(int placeBadFate) { this.placeBadFate = placeBadFate; }

    public override bool evaluate() {
        return this.placeBadFate <= GameStateController.Get.currentCharacter.characterActions.getBadFateFreeSlotsNumber();
    }

    private int placeBadFate;
}
