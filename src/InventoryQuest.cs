/*
 * Shows a deck's top quest on a panel: location, resource, payment, victory points, flag, and side
 * and support quest slots, with an open and close animation and a highlight when any bound task is
 * active. HandController's show and hide quest callbacks, set in Start, drive OnClick and
 * OnHideQuest. OnClick opens the deck in CardViewController, and OnHideQuest closes it and plays
 * the close animation through Hide. BindDeck unbinds the old top quest and binds the new one, and
 * BindCard subscribes the active-change events that keep activeCnt, which RenderHiglite reads.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InventoryQuest : MonoBehaviour
{
	public UILabel Name;
	public UILabel Resource;
	public UILabel VP;
    public UILabel Payment;
    public UISprite Flag;
    public List<InventorySubQuest> sideQuests;
    public InventorySubQuest supportQuests;
    public DeactivableParticleSystem highlite;

    public UIEventListener hideButtonListener;
    public UITweenable hideButton;

	/// <summary>
	/// Overlay expanded while the panel is disabled and collapsed when it is enabled.
	/// </summary>
	public UITweenable disableApla;

	private UIDeck deck;
	/// <summary>
	/// Count of bound tasks reported active. It goes up on each active report and down on each
	/// inactive one, and is reset to zero when a deck or quest is bound.
	/// </summary>
	private int activeCnt = 0;
	/// <summary>
	/// Gates OnClick. It is cleared when the deck opens, and set again by BindDeck or when the
	/// close animation finishes.
	/// </summary>
	private bool isEnabled = false;

    public void SetEnable(bool isEnable)
    {

        // The overlay and highlight are updated before the flag is stored. RenderHiglite takes its
        // enabled state from the argument, not from this field.
        if(isEnable) {
			disableApla.colapse();
		} else {
			disableApla.expand();
		}

        RenderHiglite(isEnable);
        isEnabled = isEnable;
    }

	void Start()
	{
		HandController.Get.onShowQuest = OnClick;
        HandController.Get.onHideQuest = OnHideQuest;
        NGUITools.SetActive(highlite.gameObject, false);
	}

	bool activated = false;
	
	void OnEnable() {
		activated = true;
		// Snaps the animation to its end pose without playing it: open when there is no deck or it
		// is empty, closed otherwise.
		isOpen = deck == null || deck.GetCount() == 0;
		if(isOpen) {
			animation.Reset("Open-1-1-Any", true);
		} else {
			animation.Reset("Close-1-1-Any", true);
		}
	}

	void OnDisable() {
		activated = false;
	}

	/// <summary>
	/// Plays the close animation only when the component is enabled and the panel is open. When it
	/// runs, clicks stay ignored until its callback sets isEnabled again.
	/// </summary>
	void Hide() {
		if(activated && isOpen) {
			Card top = deck == null ? null : deck.GetModel().GetTop();
			// The close animation is skipped when there is no deck, no top quest or it is completed:
			// the pile stays open, as OnEnable leaves an empty one, until a quest is rendered.
			if(top == null || ((Quest) top).IsCompleted) 
				return;
			StartCoroutine(animation.PlayWithOptions("Close-1-1-Any", () => {
				isEnabled = true;
			}));
		}
		isOpen = false;
	}

    /// <summary>
    /// Order: the hide button is disarmed, the card view is closed, the highlight is restored, and
    /// then the panel animates closed.
    /// </summary>
    public void OnHideQuest()
    {
		hideButtonListener.onClick = null;
		hideButton.colapse();

		CardViewController.Get.Hide(UICardBase.Action.Close);
        RenderHiglite(true);
        Hide();
    }

	public bool isOpen {
		get;
		private set;
	}

	void OnClick()
	{
        if (!isEnabled)
        {
            return;
        }

		if(!HandController.Get.IsEnabled() || HandController.Get.IsActionMode()) {
			return; 
		}
		// isEnabled is cleared before the empty-deck check, so after that early return further
		// clicks are ignored until BindDeck or a close animation sets it again.
		isOpen = true;
		isEnabled = false;
		Card card = deck.GetTop();
		if (card == null) {
			Debug.LogWarning("InventoryQuest deck empty");
			return;
		}
        // Cards shown at an AlwaysCenterPoint also notify NotifyInteractableController when shown,
        // and when closed through a Close action.
        if(card.view.destinationPoint is AlwaysCenterPoint)
        {
            card.view.onShow = new Action(() =>
            {
                NotifyInteractableController.Get.cardShow();
            });
            card.view.onCardAction = a =>
            {
                if(a == UICardBase.Action.Close)
                {
                    NotifyInteractableController.Get.cardHide();
                }
            };
        }
		card.view.onCardSelected = c =>
		{
			OnHideQuest ();
			return true;
		};

        HUDController.Get.renderEmpty();
		// The card opens read-only as VIEW, or as USE_ACTIVE while any bound task is active.
		UICardBase.State state = UICardBase.State.VIEW;
        if (IsActive())
        {
            state = UICardBase.State.USE_ACTIVE;
        }
        CardViewController.Get.onShow = () =>
        {
			CardViewController.Get.onShow = null;
			hideButtonListener.onClick = (GameObject go) => {
				OnHideQuest();
			};
        };

        // Both branches show the deck. An empty deck then runs Hide instead of playing the open
        // animation.
        if (deck.GetCount() == 0)
        {
			CardViewController.Get.Show(deck, UICardBase.Action.Open, UICardBase.Position.Any, state);
            Hide();
        }
        else
        {
            CardViewController.Get.Show(deck, UICardBase.Action.Open, UICardBase.Position.Any, state);
			StartCoroutine (animation.PlayWithOptions ("Open-1-1-Any", () => {}));
        }
		hideButton.expand();
        RenderHiglite(false);
	}

	public void BindDeck(UIDeck deck)
	{
		// Closes any open view first. Only the old deck's top quest is unbound, so handlers on
		// other quests stay attached.
		OnHideQuest();
		isEnabled = true;
		activeCnt = 0;

        if(this.deck != null) {
            Card card = this.deck.GetModel().GetTop();
            if(card != null) {
                UnBindCard(card as Quest);
            }
        }

		this.deck = deck;
        Card top = deck.GetModel().GetTop();
        if(top != null) {
            BindCard(top as Quest);
        } else {
            renderEmpty();
        }
	}

	private void renderEmpty()
	{
		Name.text = string.Empty;
		Resource.text = string.Empty;
        Payment.text = string.Empty;
        VP.text = string.Empty;
        Flag.enabled = false;
        foreach (var sideQuest in sideQuests)
        {
            sideQuest.renderEmpty();
        }
        supportQuests.renderEmpty();
        RenderHiglite(false);
	}

	/// <summary>
	/// Also subscribed to the quest's onChanged, so it runs again on every change. A null quest
	/// empties the panel.
	/// </summary>
	private void renderQuest(Quest quest)
	{
		if(quest == null) {
			renderEmpty();
			return;
		}
		Name.text = string.Format(DynamicLocalization.instance.Get("GOTO"),quest.locationCondition);
		Resource.text = quest.resourceCondition;
        Payment.text = DynamicLocalization.Localize(quest.paymentShort);

		VP.text = string.Format("{0}",quest.currentVictoryPoints);
       
        Utils.setSprite(Flag, quest.description.flagMini, true);

        var side = 0;
        foreach (var sideQuest in quest.sideQuests)
        {
            // Fills slots in order. A quest with more side quests than there are slots makes the
            // list indexer throw ArgumentOutOfRangeException.
            sideQuests[side++].render(sideQuest);
        }
        // Slots past the quest's side quests are emptied, not left with an earlier quest's.
        for (; side < sideQuests.Count; side++)
            sideQuests[side].renderEmpty();

        if (quest.supportQuest != null)
        {
            supportQuests.render(quest.supportQuest);
        } else
        {
            supportQuests.renderEmpty();
        }

        // Every render ends with Hide, so a newly rendered quest leaves the panel closed unless
        // Hide returns early.
        Hide();
	}
    
    public UIDeck GetDeck()
    {
        return deck;
    }

	/// <summary>
	/// If the quest's owner is the current character, the quest and its side quests feed activeCnt.
	/// Otherwise only its support quest does. Tasks already active are counted right away.
	/// </summary>
	public void BindCard(Quest quest)
	{
        Character character = quest.parentDeck.getView().owner;

        activeCnt = 0;
		if (character == GameStateController.Get.currentCharacter)
		{
		
			quest.onActiveChanged += OnActiveChanged;

            if (quest.IsActive) OnActiveChanged(quest);


            foreach (SideQuest side in quest.sideQuests)
            {
                side.onActiveChanged += OnActiveChanged;
                if(side.IsActive) OnActiveChanged(side);
            }
		} else {
            
            SupportQuest supportQuest = quest.supportQuest;
            if (supportQuest != null)
            {
                supportQuest.onActiveChanged += OnActiveChanged;
                if (supportQuest.IsActive) OnActiveChanged(supportQuest);
            }
        }
        renderQuest(quest);
        // Subscribed after the first render, so renderQuest runs once here and then on each
        // change.
        quest.onChanged += renderQuest;
	}

    /// <summary>
    /// Removes every handler BindCard could have added, whichever branch it took. Removing a
    /// delegate that was never added does nothing in C#.
    /// </summary>
    public void UnBindCard(Quest quest)
    {
        quest.onActiveChanged -= OnActiveChanged;
        

        foreach (SideQuest side in quest.sideQuests)
        {
            side.onActiveChanged -= OnActiveChanged;
        }

        SupportQuest supportQuest = quest.supportQuest;
        if (supportQuest != null)
        {
            supportQuest.onActiveChanged -= OnActiveChanged;
        }

        quest.onChanged -= renderQuest;
    }

	private bool IsActive()
	{
		return activeCnt > 0;
	}

    private void OnActiveChanged(Card card)
    {
        // Both overloads funnel into the TaskPanert version. A card that is not a TaskPanert
        // throws InvalidCastException here.
        OnActiveChanged((TaskPanert) card);
    }

    private void OnActiveChanged(SideQuest sideQest)
    {
        OnActiveChanged((TaskPanert) sideQest);
    }

    void ActivateHighlite()
    {
        NGUITools.SetActive(highlite.gameObject, true);
    }

    /// <summary>
    /// A pending delayed activation is cancelled first, so only the latest call takes effect. When
    /// NGUITools reports this component active, the highlight appears after 0.3 s; otherwise it
    /// appears at once.
    /// </summary>
    void RenderHiglite(bool isEnabled = true)
    {
        bool shouldHighlite = IsActive() && isEnabled;
        CancelInvoke("ActivateHighlite");
        if (shouldHighlite)
        {
            if (NGUITools.GetActive(this) == true)
            {
                Invoke("ActivateHighlite", 0.3f);
            }
            else
            {
                ActivateHighlite();
            }
        } else
        {
            highlite.Deactivate();
        }
    }

    /// <summary>
    /// For example, an active quest with one active side quest gives 2. When the side quest turns
    /// inactive it drops to 1, and the highlight stays on.
    /// </summary>
    void OnActiveChanged(TaskPanert taksParent)
    {
        if (taksParent.IsActive)
        {
            activeCnt++;
        }
        else
        {
            activeCnt--;
        }
        RenderHiglite(true);
    }

    /// <summary>
    /// Same behaviour as the select handler that OnClick sets: hide the quest and report the
    /// selection as handled.
    /// </summary>
    bool OnQuestCardSelected(UICardBase c) {

        OnHideQuest();
        return true;
    }

	/// <summary>
	/// Same behaviour as OnClick's onShow callback: it removes itself and wires the hide button.
	/// </summary>
	void OnQuestCardShown() {
		CardViewController.Get.onShow = null;
		hideButtonListener.onClick = (GameObject go) => {
			OnHideQuest();
		};
	}

	static void OnNotifyShown() {
	}
}
