/*
 * Base for a carousel entry showing one character's victory points, completed quests and support
 * quest. While enabled it listens to that character's resource events. Lead, evidence and gold
 * changes only fire effects through fxDispatcher, while quest and point changes also refresh the
 * labels and the support quest display. Subclasses supply UpdatePositon and may override the clip
 * region and isFX. Clicking switches the hand to this character, and OnTooltip shows a summary.
 */
using UnityEngine;
using System;

public abstract class PlayerCaruselElement : MonoBehaviour
{
    public FXHudDispatcher fxDispatcher;

    public UILabel victoryPoints;

    public UILabel completedQuests;

    public UILabel supportQuestLabel;


    public UISprite supportQuestSprite;


    public UISprite supportQuestUsedSprite;

    public GameObject supportQuestLabelParent;

    public Character character;

    public Vector3 tooltipPosition;

    public abstract void UpdatePositon( bool animate = true );
    void Start ()
    {

    }

    public virtual Vector4 CalculateParentClipRegion(Vector4 currentClip) {
        return currentClip;
    }

    /// <summary>
    /// character must be set before enabling. The labels and the position are filled at once, with
    /// the position placed without animation.
    /// </summary>
    protected virtual void OnEnable ()
    {
        character.onCombatEvidenceChanged += OnCombatEvidenceChanged;
        character.onCombatLeadChanged += OnCombatLeadChanged;

        character.onDiplomacyEvidenceChanged += OnDiplomacyEvidenceChanged;
        character.onDiplomacyLeadChanged += OnDiplomacyLeadChanged;

        character.onMagicEvidenceChanged += OnMagicEvidenceChanged;
        character.onMagicLeadChanged += OnMagicLeadChanged;

        character.onGoldChanged += OnGoldChanged;

        character.onVictoryPointsChanged += OnVictoryPointsChanged;
        character.onCompletedQuestChanged += OnCompletedQuestChanged;

        character.onSupportQuestChanged +=UpdateSupportQuest;


        UpdateCompletedQuests();
        UpdateVictoryPoints();

        UpdateSupportQuest();
        UpdatePositon(false);

    }

    /// <summary>
    /// Must remove exactly the handlers added in OnEnable, so that a disabled element gets no more
    /// events.
    /// </summary>
    protected virtual void OnDisable ()
    {
        character.onCombatEvidenceChanged -= OnCombatEvidenceChanged;
        character.onCombatLeadChanged -= OnCombatLeadChanged;

        character.onDiplomacyEvidenceChanged -= OnDiplomacyEvidenceChanged;
        character.onDiplomacyLeadChanged -= OnDiplomacyLeadChanged;

        character.onMagicEvidenceChanged -= OnMagicEvidenceChanged;
        character.onMagicLeadChanged -= OnMagicLeadChanged;

        character.onGoldChanged -= OnGoldChanged;

        character.onVictoryPointsChanged -= OnVictoryPointsChanged;
        character.onCompletedQuestChanged -= OnCompletedQuestChanged;

        character.onSupportQuestChanged -=UpdateSupportQuest;
    }
        
	private void UpdateCompletedQuests() {
		completedQuests.text = string.Format("{0}", character.completedQuests);
	}

	private void UpdateVictoryPoints() {
		victoryPoints.text = string.Format("{0}", character.victoryPoints);
	}

	/// <summary>
	/// The top quest's shortResource is split on spaces: the first part becomes the label text and
	/// the second is an emote token naming the sprite. The label shows only for an unfinished
	/// quest, the sprite for any quest (greyed when done), and the used marker only when the quest
	/// is done.
	/// </summary>
	private void UpdateSupportQuest() {
		bool hasQuest = character.inventoryQuset.GetModel()!= null
		                && character.inventoryQuset.GetModel().GetCount()>0;
        bool questDone = false;
		if (hasQuest)
        {
			Quest quest = character.inventoryQuset.GetModel().GetTop() as Quest;
			questDone = quest.supportQuest.state ==TaskPanert.State.DONE;
			string[] shortResourceAndEmoteIconseparated = quest.supportQuest.shortResource.Split(new char[]{' '});
			supportQuestLabel.text = shortResourceAndEmoteIconseparated[0]; 
			supportQuestSprite.spriteName = getSupportSriteNameFromResourceEmoteIconText(
                                                 shortResourceAndEmoteIconseparated[ 1 ] );
			supportQuestSprite.color = questDone ? NGUIText.ParseColor("545454", 0) : Color.white;
		}

		SetActive(supportQuestLabelParent, hasQuest && !questDone);
		SetActive(supportQuestSprite.gameObject, hasQuest);
		SetActive(supportQuestUsedSprite.gameObject, questDone);
	}
		
	/// <summary>
	/// Fades in or out over 0.2 seconds, and a fade-out deactivates the object when it finishes.
	/// The empty callback on fade-in replaces any such pending deactivation left on the tween by an
	/// earlier fade-out.
	/// </summary>
	void SetActive(GameObject target, bool isActive) {
		if (isActive) {
			NGUITools.SetActive(target, true);
			TweenAlpha tween = TweenAlpha.Begin(target, 0.2F, 1);
			tween.SetOnFinished(new EventDelegate.Callback(() => {}));
		} else {
			TweenAlpha tween = TweenAlpha.Begin(target, 0.2F, 0);
			tween.SetOnFinished(new EventDelegate.Callback(() => {
					NGUITools.SetActive(target, false);
			}));
		}
	}
		

	/// <summary>
	/// Drops the token's first and last character and adds a prefix: xGoldCoinColorx becomes
	/// Support-GoldCoinColor, then Support-GoldCoin.
	/// </summary>
	string getSupportSriteNameFromResourceEmoteIconText(string emoteIconText) {
	    return string.Format("Support-{0}", emoteIconText.Substring(1, emoteIconText.Length-2)).Replace("GoldCoinColor", "GoldCoin");
	}


	/// <summary>
	/// The support line falls back to " - " when there is no quest and gets a "[Done] " prefix once
	/// the quest is finished. The title prefers remoteName over avatarName when remoteName is not
	/// empty.
	/// </summary>
	protected void OnTooltip(bool show, Vector3 postion) {
		if (show) {
			string supportQuestStr = " - ";
			if (character.inventoryQuset.GetModel()!= null && character.inventoryQuset.GetModel().GetCount()>0) {
				Quest quest = character.inventoryQuset.GetModel().GetTop() as Quest;
				supportQuestStr = quest.supportQuest.shortResource;
				if (quest.supportQuest.state == TaskPanert.State.DONE) {
					supportQuestStr = "[Done] " + supportQuestStr;
				}
			}


			string doneQuestsStr = string.Format(DynamicLocalization.instance.Get("QuestsCompletedLabel"), character.completedQuests);
			string victoryPointStr = string.Format(DynamicLocalization.instance.Get("VictoryPointsLabel"), character.victoryPoints);
			string supportQuestLineStr = string.Format(DynamicLocalization.instance.Get("SupportQuestLabel"), supportQuestStr);

			string title = string.IsNullOrEmpty(character.remoteName) ? character.avatarName : character.remoteName;
			string content = string.Format("{0}\n{1}\n{2}", victoryPointStr, doneQuestsStr, supportQuestLineStr);

			UIFixedTooltip.Show(title, content, postion);
		} else {
			UIFixedTooltip.Hide();
		}
	}

	/// <summary>
	/// The support quest display is refreshed as well, since it is built from the quest inventory.
	/// </summary>
	private void OnCompletedQuestChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchQuest(isAdd);
		}
		UpdateCompletedQuests();
        UpdateSupportQuest();
	}

	private void OnVictoryPointsChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchVP(isAdd);
		}
		UpdateVictoryPoints();
        UpdateSupportQuest();
	}


	private void OnCombatEvidenceChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchProofRed(isAdd);
		}
	}


	private void OnMagicEvidenceChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchProofBlue(isAdd);
		}
	}

	private void OnDiplomacyEvidenceChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchProofPurple(isAdd);
		}
	}


	private void OnCombatLeadChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchLedaRed(isAdd);
		}
	}


	private void OnMagicLeadChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchLedaBlue(isAdd);
		}
	}

	private void OnDiplomacyLeadChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchLedaPurple(isAdd);
		}
	}


	private void OnGoldChanged(bool isAdd) {
		if (isFX()) {
			fxDispatcher.DispatchGold(isAdd);
		}
	}

	/// <summary>
	/// Makes this entry's character the one in the hand.
	/// </summary>
	private void OnClick(){
		HandController.Get.switchCharcter(character);
	}

	/// <summary>
	/// Effects play only for characters other than the one currently in the hand.
	/// </summary>
	protected virtual bool isFX() {
		return !isHandCharacter();
	}

	protected bool isHandCharacter() {
		return character == HandController.Get.currentCharacter;
	}

	protected bool isCurrentCharacter() {
		return character == GameStateController.Get.currentCharacter;
	}
}
