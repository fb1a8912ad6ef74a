/*
 * Replaces enemies of one type with enemies of another type in regions found from a base region
 * and direction. create reads a JSON params table, defaulting amount to 1 and direction to THIS,
 * and wraps the command in a HideCardViewCommand. On execution the candidates are the regions
 * holding enemies of the remove type; they are activated in ENEMY_REMOVE mode, and then either the
 * HUD prompts the player or regions are selected directly. A ReplaceEnemyCallBackCommand, built
 * with the rest of the chain and subscribed to the hand's placing-finished event, is returned as
 * the next command.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class RegionReplaceEnemyCommand : ModedCommand {

	int amount;
	string baseRegionName;
	RegionDirection direction;
    Card.Type removeType;
	Card.Type placeType;
	bool separateRegions;
	bool isAll;
    Hashtable variableAmount;

	List<Region> regionsOfInterest;

	public RegionReplaceEnemyCommand(Card.Type removeType, Card.Type placeType, string baseRegion=null, RegionDirection direction = RegionDirection.THIS, int amount = 1, bool separateRegions=false, 
									bool isAll=false, Command next=null, Hashtable variableAmount=null) {
		this.removeType = removeType;
        this.placeType = placeType;
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.amount = amount;
		this.separateRegions = separateRegions;
		this.isAll = isAll;
		this.next = next;
        this.variableAmount = variableAmount;
	}

	/// <summary>
	/// The candidate list is kept in a field, so a later execution of the same instance reuses the
	/// regions found the first time.
	/// </summary>
	Command executeInternal(bool isInteractive) {
        // A variable amount is resolved from the params table on every run, but all still
        // overrides it below.
        if(variableAmount!=null)
        {
            amount = ResourceSet.getAmount(variableAmount);
        }
		if (regionsOfInterest == null) {
			regionsOfInterest = RegionPlaceEnemyCommand.getRegionOfIntrest (this.baseRegionName, this.direction, false, true, removeType);
		}
		// All replaces one enemy in every candidate region.
		if (isAll) {
			separateRegions = true;
			amount = regionsOfInterest.Count;
		}
		
		if (regionsOfInterest.Count > 0) {
			HandController.Get.SetActionMode (true);
			// Prepended before the callback is built, so action mode is turned off only when the
			// chain continues past the callback.
			next = new DelegateCommand (delegate() {
				HandController.Get.SetActionMode (false);
			}, next);

			var replaceEnemyCallBackCommand = new ReplaceEnemyCallBackCommand (regionsOfInterest, next, removeType, placeType);
			// Subscribed before regions are activated and selected below, so the callback is
			// already listening when placing finishes.
			HandController.Get.onPlacingActionFinished += replaceEnemyCallBackCommand.OnDone;

			// An interactive single choice activates one region; otherwise up to amount regions,
			// capped at the candidate count. Example: amount 5 with 2 regions activates 2.
			Region.ActivateRegions (Region.PlaceMode.ENEMY_REMOVE, regionsOfInterest, isInteractive && !isAll ? 1 : UnityEngine.Mathf.Min(amount, regionsOfInterest.Count));

			// when only one region found - we don't even display prompt in actioncard
			if (isInteractive && regionsOfInterest.Count > 1 && !isAll) {
				HUDController.Get.renderPlaceEnemy (Region.PlaceMode.ENEMY_REMOVE);
				HUDController.Get.showPlaceEnemyMapInfo (this.amount, this.removeType, this.separateRegions, 0, Region.PlaceMode.ENEMY_REMOVE);
			} else {
				// Passive play asks the AI for as many regions as the capped amount.
				var selectedRegions = isInteractive || isAll ? regionsOfInterest : GameStateController.Get.currentCharacter.getAI ().placeEnemyInRegion (regionsOfInterest, UnityEngine.Mathf.Min(amount, regionsOfInterest.Count));
				var copy = new List<Region> (selectedRegions);
				foreach (var region in copy) {
					region.Select(true);
				}
			}

			// The callback is returned without a chain-built in-progress flag or later reset;
			// continuation comes from the callback's next.
			return replaceEnemyCallBackCommand;
		}
		// With no candidate regions nothing is activated and action mode is never entered; the
		// chain goes straight to next.
		return next;
	}

	override public Command executeInteractive() {                     
		return executeInternal (true);
	}
	override public Command executePassive() {
		return executeInternal (false);
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		Hashtable parameters = (Hashtable)json ["params"];
		var base_region = (string)parameters ["region"];
		var amount = 1;
		if (parameters ["amount"] != null) {
			amount = (int)parameters ["amount"];
		}

		var removeType = Card.Type.Unknown;
        // Unlike amount, both types have no default; a non-enemy type is only logged and is still
        // passed to the command.
        removeType = CardFactory.cardTypeParser((string)parameters ["removeType"]);
        if(!Card.isEnemy(removeType)) {
            Debug.LogError ("invalid monster card type for RegionPlaceEnemyCommand");
        }

        var placeType = Card.Type.Unknown;
        placeType = CardFactory.cardTypeParser((string)parameters ["replaceType"]);
        if(!Card.isEnemy(placeType)) {
            Debug.LogError ("invalid monster card type for RegionPlaceEnemyCommand");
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

		// When variable_amount is present the whole params table is passed on, so the amount is
		// read at execution time.
		return new HideCardViewCommand (new RegionReplaceEnemyCommand (removeType, placeType, base_region, direction.Value, amount, separateRegions, isAll, success, parameters["variable_amount"]!=null ? parameters : null));
	}
}
