/*
 Takes one bad fate disc from a region, the player who played this card, choses a neighboring region to place a bad fate disc on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class MoveBadFateRegionCommand : Command {

	RegionDirection direction;
	string baseRegionName;
	List<Region> regionsOfInterest;

	public MoveBadFateRegionCommand(string baseRegion=null, RegionDirection direction=RegionDirection.THIS, Command next = null) {		
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.next = next;
	}

	/// <summary>
	/// Builds the chain back to front, since each DelegateCommand wraps the previous next. Run
	/// order: set isPlaceInProgress, place one disc with PlaceBadFateCommand in FATE mode, switch
	/// action mode off, clear isPlaceInProgress, then the original next.
	/// </summary>
	override public Command execute() {
		var regionsWithoutFate = Region.GetRegionsWithFlag(false);

		var baseRegion = RegionPlaceEnemyCommand.getBaseRegion (this.baseRegionName);

		// Nothing is queued unless the base region holds a disc and
		// Region.GetRegionsWithFlag(false) returns a non-empty list; otherwise next comes back as
		// it was.
		if (regionsWithoutFate.Count > 0 && baseRegion.isFate) {

			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = false;
			}, next);

			var regionsOfIntrest = PlaceBadFateRegionCommand.getRegionOfIntrest (baseRegion, this.direction);
			if(regionsOfIntrest.Count==0) {
				// using base region only, but no bad fate is present, no action then
				Debug.LogError("invalid region to place bad fate");
			}else{
				// The disc leaves the base region and action mode turns on while the chain is
				// built, before any target is chosen.
				baseRegion.isFate=false;
				HandController.Get.SetActionMode (true);
				next = new DelegateCommand (delegate() {
					HandController.Get.SetActionMode (false);
				}, next);

				next = new PlaceBadFateCommand (regionsOfIntrest, 1, 0, next, Region.PlaceMode.FATE);			
			}

			next = new DelegateCommand (delegate() {
				HandController.Get.isPlaceInProgress = true;
			}, next);
		}
		return next;
	}

	/// <summary>
	/// A missing params table or direction gives NEIGHBOURS, and the result continues to success.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		RegionDirection? direction = null;
		string base_region = null;
		if (json ["params"] != null) {
			var parameters = (Hashtable)json ["params"];
			base_region = (string)parameters ["region"];
			if (parameters != null && parameters["direction"] != null) {
				direction = EnumUtils.Parse<RegionDirection> ((string)parameters ["direction"]);
			}
		}
		if (!direction.HasValue) {
			direction = RegionDirection.NEIGHBOURS;
		}

		return new HideCardViewCommand (new MoveBadFateRegionCommand (base_region, direction.Value, success));
	}

}
