/*
 * Shows a character's card pile as one top card plus a counter label, and opens the whole deck in
 * CardViewController when that top card is selected. BindDeck resets the pile and attaches a deck,
 * and BindCard and UnBindCard keep the counter and top card in step as cards arrive or leave.
 * isShow marks the open view. While it is true, UpdateTopCard and OnActiveChanged do nothing, and
 * closing rebuilds the top card from CardViewController's onHide callback. The tooltip counts the
 * deck's cards by kind, chosen by the pile's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InventoryPile : MonoBehaviour
{
    public UILabel counterLabel;
    public UITweenable counterLabelTweener;
    public UIEventListener hideButtonListener;
    public UITweenable hideButton;
    public Vector3 scale;
    /// <summary>
    /// Selects the tooltip body that BuiltTootltipBody builds: XP, Fate or Trail. Any other value
    /// gives an empty body.
    /// </summary>
    public Card.Type type;
    /// <summary>
    /// The card whose view sits on the pile. UpdateTopCard destroys a replaced top card's view
    /// after the new top card is set up.
    /// </summary>
    private Card topCard;
    private UIDeck deck;
    private Character owner;
    private int counter = 0;
    /// <summary>
    /// Decides whether the top card's view is dispatched as DECK or DISABLED.
    /// </summary>
    private bool isEnabled = false;
    public Vector3 tooltipOffset;
    public string tooltipTitle;

    public int Counter
    {
        get
        {
            return counter;
        }
        set
        {
            // Negative values are clamped and shown as zero, e.g. setting -2 stores 0 and the
            // label reads "0".
            counter = Mathf.Max(0, value);
            counterLabel.text = string.Format("{0}", counter);
        }
    }

    /// <summary>
    /// Maps each detailed card type to its group type. It is filled in Start, so a lookup before
    /// Start, or of a type never added, throws KeyNotFoundException from the indexer.
    /// </summary>
    private Dictionary<Card.Type, Card.Type> typeToGroupTypeDictionary = new Dictionary<Card.Type, Card.Type>();

    void initDictionary()
    {
        typeToGroupTypeDictionary[Card.Type.FateBad] = Card.Type.FateBad;
        typeToGroupTypeDictionary[Card.Type.FateGood] = Card.Type.FateGood;

        typeToGroupTypeDictionary[Card.Type.TrailCombatInvestigation] = Card.Type.TrailCombat;
        typeToGroupTypeDictionary[Card.Type.TrailCombatTrap] = Card.Type.TrailCombat;

        typeToGroupTypeDictionary[Card.Type.TrailDiplomacyInvestigationValuableInformation] = Card.Type.TrailDiplomacy;
        typeToGroupTypeDictionary[Card.Type.TrailDiplomacyInvestigation] = Card.Type.TrailDiplomacy;
        typeToGroupTypeDictionary[Card.Type.TrailDiplomacyTrap] = Card.Type.TrailDiplomacy;

        typeToGroupTypeDictionary[Card.Type.TrailMagicInvestigationLodgeOfSorceresses] = Card.Type.TrailMagic;
        typeToGroupTypeDictionary[Card.Type.TrailMagicInvestigationNilfgaard] = Card.Type.TrailMagic;
        typeToGroupTypeDictionary[Card.Type.TrailMagicInvestigationAenSeidhe] = Card.Type.TrailMagic;
        typeToGroupTypeDictionary[Card.Type.TrailMagicInvestigation] = Card.Type.TrailMagic;
        typeToGroupTypeDictionary[Card.Type.TrailMagicTrap] = Card.Type.TrailMagic;

        typeToGroupTypeDictionary[Card.Type.XPYarpenArmor] = Card.Type.XPYarpen;
        typeToGroupTypeDictionary[Card.Type.XPYarpenArmor] = Card.Type.XPYarpen;
        typeToGroupTypeDictionary[Card.Type.XPYarpenArmor] = Card.Type.XPYarpen;
        typeToGroupTypeDictionary[Card.Type.XPTrissSpell] = Card.Type.XPTriss;
        typeToGroupTypeDictionary[Card.Type.XPTrissMagicalObject] = Card.Type.XPTriss;
        typeToGroupTypeDictionary[Card.Type.XPGeraltSign] = Card.Type.XPGeralt;
        typeToGroupTypeDictionary[Card.Type.XPGeraltPotion] = Card.Type.XPGeralt;
        typeToGroupTypeDictionary[Card.Type.XPGeraltMedallion] = Card.Type.XPGeralt;
        typeToGroupTypeDictionary[Card.Type.XPDandelionFriend] = Card.Type.XPDandelion;
        typeToGroupTypeDictionary[Card.Type.XPDandelionSkill] = Card.Type.XPDandelion;
    }

    private Card.Type GetGroupType(Card.Type type)
    {
        Debug.Log("InventoryPile:GetGroupType: " + type);
        return typeToGroupTypeDictionary[type];
    }


    private bool IsCardView(Card card)
    {
        return card != null && card.isViewBinded();
    }

    public void SetEnable(bool isEnable)
    {
        isEnabled = isEnable;
        // While the deck view is open the top card's state is left alone. UpdateTopCard dispatches
        // the current state again once the view is hidden.
        if (IsCardView(topCard) && isShow == false)
        {
			topCard.view.Dispatch(isEnable ? UICardBase.State.DECK : UICardBase.State.DISABLED);
        }
    }

    void Start()
    {
        initDictionary();
    }

    public void OnHideInventory()
    {
		OnHideInventory(null);
    }

	/// <summary>
	/// Removes the click handler before collapsing, so the hide button does nothing until
	/// OnShowInventory's onShow callback attaches it again.
	/// </summary>
	void HideButton() {
		hideButtonListener.onClick = null;
		hideButton.colapse(); 
		isShow = false;
	}

    public void OnHideInventory(GameObject go)
    {
		HideButton();
		// Added with +=, so the callback runs when CardViewController finishes hiding. By then
		// HideButton has cleared isShow, so UpdateTopCard is not skipped, and the counter
		// reappears only for a non-empty pile.
		CardViewController.Get.onHide += () => {
			if(Counter > 0) {
				counterLabelTweener.expand();
			}
			UpdateTopCard();
		};
		CardViewController.Get.Hide(UICardBase.Action.Close);
    }

    /// <summary>
    /// True from OnShowInventory until HideButton. While set, it blocks top-card updates and defers
    /// BindCard.
    /// </summary>
    public bool isShow
    {
        get;
        private set;
    }


    /// <summary>
    /// Reached only by name, through Invoke from the top card's select handler.
    /// </summary>
    void OnShowInventory()
    {
		isShow = true;
        List<Card> all = deck.GetAll();
		if(all.Count == 0) {
			Debug.LogWarning("InventoryPile deck empty");
			return;
		}
		// Every active card gets the select handler, wherever the sort of UpdateTopCard put it
		// (the inactive cards first).
		if(topCard != null && topCard.IsActive) {
			foreach (var item in all) {
				if(item.IsActive) {
		            // If the deck still has cards, the select handler closes the whole view. If it
		            // is empty by then, only the hide button is collapsed and CardViewController
		            // is not asked to hide.
		            item.view.onCardSelected = c => {
						if(deck.GetCount() > 0) {
							OnHideInventory();
							return true;
						}
						HideButton(); 
                        return true;
		            };
				}
			}
		}

		// The callback removes itself, then wires the hide button, so the button only acts once
		// CardViewController reports the deck shown.
		CardViewController.Get.onShow = () => {
			CardViewController.Get.onShow = null;
			hideButtonListener.onClick = OnHideInventory;
		};

        // The deck opens with USE_ACTIVE state while the hide button expands and the counter label
        // collapses. UpdateCnt and the onHide callback bring the counter back later.
        CardViewController.Get.Show(deck, UICardBase.Action.Open, UICardBase.Position.Any, UICardBase.State.USE_ACTIVE);
		hideButton.expand();
		counterLabelTweener.colapse();
    }

    /// <summary>
    /// Clears the counter, the top card's view and both flags. BindDeck calls it before the new
    /// deck is assigned.
    /// </summary>
    void Reset()
    {
        Counter = 0;
        counterLabelTweener.Reset(true);
        NGUITools.SetActive(counterLabelTweener.gameObject, false);
        DestroyCard(topCard);
        topCard = null;
		isShow = false;
		isEnabled = false;
    }

    void DestroyCard(Card card)
    {
        if (IsCardView(card))
        {
            card.view.Destroy();
        }
    }

    /// <summary>
    /// The deck is sorted by activity, and its bottom card becomes the top card. Nothing happens
    /// while the view is open.
    /// </summary>
    void UpdateTopCard()
    {
		if(isShow)
			return;
        deck.SortByActive();
        Card actual = deck.GetModel().GetBottom();
        Card destoyCard = null;
        // The previous top card is held back and destroyed only at the end, after the new one is
        // set up. If the same card stays on top, nothing is destroyed.
        if (topCard != null && topCard != actual)
        {
            destoyCard = topCard;
        }
		topCard = actual;
		if (topCard != null)
        {
            // A card without a view gets one at the pile's scale. A bound view in DECK state is
            // rebound to that scale, and views in any other state are kept as they are.
            if (!topCard.isViewBinded())
            {
                deck.InstantiateCard(topCard, true, this.scale);
            } else if(topCard.view.GetState() == UICardBase.State.DECK) {
				topCard.view.OnInventoryBind(this.scale);
            }
			topCard.view.Dispatch(isEnabled ? UICardBase.State.DECK : UICardBase.State.DISABLED);
            topCard.view.onCardSelected = c =>
            {
                // Invoke finds the method by name after 0.01 s, so renaming OnShowInventory
                // silently breaks opening the pile.
                Invoke("OnShowInventory", 0.01f );
			    return true;
            };
        }
        DestroyCard(destoyCard);
    }

    /// <summary>
    /// For the deck's existing cards that are active and not on Yarpen's team, OnActiveChanged is
    /// called once. Unlike Bind, this does not subscribe to their onActiveChanged events.
    /// </summary>
    public void BindDeck(UIDeck deck)
    {
        Reset();
        this.deck = deck;
		List<Card> all = deck.GetModel().GetAll();
		foreach (Card card in all)
		{
            if(!card.isYarpenTeam()) {
			    if (card.IsActive) OnActiveChanged(card);
            }
		}
		UpdateCnt();
        UpdateTopCard();
    }
    
    public UIDeck GetDeck()
    {
        return deck;
    }

    /// <summary>
    /// Subscribes to the card's activity changes, refreshes the counter and top card, then destroys
    /// the card's view unless it became the top card. This keeps only one card view on the pile.
    /// </summary>
    private void Bind(Card card)
    {
        if (card.IsActive) OnActiveChanged(card);
        card.onActiveChanged += OnActiveChanged;

		UpdateCnt ();

        UpdateTopCard();
        if (card != topCard && card.isViewBinded())
        {
            card.view.Destroy();
        }
    }

    public void BindCard(Card card)
    {
        // In interactive mode, or while the deck is open, binding waits for CardViewController's
        // onHide. An open view is closed first, so that callback fires.
        if(HandController.Get.isInteractiveMode() || isShow) {
            if(isShow) OnHideInventory();
            CardViewController.Get.onHide += () => {
                Bind(card);
            };
        } else {
            Bind(card);
        }
    }

    public void UnBindCard(Card card)
    {
        card.onActiveChanged -= OnActiveChanged;
        // Cards not in the deck are only unsubscribed. Clearing topCard before UpdateTopCard means
        // the removed card's view is not destroyed by this pile.
        if (deck.GetIndex(card) >= 0)
        {
            deck.Remove(card);
            if (topCard == card)
            {
                topCard = null;
            }
        }
		UpdateCnt ();
        UpdateTopCard();
    }

	void UpdateCnt() {
		Counter = deck.GetCount();
        // The counter label shows only for a non-empty pile while the deck view is closed.
        if(Counter > 0 && !isShow) counterLabelTweener.expand(); else counterLabelTweener.colapse();
	}

    private void OnActiveChanged(Card card)
    {
        // Changes that arrive while the view is open are handled later by the onHide callback's
        // UpdateTopCard.
        if(!isShow)
        UpdateTopCard();
    }


    public void OnTooltip(bool show)
    {
        if (show)
        {
            UIFixedTooltip.Show(tooltipTitle, BuiltTootltipBody(), transform.localPosition + tooltipOffset, true); 
        }
        else
        {
            UIFixedTooltip.Hide();
        }
    }

    /// <summary>
    /// Builds one line per non-zero count, joined by newlines. In Fate piles every card that is not
    /// FateGood counts as bad, and in Trail piles anything neither combat nor magic counts as
    /// diplomacy. For example, a Fate pile with 2 good and 1 bad card gives two lines, with 2 and 1
    /// filled in.
    /// </summary>
    string BuiltTootltipBody()
    {
        List<string> result = new List<string>();
        
        if (type == Card.Type.XP)
        {
            // The localization key is built from the deck owner's name, and Counter fills its
            // placeholder.
            result.Add(string.Format(DynamicLocalization.instance.Get( string.Format("TooltipDeckDevelop{0}Title", deck.owner.name )), Counter ));
        }
        else if (type == Card.Type.Fate)
        {
            
            int bads = 0;
            int goods = 0;
            foreach (Card card in deck.GetModel().GetAll())
            {
                if (card.isType(Card.Type.FateGood))
                {
                    goods++;
                } else {
                    bads++;
                }
            }
            if (goods > 0) result.Add(string.Format(DynamicLocalization.instance.Get("TooltipDeckGoodFortuneTitle"), goods ));
            if(bads > 0) result.Add(string.Format(DynamicLocalization.instance.Get("TooltipDeckFoulFateTitle"), bads ));
        } 
        else if (type == Card.Type.Trail)
        {
            
            int combats = 0;
            int magics = 0;
            int diplomacy = 0;
            foreach (Card card in deck.GetModel().GetAll())
            {
                if (card.isType(Card.Type.TrailCombat))
                {
                    combats++;
                } else if (card.isType(Card.Type.TrailMagic)) {
                    magics++;
                } else {
                    diplomacy++;
                }
            }
            if (combats > 0) result.Add(string.Format(DynamicLocalization.instance.Get("TooltipDeckInvestigateCombatTitle"), combats));
            if (magics > 0) result.Add(string.Format(DynamicLocalization.instance.Get("TooltipDeckInvestigateMagicTitle"), magics));
            if (diplomacy > 0) result.Add(string.Format(DynamicLocalization.instance.Get("TooltipDeckInvestigateDiplomacyTitle"), diplomacy));
            
        }

        return string.Join("\n", result.ToArray());
    }


}
