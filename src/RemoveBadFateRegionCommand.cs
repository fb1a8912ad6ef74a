/*
 Takes amount bad fate discs from a region, the player who played this card
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class RemoveBadFateRegionCommand : Command {

	int amount;
	string baseRegionName;
	RegionDirection direction;
	bool isAll;
    Hashtable variableAmount;

	List<Region> regionsOfInterest;

	public RemoveBadFateRegionCommand(string baseRegion=null, RegionDirection direction=RegionDirection.THIS, int amount=1, bool isAll=false, Command next = null,
                                        Hashtable variableAmount=null) {
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.amount = amount;
		this.isAll = isAll;
		this.next = next;
        this.variableAmount = variableAmount;
	}

	/// <summary>
	/// Every step gets the full amount plus its own index current, in FATE_REMOVE mode.
	/// </summary>
	Command createPlaceCommand(int current, Command next = null) {
		return new PlaceBadFateCommand(regionsOfInterest, this.amount, current, next, Region.PlaceMode.FATE_REMOVE);
	}

	/// <summary>
	/// Run order of the returned chain: set isPlaceInProgress, the PlaceBadFateCommand steps if
	/// any, switch action mode off if it was turned on, clear the flag, then the original next.
	/// </summary>
	override public Command execute() {
        if(variableAmount!=null)
        {
            this.amount = ResourceSet.getAmount(variableAmount);
        }
		next = new DelegateCommand (delegate() {
			HandController.Get.isPlaceInProgress = false;
		}, next);

		this.regionsOfInterest = PlaceBadFateRegionCommand.getRegionOfIntrest (this.baseRegionName, this.direction, true);

		if (isAll) {
			this.amount = regionsOfInterest.Count;
		}
		// when cards say remove bad fate from THIS REGION & ALL neighbors, they often mean neighbors that have bad fate, not absolute number of neighbors in game map
		// that's why we need to do this
		var amount = Mathf.Min (this.amount, regionsOfInterest.Count);

		// The amount is first capped at the region count. When that covers every region,
		// Region.AutoPlaceBadFate clears them all at once without a prompt. Example: amount 3 over
		// two regions is capped to 2 and handled here, while amount 1 over three regions takes the
		// prompted path.
		if (regionsOfInterest.Count == amount) {
			Region.AutoPlaceBadFate(regionsOfInterest, false);
		}else{
			HandController.Get.SetActionMode (true);
			next = new DelegateCommand (delegate() {
				HandController.Get.SetActionMode (false);
			}, next);

			// Counting down while prepending makes the steps run with current 1 first.
			for(var i = amount; i>0; --i) {
				next = this.createPlaceCommand(i, this.next);
			}
		}
		next = new DelegateCommand (delegate() {
			HandController.Get.isPlaceInProgress = true;
		}, next);
		return next;
	}

	/// <summary>
	/// Parameters are parsed inside createFunc, which goes to CommandDelegateCommand together with
	/// success. The bad fate count used for clamping is therefore the one at the moment createFunc
	/// runs.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		Hashtable parameters = (Hashtable)json ["params"];
		string base_region = null;
		var all = false;
		var amount = 1;
        bool amountClampToBadFateOnAction = false;
		RegionDirection? direction = null;
        bool isReadVariableMode = false;

		CommandDelegate createFunc = delegate(Command command) {				
			if(parameters != null) {
				base_region = (string)parameters ["region"];                
                // variable_amount wins over amount. The whole params table is then passed on, and
                // amount is recomputed in execute.
                if(parameters["variable_amount"]!= null){
                    isReadVariableMode = true;
                }else if(parameters["amount"] != null) {
					amount = (int)parameters ["amount"];
				}
				if(amount == 0) {
					amount = 1;
				}
				if (parameters != null && parameters["direction"] != null) {
					direction = EnumUtils.Parse<RegionDirection> ((string)parameters ["direction"]);
				}
				if(parameters["all"] != null) {
					all = (bool)parameters ["all"];
				}
                if(parameters["clamp_to_bad_fate_on_action"] != null) {
                    amountClampToBadFateOnAction = (bool)parameters["clamp_to_bad_fate_on_action"];
                }   
                // The clamp follows the zero check, so a character with no bad fate gets amount 0.
                // Example: amount 3 with a bad fate number of 1 gives 1.
                if(amountClampToBadFateOnAction){
                    amount=Mathf.Min(amount,GameStateController.Get.currentCharacter.characterActions.getBadFateNumber());
                }             
			}
			if(!direction.HasValue) {
				direction = RegionDirection.THIS;
			}
			
			return new HideCardViewCommand (new RemoveBadFateRegionCommand(base_region, direction.Value, amount, all, command,
                                                                isReadVariableMode ? parameters : null));
		};

		return new CommandDelegateCommand (createFunc, success);
	}
}
