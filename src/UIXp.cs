/*
 * Renders an experience card's charge counter and, for Friend cards, a bribe button that charges
 * the card for one gold. Init hides the button. Dispatch shows it only for an inventory Friend in
 * USE_ACTIVE outside action mode, and it re-evaluates its enabled state whenever the current
 * hero's gold changes.
 */
using System;

public class UIXp : UICardBase
	{
		public UILabel ChargeLabel;
		public UIWidget Charge;
		public UIButtonDisabler bribeButton;
		private Character goldOwner;

		public override void Init(Card cardModel)
		{
			base.Init(cardModel);

			// Assigned rather than added, so this replaces any earlier charge handler on the
			// model.
			cardModel.onChargeChanged = task => UpdateCharge ();
			UpdateCharge();

		    NGUITools.SetActive(bribeButton.transform.parent.gameObject, false);
		}

	    private void UpdateBribie()
	    {
	        // Enabled only in interactive mode and while the current character has at least 1
	        // gold.
	        bribeButton.isEnabled = HandController.Get.isInteractiveMode() && GameStateController.Get.currentCharacter.gold > 0;
	    }

		private void UpdateCharge()
		{
			if (Charge != null)
			{
				// The widget shows when the card can take a charge or already has one.
				NGUITools.SetActive(Charge.gameObject, cardModel.chargeable || cardModel.IsCharge);
				ChargeLabel.text = string.Format("{0}", cardModel.ChargeValue);
			}
		}

	    private void onGoldChanged(bool isAdd)
	    {
	        UpdateBribie();
	    }

		public override void MakePixelPerfect()
		{
			base.MakePixelPerfect();
			ChargeLabel.MakePixelPerfect();
		}

		public override void Dispatch(State newState)
		{
			base.Dispatch(newState);

			if (cardModel.isType(Card.Type.Friend))
			{
				bool isActive = cardModel.IsInventory && 
					newState == State.USE_ACTIVE && !HandController.Get.IsActionMode() ;

                NGUITools.SetActive(bribeButton.transform.parent.gameObject, isActive);
				if (goldOwner != null) goldOwner.onGoldChanged -= this.onGoldChanged;

				if (isActive)
				{
					// Charges the card, then inserts a command taking 1 gold. Each activation
					// assigns a new handler, replacing the previous one.
					bribeButton.GetComponent<UIEventListener>().onClick = (go) => {
						cardModel.Charge(false, true);
						CommandDispatcher.Get.InsertCommand(new ResourceCommand( new GoldResource(-1), null, true));
					};

				    // Subscribed while the button is visible so it disables when gold reaches
				    // zero; removed from the same hero at the next Dispatch or at Destroy.
				    goldOwner = GameStateController.Get.currentCharacter;
				    goldOwner.onGoldChanged += this.onGoldChanged;

                    
                    UpdateBribie();
				}
				else
				{
				    goldOwner = null;
				}
			}
		}

		public override void Destroy()
		{
			if (goldOwner != null) goldOwner.onGoldChanged -= this.onGoldChanged;
			goldOwner = null;
			base.Destroy();
		}
	}
