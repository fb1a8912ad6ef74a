/*
 * Builds, queues and shows the game's notification popups. MessageFactory assembles Message
 * objects from localization keys, format arguments, sound names and immediate HUD side effects.
 * Publish appends them to a pending list, and Dispatch shows the first one only when nothing is
 * open. Showing runs expand, which renders the message as the panel opens, plays the show
 * animation and then the sound. Auto messages schedule colapse through Unity's Invoke, while
 * manual and action messages stay until ManualColapse or Reset. colapse plays the hide animation,
 * fires and clears the closed message's onHide, then dispatches the next message, so popups appear
 * one at a time in publish order except when PublishOrUpdate swaps the open one in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component holds the queue state (messages, currentMessage, closeMessageQueue) and the NGUI
/// widgets; the nested classes are data types that it renders.
/// </summary>
public class NotificationSystem : MonoBehaviour
{
    /// <summary>
    /// Each method returns a new, unpublished Message. Several also act at once on the HUD or
    /// RemoteController, so those effects happen when the factory is called, not when the message
    /// is shown. Many methods branch on currentCharacter.isInteractiveMode(): interactive mode gets
    /// an action panel or second-person text, and otherwise an auto message that names the avatar.
    /// </summary>
    public static class MessageFactory
    {
        /// <summary>
        /// PLAYER content type with an empty title key: render passes the title to
        /// turnMessage.renderPlayerChange together with the current character, instead of using the
        /// title label. renderEmpty runs at creation, not on show.
        /// </summary>
        public static Message createMsgNowPlayes()
        {
            Message result = new MessageGameState(Message.ContentType.PLAYER);
            result.setSfx("Now-Plays");
            HUDController.Get.renderEmpty();
            return result;
        }

        public static Message createMsgGameStart()
        {
            // The 2.5 second autoHideDelay overrides the component's 2 second default that
            // AutoColapse would otherwise use.
            Message result = new MessageGameState(Message.ContentType.GAME, "MsgGameStart");
            result.setSfx("Game-Start");
            result.autoHideDelay = 2.5F;
            return result;
        }

        public static Message createMsgGameOver()
        {
            Message result = new MessageGameState(Message.ContentType.GAME, "MsgGameOver");
            result.setSfx("Game-Over");
            // onShow runs in expand after the ShowMessage animation completes, so this handler
            // schedules colapse through AutoColapse once the popup is visible.
            result.onShow += go => HUDController.Get.notificationSystem.AutoColapse();
            HUDController.Get.renderEmpty();
            return result;
        }

        public static Message createMsgTimeLimitReached()
        {
            // Same game-state shape as game over, with the same sound but no onShow handler; the
            // HUD is cleared at creation.
            Message result = new MessageGameState(Message.ContentType.GAME, "MsgTimeLimitReached");
            result.setSfx("Game-Over");
            HUDController.Get.renderEmpty();
            return result;
        }

        public static Message createMsgGameGoleAchived()
        {
            Message result = new MessageGameState(Message.ContentType.PLAYER, "MsgGameGoleAchived");
            result.setSfx("Game-Goal-Achived");
            // The factory method's own name is handed to RemoteController's BroadcastMessage
            // before returning, so this call happens even if the message is never published.
            RemoteController.Get.BroadcastMessage("createMsgGameGoleAchived");
            return result;
        }
        
        public static Message createMsgPlayerLeft(string remoteName)
        {
            // remoteName fills the placeholder of the localized MsgPlayerLeft text through
            // string.Format.
            Message result = new MessageGameState(Message.ContentType.PLAYER, "MsgPlayerLeft", remoteName);
            result.setSfx("Game-Goal-Achived");
            return result;
        }

        // AUTO
        public static Message createMsgEnqueuedEvents()
        {
            // Auto messages close after their delay, or earlier when the overlay is clicked.
            Message result = new MessageAuto("MsgEnqueuedEvents");
            result.setContent("MsgEnqueuedEventsDescription");
            result.setSfx("Enqueued-Events");
            return result;
        }

        public static Message createMsgDiceBlocked(DiceController.Mode blockedDice)
        {
            Message result = new MessageAuto("MsgDiceBlocked");
            // The localized description is followed by nine line breaks in the content.
            result.setContent("{0}\n\n\n\n\n\n\n\n\n",
                MessageBody.LocalizedMessage("MsgDiceBlockedDescription"));
            // render passes contentDie to die.Render for DEFAULT-type messages like this one, so
            // the blocked die mode is drawn.
            result.contentDie = blockedDice;
            return result;
        }

        public static Message createMsgSelectGeraltDiceBlocked()
        {
            // MessageSelectDice is an action message, so it stays open until closed, and its panel
            // is notificationSystem.action.dicePanel.
            MessageSelectDice result = new MessageSelectDice("MsgSelectDiceToBlock");
            result.setContent("MsgSelectDiceToBlockDescription");
            return result;
        }

        public static Message createMsgWarWheelChange(int value)
        {
            // Builds a bracketed tag from the number. For example, value 3 gives "[WarWheel3]",
            // which setContent then uses as its localization key.
            string tag = string.Format("[WarWheel{0}]", value);
            Message result = new MessageAuto("MsgWarTrack");
            result.setSfx("War-Wheel-Change");
            result.setContent(tag);
            return result;
        }

        // SIMPLE
        private static Message createSimpleMsg(bool isManual, string subHeaderMsqKey, params object[] subHeaderMsqArgs)
        {
            // Manual messages stay until ManualColapse or Reset, and auto messages close on a
            // timer.
            if (isManual)
            {
                return new MessageManual(subHeaderMsqKey, subHeaderMsqArgs);
            }

            return new MessageAuto(subHeaderMsqKey, subHeaderMsqArgs);
        }

        private static Message createSimpleActionMsg(bool isConfirm, string subHeaderMsqKey, params object[] subHeaderMsqArgs)
        {
            if (!GameStateController.Get.currentCharacter.isInteractiveMode())
            {                
                createSimpleMsg(false, subHeaderMsqKey, subHeaderMsqArgs);
            }

            // Chooses MessageConfirm, which uses confirmationPanel, or MessageSubmit, which uses
            // submitPanel.
            if (isConfirm)
            {
                return new MessageConfirm(subHeaderMsqKey, subHeaderMsqArgs);
            }

            return new MessageSubmit(subHeaderMsqKey, subHeaderMsqArgs);
        }

        /// <summary>
        /// Turns a data-driven MessageBody into a displayable message. Interactive mode gets an
        /// action message from createSimpleActionMsg, and otherwise an auto message. The body's
        /// title becomes the new message's key.
        /// </summary>
        public static Message createActionMsg(bool isConfirm, MessageBody body)
        {
            Message msg = GameStateController.Get.currentCharacter.isInteractiveMode() ? 
                createSimpleActionMsg(isConfirm, body.title):
                createSimpleMsg(false, body.title);

            // Content and sfx are copied only when non-empty, so blank values in the body leave
            // the new message's fields unset.
            if (!string.IsNullOrEmpty(body.content))
            {
                msg.setContent(body.content);
            }            

            if (!string.IsNullOrEmpty(body.sfx))
            {
                msg.setSfx(body.sfx);
            }

            // Reading body.confirm, cancel and submit goes through their getters, so unset labels
            // arrive as the localized CONFIRM, CANCEL and OK defaults before reaching the setters.
            msg.confirm = body.confirm;
            msg.cancel = body.cancel;
            msg.submit = body.submit;

            return msg;
        }

        private static Message createMsgReceivedPenalty(int penalty, int amount, string typeEmote, string descritpion, UIAction action)
        {
            // With no action, the text is the unsigned count followed by the icon tag. With an
            // action, it is the tag followed by the localized MsgOnAction text built from the
            // action's icon key. For example, amount -2 with tag "[Wound]" and no action gives
            // "2[Wound]".
            string renderValue = action == null ?
                string.Format("{0}{1}", Mathf.Abs(amount), typeEmote) :
                string.Format("{0} {1}", typeEmote, MessageBody.LocalizedMessage("MsgOnAction", action.GetIconKey()));
            
            // The first placeholder of MsgYouReceivedPenalty takes renderValue and the second
            // takes the penalty, which has its sign dropped by Mathf.Abs.
            Message result = new MessageSubmit("MsgYouReceivedPenalty", renderValue, Mathf.Abs(penalty));
            result.setContent(descritpion);

            return result;
        }

        public static Message createMsgReceivedWoundPenalty(int penalty, int amount, bool isPoison, UIAction action)
        {
            // isPoison only swaps the icon tag; both variants share the wound details key.
            return createMsgReceivedPenalty(penalty, amount, isPoison ? "[WoundPoisoned]" : "[Wound]", 
                "MsgReceiveWoundPenaltyDetails", action);
        }

        public static Message createMsgReceivedBadFatePenalty(int penalty, int amount, UIAction action)
        {
            return createMsgReceivedPenalty(penalty, amount, "[BadFateMarker]", 
                "MsgReceiveBadFatePenaltyDetails", action);
        }

        /// <summary>
        /// Starts from the plain wound case and lets the switch override only what differs. The
        /// defaults are status Received, the wound details, HUD key MsgPlaceWound and a voice
        /// picked by character type. A place type with no case keeps an empty tag.
        /// </summary>
        public static Message createMsgReceived(HandPlaceType placeType, int amount, UIAction action = null)
        {
            string tag = string.Empty;
            string status = "Received";
            string details = "MsgReceiveWoundDetails";
            // The TRISS character type gets the Place-Wound-Woman sound, and every other type gets
            // Place-Wound-Man.
            string sfx = GameStateController.Get.currentCharacter.characterType == Character.Type.TRISS ?
                "Place-Wound-Woman" : "Place-Wound-Man";
            string hudMsgKey = "MsgPlaceWound";

            switch (placeType)
            {
                case HandPlaceType.BadFate:
                    tag = "[BadFateMarker]";
                    details = "MsgReceiveBadFateDetails";
                    sfx = "Place-Bad-Fate";
                    hudMsgKey = "MsgPlaceBadFate";
                    break;

                case HandPlaceType.Wound:
                    tag = "[Wound]";
                    break;

                // Poison keeps every wound default and changes only the tag.
                case HandPlaceType.Poison:
                    tag = "[WoundSevere]";
                    break;

                case HandPlaceType.PoisonWound:
                    tag = "[Wound]";
                    details = "MsgReceivePoisonWoundDetails";
                    status = "PoisonedWound";
                    hudMsgKey = "MsgPoisonWound";
                    break;

                // Heal changes every field: tag, details, status, HUD key and sound.
                case HandPlaceType.Heal:
                    tag = "[Heal]";
                    details = "MsgReceiveHealDetails";
                    status = "Healed";
                    hudMsgKey = "MsgHeal";
                    sfx = "Heal";
                    break;

                case HandPlaceType.RemoveBadFate:
                    tag = "[BadFateMarker]";
                    details = "MsgReciveRemoveBadFateDetails";
                    hudMsgKey = "MsgRemoveBadFate";
                    sfx = "Heal";
                    status = "Removed";
                    break;
            }

            // Same rendering rule as createMsgReceivedPenalty. For example, Heal with amount 2 and
            // no action gives "2[Heal]".
            string renderValue = action == null ?
                string.Format("{0}{1}", Mathf.Abs(amount), tag) :
                string.Format("{0} {1}", tag, MessageBody.LocalizedMessage("MsgOnAction", action.GetIconKey()));

            // The status word picks the prefix key, so Heal looks up MsgYouHealed and the default
            // looks up MsgYouReceived. The title is that prefix, a space, then renderValue.
            Message result = new MessageSubmit("{0} {1}", MessageBody.LocalizedMessage("MsgYou" + status), renderValue);
            result.setContent(details);
            result.setSfx(sfx);
            // The HUD update with the switch-chosen key happens at creation, whether or not the
            // message is ever published.
            HUDController.Get.renderPlace(hudMsgKey);
            return result;
        }

        /// <summary>
        /// For each kind, a negative amount means all wounds of that kind, zero leaves the kind
        /// out, and a positive amount gives a count. For example, regular 2, severe 1, and false
        /// and allowFlip true build "2[Wound] " + OrLabel + " " + FlipLabel + " 1[WoundSevere]"
        /// with localized labels.
        /// </summary>
        public static Message createMsgRemoveWounds(bool isRestAction, int amountRegularWounds, int amountSevereWounds, bool and = false, bool allowFlip = false)
        {
            string msg = string.Empty;

            // When both amounts are negative, the text collapses to the single MsgAllWounds phrase
            // instead of two "all" clauses.
            if (amountRegularWounds < 0 && amountSevereWounds < 0)
            {
                msg = string.Format("{0}", MessageBody.LocalizedMessage("MsgAllWounds"));
            }
            else 
            {
                if (amountRegularWounds > 0)
                {
                    msg = string.Format("{0}[Wound]", amountRegularWounds);
                }
                else if (amountRegularWounds < 0)
                {
                    msg = string.Format("{0} [Wound]", MessageBody.LocalizedMessage("AllLabel"));
                }

                // The connector is inserted only when both kinds contribute text, and the and flag
                // chooses AndLabel over OrLabel.
                if (amountRegularWounds != 0 && amountSevereWounds != 0)
                {
                    msg += string.Format(" {0} ", MessageBody.LocalizedMessage(and ? "AndLabel" : "OrLabel"));
                }

                if (amountSevereWounds > 0)
                {
                    // allowFlip adds FlipLabel only before a positive severe count; it has no
                    // effect when severe is zero or negative.
                    if (allowFlip)
                    {
                        msg += string.Format("{0} ", MessageBody.LocalizedMessage("FlipLabel"));
                    }

                    msg += string.Format("{0}[WoundSevere]", amountSevereWounds);
                }
                else if (amountSevereWounds < 0)
                {
                    msg += string.Format("{0} [WoundSevere]", MessageBody.LocalizedMessage("AllLabel"));
                }
            }            

            // If both amounts are zero, msg stays empty and the title is the localized MsgRemove
            // followed by a space.
            Message result = new MessageSubmit("{0} {1}", MessageBody.LocalizedMessage("MsgRemove"), msg);

            // Only rest actions get a content text. Otherwise content stays unset, and render
            // hides the content label when its text is empty.
            if (isRestAction)
            {
                result.setContent("MsgRestActionDetails");
            }

            result.setSfx("Heal");

            HUDController.Get.renderPlace("MsgHeal");
            return result;
        }

        public static Message createMsgPlacePenalty(HandPlaceType placeType, int penalty, int amount, UIAction action)
        {
            // Only BadFate, Wound and Poison have penalty texts. Any other type returns null,
            // which Publish ignores without queueing anything.
            switch (placeType)
            {
                case HandPlaceType.BadFate:
                    return createMsgReceivedBadFatePenalty(penalty, amount, action);

                case HandPlaceType.Wound:
                    return createMsgReceivedWoundPenalty(penalty, amount, false, action);

                case HandPlaceType.Poison:
                    return createMsgReceivedWoundPenalty(penalty, amount, true, action);
            }

            return null;
        }

        public static Message createMsgPlace(HandPlaceType placeType, int count = 1, int current = 1)
        {
            string tag = string.Empty;
            // The switch picks the icon tag and which on-action key wraps it. Heal and
            // RemoveBadFate have their own keys, and the other types use MsgPlacedOnAction.
            string onActionMsgKey = "MsgPlacedOnAction";

            switch (placeType)
            {
                case HandPlaceType.BadFate:
                    tag = "[BadFateMarker]";
                    break;

                case HandPlaceType.Wound:
                    tag = "[Wound]";
                    break;

                case HandPlaceType.Poison:
                case HandPlaceType.PoisonWound:
                    tag = "[WoundPoisoned]";
                    break;

                case HandPlaceType.Heal:
                    tag = "[Heal]";
                    onActionMsgKey = "MsgHealOnAction";
                    break;

                case HandPlaceType.RemoveBadFate:
                    tag = "[BadFateMarker]";
                    onActionMsgKey = "MsgRemoveBadFateOnAction";
                    break;
            }

            // When count is above 1, a CountOf progress text with current and count is added, for
            // example current 2 and count 3. Otherwise the second argument is an empty string.
            return new MessageManual(onActionMsgKey, tag, count > 1 ? MessageBody.LocalizedMessage("CountOf", current, count) : string.Empty);
        }

        /// <summary>
        /// Manual prompt for one removal step. Only positive amounts are written, the connector is
        /// always OrLabel, and the CountOf progress text is appended the same way as in
        /// createMsgPlace.
        /// </summary>
        public static Message createMsgPlaceRemoveWound(int amountRegularWounds, int amountSevereWounds, bool allowFlip = false, int count = 1, int current = 1)
        {
            string msg = string.Empty;

            if (amountRegularWounds > 0)
            {
                msg = string.Format("{0}[Wound]", amountRegularWounds);
            }

            if (amountRegularWounds != 0 && amountSevereWounds != 0)
            {
                msg += string.Format(" {0} ", MessageBody.LocalizedMessage("OrLabel"));
            }

            if (amountSevereWounds > 0)
            {
                if (allowFlip)
                {
                    msg += string.Format("{0} ", MessageBody.LocalizedMessage("FlipLabel"));
                }

                msg += string.Format("{0}[WoundSevere]", amountSevereWounds);
            }


            return new MessageManual("{0} {1} {2}", MessageBody.LocalizedMessage("MsgRemove"), msg,
                count > 1 ? MessageBody.LocalizedMessage("CountOf", current, count) : string.Empty);
        }

        public static Message createMsgLocationBasedWound(int amount)
        {
            // The pattern is NGUI color markup: EncodeColor supplies the hex color inside the
            // opening brackets and [-] closes the colored span, so the whole line shows red.
            return createSimpleMsg(false, "[{0}]{1}: {2}x[Wound] {3}[-]",
                NGUIText.EncodeColor(Color.red),
                MessageBody.LocalizedMessage("MsgYouReceived"), 
                Mathf.Abs(amount), 
                MessageBody.LocalizedMessage("MsgFromCity"));
        }

        // Action: Draw Bad Fate Card
        public static Message createMsgActonDrawBadFateCard()
        {
            // The bad fate deck's card back sprite is the single image; the second sprite is null.
            Message result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, null, "MsgActionBadFate");
            result.setContent("MsgActionBadFateDescription");
            result.setSfx("Draw-Bad-Fate");
            return result;
        }

        public static Message createMsgDrawBadFateCard()
        {
            Message result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, null, 
                "{0} {1}",
                MessageBody.LocalizedMessage("MsgDraw"),
                MessageBody.LocalizedMessage("MsgBadFateCard"));
            
            result.setSfx("Draw-Bad-Fate");
            return result;
        }

        public static Message createMsgDrawGoodFateCard()
        {
            Message result = new MessageDrawCard(GameStateController.Get.FateGoodDeck.reverseSpriteName, null,
                "{0} {1}",
                MessageBody.LocalizedMessage("MsgDraw"),
                MessageBody.LocalizedMessage("MsgGoodFateCard"));

            result.setSfx("Draw-Good-Fate");
            return result;
        }

        public static Message createMsgSelectGoodOrBadFateDeck()
        {
            // Both card backs are passed to the draw panel's Init: the good fate deck first, then
            // the bad fate deck.
            return new MessageDrawCard(GameStateController.Get.FateGoodDeck.reverseSpriteName, GameStateController.Get.FateBadDeck.reverseSpriteName,
                "MsgSelectDeck");
        }

        public static Message createMsgSelectInvestigationDeck()
        {
            return new MessageSelectInvestigation("MsgActionInvestigation");
        }

        // Action: Region: Draw BF or Fight
        public static Message createMsgRegionDrawBadFateCardOrFightEnemy(Region region)
        {
            // The region flags pick one of three layouts: bad fate plus enemies, bad fate only, or
            // enemies only. For example, a fate region with one enemy describes the localized
            // contains text, "[BadFateMarker], " with the enemies' Print text, then the draw text,
            // OrLabel and MsgFightSingleEnemy. A region with neither flag leaves title, tag and
            // action text empty.
            Message result;
            bool isFateContainer = region.isFate;
            bool isEnemyContainer = region.areEnemies;
            bool isSingleEnemy = region.EnemyCount == 1;

            string titleKey = string.Empty;
            string tagName = string.Empty;
            string actionDescription = string.Empty;

            if (isFateContainer)
            {
                string submitFate = MessageBody.LocalizedMessage("MsgDrawBadFateCard");

                if (isEnemyContainer)
                {
                    titleKey = "MsgChooseDrawBadFateCardOrFightEnemy";
                    tagName = string.Format("[BadFateMarker], {0}. ", region.enemies.Print());
                    actionDescription = string.Format("{0} {1} {2}", submitFate,
                        MessageBody.LocalizedMessage("OrLabel"),
                        MessageBody.LocalizedMessage(isSingleEnemy ? "MsgFightSingleEnemy" : "MsgFightMultipleEnemy"));
                }
                else
                {
                    titleKey = submitFate;
                    tagName = "[BadFateMarker]. ";
                    actionDescription = submitFate;
                }
            }
            else if (isEnemyContainer)
            {
                titleKey = "MsgFightEnemy";
                tagName = region.enemies.Print();
                actionDescription = MessageBody.LocalizedMessage(isSingleEnemy ? "MsgSubmitFightSingleEnemy" : "MsgFightMultipleEnemy");
            }

            // The description is always the contains text, the tag text and the action text, each
            // separated by a single space.
            string descriptionMsq = string.Format("{0} {1} {2}",
                MessageBody.LocalizedMessage("MsgCurrentRegionContains"),
                tagName, actionDescription);

            // The bad fate deck back and the region's enemy deck back both go to the draw panel.
            result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, region.enemies.enemyDeck.reverseSpriteName, titleKey);
            result.setContent(descriptionMsq);

            return result;
        }

        // Action: Region: Move BF or Enemy
        public static Message createMsgRegionMoveBadFateOrEnemy(Region region)
        {
            // Same three-way structure as createMsgRegionDrawBadFateCardOrFightEnemy, with move
            // texts in place of draw and fight.
            Message result;
            bool isFateContainer = region.isFate;
            bool isEnemyContainer = region.areEnemies;
            bool isSingleEnemy = region.EnemyCount == 1;

            string titleKey = string.Empty;
            string tagName = string.Empty;
            string actionDescription = string.Empty;

            if (isFateContainer)
            {
                string moveFate = MessageBody.LocalizedMessage("MsgMoveBadFate"); 

                if (isEnemyContainer)
                {
                    titleKey = "MsgMoveBadFateOrEnemy";
                    tagName = string.Format("[BadFateMarker], {0}. ", region.enemies.Print());
                    actionDescription = string.Format("{0} {1} {2}", moveFate, 
                        MessageBody.LocalizedMessage("OrLabel"), 
                        MessageBody.LocalizedMessage(isSingleEnemy ? "MsgMoveSingleEnemy" : "MsgMoveMultipleEnemy"));
                }
                else
                {
                    titleKey = moveFate;
                    tagName = "[BadFateMarker]. ";
                    actionDescription = moveFate;
                }
            }
            else if(isEnemyContainer)
            {
                titleKey = "MsgMoveEnemy";
                tagName = region.enemies.Print();
                actionDescription = MessageBody.LocalizedMessage(isSingleEnemy ? "MsgSubmitMoveSingleEnemy" : "MsgMoveMultipleEnemy");
            }

            string descriptionMsq = string.Format("{0} {1} {2}",
                MessageBody.LocalizedMessage("MsgCurrentRegionContains"),
                tagName, actionDescription);

            result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, region.enemies.enemyDeck.reverseSpriteName, titleKey);
            result.setContent(descriptionMsq);

            return result;
        }

        // Action: Region: Remove BF or Enemy
        public static Message createMsgRegionRemoveBadFateOrEnemy(Region region)
        {
            // Same three-way structure again, with remove texts.
            Message result;
            bool isFateContainer = region.isFate;
            bool isEnemyContainer = region.areEnemies;
            bool isSingleEnemy = region.EnemyCount == 1;

            string titleKey = string.Empty;
            string tagName = string.Empty;
            string actionDescription = string.Empty;

            if (isFateContainer)
            {
                string removeFate = MessageBody.LocalizedMessage("MsgRemoveBadFate");

                if (isEnemyContainer)
                {
                    titleKey = "MsgRemoveBadFateOrEnemy";
                    tagName = string.Format("[BadFateMarker], {0}. ", region.enemies.Print());
                    actionDescription = string.Format("{0} {1} {2}", removeFate,
                        MessageBody.LocalizedMessage("OrLabel"),
                        MessageBody.LocalizedMessage(isSingleEnemy ? "MsgRemoveSingleEnemy" : "MsgRemoveMultipleEnemy"));
                }
                else
                {
                    titleKey = removeFate;
                    tagName = "[BadFateMarker]. ";
                    actionDescription = removeFate;
                }
            }
            else if (isEnemyContainer)
            {
                titleKey = "MsgRemoveEnemy";
                tagName = region.enemies.Print();
                actionDescription = MessageBody.LocalizedMessage(isSingleEnemy ? "MsgSubmitRemoveSingleEnemy" : "MsgRemoveMultipleEnemy");
            }

            string descriptionMsq = string.Format("{0} {1} {2}",
                MessageBody.LocalizedMessage("MsgCurrentRegionContains"),
                tagName, actionDescription);

            result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, region.enemies.enemyDeck.reverseSpriteName, titleKey);
            result.setContent(descriptionMsq);

            return result;
        }


        // Auto: Region: Draw BF or Fight
        public static Message createMsgRegionDrawBadFateCardOrFightEnemyAuto(bool isBadFate, Enemies enemies)
        {
            // Auto counterpart that describes, by avatar name, what the current character drew.
            // isBadFate selects the bad fate marker, and otherwise the enemies' Print text is
            // used.
            Message result;
            Character currentCharacter = GameStateController.Get.currentCharacter;

            string titleKey = string.Empty;
            string tagName = string.Empty;

            if (isBadFate)
            {
                titleKey = "MsgBadFateCard";
                tagName = "[BadFateMarker]";
            }
            else
            {
                titleKey = "MsgFightEnemy";
                tagName = enemies.Print();
            }

            // MsgCurrentRegionContains3rd is formatted with the avatar name, then the tag and a
            // full stop are appended.
            string descriptionMsq = string.Format("{0} {1}.", MessageBody.LocalizedMessage("MsgCurrentRegionContains3rd", currentCharacter.avatarName), tagName);

            result = new MessageAuto("{0} {1}: {2}", currentCharacter.avatarName, MessageBody.LocalizedMessage("MsgDrawed"), MessageBody.LocalizedMessage(titleKey));
            result.setContent(descriptionMsq);

            return result;
        }

        // ACTION: FAST MOVE
        public static Message createMsgActionFastMove()
        {
            Message result = new MessageDrawCard(GameStateController.Get.FateBadDeck.reverseSpriteName, null, "MsgActionFastMove");
            result.setContent("MsgActionFastMoveDescription");
            result.setSfx("Draw-Bad-Fate");
            return result;
        }

        // ACTION: DEVELOPMENT
        public static Message createMsgActionDevelopment()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            // Uses the current character's own XPDeck back, unlike the other draw messages, which
            // use the shared decks from GameStateController.
            Message result = new MessageDrawCard(currentCharacter.XPDeck.reverseSpriteName, null, "MsgActionDevelopment");
            result.setContent("MsgActionDevelopmentDescription");
            return result;
        }

        // END OF: QUEST
        public static Message createMsgMainQuestComplet()
        {
            // Interactive players get the plain localized text. Otherwise the avatar name is
            // prefixed as "name: text". The RemoteController broadcast runs in both cases.
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgMainQuestCompleted");
            }
            else
            {
                result = new MessageAuto("{0}: {1}", currentCharacter.avatarName ,MessageBody.LocalizedMessage("MsgMainQuestCompleted"));
            }

            RemoteController.Get.BroadcastMessage("createMsgMainQuestComplet");
            return result;
        }
        
        public static Message createMsgTeleported(string activitySrcLocation, string name) 
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;

            // Interactive mode uses the second-person keys with the source location and name as
            // arguments. Otherwise the third-person keys take the avatar name first.
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgYouWereMoved");
                result.setContent("MsgYouWereMovedDescription", activitySrcLocation, name);
            }
            else
            {
                result = new MessageAuto("MsgWasMoved", currentCharacter.avatarName);
                result.setContent("MsgWasMovedDescription", currentCharacter.avatarName, activitySrcLocation, name);
            }            

            return result;
        }

        public static Message createMsgSideQuestComplet()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgSideQuestCompleted");
            }
            else
            {
                result = new MessageAuto("{0}: {1}", currentCharacter.avatarName, MessageBody.LocalizedMessage("MsgSideQuestCompleted"));
            }
            return result;
        }

        public static Message createMsgSupportQuestComplet()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgSupportQuestCompleted");
            }
            else
            {
                result = new MessageAuto("{0}: {1}", currentCharacter.avatarName,MessageBody.LocalizedMessage("MsgSupportQuestCompleted"));
            }
            return result;
        }

        public static Message createMsgAdditionalAction()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;
            // Interactive text is fixed, and the Pasive key is formatted with the avatar name;
            // createMsgPreventedDelayAction follows the same split.
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgAdditionalAction");
            }
            else
            {
                result = new MessageAuto("MsgAdditionalActionPasive", currentCharacter.avatarName);
            }
            return result;
        }

        public static Message createMsgPreventedDelayAction()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result;
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageAuto("MsgPreventedDelayAction");
            }
            else
            {
                result = new MessageAuto("MsgPreventedDelayActionPasive", currentCharacter.avatarName);
            }
            return result;
        }


        // Choosers
        public static Message createMsgChooseLeadType(bool fromCity = true, bool discard = false, string titleKey = null)
        {
            // An explicit titleKey always wins. Otherwise discard takes precedence over fromCity
            // when choosing the default key.
            return new MessageSelectLead(string.IsNullOrEmpty(titleKey) 
                ? (discard ? "MsgSelectLeadToDiscard" : (fromCity ? "MsgSelectLocationLead" : "MsgSelectLead"))
                : titleKey);
        }
        public static Message createMsgChooseCharacter(List<Character> characters, string titleKey = null)
        {
            // The character list is stored in the message and handed to the characters panel's
            // Init right before it renders.
            return new MessageSelectCharacter(characters, string.IsNullOrEmpty(titleKey) ? "MsgSelectCharacter" : titleKey);
        }

        public static Message createMsgChooseEnemy(string titleKey = null)
        {
            return new MessageSelectEnemy(string.IsNullOrEmpty(titleKey) ? "MsgSelectEnemy" : titleKey);
        }

        public static Message createMsgChooseResult(List<GenericDiceSide> result, string titleKey = null)
        {
            // The dice sides are kept for NotificationActionResult.Init, which runs in
            // RenderAction.
            return new MessageSelectResult(result, string.IsNullOrEmpty(titleKey) ? "MsgSelectResult" : titleKey);
        }

        // ACTION: INVESTIGATION
        public static Message createMsgActionInvestigation()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            // Interactive players get the investigation action panel. Others see only an auto
            // message naming the avatar and what is being selected.
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSelectInvestigation("MsgActionInvestigation");
                result.setContent("MsgActionInvestigationDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}",
                    currentCharacter.avatarName,
                    MessageBody.LocalizedMessage("MsgSelecting"),
                    MessageBody.LocalizedMessage("MsgInvestigationDeck"));
            }

            return result;
        }

        // MESSAGE BODY        
        public static MessageBody createMsgBodyActionInvestigationTrapConfirm()
        {
            // Returns only a MessageBody, not a Message, so nothing is displayed until it is
            // wrapped, for example by createActionMsg.
            return new MessageBody("MsgActionInvestigationTrapConfirm");
        }

        public static MessageBody createMsgBodyFightBigEnemyConfirm()
        {
            MessageBody result = new MessageBody("MsgFightBigEnemyConfirm");
            result.setContent("MsgFightBigEnemyConfirmDescription");
            return result;
        }

        // ACTION: REST
        public static Message createMsgActionHeal()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            // Same interactive-or-auto split as the other action builders; the interactive form
            // uses the submit panel.
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSubmit("MsgActionHeal");
                result.setContent("MsgActionHealDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}", 
                    currentCharacter.avatarName, 
                    MessageBody.LocalizedMessage("MsgSelecting"), 
                    MessageBody.LocalizedMessage("MsgActionHeal"));
            }

            return result;
        }

        // ACTION CHARACTERS

        public static Message createMsgActionYarpenSpecial()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            // The four character special-action builders share this pattern and differ only in
            // their keys. The last one also takes isDecision to choose a different description.
            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSubmit("MsgActionYarpenSpecial");
                result.setContent("MsgActionYarpenSpecialDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}",
                    currentCharacter.avatarName,
                    MessageBody.LocalizedMessage("MsgSelecting"),
                    MessageBody.LocalizedMessage("MsgActionYarpenSpecial"));
            }

            return result;
        }

        public static Message createMsgActionGeraltSpecial()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSubmit("MsgActionGeraltSpecial");
                result.setContent("MsgActionGeraltSpecialDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}",
                    currentCharacter.avatarName,
                    MessageBody.LocalizedMessage("MsgSelecting"),
                    MessageBody.LocalizedMessage("MsgActionGeraltSpecial"));
            }

            return result;
        }

        public static Message createMsgActionTrissSpecial()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSubmit("MsgActionTrissSpecial");
                result.setContent("MsgActionTrissSpecialDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}",
                    currentCharacter.avatarName,
                    MessageBody.LocalizedMessage("MsgSelecting"),
                    MessageBody.LocalizedMessage("MsgActionTrissSpecial"));
            }

            return result;
        }

        public static Message createMsgActionDandelionSpecial(bool isDecision = false)
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            if (currentCharacter.isInteractiveMode())
            {
                result = new MessageSubmit("MsgActionDandelionSpecial");
                result.setContent(isDecision ? "MsgActionDandelionSpecialDecisionDescription" : "MsgActionDandelionSpecialDescription");
            }
            else
            {
                result = new MessageAuto("{0} {1}: {2}",
                    currentCharacter.avatarName,
                    MessageBody.LocalizedMessage("MsgSelecting"),
                    MessageBody.LocalizedMessage("MsgActionDandelionSpecial"));
            }

            return result;
        }

        public static Message createMsgChooseQuestDeck()
        {
            Character currentCharacter = GameStateController.Get.currentCharacter;
            Message result = null;

            // Interactive mode offers both quest deck backs, diplomacy first and combat second.
            // Others see an auto text naming the avatar.
            if (currentCharacter.isInteractiveMode())
            {                
                result = new MessageDrawCard(
                    GameStateController.Get.QuestDiplomacyDeck.reverseSpriteName,
                    GameStateController.Get.QuestCombatDeck.reverseSpriteName, "MsgQuestDeckSelect");
            }
            else
            {
                result = new MessageAuto("MsgQuestDeckSelecting", currentCharacter.avatarName);
            }

            return result;
        }

        // VOTEING RESULTS
        public static Message createMsgRollDiceResult(bool isWin, DiceSidesSet rollResult, DiceRollCondition condition)
        {
            // Roll results are auto messages with a 3 second delay. The content is a blank line,
            // the MsgResult label, the rolled sides as DiceSide text, five line breaks, the
            // success condition label and the condition's sides.
            string msgKey = isWin ? "MsgSuccess" : "MsgFail";
            Message msg = createSimpleMsg(false, msgKey);
            msg.setContent("\n{0}\n\n{1}\n\n\n\n\n{2}\n\n{3}\n\n",
                MessageBody.LocalizedMessage("MsgResult"), rollResult.ToString("DiceSide", true),
                MessageBody.LocalizedMessage("MsgSuccessCondition"), condition.getCondition().ToString("DiceSide", true));
            msg.autoHideDelay = 3F;
            return msg;
        }

        public static Message createMsgRollDiceOrder()
        {            
            Message msg = new MessageAuto("MsgRollDice");
            msg.setContent("MsgRollDiceOrderDescription");
            msg.autoHideDelay = 3F;
            return msg;
        }

        public static Message createMsgRollDiceOrderResult(int value)
        {
            // value fills the placeholder of the MsgYourResultValue text.
            Message msg = new MessageAuto("MsgYourResultValue", value);
            msg.autoHideDelay = 3F;
            return msg;
        }

        // BATTLE RESULTS
        public static Message createMsgBattleResult(bool isAttackWin, bool isDefenseWin, bool isSpecialWin,
            DiceSidesSet rollResult, DiceRollCondition attack, DiceRollCondition defense, DiceRollCondition special)
        {
            string header = string.Empty;

            // Each condition that renders to non-empty DiceSide text adds one header segment and
            // one condition column; empty ones are skipped. For example, attack won, defense
            // failed and no special give " [HeaderSword] " + Success + "  [HeaderShield] " + Fail
            // + " ". Each condition text is padded with three spaces on both sides.
            string atk = attack.getCondition().ToString("DiceSide", true);
            string def = defense.getCondition().ToString("DiceSide", true);
            string spe = special.getCondition().ToString("DiceSide", true);
            string conditions =string.Empty;
           
            if (!string.IsNullOrEmpty(atk))
			{
                conditions += string.Format("   {0}   ", atk);
                header += string.Format(" [HeaderSword] {0} ", MessageBody.LocalizedMessage(isAttackWin ? "MsgSuccess" : "MsgFail"));
            }
			if (!string.IsNullOrEmpty (def)) 
			{
                conditions += string.Format("   {0}   ", def);
                header += string.Format(" [HeaderShield] {0} ", MessageBody.LocalizedMessage(isDefenseWin ? "MsgSuccess" : "MsgFail"));
            }
			if (!string.IsNullOrEmpty (spe)) 
			{
                conditions += string.Format("   {0}   ", spe);
                header += string.Format(" [HeaderSpecial] {0} ",  MessageBody.LocalizedMessage(isSpecialWin ? "MsgSuccess" : "MsgFail"));
            }

            // The assembled header is used as the message's title key.
            Message msg = createSimpleMsg(false, header);
            msg.setContent("\n{0}\n\n{1}\n\n\n\n\n{2}\n\n{3}\n\n",
                MessageBody.LocalizedMessage("MsgResult"), rollResult.ToString("DiceSide", true), 
                MessageBody.LocalizedMessage("MsgSuccessCondition"), conditions);
            msg.autoHideDelay = 3F;
            return msg;
        }

        // OTHERS
        public static Message createMsgRollAgain()
        {      
            Message msg = new MessageAuto("MsgRollAgain");
            msg.setContent("MsgRollAgainDescription");
            return msg;
        }

        public static Message createMsgVotingTimeOut()
        {
            Message msg = new MessageAuto("MsgVotingTimeout");
            msg.setContent("MsgVotingTimeoutDescription");
            return msg;
        }

        public static Message createMsgIgnoredObsticles(bool ignoreEnemy = true, bool ignoreFate = true)
        {
            // Both flags true select the combined key, enemy alone selects the enemy key, and
            // every other combination, including both false, selects the fate key.
            return new MessageAuto (ignoreEnemy && ignoreFate ? "MsgIgnoredObstacles" : ignoreEnemy ? "MsgIgnoredEnemyObstacles": "MsgIgnoredFateObstacles");
        }
    }


    // View
    [SerializeAll]
    public class MessageBody
    {
        /// <summary>
        /// Title, content and button labels are stored after localization, while _sfx holds a raw
        /// sound name.
        /// </summary>
        protected string _title;
        protected string _content;
        protected string _sfx;

        protected string _confirm;
        protected string _cancel;
        protected string _submit;

        /// <summary>
        /// Lets subclasses fill the fields themselves, as Message's body-copying constructor does.
        /// </summary>
        protected MessageBody () {}

        public MessageBody(string msqKey, params object[] msqArgs)
        {
            _title = LocalizedMessage(msqKey, msqArgs);
        }

        public string confirm 
        { 
            // The getter falls back to the localized CONFIRM text when nothing is set. The setter
            // stores the localized value of the key it receives; cancel and submit work the same
            // way.
            get { return string.IsNullOrEmpty(_confirm) ? LocalizedMessage("CONFIRM") : _confirm; }
            set { _confirm = LocalizedMessage(value);  }
        }

        public string cancel
        {
            get { return string.IsNullOrEmpty(_cancel) ? LocalizedMessage("CANCEL") : _cancel; }
            set { _cancel = LocalizedMessage(value); }
        }

        public string submit
        {
            get { return string.IsNullOrEmpty(_submit) ? LocalizedMessage("OK") : _submit; }
            set { _submit = LocalizedMessage(value); }
        }

        public string title { get { return _title; } }

        public string content { get { return _content; } }

        /// <summary>
        /// The die mode that render draws for DEFAULT messages.
        /// </summary>
        public DiceController.Mode contentDie { get; set; }

        /// <summary>
        /// When true, render hides the separator line.
        /// </summary>
        public bool cards { get; set; }

        public string sfx { get { return _sfx; } }

        public void setContent(string msqKey, params object[] msqArgs)
        {
            _content = LocalizedMessage(msqKey, msqArgs);
        }

        /// <summary>
        /// A null args array returns msg untouched. Any array, even the empty one that a params
        /// call without arguments creates, runs string.Format, which throws FormatException when
        /// the text holds braces that are not valid placeholders for the supplied arguments.
        /// </summary>
        protected static string FormatMessage(string msg, params object[] args)
        {
            return args == null ? msg : string.Format(msg, args);
        }

        public static string LocalizedMessage(string key, params object[] args)
        {
            // The key is translated through DynamicLocalization first, and the arguments are then
            // inserted into the translated text.
            return FormatMessage(DynamicLocalization.instance.Get(key), args);
        }

        public void setSfx(string sfx)
        {
            _sfx = sfx;
        }

        public bool isSfx()
        {
            return !string.IsNullOrEmpty(_sfx);
        }

        /// <summary>
        /// Each text can come as a *Key string, which the setters localize, or as an inline value
        /// parsed by CardFactory.parseLocalizedValue; the Key form wins when both are present. A
        /// null table or a missing title returns null, and a missing title also logs an error.
        /// Parts left out keep the defaults, such as the CONFIRM, CANCEL and OK labels.
        /// </summary>
        public static MessageBody create(Hashtable json)
        {
            if (json == null)
            {
                return null;
            }

            string title = null;
            object[] titleArgs = null;

            if (json["titleKey"] != null)
            {
                title = (string)json["titleKey"];
            }
            else if (json["title"] != null)
            {
                title = CardFactory.Get.parseLocalizedValue((Hashtable)json["title"]);
            }
            else
            {
                Debug.LogError("MessageBody json is missing: title or titleKey");
                return null;
            }
            
            // subHeaderArgs must hold an object[]; the explicit cast throws InvalidCastException
            // for any other type.
            if (json["subHeaderArgs"] != null)
            {
                titleArgs = (object[])json["subHeaderArgs"];
            }

            MessageBody body = new MessageBody(title, titleArgs);
            
            if (json["contentKey"] != null || json["content"] != null)
            {
                string content = null;
                object[] contentArgs = null;

                if (json["contentKey"] != null)
                {
                    content = (string)json["contentKey"];
                }
                else if (json["content"] != null)
                {
                    content = CardFactory.Get.parseLocalizedValue((Hashtable)json["content"]);
                }
                
                // contentArgs is cast the same way and then formatted into the content text.
                if (json["contentArgs"] != null)
                {
                    contentArgs = (object[])json["contentArgs"];
                }

                body.setContent(content, contentArgs);
            }
            
            if (json["confirmKey"] != null || json["confirm"] != null)
            {
                string confirm = null;
                
                if (json["confirmKey"] != null)
                {
                    confirm = (string)json["confirmKey"];
                }
                else if (json["confirm"] != null)
                {
                    confirm = CardFactory.Get.parseLocalizedValue((Hashtable)json["confirm"]);
                }

                body.confirm = confirm;
            }
            
            if (json["cancelKey"] != null || json["cancel"] != null)
            {
                string cancel = null;
                
                if (json["cancelKey"] != null)
                {
                    cancel = (string)json["cancelKey"];
                }
                else if (json["cancel"] != null)
                {
                    cancel = CardFactory.Get.parseLocalizedValue((Hashtable)json["cancel"]);
                }

                body.cancel = cancel;
            }

            if (json["submitKey"] != null || json["submit"] != null)
            {
                string submit = null;
                
                if (json["submitKey"] != null)
                {
                    submit = (string)json["submitKey"];
                }
                else if (json["submit"] != null)
                {
                    submit = CardFactory.Get.parseLocalizedValue((Hashtable)json["submit"]);
                }

                body.submit = submit;
            }
            
            // The sound name is stored as given, without localization.
            if (json["sfx"] != null)
            {
                body.setSfx((string)json["sfx"]);
            }

            return body;
        }
    }

    /// <summary>
    /// Adds a display kind and a closing behaviour to a body. AUTO messages get a timer in Dispatch
    /// and can be dismissed by an overlay click. MANUAL messages wait for ManualColapse, and ACTION
    /// messages also wait but additionally render an action panel.
    /// </summary>
    public abstract class Message : MessageBody
    {
        public enum ContentType
        {
            DEFAULT, GAME, GAME_END, PLAYER
        }

        public enum Type
        {
            AUTO, MANUAL, ACTION
        }

        /// <summary>
        /// onShow fires after the ShowMessage animation. onHide fires once after HideMessage and is
        /// then set back to null by colapse.
        /// </summary>
        public UIEventListener.VoidDelegate onShow;
        public UIEventListener.VoidDelegate onHide;
        /// <summary>
        /// Seconds before an auto message closes; 0 makes AutoColapse fall back to the component's
        /// autoHideDelay.
        /// </summary>
        public float autoHideDelay;
        protected ContentType _contentType;
        protected Type _type;

        /// <summary>
        /// Connects a dialog callback to this message; each subclass chooses whether that goes
        /// through onHide or through its action panel.
        /// </summary>
        public abstract void BindCallback(DialogCallbackCommand callback);

        public Message (Type type, string subHeaderMsqKey, params object[] subHeaderMsqArgs)
		: base (subHeaderMsqKey, subHeaderMsqArgs)
        {
            _type = type;
            // The content type is left at its default, DEFAULT, so render uses the title and
            // content labels unless a subclass changes it.
            autoHideDelay = 0;
        }

        /// <summary>
        /// Copies a prepared body. Reading submit, confirm and cancel through the getters turns
        /// unset labels into the localized defaults before they are stored.
        /// </summary>
        public Message (Type type, MessageBody body, ContentType contentType)
        {
            _type = type;
            _contentType = contentType;
            _content = body.content;
            contentDie = body.contentDie;
            _title = body.title;
            _sfx = body.sfx;

            _submit = body.submit;
            _confirm = body.confirm;
            _cancel = body.cancel;
            autoHideDelay = 0;
        }

        public Type type { get { return _type; } }

        public ContentType contentType { get { return _contentType; } }

        public bool isAuto { get { return _type == Type.AUTO; } }

        public bool isManual { get { return _type == Type.MANUAL; } }

        public bool isAction { get { return _type == Type.ACTION; } }
    }

    // GAME
    public class MessageGameState : Message
    {
        /// <summary>
        /// Game-state messages are AUTO, and their content type makes render route the title to
        /// turnMessage instead of the title label.
        /// </summary>
        public MessageGameState (ContentType cType, string subHeaderMsqKey = "", params object[] subHeaderMsqArgs)
		: base (Type.AUTO, subHeaderMsqKey, subHeaderMsqArgs)
        {
            _contentType = cType;
        }

        public override void BindCallback(DialogCallbackCommand callback)
        {
            // Assigning rather than adding replaces any handler already on onHide. The callback's
            // OnSubmit then runs when colapse finishes the hide animation.
            onHide = callback.OnSubmit;
        }
    }

    // AUTO
    public class MessageAuto : Message
    {
		public MessageAuto (string subHeaderMsqKey, params object[] subHeaderMsqArgs)
			: base (Type.AUTO, subHeaderMsqKey, subHeaderMsqArgs) {}

        public override void BindCallback(DialogCallbackCommand callback)
        {
            onHide = callback.OnSubmit;
        }
    }

    // MANUAL
    public class MessageManual : Message
    {
        public MessageManual (string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base (Type.MANUAL, subHeaderMsqKey, subHeaderMsqArgs) { }

        /// <summary>
        /// Nothing is bound, so closing reports nothing unless a caller adds to onHide, as
        /// ManualColapse does with onDone.
        /// </summary>
        public override void BindCallback(DialogCallbackCommand callback){}
    }

    /// <summary>
    /// Stays open like a manual message, but reports its close through onHide to the callback's
    /// OnSubmit, like the auto types.
    /// </summary>
    public class MessageManualAutoCallback : Message
    {
        public MessageManualAutoCallback(string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base(Type.MANUAL, subHeaderMsqKey, subHeaderMsqArgs) { }

        public override void BindCallback(DialogCallbackCommand callback)
        {
            onHide = callback.OnSubmit;
        }
    }

    // ACTIONS
    public abstract class MessageAction : Message
    {
        protected NotificationAction notificationAction;

        public MessageAction(string subHeaderMsqKey, params object[] subHeaderMsqArgs)
			: base (Type.ACTION, subHeaderMsqKey, subHeaderMsqArgs) {}

        /// <summary>
        /// Resolved through HUDController on each call, so every instance of a subclass uses the
        /// same panel object.
        /// </summary>
        public abstract NotificationAction GetNotificationAction();

        /// <summary>
        /// Subclasses that carry data override this to Init their panel first and then call the
        /// base Render, so the panel holds this message's data when it draws.
        /// </summary>
        public virtual void RenderAction()
        {
            GetNotificationAction().Render();
        }

		public override void BindCallback (DialogCallbackCommand callback)
        {
            // Button handling is delegated to the panel, which receives both the callback and this
            // message.
            GetNotificationAction().BindCallback(callback, this);
        }
    }

    public class MessageSubmit : MessageAction
    {
		public MessageSubmit (string subHeaderMsqKey, params object[] subHeaderMsqArgs)
			: base (subHeaderMsqKey, subHeaderMsqArgs) {}

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.submitPanel;
        }
    }

    public class MessageConfirm : MessageAction
    {
		public MessageConfirm (string subHeaderMsqKey, params object[] subHeaderMsqArgs)
			: base (subHeaderMsqKey, subHeaderMsqArgs) {}

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.confirmationPanel;
        }
    }

    public class MessageSelectLead : MessageAction
    {
        public MessageSelectLead (string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base (subHeaderMsqKey, subHeaderMsqArgs) {}

		public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.leadsPanel;
        }
    }

    public class MessageSelectEnemy : MessageAction
    {
        public MessageSelectEnemy(string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base(subHeaderMsqKey, subHeaderMsqArgs) { }

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.enemyPanel;
        }
    }

    public class MessageSelectResult : MessageAction
    {
        private List<GenericDiceSide> result;

        public MessageSelectResult(List<GenericDiceSide> result, string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base(subHeaderMsqKey, subHeaderMsqArgs) 
        {
            this.result = result;
        }

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.resultPanel;
        }

        public override void RenderAction()
        {
            ((NotificationActionResult)GetNotificationAction()).Init(result);
            base.RenderAction();
        }
    }

    public class MessageSelectCharacter : MessageAction
    {
        private List<Character> characters;

        public MessageSelectCharacter(List<Character> characters, string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base (subHeaderMsqKey, subHeaderMsqArgs)
        {
            this.characters = characters;
        }

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.charactersPanel;
        }

        public override void RenderAction()
        {
            ((NotificationActionCharacters)GetNotificationAction()).Init(characters);
            base.RenderAction();
        }
    }

    public class MessageSelectInvestigation : MessageAction
    {
        public MessageSelectInvestigation(string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base (subHeaderMsqKey, subHeaderMsqArgs) {}

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.investigationPanel;
        }
    }

    // Draw Card
    public class MessageDrawCard : MessageAction
    {
        /// <summary>
        /// Card back sprite names for the draw panel; the second is null when only one deck is
        /// involved.
        /// </summary>
        private string spriteName;
        private string spriteOtherName;

        public MessageDrawCard(string reverseImage, string reverseOtherImage, string subHeaderMsqKey, params object[] subHeaderMsqArgs): 
            base (subHeaderMsqKey, subHeaderMsqArgs)
        {
            spriteName =  reverseImage;
            spriteOtherName = reverseOtherImage;
        }

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.drawPanel;
        }

        public override void RenderAction()
        {
            ((NotificationActionDraw)GetNotificationAction()).Init(spriteName, spriteOtherName);
            base.RenderAction();
        }
    }

    public class MessageSelectDice : MessageAction
    {
        public MessageSelectDice(string subHeaderMsqKey, params object[] subHeaderMsqArgs)
            : base(subHeaderMsqKey, subHeaderMsqArgs) {}

        public override NotificationAction GetNotificationAction()
        {
            return HUDController.Get.notificationSystem.action.dicePanel;
        }
    }


    // NotificationSystem
    List<Message> messages = new List<Message>();
	/// <summary>
	/// The message on screen, or null when idle; isOpen, Dispatch, playSfx and the overlay click
	/// all test it.
	/// </summary>
	Message currentMessage;
    /// <summary>
    /// Default auto-close delay in seconds, used when a message's own autoHideDelay is 0 or less.
    /// </summary>
    public float autoHideDelay = 2;
    /// <summary>
    /// Messages whose hide animation is running, in the order colapse started them. Each animation
    /// callback dequeues exactly one, so onHide fires for the message that was actually closed even
    /// if currentMessage has changed since.
    /// </summary>
    Queue<Message> closeMessageQueue = new Queue<Message>();

    public UILabel title;
    public UILabel content;
    public NotificationActionPanel action;
    public UIDie die;
    public UITurnMessage turnMessage;
    public UITweenable panel;
    public SpringPosition view;
    public UIEventListener overlay;
    public UISprite line;
    /// <summary>
    /// Content, action panel and die start hidden, and render switches them on per message.
    /// </summary>
    void Start(){
        NGUITools.SetActive(content.gameObject, false);
        NGUITools.SetActive(action.gameObject, false);
        NGUITools.SetActive(die.gameObject, false);
        // The overlay closes only auto messages early, cancelling their pending timer first so
        // colapse does not run a second time.
        overlay.onClick = (go) =>
        {
            if (currentMessage != null && currentMessage.isAuto)
            {
                CancelInvoke("colapse");
                colapse();
            }
        };
    }

	public bool isOpen() { return currentMessage != null; }

    /// <summary>
    /// If a message is open, the new one replaces it and is redrawn in place without the show
    /// animation, the sound or onShow. The replaced message does not go through colapse here, so
    /// its onHide is not called, and an auto-close timer already scheduled keeps running. With
    /// nothing open, the message is published normally.
    /// </summary>
    public void PublishOrUpdate(Message message)
    {
        if (currentMessage != null)
        {
			currentMessage = message;
            render(currentMessage);
        }
        else
        {
            Publish(message);
        }
    }

    /// <summary>
    /// Null messages are ignored. With dispatch false, the message waits in the list until the next
    /// Dispatch call, so callers can queue several messages before any is shown.
    /// </summary>
    public void Publish(Message message, bool dispatch = true)
    {
        if (message == null)
        {
            return;
        }
        messages.Add(message);
        
        if (dispatch)
        {
            Dispatch();
        }
    }

    /// <summary>
    /// Appends the whole list in order; a null or empty list changes nothing.
    /// </summary>
    public void Publish(List<Message> messages, bool dispatch = true)
    {
        if (messages == null || messages.Count == 0)
        {
            return;
        }

        this.messages.AddRange(messages);

        if (dispatch)
        {
            Dispatch();
        }
    }

    /// <summary>
    /// DEFAULT messages show the die, the action panel, and the title and content labels. GAME and
    /// PLAYER messages clear the labels and give their title to turnMessage, while GAME_END matches
    /// no case and only clears.
    /// </summary>
    private void render(Message message)
    {
        bool isDefault = message.contentType == Message.ContentType.DEFAULT;
        // The action panel's visibility follows isAction for every content type, but it is only
        // rendered in the DEFAULT branch.
        NGUITools.SetActive(action.gameObject, message.isAction);
        if (!isDefault)
        {
            NGUITools.SetActive(die.gameObject, false);
            title.text = string.Empty;
            content.text = string.Empty;
            switch (message.contentType)
            {
                case Message.ContentType.PLAYER:
                    turnMessage.renderPlayerChange(GameStateController.Get.currentCharacter, message.title);
                    break;
                case Message.ContentType.GAME:
                    turnMessage.renderGameState(message.title);
                    break;
            }
        }
        else
        {
            // Receives contentDie even when none was set, in which case it holds the enum's
            // default value.
            die.Render(message.contentDie);
            if (message.isAction)
            {
                action.Render(message as MessageAction);
            }
            title.text = message.title;
            content.text = message.content;
        }

        // Visibility is set after the texts, so the content label shows only when it ended up with
        // text, and the separator line stays hidden when the cards flag is set.
        NGUITools.SetActive(content.gameObject, content.text.Length > 0);
        NGUITools.SetActive(turnMessage.gameObject, !isDefault);
        NGUITools.SetActive(title.gameObject, isDefault);
        NGUITools.SetActive(line.gameObject, isDefault && !message.cards);
        // Manual messages are placed 100 units forward along z, and all other types sit at the
        // origin.
        if (message.isManual)
        {            
            transform.localPosition = Vector3.forward * 100;
        }
        else
        {
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Shows the next pending message only when none is open, so extra calls have no effect. An
    /// auto message's close timer starts here, at the beginning of expand, not after the show
    /// animation.
    /// </summary>
    public void Dispatch()
    {
        if (currentMessage == null && messages.Count > 0)
        {
            currentMessage = messages[0];
            messages.RemoveAt(0);
            expand();

            if (currentMessage.isAuto)
            {
                AutoColapse();
            }
        }
    }

    public void AutoColapse()
    {
        // A positive per-message delay wins, and otherwise the component default applies; game
        // start closes after 2.5 s and most auto messages after 2 s. currentMessage must be
        // non-null.
        Invoke("colapse", currentMessage.autoHideDelay > 0 ? currentMessage.autoHideDelay : autoHideDelay);
    }

    /// <summary>
    /// Run by Invoke from expand; currentMessage is checked again because the message may have
    /// closed in the meantime.
    /// </summary>
    void playSfx()
    {
        if (currentMessage != null && currentMessage.isSfx())
        {
            MasterAudio.PlaySound(currentMessage.sfx);
        }
    }

    void expand()
    {
        // CancelInvoke without a name drops every pending Invoke on this component. That includes
        // a colapsePanel left from the previous message, so the panel is not collapsed just after
        // it reopens.
        CancelInvoke();
        panel.colapse();
        // The roll result panel is hidden and the hand is disabled while a message shows;
        // colapsePanel reverses both.
        if (RollDiceController.Get.isOpen)
        {
            RollDiceController.Get.rollResultPanel.colapse(false);
        }
		HandController.Get.SetEnabled (false, this, false);
        // Rendering waits until the panel's expand starts, so the content changes as it opens. The
        // handler removes itself so later expands are not affected.
        panel.onStart = delegate(bool isExpand)
        {
            if (isExpand)
            {
                panel.onStart = null;
                render(currentMessage);
            }
        };

        // When the expand finishes, ShowMessage plays and onShow runs on its completion, while the
        // sound is scheduled 0.15 s later on its own.
        panel.onFinished = delegate(bool isExpand)
        {
            if (isExpand)
            {
                panel.onFinished = null;                
                StartCoroutine(view.animation.PlayWithOptions("ShowMessage", delegate
                {
                    if (currentMessage != null && currentMessage.onShow != null)
                    {
                        currentMessage.onShow(null);
                    }
                }));
                Invoke("playSfx", 0.15F);
            }
        };
        panel.expand(false);
    }

    /// <summary>
    /// Invoked 0.5 s after colapse begins; collapses the panel, restores the roll result panel and
    /// re-enables the hand.
    /// </summary>
    void colapsePanel()
    {
        panel.colapse();
        if (RollDiceController.Get.isOpen)
        {
            RollDiceController.Get.rollResultPanel.expand(false);
        }
		HandController.Get.SetEnabled (true, this, false);
    }

    void colapse()
    {
        // The message is queued before the hide animation starts so that the completion callback
        // handles the right one.
        closeMessageQueue.Enqueue(currentMessage);
        StartCoroutine(view.animation.PlayWithOptions("HideMessage", delegate
        {
            // On completion the slot is cleared, onHide runs once and is nulled, and Dispatch
            // shows the next pending message.
            currentMessage = null;
            Message msg = closeMessageQueue.Dequeue ();
            if (msg != null && msg.onHide != null)
            {
                msg.onHide(null);
                msg.onHide = null;
            }
            Dispatch();
        }));
		Invoke("colapsePanel", 0.5F);
    }

    /// <summary>
    /// Closes the open message only when it is not auto. It cancels any colapse timer and appends
    /// onDone to onHide, so onDone runs after the hide animation. With nothing open, or with an
    /// auto message, onDone runs at once and the auto message is left to its timer.
    /// </summary>
    public void ManualColapse(Action onDone = null)
    {
        if (currentMessage != null && !currentMessage.isAuto)
        {
            CancelInvoke("colapse");
            currentMessage.onHide += delegate {
                if (onDone != null) 
				{
					onDone();
				}
			};
            colapse();
        }
        else if (onDone != null) 
		{
			onDone();
		}
    }

    /// <summary>
    /// Clears the pending messages first, so the Dispatch that follows the hide animation finds
    /// nothing to show.
    /// </summary>
    public void Reset(Action onDone = null)
    {
        messages.Clear();
        ManualColapse(onDone);
    }
}
