/*
 * Moves enemies from a shared stack into regions. When both the stack and the region list are
 * non-empty, it subscribes a PlacingEnemyCallBackCommand to the hand controller's placing-finished
 * event and activates the regions for enemy placement. It then returns that callback, which leads
 * on to next. Regions are chosen by the player through the HUD or selected at once here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class PlaceEnemyCommand : ModedCommand {

	int amount;
	Card.Type type;
	bool separateRegions;
	/// <summary>
	/// Index of this placement in a series, shown by the HUD; RegionPlaceEnemyCommand's loop makes
	/// three placements run as 1, 2, 3.
	/// </summary>
	int current;
	bool isAll;

	Stack<Enemy> enemies;
	List<Region> regionsOfInterest;

	public PlaceEnemyCommand(Stack<Enemy> enemies, List<Region> regionsOfInterest, Card.Type type, int amount=1, bool separateRegions=false, int current = 0, bool isAll=false, Command next=null) {
		this.type = type;
		this.enemies = enemies;
		this.regionsOfInterest = regionsOfInterest;
		this.amount = amount;
		this.separateRegions = separateRegions;
		this.current = current;
		this.next = next;
		this.isAll = isAll;
	}

	Command executeInternal(bool isInteractive) {

		if (this.enemies.Count > 0 && this.regionsOfInterest.Count > 0)
        {
			PlacingEnemyCallBackCommand callback = new PlacingEnemyCallBackCommand(this.enemies, this.regionsOfInterest, next);
			HandController.Get.onPlacingActionFinished += callback.OnDone;			
			Region.ActivateRegions(Region.PlaceMode.ENEMY, this.regionsOfInterest, 1);

			// when only one region found - we don't even display prompt in actioncard
			if (isInteractive && this.regionsOfInterest.Count>1 &&!isAll) {
				HUDController.Get.renderPlaceEnemy(Region.PlaceMode.ENEMY);
				HUDController.Get.showPlaceEnemyMapInfo(this.amount, this.type, this.separateRegions, this.current, Region.PlaceMode.ENEMY);
			} else {
                // Interactive runs with a single region, or isAll, select every listed region;
                // other passive runs let the current character's AI pick from the list.
                var selectedRegions = isInteractive || isAll ? this.regionsOfInterest : GameStateController.Get.currentCharacter.getAI().placeEnemyInRegion(this.regionsOfInterest, 1);
                var copy = new List<Region> (selectedRegions);
                foreach (var region in copy) {
                    region.Select (true);
                }
			}
			return callback;
		} else {
			// An empty enemy stack passes on to next without a log; only an empty region list is
			// reported.
			if (this.regionsOfInterest.Count == 0) {
				Debug.LogError("invalid region to place enemy");
			}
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
