/*
 * Adds a charge widget to the card. The widget is shown when the model can be charged or is
 * charged, and its label is updated through the onChargeChanged callback that Init sets.
 */
using UnityEngine;

public class UIEvent : UICardBase
{
    public UILabel ChargeLabel;
    public UIWidget Charge;

    public override void Init(Card cardModel)
    {
        base.Init(cardModel);

        cardModel.onChargeChanged = (task) =>
        {
            UpdateCharge();
        };

        UpdateCharge();
    }

    private void UpdateCharge()
    {
        if(Charge != null)
        {
            NGUITools.SetActive(Charge.gameObject, cardModel.chargeable || cardModel.IsCharge) ;
            ChargeLabel.text = string.Format("{0}",cardModel.ChargeValue);
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        ChargeLabel.MakePixelPerfect();
    }
}
