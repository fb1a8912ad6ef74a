/*
 * Removes an enemy of a given type from one of the regions around a base region that hold such
 * enemies. When such regions exist, it subscribes a RemoveEnemyCallBackCommand to the hand
 * controller's placing-finished event and activates the regions in ENEMY_REMOVE mode. The regions
 * are then selected by the player or by this code. The returned chain sets isPlaceInProgress, runs
 * the callback, clears the flag, switches action mode off and goes to next. With no region, next
 * comes back untouched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class RegionRemoveEnemyCommand : ModedCommand {

	int amount;
	string baseRegionName;
	RegionDirection direction;
	Card.Type type;
	bool separateRegions;
	bool isAll;
    /// <summary>
    /// When set, this holds the whole params table, and amount is recomputed from it at each
    /// execution.
    /// </summary>
    Hashtable variableAmount;

	List<Region> regionsOfInterest;

	public RegionRemoveEnemyCommand(Card.Type type, string baseRegion=null, RegionDirection direction = RegionDirection.THIS, int amount = 1, bool separateRegions=false, 
									bool isAll=false, Command next=null, Hashtable variableAmount=null) {
		this.type = type;
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.amount = amount;
		this.separateRegions = separateRegions;
		this.isAll = isAll;
		this.next = next;
        this.variableAmount = variableAmount;
	}

	Command executeInternal(bool isInteractive) {
        if(variableAmount!=null)
        {
            amount = ResourceSet.getAmount(variableAmount);
        }
		if (regionsOfInterest == null) {
			// isAreEnemy true keeps only regions holding enemies of type.
			regionsOfInterest = RegionPlaceEnemyCommand.getRegionOfIntrest (this.baseRegionName, this.direction, false, true, type);
		}
		if (regionsOfInterest.Count > 0) {
			HandController.Get.SetActionMode (true);
			next = new DelegateCommand (delegate() {
				HandController.Get.SetActionMode (false);
			}, next);
			// Prepended after the action-mode step, so the flag clears before action mode turns
			// off.
			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = false;
			}, next);

			var removeEnemyCallBackCommand = new RemoveEnemyCallBackCommand (regionsOfInterest, next);
			HandController.Get.onPlacingActionFinished += removeEnemyCallBackCommand.OnDone;
			next = removeEnemyCallBackCommand;

			Region.ActivateRegions (Region.PlaceMode.ENEMY_REMOVE, regionsOfInterest, 1);

			// when only one region found - we don't even display prompt in actioncard
			if (isInteractive && regionsOfInterest.Count > 1 &&!isAll) {
				HUDController.Get.renderPlaceEnemy (Region.PlaceMode.ENEMY_REMOVE);
				HUDController.Get.showPlaceEnemyMapInfo (this.amount, this.type, this.separateRegions, 0, Region.PlaceMode.ENEMY_REMOVE);
			} else {
				// With one region, or with isAll, every listed region is selected; other passive
				// runs let the current character's AI pick from the list.
				var selectedRegions = isInteractive || isAll ? regionsOfInterest : GameStateController.Get.currentCharacter.getAI ().placeEnemyInRegion (regionsOfInterest, 1);
				var copy = new List<Region> (selectedRegions);
				foreach (var region in copy) {
					region.Select(true);
				}
			}
			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = true;
			}, next);
		}
		return next;
	}

	override public Command executeInteractive() {                     
		return executeInternal (true);
	}
	override public Command executePassive() {
		return executeInternal (false);
	}

	/// <summary>
	/// Type defaults to Enemy. A non-enemy type is logged but kept, unlike in
	/// RegionPlaceEnemyCommand.create. Direction defaults to THIS.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		Hashtable parameters = (Hashtable)json ["params"];
		var base_region = (string)parameters ["region"];
		var amount = 1;
		if (parameters ["amount"] != null) {
			amount = (int)parameters ["amount"];
		}
		var type = Card.Type.Enemy;
		if (parameters ["type"] != null) {
			type = CardFactory.cardTypeParser((string)parameters ["type"]);
			if(!Card.isEnemy(type)) {
				Debug.LogError ("invalid monster card type for RegionPlaceEnemyCommand");
			}
		}
		var separateRegions = false;
		if (parameters ["separateRegions"] != null) {
			separateRegions = (bool)parameters ["separateRegions"];
		}
		RegionDirection? direction = null;
		if (parameters != null && parameters["direction"] != null) {
			direction = EnumUtils.Parse<RegionDirection> ((string)parameters ["direction"]);
		}
		var isAll = false;
		if (parameters ["all"] != null) {
			isAll = (bool)parameters ["all"];
		}

		if (!direction.HasValue) {
			direction = RegionDirection.THIS;
		}

		return new HideCardViewCommand (new RegionRemoveEnemyCommand (type, base_region, direction.Value, amount, separateRegions, isAll, success, 
            parameters["variable_amount"]!=null ? parameters : null));
	}
}
