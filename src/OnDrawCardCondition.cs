/*
 * Compares the stored text with the current character's lastDeckTypeDrawed using case-sensitive
 * string equality, without parsing it into a type.
 */
using UnityEngine;

// STATE
//OnDrawCardCondition-=cardType

[SerializeAll]
class OnDrawCardCondition : CurrentCharacterCondition
{
    string condition;

    public OnDrawCardCondition()
    {
    }

    public OnDrawCardCondition(string condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return GameStateController.Get.currentCharacter.lastDeckTypeDrawed == condition;
    }
}
