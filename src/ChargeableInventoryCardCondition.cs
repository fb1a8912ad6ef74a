/*
 * Compares the flag with the inventory's hasChargeableCards(), which reads the running
 * chargeable-card counter that Inventory keeps instead of rescanning the decks.
 */
using UnityEngine;

//TARGETS Character
//RANGE Inventory
//ChargeableInventoryCardCondition-=isActive

[SerializeAll]
class ChargeableInventoryCardCondition : CurrentCharacterCondition
{
    bool condition;

    public ChargeableInventoryCardCondition()
    {
    }

    public ChargeableInventoryCardCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == HandController.Get.inventory.hasChargeableCards();
    }
}
