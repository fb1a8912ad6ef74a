/*
 * Starts a fight with an enemy card and waits for it to finish. EnemyCommand may wrap the fight in
 * a confirmation dialog for big enemies. EnemyFightCommand chains a card-view hide, a delegate
 * that shows the enemy, and an EnemyFightCallbackCommand. When the player selects the card, or in
 * passive mode when the view hides, OnDone replaces the callback's next with the enemy's draw and
 * use commands and sets isDone.
 */
using System;
using UnityEngine;

internal class EnemyCommand : Command
{
	private Enemy enemy;
	private static bool isBigConfirm = false;

	public EnemyCommand(Enemy monster, Command next) : base()
	{
		this.next = next;
		this.enemy = monster;
	}

	public override Command execute()
	{
		Command command = new EnemyFightCommand(enemy, next);
		if (isBigConfirm && enemy.isBig())
			return new ConfirmationDialogCommand(command, next, NotificationSystem.MessageFactory.createMsgBodyFightBigEnemyConfirm());
		return command;
	}
}

internal class EnemyFightCommand : ModedCommand
{
	private Enemy enemy;

	private bool skipShowIfReveal;

	public EnemyFightCommand(Enemy enemy, Command next = null, bool skipShowIfReveal = false) : base()
	{
		this.next = next;
		this.enemy = enemy;
		this.skipShowIfReveal = skipShowIfReveal;
	}

	private Command executeInternal(bool isInteractive)
	{
		EnemyFightCallbackCommand fightCallback = new EnemyFightCallbackCommand(enemy, next);
		// The original next is carried by fightCallback, which follows the show step and is where
		// the chain waits.
		next = new HideCardViewCommand(new DelegateCommand(delegate()
		{
			bool alreadyShown = false;
			if (isInteractive)
			{
				UICardBase enemyView = enemy.Instatiate();
				// A revealed enemy with skipShowIfReveal completes the callback at once, and the
				// card is not shown again.
				if (enemy.isRevealed && skipShowIfReveal)
				{
					fightCallback.OnDone();
					alreadyShown = true;
				}
				else
				{
					enemyView.onCardSelected = (cardView) => 
					{
						fightCallback.OnDone();
						return true;
					};
				}
			}
			else
			{
				// Without interaction, the fight resolves when the card view hides; OnDone
				// unsubscribes itself so it fires once.
				CardViewController.Get.onHide += fightCallback.OnDone;
			}
			enemy.isRevealed = true;
			enemy.autoAttack = false;

			HUDController.Get.renderFightEnemy();

            if (!alreadyShown)
                CardViewController.Get.Show(enemy, UICardBase.Action.Draw, UICardBase.Position.Any, isInteractive ? UICardBase.State.SELECT_SIMPLE : UICardBase.State.VIEW_AUTO);

            ActivityController.Get.SubmitCardAndBrodcast(enemy.id, enemy.getActivityIcon(), "ActivityBattlesEnemy", false, enemy.description.title);
		}, fightCallback));

		return next;
	}

	public override Command executeInteractive()
	{
		return executeInternal(true);
	}

    public override Command executePassive()
    {
		return executeInternal(false);
    }
}

internal class EnemyFightCallbackCommand : CallbackCommand
{
	private Enemy enemy;

    public EnemyFightCallbackCommand(Enemy enemy, Command next = null) : base()
	{
		this.next = next;
		this.enemy = enemy;
	}

	private Command GetCommand(Command command)
	{
		// The draw command wraps the use command, so the draw task runs first; with
		// ignoreBeforeRoll it is left out.
		command = enemy.createUseCommand(command);
		if (enemy.drawTask != null && !GameStateController.Get.currentCharacter.ignoreBeforeRoll)
			command = enemy.createDrawCommand(command);
		return command;
	}

	public void OnDone()
	{
		CardViewController.Get.onHide -= OnDone;

		// Before-action enemies first hide the view and dispatch EnemyFight triggers; their draw
		// and use commands are built afterwards on the continuation the trigger command passes in.
		if (enemy.isBeforeAction())
			next = new HideCardViewCommand(new CommandDelegateCommand((command) => 
			{
                return new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.EnemyFight, new CommandDelegateCommand((nextCommand) => 
                {
                    return GetCommand(nextCommand);
                }, command), false);
			}, next));
		else
			next = GetCommand(next);

		isDone = true;
	}
}
