/*
 * Draws enemy cards and places them into regions chosen around a base region. executeInternal
 * works out the regions and builds its chain back to front. The chain sets isPlaceInProgress, runs
 * one or more DrawEnemyCommand and PlaceEnemyCommand pairs sharing the enemies stack, switches
 * action mode off and clears the flag before next. The static getRegionOfIntrest and getBaseRegion
 * serve the other region commands too. When no valid enemy type is given, create lets a
 * SelectEnemyCommand choose among the small, medium and big decks that still hold cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

class RegionPlaceEnemyCommand : ModedCommand {

	int amount;
	string baseRegionName;
	RegionDirection direction;
	Card.Type type;
	bool isAttack;
	bool isShow;
	bool separateRegions;

	bool isAll;
	bool isReveal;
	bool isNoEnemy;

	/// <summary>
	/// Each DrawEnemyCommand pushes onto this stack, and the PlaceEnemyCommand after it is handed
	/// the same stack.
	/// </summary>
	Stack<Enemy> enemies = new Stack<Enemy>();
	List<Region> regionsOfInterest;
	/// <summary>
	/// When set, amount is recomputed from it by ResourceSet.getAmount at each execution.
	/// </summary>
	object variableAmount;

	public RegionPlaceEnemyCommand(Card.Type type, string baseRegion=null, RegionDirection direction = RegionDirection.THIS, int amount = 1, bool isAttack = false, bool isShow = false, bool isReveal=false,
									bool separateRegions=false, bool isAll=false, bool isNoEnemy=false, Command next=null, object variableAmount=null) {
		this.type = type;
		this.baseRegionName = baseRegion;
		this.direction = direction;
		this.amount = amount;
		this.isShow = isShow;
		this.isAttack = isAttack;
		this.separateRegions = separateRegions;
		this.isAll = isAll;
		this.next = next;
		this.isReveal = isReveal;
		this.isNoEnemy = isNoEnemy;
        this.variableAmount = variableAmount;
	}

	/// <summary>
	/// Preset regions plus isAll mean one enemy per given region; amount stays 0 until
	/// executeInternal sets it to the region count.
	/// </summary>
	public RegionPlaceEnemyCommand(Card.Type type, List<Region> regions, Command next) {

		this.type = type;
		this.regionsOfInterest = regions;
		this.isAll = true;

		this.next = next;
	}

	/// <summary>
	/// direction is tested as bit flags, except ANY, which takes every region. Example: NEIGHBOURS
	/// and THIS with neighbours A and B give [A, B, base]. When both filters are set, isNoEnemy
	/// wins.
	/// </summary>
	public static List<Region> getRegionOfIntrest (Region baseRegion, RegionDirection direction, bool isNoEnemy=false, bool isAreEnemy=false, Card.Type type=Card.Type.Enemy) {
		var regions = new List<Region> ();
		if (direction == RegionDirection.ANY) {
			regions = Region.GetAllRegions ();
		} else {
			if ((direction & RegionDirection.NEIGHBOURS)!=0 && baseRegion.neighbor != null && baseRegion.neighbor.Count > 0) {
				regions.AddRange (baseRegion.neighbor);
			}
			if ((direction & RegionDirection.THIS) != 0) {
				regions.Add (baseRegion);
			}
		}
		if (isNoEnemy) {
			return regions.FindAll (delegate(Region region) {
				return region.areEnemies == false;
			});
		} else if (isAreEnemy) {
			return regions.FindAll (delegate(Region region) {
				return region.areEnemiesOfType(type);
			});
		} else {
			return regions;
		}
	}
	public static List<Region> getRegionOfIntrest (string baseRegionName, RegionDirection direction, bool isNoEnemy=false, bool isAreEnemy=false, Card.Type type=Card.Type.Enemy) {
		return RegionPlaceEnemyCommand.getRegionOfIntrest (RegionPlaceEnemyCommand.getBaseRegion (baseRegionName), direction, isNoEnemy, isAreEnemy, type);
	}

	/// <summary>
	/// A null or empty name means the current character's region. An unknown name is retried as a
	/// character name, and that character's region is used. If neither gives a region, null is
	/// returned after a log.
	/// </summary>
	public static Region getBaseRegion(string baseRegionName) {
		var baseRegion = String.IsNullOrEmpty (baseRegionName) ? GameStateController.Get.currentCharacter.location.region : Region.GetRegionByName (baseRegionName);
		if(baseRegion == null) {
			var character = GameStateController.Get.GetCharacter(baseRegionName);
			baseRegion = character.location.region;
		}
		if (baseRegion == null) {
			Debug.LogError ("invalid base region: " + baseRegionName);
		}
		return baseRegion;
	}

	/// <summary>
	/// Prepends a draw step and then a place step. With separateRegions each pair draws one card;
	/// otherwise a single draw takes the whole amount.
	/// </summary>
	Command createPlaceCommand(int current, Command next = null) {		
		next = new PlaceEnemyCommand(enemies, regionsOfInterest, this.type, amount, separateRegions, current, isAll, next);
		next = new DrawEnemyCommand(enemies, this.type, separateRegions ? 1 : amount, isAttack, isShow, isReveal, next);
		return next;
	}

	Command executeInternal(bool isInteractive) {
        if(variableAmount!=null)
        {
            amount = ResourceSet.getAmount(variableAmount);
        }
		// Wrapped first, so clearing isPlaceInProgress runs last in the chain.
		next = new DelegateCommand (delegate() {
			HandController.Get.isPlaceInProgress = false;
		}, next);
		
		if (regionsOfInterest == null) {
			regionsOfInterest = getRegionOfIntrest (baseRegionName, direction, isNoEnemy, false, type);
		}

		// Order matters: passive runs never show cards, but isReveal then forces showing, even in
		// passive mode.
		if (!isInteractive) {
			isShow=false;
		}

		if (isReveal) {
			isShow = true;
		}

		// Example: four regions give amount 4 and four pairs, one enemy each.
		if (isAll) {
			separateRegions = true;
			amount = regionsOfInterest.Count;
		}

		// Example: amount 3 gives three one-card pairs with separateRegions, otherwise one pair
		// drawing three.
		var count = separateRegions? amount : 1;

		if (regionsOfInterest.Count > 0) {
			HandController.Get.SetActionMode (true);
			next = new DelegateCommand (delegate() {
				HandController.Get.SetActionMode (false);
			}, next);

			// Counting down while prepending makes the pairs run with current 1 first.
			for (var i = count; i > 0; --i) {
				next = createPlaceCommand (i, next);
			}
		} else {
			Debug.LogWarning("invalid region to place enemy");
		}
		next = new DelegateCommand (delegate() {
			HandController.Get.isPlaceInProgress = true;
		}, next);
		return next;
	}

	override public Command executeInteractive() {         
		return executeInternal (true);
	}
	override public Command executePassive() {
		return executeInternal (false);
	}

	/// <summary>
	/// Missing keys fall back to amount 1, direction THIS, and false for the boolean options. A
	/// type that is not an enemy type is logged and treated as missing. When variable_amount is
	/// present, the whole params table is passed on for ResourceSet.getAmount.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail) {
		Hashtable parameters = (Hashtable)json ["params"];
		var base_region = (string)parameters ["region"];
		var amount = 1;
		if (parameters ["amount"] != null) {
			amount = (int)parameters ["amount"];
		}
		var type = Card.Type.Unknown;
		if (parameters ["type"] != null) {
			type = CardFactory.cardTypeParser((string)parameters ["type"]);
			if(!Card.isEnemy(type)) {
				Debug.LogError ("invalid monster card type for RegionPlaceEnemyCommand: " + type);
				type=Card.Type.Unknown;
			}
		}
		var isAttack = false;
		if (parameters ["attack"] != null) {
			isAttack = (bool)parameters ["attack"];
		}
		var show = false;
		if (parameters ["show"] != null) {
			show = (bool)parameters ["show"];
		}
		var reveal = false;
		if (parameters ["reveal"] != null) {
			reveal = (bool)parameters ["reveal"];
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

		var isNoEnemy = false;
		if (parameters ["noEnemy"] != null) {
			isNoEnemy = (bool)parameters ["noEnemy"];
		}

		if (!direction.HasValue) {
			direction = RegionDirection.THIS;
		}

		Command next = success;

		if (type == Card.Type.Unknown)
        {
			// Each deck that still has cards gets its own command with the same settings; an empty
			// deck gives null.
			Command small = GameStateController.Get.GetDeck(Card.Type.EnemySmall).GetCount() > 0 ? 
                new RegionPlaceEnemyCommand(Card.Type.EnemySmall, base_region, direction.Value, amount, isAttack, show, reveal, 
				separateRegions, isAll, isNoEnemy, next, parameters["variable_amount"]!=null ? parameters : null) : null;

			Command medium = GameStateController.Get.GetDeck(Card.Type.EnemyMedium).GetCount() > 0 ?
                 new RegionPlaceEnemyCommand(Card.Type.EnemyMedium, base_region, direction.Value, amount, isAttack, show, reveal,
				separateRegions, isAll, isNoEnemy, next, parameters["variable_amount"]!=null ? parameters : null) : null;

			Command big = GameStateController.Get.GetDeck(Card.Type.EnemyBig).GetCount() > 0 ? 
                new RegionPlaceEnemyCommand(Card.Type.EnemyBig, base_region, direction.Value, amount, isAttack, show, reveal,
				separateRegions, isAll, isNoEnemy, next,parameters["variable_amount"]!=null ? parameters : null) : null;

			// If every deck is empty, the first option is success itself, so the chain still moves
			// on.
			if (small == null && medium == null && big == null) {
				small = next;
			}
            
			next = new SelectEnemyCommand (small, medium, big);
		}else{
			next = new RegionPlaceEnemyCommand (type, base_region, direction.Value, amount, isAttack, show, reveal,
				separateRegions, isAll, isNoEnemy, next, parameters["variable_amount"]!=null ? parameters : null);
		}

		return new HideCardViewCommand (next);
			
	}
}
