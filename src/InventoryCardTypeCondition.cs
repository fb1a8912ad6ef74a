using System.Collections;
using UnityEngine;

//TARGETS Character
//RANGE Inventory
//CardsEvidenceTypeCondition-= Amount, Type
    // { "CardsEvidenceTypeCondition": { "amount": 3, "type": "Combat" } },
    //type: Combat, Magic, Diplomacy, Prison

[SerializeAll]
class InventoryCardTypeCondition : CurrentCharacterCondition
{
    string card_type;
    int count;

    public InventoryCardTypeCondition()
    {
    }

    public InventoryCardTypeCondition(System.Collections.Hashtable json)
    {
        // Both keys must be present with these exact types; a missing "amount" makes the unboxing
        // cast throw.
        count = (int)json["amount"];
        card_type = (string)json["type"];
    }

    public override bool evaluate()
    {
        // Holds when the hero has at least count cards of the type; an amount of 0 always holds.
        return count <= GameStateController.Get.currentCharacter.GetCardCount(card_type);
    }
}
