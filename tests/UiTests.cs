// The in-game interface driven through the scene the example builds: hand, dice, actions, notifications, activity, language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the scene and plays it forward by simulated seconds, then checks what the
/// widgets show; the order of clicks and waits inside a test is the order the game needs.
/// </summary>
public class UiTests : SceneTest
{
    /// <summary>
    /// Every click in these tests passes 0.5 as the second argument, so the tests only name the
    /// object.
    /// </summary>
    static void Click(string name) => Click(name, 0.5f);

    /// <summary>
    /// Collects the labels of every HudMessage whose name starts with "label" and whose text is not
    /// empty, and returns the last one; with no such label it returns null, which the notification
    /// test relies on.
    /// </summary>
    static string Hint() => UnityEngine.Object.FindObjectsOfType<HudMessage>().SelectMany(m => m.GetComponentsInChildren<UILabel>())
        .Where(l => l.name.StartsWith("label") && l.text != "").Select(l => l.text).LastOrDefault();

    /// <summary>
    /// The items come back in hierarchy order, so an index such as the fourth result refers to the
    /// fourth side of the set that was shown.
    /// </summary>
    static UIRollResultItem[] Results() => RollDiceController.Get.resultPanel.grid.GetComponentsInChildren<UIRollResultItem>();

    // Geralt (a person) against Triss (AI); Geralt holds a quest already, so his turn starts with the actions.
    static Character Game()
    {
        // The scene needs a moment before its menu buttons respond to clicks.
        Program.BuildScene();
        Engine.RunSeconds(0.5f);
        // The menu path makes Triss an AI player and turns Yarpen and Dandelion off, which leaves
        // Geralt and Triss as the only heroes.
        foreach (string name in new[] { "Skip", "Offline", "Skip", "TrissAI", "YarpenOff", "DandelionOff", "Start" }) Click(name);
        Engine.RunSeconds(1f);
        Character geralt = GameStateController.Get.GetCharacterByType(Character.Type.GERALT);
        // The top quest of the combat deck is bound straight into Geralt's quest inventory before
        // his turn begins, so no quest has to be drawn through the interface.
        GameStateController.Get.QuestCombatDeck.GetModel().GetTop().Bind(geralt.inventoryQuset.GetModel());
        // Waits long enough for the start of the game to settle and for Geralt's hand to accept
        // clicks.
        Engine.RunSeconds(6f);
        return geralt;
    }

    /// <summary>
    /// Called with no sides, it builds a condition over an empty set, which the dice tests use for
    /// a slot that needs nothing.
    /// </summary>
    static DiceRollCondition Needs(params GenericDiceSide[] sides)
    {
        DiceSidesSet set = new DiceSidesSet();
        set.diceSet.AddRange(sides);
        return new DiceRollCondition(set);
    }

    [Fact]
    public void Hand_ShowsTheDrawnCardAndUsesItFromTheOpenedPile()
    {
        Character geralt = Game();
        Card purse = GameStateController.Get.FindCardById("FGC01");
        // Geralt now holds one fate card before the purse is taken, so after the draw the fate
        // counter shows 2.
        GameStateController.Get.FindCardById("FGC11").Bind(geralt.inventoryFate.GetModel()); // inactive, sorted before the purse
        CommandDispatcher.Get.InsertCommand(new ShowCardCommand(purse, UICardBase.State.SELECT_SIMPLE, null, true, UICardBase.Action.Draw));
        Engine.RunSeconds(1f);
        // The first click takes the drawn purse into the hand.
        UICamera.Click(purse.view.gameObject);
        Engine.RunSeconds(1f);
        Assert.Equal("2", HandController.Get.inventory.Fate.counterLabel.text);

        // A second click opens the purse in the card view, and a third click uses it.
        UICamera.Click(purse.view.gameObject);
        Engine.RunSeconds(1f);
        Assert.True(CardViewController.Get.isVisible);
        UICamera.Click(purse.view.gameObject);
        Engine.RunSeconds(2f);
        Assert.Equal(4, geralt.gold); // 1, then 2 from its use task and 1 from its discard task
        Assert.Equal(geralt.gold.ToString(), HandController.Get.goldLabel.text);
        // The counter falls back to 1 because the purse is discarded after its use; the pile then
        // closes.
        Assert.Equal("1", HandController.Get.inventory.Fate.counterLabel.text);
        Assert.False(CardViewController.Get.isVisible);
        Assert.False(HandController.Get.inventory.Fate.isShow);

        Card friend = GameStateController.Get.FindCardById("XPDC01"); // its bribe button follows the gold only while shown
        friend.Bind(geralt.inventoryXP.GetModel());
        UIXp view = (UIXp)friend.Instatiate();
        // The view passes through the active state twice and then goes to VIEW, so it has left the
        // active state by the time the gold changes.
        foreach (UICardBase.State state in new[] { UICardBase.State.USE_ACTIVE, UICardBase.State.USE_ACTIVE, UICardBase.State.VIEW }) view.Dispatch(state);
        // The button is turned off by hand; if the view still followed the gold, the extra coin
        // would turn it back on.
        view.bribeButton.isEnabled = false;
        geralt.gold++;
        Assert.False(view.bribeButton.isEnabled);
    }

    [Fact]
    public void Carousel_ShowsAHeroWhoseSupportQuestThePlayingHeroCompletes()
    {
        Character geralt = Game();
        Character triss = GameStateController.Get.GetCharacterByType(Character.Type.TRISS);
        Click("TrissTile"); // no quest yet: no rows of Geralt's
        // Both the support row and the first side-quest row stay empty while Triss has no quest.
        Assert.Equal("", HandController.Get.inventory.Quest.supportQuests.Name.text);
        Assert.Equal("", HandController.Get.inventory.Quest.sideQuests[0].VictoryPoints.text);
        Click("GeraltTile");
        CommandDispatcher.Get.SubmitCommand(new EndTurnCommand()); // Triss (AI) draws her quest and plays
        // This waits at most 120 simulated seconds for the second turn to start with the hand
        // enabled again. If Triss's turn takes longer, the loop stops and the following asserts
        // fail.
        for (int i = 0; i < 120 && !(GameStateController.Get.turnCounter == 2 && HandController.Get.IsEnabled()); i++) Engine.RunSeconds(1f);
        Quest quest = (Quest)triss.inventoryQuset.GetModel().GetTop();
        // The support part is switched on directly, so the test does not depend on what the AI
        // played.
        quest.supportQuest.IsActive = true;
        Click("TrissTile");
        // While another hero's tile is selected, the move action is not offered.
        Assert.False(GameObject.Find("MoveAction").GetComponent<UIButton>().isEnabled);
        // The quest pile now shows Triss's quest, and Geralt completes its support part from the
        // card view.
        Click("QuestPile");
        Engine.RunSeconds(1f);
        Assert.True(CardViewController.Get.isVisible);
        UICamera.Click(((UIQuest)quest.view).supportQuests.CompleteButton.gameObject);
        Engine.RunSeconds(3f);
        Assert.Equal(TaskPanert.State.DONE, quest.supportQuest.state);
        // Geralt starts this game with no victory points, so his total equals the supporter
        // reward.
        Assert.Equal(quest.supportQuest.supporterVictoryPoints, geralt.victoryPoints);
        Click("GeraltTile");
        // Going back to Geralt's own tile makes his move action available again.
        Assert.True(GameObject.Find("MoveAction").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void DicePanel_RollsPlacesOnSlotsRerollsAndDodges()
    {
        Game();
        DiceSidesSet rolled = null;
        // The handler keeps the last set the dice controller reports, so the first throw can be
        // counted.
        DiceController.Get.onDiceResult += result => rolled = result;
        // The delegate clears itself when it runs, so it stands for one awaited throw.
        DiceController.Get.onRoll = () => DiceController.Get.onRoll = null; // a throw is awaited, as a roll command sets it
        DiceController.Get.SetRollDiceMode(DiceController.Mode.UNIVERSAL);
        Assert.Equal("Roll the dice", Hint());
        Click("HudButton");
        Engine.RunSeconds(3f);
        // Universal mode throws three dice.
        Assert.Equal(3, rolled.diceSet.Count);

        DiceSidesSet sides = new DiceSidesSet();
        // Four sides are built: a sword and a dodge on universal dice, a sword on Geralt's die,
        // and a dodge on the third universal die, which is the one later made rerollable.
        sides.diceSet.AddRange(new GenericDiceSide[] { new SwordDiceSide(DiceController.Mode.UNIVERSAL_1), new DodgeDiceSide(DiceController.Mode.UNIVERSAL_2), new SwordDiceSide(DiceController.Mode.GERALT_1), new DodgeDiceSide(DiceController.Mode.UNIVERSAL_3) });
        // The three conditions ask for a sword, for a shield, and for nothing.
        RollDiceController.Get.showBattleRollResult(sides, Needs(new SwordDiceSide()), Needs(new ShieldDiceSide()), Needs());
        Engine.Step();
        Assert.Equal("Drag the results onto the success slots", Hint()); // not a new throw while the results open
        Engine.RunSeconds(1f);
        // One reroll is allowed, and only for the third universal die.
        RollDiceController.Get.SetReRoll(DiceController.Mode.UNIVERSAL_3, 1);
        Engine.Step();
        // The fourth result is the dodge on that die. Choosing it for the reroll does not turn it
        // into a shield.
        UICamera.Click(Results()[3].gameObject); // a dodge picked to reroll adds no shield
        UICamera.Click(GameObject.Find("ResultConfirm"));
        Assert.True(DiceController.Get.IsRollDiceMode(DiceController.Mode.UNIVERSAL_3)); // the die picked is armed at once
        Engine.RunSeconds(0.5f);
        Click("HudButton");
        Engine.RunSeconds(3f);
        // The reroll replaces a die rather than adding one, so there are still four results, and
        // the panel leaves reroll mode.
        Assert.Equal(4, Results().Length);
        Assert.False(RollDiceController.Get.resultPanel.isReRoll);

        // Outside reroll mode, a dodge that is picked and confirmed becomes a shield, as the next
        // assert checks.
        UICamera.Click(Results().First(item => item.IsDodge(item.ds)).gameObject);
        Click("ResultConfirm");
        Assert.Contains(Results(), item => item.IsShield(item.ds));
        List<UIRollSuccesSlot> slots = RollDiceController.Get.succesPanel.AvailableSlots();
        // The shield is dragged onto the slot that asks for a shield. Once filled, that slot is no
        // longer listed as available.
        UICamera.DragAndDrop(Results().First(item => item.IsShield(item.ds)).gameObject, slots.First(slot => slot.ds is ShieldDiceSide).gameObject);
        Engine.RunSeconds(0.5f);
        Assert.False(slots.First(slot => slot.ds is ShieldDiceSide).available);

        // A special that asks for the attack's face: two swords pass both, for a person and for the AI.
        DiceSidesSet swords = new DiceSidesSet();
        swords.diceSet.AddRange(new GenericDiceSide[] { new SwordDiceSide(DiceController.Mode.UNIVERSAL_1), new SwordDiceSide(DiceController.Mode.UNIVERSAL_2) });
        // The special is read from the task being played, so a card is pushed onto that stack
        // before the callback runs.
        GameStateController.Get.currentlyPlayedTask.Push(GameStateController.Get.FindCardById("ESC01"));
        // With the special condition asking for one sword, two swords give a special value of 2.
        new BattleResultCallbackCommand(Needs(new SwordDiceSide()), Needs(), Needs(new SwordDiceSide()), false, null, null, null, null, null, null, null, null).OnDone(swords);
        Assert.Equal(2, BattleResultCallbackCommand.special);
        // The AI has to reach the same verdict from the same two swords.
        CharacterAI ai = GameStateController.Get.GetCharacterByType(Character.Type.TRISS).getAI();
        ai.onBattleRollResult(swords, Needs(new SwordDiceSide()), Needs(), Needs(new SwordDiceSide()), null);
        Assert.True(ai.isWin);
        ai.onReRoll(DiceController.Mode.TRIS, 1); // no die of that kind: each result stays once
        Assert.Equal(2, ai.Count(new SwordDiceSide()));
    }

    [Fact]
    public void ActionButtons_ShowWoundPoisonAndBadFateCoversAndTakeAPlacement()
    {
        Character geralt = Game();
        HandController hand = HandController.Get;
        // One bad fate has to be placed on an action. After the panel is submitted, the placement
        // waits for an action to be chosen.
        CommandDispatcher.Get.InsertCommand(new PlaceBadFateOnActionCommand(1));
        Engine.RunSeconds(1f);
        Click("SubmitPanelSubmit");
        Engine.RunSeconds(1f);
        Assert.True(hand.moveActionSwitch.placeState.inProgress);
        Click("MoveAction");
        Click("MoveActionPlaceConfirm");
        Engine.RunSeconds(1f);
        // The slot value is a set of flags, so the mask checks for bad fate without ruling out
        // other flags.
        Assert.Equal(ActionSlot.BadFate, geralt.characterActions.actionMove & ActionSlot.BadFate);
        Assert.True(hand.moveActionSwitch.badFate.cover.gameObject.activeInHierarchy);

        CommandDispatcher.Get.InsertCommand(new PlaceWoundCommand(WoundState.REGULAR, 1, null, UIAction.ActionTag.Investigation));
        Engine.RunSeconds(1f);
        Click("SubmitPanelSubmit");
        Engine.RunSeconds(1f);
        Assert.True(hand.investigationActionSwitch.wound.cover.gameObject.activeInHierarchy);
        // Receiving the wound raises the count kept across all games to 1.
        Assert.Equal(1, AchievementManager.Get.allGamesCounters[AllGamesCounter.ReceivedWound]);
        CommandDispatcher.Get.InsertCommand(new PlacePoisonWoundCommand(1));
        Engine.RunSeconds(1f);
        Click("SubmitPanelSubmit");
        Engine.RunSeconds(1f);
        // Poison placed on the same action covers the wound and takes its place, and the
        // investigation button turns off.
        Assert.True(hand.investigationActionSwitch.poison.cover.gameObject.activeInHierarchy);
        Assert.False(hand.investigationActionSwitch.wound.cover.gameObject.activeInHierarchy);
        Assert.False(GameObject.Find("InvestigationAction").GetComponent<UIButton>().isEnabled);

        geralt.ignoreBadFateOnAction = true; // Guardian Charm: no card, and the move can be cancelled
        Click("MoveAction");
        // With the charm, the move button turns into a cancel button, and a second click leaves no
        // location highlighted.
        Assert.True(hand.moveActionSwitch.button.isCancel());
        Click("MoveAction");
        Assert.Empty(Location.getHightlightedLocations());
        Click("MoveAction"); // under bad fate: a foul fate card first
        Engine.RunSeconds(1f);
        Click("DrawPanelSubmit");
        Engine.RunSeconds(1f);
        // After the bad fate card is drawn, the move slot holds only the active flag again.
        Assert.Equal(ActionSlot.Active, geralt.characterActions.actionMove);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UICardBase>(), card => card.GetModel().type == Card.Type.FateBad);

        geralt.characterActions.placeWound(ActionSlot.Wound, UIAction.ActionTag.Move); // outranks the poison, but a severe heal takes the poison
        CommandDispatcher.Get.InsertCommand(new HealCommand(0, 1, true));
        Engine.RunSeconds(1f);
        // The heal leaves one regular wound and no severe one, so it removed the poison rather
        // than the newer regular wound.
        Assert.Equal(new[] { 1, 0 }, new[] { geralt.characterActions.getRegularWoundNumber(), geralt.characterActions.getSevereWoundNumber() });
    }

    [Fact]
    public void Notifications_ShowOneAtATimeAutoOnesCloseActionOnesWaitForTheAnswer()
    {
        Game();
        NotificationSystem notifications = HUDController.Get.notificationSystem;
        List<string> answers = new List<string>();
        // Cancel runs the second command and confirm runs the first, so the list records which
        // answer was given.
        CommandDispatcher.Get.InsertCommand(new NotificationCommand(new NotificationSystem.MessageConfirm("MsgFightBigEnemyConfirm"),
            new DelegateCommand(() => answers.Add("fight")), new DelegateCommand(() => answers.Add("flee"))));
        CommandDispatcher.Get.InsertCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgRollAgain()));
        Engine.RunSeconds(1f);
        // The roll-again message shows first even though it was inserted second.
        Assert.Equal("Roll again", notifications.title.text);
        Assert.Null(Hint()); // no action to choose while the hand is off
        // The automatic message closes on its own after a few seconds, and the confirmation takes
        // its place.
        Engine.RunSeconds(3f);
        Assert.Equal("Fight the big enemy?", notifications.title.text);
        // The confirmation stays open with no answer for as long as nobody clicks.
        Engine.RunSeconds(5f);
        Assert.True(notifications.isOpen());
        Assert.Empty(answers);
        Click("ConfirmationPanelCancel");
        Engine.RunSeconds(1f);
        Assert.False(notifications.isOpen());
        Assert.Equal(new[] { "flee" }, answers);
        // Once the notification closes, the hint comes back with both actions still left.
        Assert.Equal("Choose an action (2 left)", Hint());
    }

    [Fact]
    public void ActivityFeed_ListsTheEventsFiltersByHeroAndSendsALike()
    {
        Character geralt = Game();
        // This is an event of Triss's that mentions 2 gold, so it is the entry that the Geralt
        // filter hides.
        ActivityController.Get.Submit("Activity-Gold", "ActivityReceivedGold", false, true, Character.Type.TRISS, true, 2);
        Click("ActivityButton");
        Func<string[]> feed = () => ActivityController.Get.activityPanel.grid.GetComponentsInChildren<UIActivityItem>().Select(item => item.label.text).ToArray();
        Assert.Contains(feed(), text => text.Contains("received 2 gold"));
        Click("FilterGeralt");
        Assert.DoesNotContain(feed(), text => text.Contains("received 2 gold"));
        // The second click on the filter undoes the first, so the next game starts unfiltered.
        Click("FilterGeralt");
        foreach (string name in new[] { "menuButton", "Offline", "Start" }) Click(name); // left open, it opens at the next game's first tap
        Engine.RunSeconds(8f);
        Click("ActivityButton");
        Assert.True(ActivityController.Get.activityPanel.gameObject.activeSelf);

        // Marking the game and Geralt as remote makes his event likeable from this device. The
        // like then appears as a chat line.
        GameStateController.Get.remoteGame = true;
        geralt.playerMode = Character.PlayerMode.Remote;
        ActivityController.Get.Submit("Activity-Add-Quest", "ActivityCompletedQuest", true, true, Character.Type.GERALT, true, "QuestTitle");
        Engine.RunSeconds(0.5f);
        Click("LikeButton");
        Assert.Contains("likes what Geralt did", ChatController.Get.chat.textList.text);
    }

    [Fact]
    public void HintAfterAnAction_AndSwitchingToPolishChangesTheLabelsAndCards()
    {
        Game();
        UILabel move = HandController.Get.moveActionSwitch.actionLabel;
        foreach (string name in new[] { "MoveAction", "Watchtower", "MapConfirm" }) Click(name);
        Engine.RunSeconds(3f);
        // The move used one of the two actions.
        Assert.Equal("Choose an action (1 left)", Hint());
        Assert.Equal("Move", move.text);
        // Switching the language updates the existing labels and the hint at once, with no
        // simulated time passing in between.
        DynamicLocalization.instance.currentLanguage = "Polish";
        Assert.Equal("Ruch", move.text);
        Assert.Equal("Wybierz akcję (pozostało 1)", Hint());
        HudMessage hint = UnityEngine.Object.FindObjectsOfType<HudMessage>().First();
        hint.SetMessage(new HudMessage.Body { msgText = "MsgSelecting" }); // a hint with no format arguments
        Assert.Equal("wybiera", hint.labelNormal.text);
        // Cards opened after the switch show their Polish titles.
        CardViewController.Get.Show(GameStateController.Get.FindCardById("FGC01"));
        Engine.RunSeconds(1f);
        Assert.Contains("Sakiewka złota", UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.text));
    }

    [Fact]
    public void QuestPile_ShownBeforeAHeroIsBoundTakesTheFirstHerosQuests()
    {
        Program.BuildScene();
        Engine.RunSeconds(0.5f);
        foreach (string name in new[] { "Skip", "Offline", "Skip", "TrissAI", "YarpenOff", "DandelionOff" }) Click(name);
        // Turning these on before Start enables the quest pile while no deck is bound yet.
        HandController.Get.gameObject.SetActive(true); // the pile enabled with no deck yet
        HandController.Get.handPanel.gameObject.SetActive(true);
        Click("Start");
        Engine.RunSeconds(6f);
        // Once the game starts, the pile holds exactly the current hero's quest inventory.
        Assert.Same(GameStateController.Get.currentCharacter.inventoryQuset, HandController.Get.inventory.Quest.GetDeck());
    }

    [Fact]
    public void CardHighlite_ScalesTheLayersSetWithTheCard()
    {
        GameObject card = new GameObject("Card");
        // The card is scaled by 2 on every axis, and the highlight sits under it as a child.
        card.transform.localScale = new Vector3(2, 2, 2);
        GameObject fx = new GameObject("Highlite");
        fx.transform.parent = card.transform;
        CardHighlite highlite = fx.AddComponent<CardHighlite>();
        highlite.emiterLayer2 = fx.AddComponent<ParticleEmitter>(); // no stars, no first layer
        Engine.Step();
        // After one frame, the second layer's maximum size is 0.2, checked to four decimal places.
        // The first layer and the stars are never set, and the step must not fail because of them.
        Assert.Equal(0.2f, highlite.emiterLayer2.maxSize, 4);
    }
}
