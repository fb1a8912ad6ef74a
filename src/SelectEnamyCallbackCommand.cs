/*
 * Resolves the enemies picked from a region's enemy draw: depending on the flags, each picked
 * enemy is moved in the given direction, removed with an activity entry, or fought.
 */
using System;
using UnityEngine;
class SelectEnamyCallbackCommand : DrawCardCallbackCommand
{
	private readonly bool remove;
	private Region region;
	private RegionDirection direction;
	private bool move;

	/// <summary>
	/// drawCardOnDone is false and OnDone is replaced, so none of the base draw, discard or setback
	/// handling applies.
	/// </summary>
	public SelectEnamyCallbackCommand (Command next = null, bool remove = false, Region region = null, bool move = false, RegionDirection direction = RegionDirection.NEIGHBOURS) : base(next, false, false, false,false)
	{
		this.remove = remove;
		this.region = region;
		this.direction = direction;
		this.move = move;
	}

	public override void OnDone ()
	{
		CardViewController.Get.onHide -= OnDone;
		// Each picked enemy wraps the chain built so far, so with several picks the last one's
		// command is outermost; move takes precedence over remove, and fighting is the default.
		foreach (var card in selectedCards) {
			if (move) {
				this.next = new CommandDelegateCommand (command => new HideCardViewCommand (new RegionMoveCurrentEnemyCommand (card as Enemy, null, direction, command)), this.next);
			} else if (remove) {
				this.next = new DelegateCommand(() => ActivityController.Get.Submit((card as Enemy).getActivityIcon(), String.Format(DynamicLocalization.instance.Get("ActivityRemovedEnemyFromRegion"),region.regionIcon)), this.next);
				this.next = new CommandDelegateCommand(command => new HideCardViewCommand(new KillCardCommand(card, command)), this.next);
			} else {
				this.next = new EnemyFightCommand(card as Enemy, this.next, true);
			}
		}
        this.isDone = true;
	}

}
