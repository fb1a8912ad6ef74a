/*
 * Parses the type name into an enum once at construction, then compares that value with the
 * current character's characterType on each evaluate; CharacterType exposes the parsed value.
 */
using UnityEngine;

[SerializeAll]
class CharacterTypeCondition : CurrentCharacterCondition
{
    Character.Type charcterType;

    public CharacterTypeCondition()
    {
    }

    public CharacterTypeCondition(string charcterTypeString)
    {
        charcterType = EnumUtils.Parse<Character.Type>(charcterTypeString).Value;
    }

    public Character.Type CharacterType
    {
        get
        {
            return charcterType;
        }
    }

    public override bool evaluate()
    {
        return charcterType == GameStateController.Get.currentCharacter.characterType;
    }
}
