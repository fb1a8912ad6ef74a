// The card model as the game joins it: decks from their definitions, drawing, using, triggers and quests.
using UnityEngine;
using Xunit;

public class CardTests
{
    // A one-hero game with Geralt (local, at the Fortress, 1 gold) whose first combat quest is drawn.
    static Character StartGame()
    {
        // The three scenes are built after Engine.Reset, and the engine steps once before
        // GameStateController.Get is read.
        Engine.Reset();
        BoardScene.Build(); OnlineScene.Build(); HudScene.Build();
        Engine.Step();
        GameStateController gsc = GameStateController.Get;
        // Triss, Yarpen and Dandelion are disabled and only Geralt is ordered, with one player and
        // a goal of one quest. All of this is set before Init, which then sets up a one-hero game.
        foreach (Character.Type other in new[] { Character.Type.TRISS, Character.Type.YARPEN, Character.Type.DANDELION })
            gsc.GetCharacterByType(other).playerMode = Character.PlayerMode.Disabled;
        gsc.orderedPlaingCharacters.Add(Character.Type.GERALT);
        gsc.numberOfPlayers = 1;
        gsc.questGoal = 1;
        gsc.Init();
        // QCC01 is picked from the combat quest draw, so the game reaches Geralt's first turn
        // before the test starts.
        Pick(gsc.QuestCombatDeck.GetModel().FindById("QCC01"));
        return gsc.currentCharacter;
    }

    // Clicks the card once the draw shows it.
    static void Pick(Card card)
    {
        // Waits at most 20 runs of half a second, 10 s of engine time in all, for the drawn card
        // to get a view that can be clicked.
        for (int i = 0; i < 20 && card.view == null; i++)
            Engine.RunSeconds(0.5f);
        UICamera.Click(card.view.gameObject);
        Engine.RunSeconds(5);
    }

    static void Run(Command command)
    {
        // The 5 seconds let the command, and whatever it starts, finish before the caller asserts.
        CommandDispatcher.Get.SubmitCommand(command);
        Engine.RunSeconds(5);
    }

    static Card Draw(UIDeck deck, string cardId)
    {
        // The card to draw is named by id, so the draw is fixed, and the card is then found by the
        // same id and clicked in the draw display.
        Run(new DrawCardStartCommand(deck, cardId));
        Card card = GameStateController.Get.FindCardById(cardId);
        Pick(card);
        return card;
    }

    [Fact]
    public void UsedCardRunsItsUseTaskAndIsDiscarded()
    {
        Character geralt = StartGame();
        Card purse = Draw(GameStateController.Get.FateGoodDeck, "FGC01");
        // Once picked, the purse sits in Geralt's fate inventory, which is the hand its use
        // command needs.
        Assert.Same(geralt.inventoryFate.GetModel(), purse.parentDeck);
        Run(purse.createUseCommand(null));
        // 2 gold from its use task, 1 from its discard task.
        Assert.Equal(4, geralt.gold);
        // After use the card is back in the good fate deck, its type is recorded as the last
        // discarded, and its id is on top of the discarded good fate stack.
        Assert.Same(GameStateController.Get.FateGoodDeck.GetModel(), purse.parentDeck);
        Assert.Equal(Card.Type.FateGood, geralt.lastDiscardedCardType);
        Assert.Equal("FGC01", GameStateController.Get.discardedGoodFateCardsByNotDadnelion.Peek());
    }

    [Fact]
    public void CardTriggersFireOnTheirEventOnlyWhileTheCardIsInTheHand()
    {
        Character geralt = StartGame();
        Card patron = Draw(GameStateController.Get.FateGoodDeck, "FGC02");
        Card medallion = Draw(geralt.XPDeck, "XPGC03");
        // Geralt starts with 1 gold, so these 2 bring him to 3, which is what the next check
        // expects to make the patron card active.
        Run(new ResourceCommand(new GoldResource(2)));
        Assert.True(patron.IsActive);
        // The medallion's own task runs on a completed side quest: its 2 victory points and 1 gold.
        Quest quest = (Quest)geralt.inventoryQuset.GetModel().GetTop();
        Run(quest.sideQuests[0].createUseCommand());
        Assert.Equal(4, geralt.gold);
        Assert.Equal(2, geralt.victoryPoints);
        // With the medallion taken out of its deck, dispatching SideQuestComplete again leaves the
        // gold at 4, so its trigger no longer fires.
        GameStateController.Get.GetDeck(medallion.type).KillCard(medallion);
        Run(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.SideQuestComplete));
        Assert.Equal(4, geralt.gold);
    }

    [Fact]
    public void ARandomLeadLossTakesItsFullAmountFromWhatIsHeld()
    {
        Character geralt = StartGame();
        // The loss is random, so it is repeated ten times. Each round sets the leads to 1, 2 and 2
        // (sum 5), and losing 4 must leave a sum of exactly 1 whichever leads are taken.
        for (int i = 0; i < 10; i++)
        {
            geralt.lead.magicLead = 1; geralt.lead.combatLead = 2; geralt.lead.diplomacyLead = 2;
            Run(new SelectLeadsCommand(new LeadModel(), false, null, null, null, false, true, -4));
            Assert.Equal(1, geralt.lead.leadSum());
        }
    }

    [Fact]
    public void CompletingTheSideAndTheMainQuestScoresTheirVictoryPoints()
    {
        Character geralt = StartGame();
        Quest quest = (Quest)geralt.inventoryQuset.GetModel().GetTop();
        Run(new ResourceCommand(new GoldResource(2)));
        Assert.True(quest.sideQuests[0].IsActive);
        Run(quest.sideQuests[0].createUseCommand());
        Assert.Equal(TaskPanert.State.DONE, quest.sideQuests[0].state);
        // The 2 combat evidence are given before the main quest's complete command is run.
        Run(new ResourceCommand(new CombatEvidenceResource(2)));
        Run(quest.createCompleteCommand());
        Assert.Equal(2 + 8, geralt.victoryPoints);
        Assert.Equal(1, geralt.completedQuests);
        Assert.Equal(2, geralt.gold);
        // Completing returns the quest to the combat quest deck and sets its side quest back from
        // DONE to IDLE.
        Assert.Same(GameStateController.Get.QuestCombatDeck.GetModel(), quest.parentDeck);
        Assert.Equal(TaskPanert.State.IDLE, quest.sideQuests[0].state);
        geralt.isBeforeMainQuestCompleted = true; // a game left during the quest's before-complete triggers
        // Init clears a before-main-quest flag that was left set.
        GameStateController.Get.Init();
        Assert.False(geralt.isBeforeMainQuestCompleted);
    }
}
