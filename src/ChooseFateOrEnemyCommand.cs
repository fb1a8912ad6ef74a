/*
 * Resolves a character's region that holds enemies, a bad fate marker, or both. It builds one
 * candidate command per side, each shaped by the move and remove flags, and continues with
 * whichever exists. When both exist, a person picks through a two-option notification and the AI
 * picks through makeDecision. A single enemy is acted on directly, while several are drawn from
 * the region's enemy deck so SelectEnamyCallbackCommand can resolve the chosen one. The JSON
 * factory looks the region up only at run time and skips the whole choice when the region has
 * neither.
 */
using UnityEngine;
using System.Collections;
class ChooseFateOrEnemyCommand : ModedCommand
{
	private readonly Region region;
	private readonly bool ignoreEnemy;
	private readonly bool ignoreFate;
	private readonly bool remove;
	private readonly bool move;
	private RegionDirection direction;
	public ChooseFateOrEnemyCommand(Region region, Command next, bool remove=false, bool move=false, bool ignoreFate=false, bool ignoreEnemy=false, RegionDirection direction = RegionDirection.NEIGHBOURS) {
		this.next = next;
		this.region = region;
		this.ignoreFate = ignoreFate;
		this.ignoreEnemy = ignoreEnemy;
		this.remove = remove;
		this.move = move;
		this.direction = direction;
	}
	/// <summary>
	/// Overwrites next with the chosen branch; both candidates were built with the earlier next as
	/// their continuation, so the choice still ends there. Returns null when neither side applies,
	/// for example when ignoreFate is true and the region has no enemies.
	/// </summary>
	public Command execute(bool isInteractive) {
		var enemyCommand = getEnemyCommand();
		var badFateCommand = getBadFateCommand();
		if (enemyCommand != null && badFateCommand != null) {
			if (isInteractive) {
				this.next = new NotificationCommand(
					move ? NotificationSystem.MessageFactory.createMsgRegionMoveBadFateOrEnemy(region)
						: remove ? NotificationSystem.MessageFactory.createMsgRegionRemoveBadFateOrEnemy(region)
						: NotificationSystem.MessageFactory.createMsgRegionDrawBadFateCardOrFightEnemy(region),
					badFateCommand, null, enemyCommand);
			} else {
				var ai = GameStateController.Get.currentCharacter.getAI();
				this.next = ai.makeDecision(enemyCommand, badFateCommand);
			}
		} else if (enemyCommand != null) {
			this.next = enemyCommand;
		} else if (badFateCommand != null) {
			this.next = badFateCommand;
		} else {
			this.next = null;
		}
		return next;
	}
	private Command getBadFateCommand() {
		Command command = move
			? (Command)new MoveBadFateRegionCommand(null, direction, next)
			: remove
			? (Command)new ExecuteRemoveBadFateRegionCommand(next, region)
			: (Command)new BadFateCommand(next, region);
		// The command is built before the check, so a region without a fate marker, or with
		// ignoreFate set, yields null.
		return (region.isFate && !ignoreFate) ? command : null;
	}
	private Command getEnemyCommand() {
		if (region.areEnemies && !ignoreEnemy) {
			// A lone enemy is taken from the top of the region's enemy deck; for move and remove
			// the action is wrapped in CommandDelegateCommand, which supplies the continuation
			// when it runs.
			if (region.EnemyCount == 1) {
				var enemy = region.enemies.enemyDeck.GetTop() as Enemy;
				if (move) {
					return new CommandDelegateCommand(command => new RegionMoveCurrentEnemyCommand(enemy, null, direction, command), next);
				} else if (remove) {
					return new CommandDelegateCommand(command => new KillCardCommand(enemy, new DelegateCommand(() => {
						ActivityController.Get.Submit(enemy.getActivityIcon(), string.Format(DynamicLocalization.instance.Get("ActivityRemovedEnemyFromRegion"), region.regionIcon));
					}, command)), next);
				} else {
					return new EnemyCommand(enemy, next);
				}
			} else {
				// With several enemies every card of the region deck is drawn, and the replaced
				// callback decides what happens to the picked ones.
				var drawCommand = new DrawCardStartCommand(region.enemies.enemyDeck, region.enemies.enemyDeck.GetCount(), null, null, true, false, false, false, false, null);
				drawCommand.setCallBack(new SelectEnamyCallbackCommand(next, remove, region, move, direction));
				return drawCommand;
			}
		}
		return null;
	}
	public override Command executeInteractive() {
		return execute(true);
	}
	public override Command executePassive() {
		return execute(false);
	}
	/// <summary>
	/// Each params key is optional and keeps its default when absent; a missing direction falls
	/// back to NEIGHBOURS.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		var parameters = (Hashtable)json["params"];
		string characterName = null;
		var ignoreEnemy = false;
		var ignoreFate = false;
		bool remove = false;
		bool move = false;
		RegionDirection? direction = null;
		if (parameters != null) {
			if (parameters["character"] != null) {
				characterName = (string)parameters["character"];
			}
			if (parameters["ignoreEnemy"] != null) {
				ignoreEnemy = (bool)parameters["ignoreEnemy"];
			}
			if (parameters["ignoreFate"] != null) {
				ignoreFate = (bool)parameters["ignoreFate"];
			}
			if (parameters["remove"] != null) {
				remove = (bool)parameters["remove"];
			}
			if (parameters["move"] != null) {
				move = (bool)parameters["move"];
			}
			if (parameters["direction"] != null) {
				direction = EnumUtils.Parse<RegionDirection>((string)parameters["direction"]);
			}
		}
		if (direction == null) {
			direction = RegionDirection.NEIGHBOURS;
		}
		// The character and region are resolved only when this runs, so the region is wherever the
		// character stands at that moment.
		return new CommandDelegateCommand(command => {
			var character = GameStateController.Get.GetCharacter(characterName);
			var region = character.location.region;
			if (region.areEnemies || region.isFate) {
				return new ChooseFateOrEnemyCommand(region, command, remove, move, ignoreFate, ignoreEnemy, (RegionDirection)direction);
			} else {
				return command;
			}
		}, success);
	}
}
