/*
 * Renders a quest card: location and resource conditions, victory points, payment text, one row
 * per side quest and a support slot. Init fills the labels and sets the Complete button from the
 * quest's completed and active flags. Dispatch then shows or hides the Complete and side-quest
 * buttons according to the view state and whose turn it is.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIQuest : UICardBase {


	public UILabel LocationCondition;
	
	public UILabel ResourceCondition;

	public UILabel VictoryPoints;
	
	public UILabel PaymentBody;
	public UILabel PaymentDescription;
	
	public UIBasicButton CompleteButton;
	
	public List<UISubQuest> sideQuests;
	public UISubQuest supportQuests;

	protected override void Awake() {
		base.Awake();
		CompleteButton.onClick = () => OnComplet();
	}

	/// <summary>
	/// The quest is marked completed and inactive on the model before the command is submitted, so
	/// a redraw in between already shows the button as used.
	/// </summary>
	private void OnComplet() {
		Quest quest = cardModel as Quest;
		quest.IsActive = false;
		quest.IsCompleted = true;
		CommandDispatcher.Get.SubmitCommand(quest.createCompleteCommand());
	}

	/// <summary>
	/// The quest must not have more side quests than there are side-quest views. Side-quest buttons
	/// appear on the owner's turn, but the support button appears when the card belongs to a
	/// character other than the current one.
	/// </summary>
	void setSideQuests(Quest questModel) {
		int i = 0;
		foreach (SideQuest sideQuest in questModel.sideQuests) {
			sideQuests[i++].render(sideQuest, questModel.IsInventory && questModel.parentDeck.getView().owner == GameStateController.Get.currentCharacter);
		}

		if (questModel.supportQuest != null) {
			supportQuests.render(questModel.supportQuest, questModel.IsInventory && questModel.parentDeck.getView().owner != GameStateController.Get.currentCharacter);
		} else {
			supportQuests.renderEmpty();
		}
	}

	public override void Init(Card cardModel) {
		base.Init(cardModel);

		Quest quest = cardModel as Quest;

		LocationCondition.text = quest.locationCondition;
		ResourceCondition.text = quest.resourceCondition;
		VictoryPoints.text = string.Format("{0}", quest.currentVictoryPoints);
		
		PaymentBody.text = DynamicLocalization.Localize(quest.payment);
		PaymentDescription.text = DynamicLocalization.Localize(quest.paymentDescription);

		setSideQuests(quest);
		
		// The button is shown only to its owner, but its state is still set for any card in an
		// inventory.
		NGUITools.SetActive(CompleteButton.gameObject, cardModel.IsInventory && cardModel.parentDeck.getView().owner == GameStateController.Get.currentCharacter);

		if (cardModel.IsInventory) {
			CompleteButton.Init();
			if (quest.IsCompleted) {
				CompleteButton.DispatchUsed();
			} else if (quest.IsActive) {
				CompleteButton.DispatchEnabled();
			} else {
				CompleteButton.DispatchDisabled();
			}
		}
	}

	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		LocationCondition.MakePixelPerfect();
		VictoryPoints.MakePixelPerfect();
		PaymentBody.MakePixelPerfect();
		PaymentDescription.MakePixelPerfect();
	}

	public override void Destroy() {
		(this.cardModel as Quest).onChanged -= this.Init;
		base.Destroy();
	}

	public override int AnimationDeckSizeClamp {
		get {
			return 3;
		}
	}


	
	/// <summary>
	/// In PREVIEW, or when it is not the owner's turn, the Complete button and every side-quest
	/// button are hidden. The support slot's button is left as it was.
	/// </summary>
	public override void Dispatch(State newState) {
		base.Dispatch(newState);
		bool isActive = cardModel.IsInventory && 
						newState != State.PREVIEW && 
						cardModel.parentDeck.getView().owner == GameStateController.Get.currentCharacter;
		
		NGUITools.SetActive(CompleteButton.gameObject, isActive);
		foreach (UISubQuest sub in sideQuests) {
			NGUITools.SetActive(sub.CompleteButton.gameObject, isActive);
		}
	}
}
