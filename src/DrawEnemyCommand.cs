/*
 * Draws up to amount enemy cards from the deck of the given type, marks each with the reveal and
 * auto-attack flags, and pushes it onto a stack shared with the command that later places them.
 * When isShow is set and cards were drawn, a card-view step is put ahead of next. The view is
 * shown there, and a callback subscribed to the view's onHide carries the chain on to the original
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class DrawEnemyCommand : ModedCommand {

	int amount;
	bool isAttack;
	bool isShow;
    bool isReveal;

	Stack<Enemy> enemies;
	UIDeck deck;

	public DrawEnemyCommand(Stack<Enemy> enemies, Card.Type type, int amount=1, bool isAttack=false, bool isShow=false, bool isReveal=false, Command next=null) {
		this.enemies = enemies;
		this.amount = amount;
		this.isShow = isShow;
		this.isAttack = isAttack;
		this.next = next;
        this.isReveal = isReveal;
		this.deck = GameStateController.Get.GetDeck (type);
	}

	Command executeInternal(bool isInteractive) {

		// Shown draws go through the UI deck and hidden ones through its model. The loop and the
		// check below use the returned count, which can be 0.
		var cards = isShow ? this.deck.GetTop(amount) : this.deck.GetModel().GetTop(amount);
		for(int i = 0; i < cards.Count; i++) {
			var enemy = cards[i] as Enemy;
			enemy.isRevealed = this.isReveal;
			enemy.autoAttack = this.isAttack;
			this.enemies.Push(enemy);
		}

		if(cards.Count > 0 && isShow) {
			var callback = new DelegateCallbackCommand(null, next);
			next = new HideCardViewCommand(new DelegateCommand(delegate () {
				HUDController.Get.renderEnemyPreview(true, delegate() { CardViewController.Get.Hide(); });
				CardViewController.Get.onHide += callback.OnDone;
				CardViewController.Get.Show(cards, UICardBase.Action.Draw, UICardBase.Position.Any, 
					isInteractive ? UICardBase.State.VIEW : UICardBase.State.VIEW_AUTO, Card.Type.Unknown, false);                
			}, callback));
		}
		return next;
	}

	override public Command executeInteractive() {         
		return executeInternal (true);
	}
	override public Command executePassive() {
		return executeInternal (false);
	}
}
