/*
 * Card view that sets its image, marks the body as done once the model reaches DONE, and shows a
 * charge badge with the current value. It hooks the model's state and charge callbacks in Init and
 * syncs both at once.
 */
using UnityEngine;

public class UICard : UICardBase {
	public UISprite Image;
	public UILabel ChargeLabel;
	public UIWidget Charge;

	private Color doneColor = NGUIText.ParseColor("d87000");

	public override void Init(Card cardModel) {
		base.Init(cardModel);

		CardDesctiption desc	= cardModel.description;

		// Put sprites:
		Utils.setSprite(this.Image, desc.image);

		// Plain assignment replaces any handler already on the model; the immediate call applies
		// the current state.
		cardModel.onStateChanged	= (_) => UpdateState();
		UpdateState();
		
		cardModel.onChargeChanged	= (_) => UpdateCharge();
		UpdateCharge();

	}

	public override void MakePixelPerfect() {
		base.MakePixelPerfect();

		this.Image.MakePixelPerfect();
		ChargeLabel.MakePixelPerfect();
	}

	private void UpdateCharge() {
		if (Charge != null) {
			// The badge shows when the card is chargeable or is a charge; ChargeLabel is updated
			// only if the Charge widget is set.
			NGUITools.SetActive(Charge.gameObject, cardModel.chargeable || cardModel.IsCharge);
			ChargeLabel.text	= string.Format("{0}", cardModel.ChargeValue);
		}
	}

	private void UpdateState() {
		if(cardModel.state == TaskPanert.State.DONE) {
			// Unhooking after the first DONE keeps the "[Done]" prefix from being added again;
			// later state changes no longer reach this view.
			cardModel.onStateChanged = null;
			Body.text	= "[Done] " + DynamicLocalization.Localize(cardModel.description.body);
			Body.color	= doneColor;
		}
	}
}
