/*
 * Looks up a card by id in the game state on each evaluate and passes when the card exists with a
 * ChargeValue of at least amount; a missing card fails.
 */
using System.Collections;
using UnityEngine;

//TARGETS Character
//RANGE Card
//OtherCardChargeCondition-=cardId,amount

[SerializeAll]
class OtherCardChargeCondition : CurrentCharacterCondition
{
    string cardId;
    int amount;

    public OtherCardChargeCondition()
    {
    }

    public OtherCardChargeCondition(System.Collections.Hashtable parameters)
    {
        // amount must be a boxed int, since a boxed long or double throws InvalidCastException
        // here.
        amount = (int)parameters["amount"];
        cardId = (string)parameters["cardId"];
    }

    public override bool evaluate()
    {
        var card = GameStateController.Get.FindCardById(cardId);
        return card != null && amount <= card.ChargeValue;
    }
}
