/*
 * Moves the card currently being played, cast to Enemy, into a region around a base region.
 * execute pushes that card onto this instance's stack. When regions exist, it returns a chain that
 * sets isPlaceInProgress, runs PlaceEnemyCommand on that stack, then clears the flag and action
 * mode before next. The constructor taking an enemy first pushes it onto the currently played task
 * and puts a TerminateCommand in front of next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class RegionMoveCurrentEnemyCommand : Command {
	
	RegionDirection direction;
	string baseRegionName;

	List<Region> regionsOfInterest;

	Stack<Enemy> enemies = new Stack<Enemy>();

	public RegionMoveCurrentEnemyCommand(string baseRegion=null, RegionDirection direction=RegionDirection.THIS, Command next = null) {		
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.next = next;
	}

	public RegionMoveCurrentEnemyCommand(Enemy enemy, string baseRegion=null, RegionDirection direction=RegionDirection.THIS, Command next = null) {		
		GameStateController.Get.currentlyPlayedTask.Push (enemy);
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.next = new TerminateCommand(next);
	}

	override public Command execute() {

		var current = GameStateController.Get.currentlyPlayedTask.CurrentCard();
		this.enemies.Push(current as Enemy);

		this.regionsOfInterest = RegionPlaceEnemyCommand.getRegionOfIntrest (this.baseRegionName, this.direction);
		if(this.regionsOfInterest.Count==0) {
			Debug.LogError("invalid region to place enemy");
		}else{
			// Action mode turns on while the chain is built; the DelegateCommand that runs after
			// placement turns it off.
			HandController.Get.SetActionMode (true);
			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = false;
				HandController.Get.SetActionMode (false);
			}, next);
			// amount is the stack size, 1 after the single push above.
			next = new PlaceEnemyCommand(this.enemies, this.regionsOfInterest, current.type, enemies.Count, false, 0, false, next);

			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = true;
			}, next);
		}
		return next;
	}

	/// <summary>
	/// A missing direction gives NEIGHBOURS; the result is wrapped in HideCardViewCommand and
	/// continues to success.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		Hashtable parameters = (Hashtable)json ["params"];
		var base_region = (string)parameters ["region"];
		
		RegionDirection? direction = null;
		if (parameters != null && parameters["direction"] != null) {
			direction = EnumUtils.Parse<RegionDirection> ((string)parameters ["direction"]);
		}
		if (!direction.HasValue) {
			direction = RegionDirection.NEIGHBOURS;
		}

		return new HideCardViewCommand (new RegionMoveCurrentEnemyCommand (base_region, direction.Value, success));
	}

}
