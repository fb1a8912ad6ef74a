using System;
using System.Collections.Generic;

/// <summary>
/// Ordered cards behind a UIDeck, top first. Reading the top or bottom only looks; cards leave by
/// Remove, DrawOut, RemoveAll or by being bound to another deck.
/// </summary>
public class Deck
{
    private List<Card> cards = new List<Card>();
    private UIDeck view;

    public Deck(UIDeck view)
    {
        this.view = view;
    }

    public UIDeck getView()
    {
        return view;
    }

    /// <summary>
    /// Adds the cards of a deck definition at the bottom. With autoDraw they are bound to this
    /// deck, as drawn cards are, so a hero's deck binds their triggers.
    /// </summary>
    public void Load(string json, bool autoDraw = false)
    {
        foreach (Card card in CardFactory.Get.createCards(json))
        {
            AddBottom(card);
            if (autoDraw)
                card.Bind(this);
        }
    }

    public List<string> DumpOrder()
    {
        return cards.ConvertAll(card => card.id);
    }

    /// <summary>
    /// Puts the listed cards first in the listed order; cards not listed keep their order behind.
    /// </summary>
    public void LoadOrder(List<string> order)
    {
        List<Card> sorted = new List<Card>();
        foreach (string id in order)
        {
            Card card = FindById(id);
            if (card != null && !sorted.Contains(card))
                sorted.Add(card);
        }
        sorted.AddRange(cards.FindAll(card => !sorted.Contains(card)));
        cards = sorted;
    }

    public void AddTop(Card card)
    {
        Insert(0, card);
    }

    public void AddBottom(Card card)
    {
        Insert(cards.Count, card);
    }

    public void AddRandom(Card card)
    {
        Insert(UnityEngine.Random.Range(0, cards.Count + 1), card);
    }

    /// <summary>
    /// A card is in one deck at a time: it leaves the deck that held it.
    /// </summary>
    private void Insert(int index, Card card)
    {
        if (card.parentDeck != null)
            card.parentDeck.Remove(card);
        cards.Insert(Math.Min(index, cards.Count), card);
        card.Attach(this);
    }

    /// <summary>
    /// Takes up to cnt cards off the top.
    /// </summary>
    public List<Card> DrawOut(int cnt)
    {
        List<Card> drawn = GetTop(cnt);
        foreach (Card card in drawn)
            Remove(card);
        return drawn;
    }

    /// <summary>
    /// Puts drawn cards back on top, the first of the list topmost.
    /// </summary>
    public void DrawIn(List<Card> drawn)
    {
        for (int i = drawn.Count - 1; i >= 0; i--)
            AddTop(drawn[i]);
    }

    public void Shuffle()
    {
        cards.Shuffle();
    }

    /// <summary>
    /// Active cards go to the bottom, where the inventory reads its shown card; the order is
    /// otherwise kept.
    /// </summary>
    public void SortByActive()
    {
        List<Card> sorted = cards.FindAll(card => !card.IsActive);
        sorted.AddRange(cards.FindAll(card => card.IsActive));
        cards = sorted;
    }

    public void RemoveAll()
    {
        foreach (Card card in GetAll())
            Remove(card);
    }

    public void Remove(Card card)
    {
        if (cards.Remove(card))
            card.Detach(this);
    }

    /// <summary>
    /// A copy, so the caller may move cards while going through it.
    /// </summary>
    public List<Card> GetAll()
    {
        return new List<Card>(cards);
    }

    public int GetCount()
    {
        return cards.Count;
    }

    public int GetIndex(Card card)
    {
        return cards.IndexOf(card);
    }

    public List<Card> GetTop(int cnt, Predicate<Card> match)
    {
        List<Card> result = new List<Card>();
        for (int i = 0; i < cards.Count && result.Count < cnt; i++)
            if (match == null || match(cards[i]))
                result.Add(cards[i]);
        return result;
    }

    public List<Card> GetTop(int cnt)
    {
        return GetTop(cnt, null);
    }

    public Card GetTop()
    {
        return cards.Count > 0 ? cards[0] : null;
    }

    /// <summary>
    /// The bottom card first.
    /// </summary>
    public List<Card> GetBottom(int cnt, Predicate<Card> match)
    {
        List<Card> result = new List<Card>();
        for (int i = cards.Count - 1; i >= 0 && result.Count < cnt; i--)
            if (match == null || match(cards[i]))
                result.Add(cards[i]);
        return result;
    }

    public List<Card> GetBottom(int cnt)
    {
        return GetBottom(cnt, null);
    }

    public Card GetBottom()
    {
        return cards.Count > 0 ? cards[cards.Count - 1] : null;
    }

    public List<Card> FindAll(Predicate<Card> match)
    {
        return cards.FindAll(match);
    }

    public Card FindById(string id)
    {
        return cards.Find(card => card.id == id);
    }

    public Card GetRandom()
    {
        return cards.Count > 0 ? cards[UnityEngine.Random.Range(0, cards.Count)] : null;
    }
}
