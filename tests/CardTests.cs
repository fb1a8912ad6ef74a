// The card model as the game joins it: decks from their definitions, drawing, using, triggers and quests.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CardTests
{
    static UIDeck Deck(string id)
    {
        GameObject go = new GameObject(id);
        UIDeck deck = go.AddComponent<UIDeck>();
        deck.id = id;
        deck.definitionJson = Resources.Load<TextAsset>("Decks/" + id);
        Engine.Step();
        return deck;
    }

    [Fact]
    public void DeckOrderDumpedOnOnePeerIsLoadedOnAnother()
    {
        Engine.Reset();
        UIDeck master = Deck("FateBad"), peer = Deck("FateBad");
        Assert.Equal(new List<string> { "FBC01", "FBC02", "FBC03" }, peer.DumpOrder());
        master.GetModel().LoadOrder(new List<string> { "FBC03", "FBC01" });
        peer.LoadOrder(master.DumpOrder());
        Assert.Equal(new List<string> { "FBC03", "FBC01", "FBC02" }, peer.DumpOrder());
        Assert.Same(peer.GetModel(), peer.GetModel().GetTop().parentDeck);
    }
}
