/*
 * Keeps a Deck model, created in Awake with this view passed in, and the child area (items) where
 * card views live. Reset clears the model and reloads it from definitionJson. It runs from
 * OnEnable or Start depending on autoDraw. Draw and lookup calls forward to the model, then pass
 * each returned card through InstantiateCard. That call spawns from the "Cards" pool or
 * instantiates the prefab, depending on GameStateController.enablePool, and inits the component
 * that matches the card kind. KillCard and BindCard move cards and their views back under this
 * deck.
 */
using System;

using System.Collections.Generic;

using Ext;

using PathologicalGames;

using UnityEngine;

/// <summary>
/// View of a deck. Every call that hands cards out creates views for cards that have none; adding
/// or removing changes only the model.
/// </summary>
public class UIDeck : MonoBehaviour, IDeck
{
    public string           reverseSpriteName;
    public GameObject       cardPrefab;
    public TextAsset        definitionJson;
    /// <summary>
    /// Passed to the model's Load by Reset; it also decides whether OnEnable or Start performs the
    /// first reset.
    /// </summary>
    public bool             autoDraw       = false;
    public string           id;
    public Character        owner;
    

    private Deck            deckModel;
    /// <summary>
    /// Set once by the first OnEnable with autoDraw and never cleared here, so later enables and
    /// Start skip resetting.
    /// </summary>
    private bool            resetOnEnable    = false;

    public Transform items{get;private set;}

    /// <summary>
    /// Awake also assigns deckModel, so whichever of Init and Awake runs last decides the model
    /// that every other call uses.
    /// </summary>
    public void Init(Deck deckModel) {
        this.deckModel = deckModel;
    }
    public Deck GetModel()
    {
        return deckModel;
    }

    void Awake()
    {
        deckModel = new Deck(this);
        // Items is this same transform, so every child of the deck object counts toward
        // GetItemsCount and GetItemsIndex.
        items = transform;
    }
    
    /// <summary>
    /// With autoDraw the deck resets on first enable, and Start then skips its own reset; otherwise
    /// Start resets it.
    /// </summary>
    void OnEnable()
    {
        if (resetOnEnable || !autoDraw)
            return;
        resetOnEnable = true;
        Reset();
    }

    void Start()
    {
        if (resetOnEnable)
            return;
         Reset();
    }

    public void Reset()
    {
        // Clearing first means Load always starts from an empty model rather than appending to old
        // cards.
        RemoveAll();
        if (definitionJson != null)
            Load(definitionJson.text, autoDraw);
    }

    public void Load(string json, bool autoDraw = false)
    {
        // Load, DumpOrder, LoadOrder and RemoveAll tolerate a missing model; the add, draw and
        // lookup calls dereference it directly.
        if (deckModel != null)
            deckModel.Load(json, autoDraw);
    }

    public List<string> DumpOrder()
    {
        if (deckModel != null)
            return deckModel.DumpOrder();

        Debug.LogWarning("Dump Order failed for "+gameObject.name);
        // Callers get null instead of a list when there is no model.
        return null;
    }

    public void LoadOrder(List<string> order)
    {
        if (deckModel != null)
            deckModel.LoadOrder(order);
        else
            Debug.LogWarning("Load Order failed for "+gameObject.name);
    }

    public void AddTop(Card card)
    {
        deckModel.AddTop(card);
    }

    public void AddBottom(Card card)
    {
        deckModel.AddBottom(card);
    }

    public void AddRandom(Card card)
    {
        deckModel.AddRandom(card);
    }

    public List<Card> DrawOut(int cnt)
    {
        List<Card> cards = deckModel.DrawOut(cnt);

        foreach (var card in cards)
        {
            InstantiateCard(card);
        }

		return cards;
    }

    public void DrawIn(List<Card> cards)
    {
        deckModel.DrawIn(cards);
    }

    public void Shuffle()
    {
        deckModel.Shuffle();
    }

    public void SortByActive()
    {
        deckModel.SortByActive();
    }

    public void RemoveAll()
    {
        if (deckModel != null)
            deckModel.RemoveAll();
    }

    public void Remove(Card card)
    {
        deckModel.Remove(card);
    }
    public List<Card> GetAll()
    {
        List<Card> cards = deckModel.GetAll();
        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        return cards;
    }

    public int GetCount()
    {
        return deckModel.GetCount();
    }

    public int GetItemsCount()
    {
        return items.childCount;
    }
    public int GetItemsIndex(Transform item)
    {
        // 1-based child position, for example 3 for the third child; 0 when the transform is not a
        // direct child.
        for (int i = 0; i < items.childCount; i++)
        {
            if(items.GetChild(i) == item)
                return i+1;
        }

        return 0;
    }

    public int GetIndex(Card card)
    {
        return deckModel.GetIndex(card);
    }

    public List<Card> GetTop(int cnt, Predicate<Card> match)
    {
        List<Card> cards = deckModel.GetTop(cnt, match);
        
        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        
        return cards;
    }
    public List<Card> GetTop(int cnt)
    {
        List<Card> cards = deckModel.GetTop(cnt);

        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        
        return cards;
    }
    public Card GetTop()
    {
        return InstantiateCard(deckModel.GetTop());
    }    


    public List<Card> GetBottom(int cnt, Predicate<Card> match)
    {
        List<Card> cards = deckModel.GetBottom(cnt, match);
        
        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        
        return cards;
    }

    public List<Card> GetBottom(int cnt)
    {

        List<Card> cards = deckModel.GetBottom(cnt);
        
        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        
        return cards;
    }

    public List<Card> FindAll(Predicate<Card> match)
    {
        List<Card> cards = deckModel.FindAll(match);
        foreach (var card in cards)
        {
            InstantiateCard(card);
        }
        return cards;
    }

    public Card FindById(string cardId)
    {
        return InstantiateCard( deckModel.FindById(cardId) );
    }

    public Card GetBottom()
    {
        return InstantiateCard(deckModel.GetBottom());
    }

    public Card GetRandom()
    {
        return InstantiateCard(deckModel.GetRandom());
    }

    /// <summary>
    /// Moves a card back into this deck: removes it from its old deck, resets it, destroys its
    /// view, then adds it at top or bottom unless this deck already holds it.
    /// </summary>
    public void KillCard(Card card, bool top = false)
    {
        if(card.isDeckBinded())
        {
            card.parentDeck.Remove(card);
        }
        
        // Reset runs after leaving the old deck and before this deck re-adds the card.
        card.Reset();

        Remove(card);

        // The view's Destroy unbinds it from the model and then despawns or destroys it, so the
        // card comes back without a view.
        if(card != null && card.isViewBinded())
             card.view.Destroy();
        
        // The lookup keeps a single copy of the card in this deck.
        if(deckModel.FindById(card.id) == null)
        {
            if(top)
                AddTop(card);
            else
                AddBottom(card);
        }

    }

    public void BindCard(UICardBase card)
    {
        // UICardBase.ReparentDeck calls this on Close, so the view's index among its siblings
        // changes with the move.
        card.transform.parent = items;
    }
    

    public Card InstantiateCard(Card card)
    {
        return InstantiateCard(card, false, Vector3.one);
    }

    public Card InstantiateCard(Card card, bool inventory, Vector3 scale)
    {
        // A card that already has a view keeps it, so calling this more than once creates no
        // duplicates.
        if (card != null && !card.isViewBinded())
        {
            // The created view is not kept here; the card is found again later through its view
            // binding.
            InstantiateCard(cardPrefab, items, card, inventory, scale);
        }
        return card;
    }

    /// <summary>
    /// Shortcut for a non-inventory view at unit scale.
    /// </summary>
    public static UICardBase InstantiateCard(GameObject cardPrefab, Transform parent, Card card)
    {
        return InstantiateCard(cardPrefab, parent, card, false, Vector3.one);
    }

    /// <summary>
    /// Creates the view from the pool or a new instance and inits the component matching the card
    /// kind. A non-null card is required.
    /// </summary>
    public static UICardBase InstantiateCard(GameObject cardPrefab, Transform parent, Card card, bool inventory, Vector3 scale)
    {
        
        // With pooling on, the "Cards" pool must exist; UICardBase.Destroy despawns back into the
        // same pool.
        GameObject go = GameStateController.Get.enablePool ? PoolManager.Pools["Cards"].Spawn(cardPrefab.transform, Vector3.zero, Quaternion.identity).gameObject :  (GameObject)Instantiate(cardPrefab, Vector3.zero, Quaternion.identity);

        // Checks run in this order, so an XP card on Yarpen's team falls through to the event or
        // plain card branch; the prefab must carry the matching component or Init fails on null.
        if(card.isQuest())
        {

            UIQuest cardView = go.GetComponent<UIQuest>();
            // Quest views also subscribe Init to onChanged, so each quest change refills the face
            // and dispatches DECK again.
            cardView.Init(card);

            (card as Quest).onChanged += cardView.Init;
        }
        else if(card.isEnemy())
        {

            UIEnemy cardView = go.GetComponent<UIEnemy>();
            cardView.Init(card);
        }
        else if(card.isXP() && !card.isYarpenTeam())
        {
            UIXp cardView = go.GetComponent<UIXp>();
            cardView.Init(card);
        }
        else if(card.isEvent())
        {
            UIEvent cardView = go.GetComponent<UIEvent>();
            cardView.Init(card);
        }

        else
        {
            UICard cardView = go.GetComponent<UICard>();
            cardView.Init(card);
        }

        // The view takes the parent's layer so it sits on the same layer as the rest of the deck.
        go.layer = parent.gameObject.layer;
        // Parenting happens after Init, so the initial DECK dispatch runs before the view is under
        // its deck.
        go.transform.parent = parent;
        // Scale is set after parenting, so it is local to the new parent.
        go.transform.localScale = scale;


        if(inventory)
        {
            go.GetComponent<UICardBase>().initInventory();
        }
        else
        {
            // Non-inventory cards start far off screen until an animation places them.
            go.transform.localPosition = Vector3.up * 4000;
        }

        // Callers get the base view whichever subclass was initialised.
        return go.GetComponent<UICardBase>();
    }

}
