/*
 * Groups condition objects built from a Hashtable and evaluates them together, either requiring
 * all to pass or at least one. create reads the optional isOr key first, then checks a fixed list
 * of keys and adds one matching condition for each key present, so one table can combine many
 * checks. Add keeps the list and remembers a LocationCondition so callers can reach it through
 * locationCondition. evaluate asks the members in list order, which follows the key order in
 * create rather than any order in the table.
 */
using System.Collections;
using System.Collections.Generic;

[SerializeAll]
public class CurrentCharacterConditionSet : CurrentCharacterCondition {
    public CurrentCharacterConditionSet() { }

    /// <summary>
    /// Setting isOr to true switches evaluate from all-must-pass to any-may-pass; the parameterless
    /// constructor leaves it false.
    /// </summary>
    public CurrentCharacterConditionSet(bool isOr) { this.isOr = isOr; }

    /// <summary>
    /// Holds the LocationCondition most recently passed to Add, or null if none was added; create
    /// adds at most one, from the location key.
    /// </summary>
    public LocationCondition locationCondition { get; private set; }

    /// <summary>
    /// Appends in call order, which is also the order evaluate asks the members; duplicates are
    /// kept.
    /// </summary>
    public void Add(CurrentCharacterCondition condition) {
        this.conditions.Add(condition);
        // The is test also matches subclasses of LocationCondition. A later one replaces the
        // stored reference, while both stay in the list.
        if (condition is LocationCondition) {
            this.locationCondition = condition as LocationCondition;
        }
    }

    /// <summary>
    /// Exposes the live list itself, so items added through it take part in evaluate but skip the
    /// locationCondition bookkeeping in Add.
    /// </summary>
    public List<CurrentCharacterCondition> Conditions { get { return this.conditions; } }

    public override bool evaluate() {
        // In OR mode every member is evaluated, even after one has passed, and an empty set gives
        // false.
        if (isOr) {
            bool result = false;
            foreach (CurrentCharacterCondition item in this.conditions) {
                if (item.evaluate()) {
                    result = true;
                }
            }
            return result;
        }
        // In AND mode evaluation stops at the first failing member, so later members are not
        // evaluated; an empty set gives true.
        foreach (CurrentCharacterCondition item in this.conditions) {
            if (!item.evaluate()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A missing key reads as null from the Hashtable indexer and is skipped. A present key whose
    /// value is not of the cast type throws InvalidCastException, for example a boxed long under an
    /// int key. Key lookup is case-sensitive under the default Hashtable comparer, so keys must
    /// match exactly as written here.
    /// </summary>
    public static CurrentCharacterConditionSet create(Hashtable condition) {
        bool isOr = false;
        // Without an isOr entry, the set requires every member to pass.
        if (condition["isOr"] != null) {
            isOr = (bool) condition["isOr"];
        }
        CurrentCharacterConditionSet result = new CurrentCharacterConditionSet(isOr);
        // The location entry goes through Add, which also stores it in locationCondition.
        if (condition["location"] != null) {
            result.Add(new LocationCondition((string) condition["location"]));
        }
        // The value must be a nested Hashtable, which is handed whole to
        // CharacterLocationCondition.
        if (condition["CharaterLocation"] != null) {
            result.Add(new CharacterLocationCondition((Hashtable) condition["CharaterLocation"]));
        }
        // Each resource key gives an int threshold that is passed to the matching
        // ResourceCondition factory.
        if (condition["DiplomacyEvidence"] != null) {
            result.Add(ResourceCondition.createDiplomacyEvidenceResourceCondition((int) condition["DiplomacyEvidence"]));
        }
        if (condition["VictoryPoints"] != null) {
            result.Add(ResourceCondition.createVictoryPointsCondition((int) condition["VictoryPoints"]));
        }
        if (condition["DiplomacyLead"] != null) {
            result.Add(ResourceCondition.createDiplomacyLeadResourceCondition((int) condition["DiplomacyLead"]));
        }
        if (condition["MagicEvidence"] != null) {
            result.Add(ResourceCondition.createMagicEvidenceResourceCondition((int) condition["MagicEvidence"]));
        }
        if (condition["MagicLead"] != null) {
            result.Add(ResourceCondition.createMagicLeadResourceCondition((int) condition["MagicLead"]));
        }
        if (condition["CombatEvidence"] != null) {
            result.Add(ResourceCondition.createCombatEvidenceResourceCondition((int) condition["CombatEvidence"]));
        }
        if (condition["CombatLead"] != null) {
            result.Add(ResourceCondition.createCombatLeadResourceCondition((int) condition["CombatLead"]));
        }
        // Lead maps to AnyLeadCondition, which passes when the summed lead reaches this value; for
        // example, Lead 2 with a sum of 3 passes.
        if (condition["Lead"] != null) {
            result.Add(new AnyLeadCondition((int) condition["Lead"]));
        }
        if (condition["Gold"] != null) {
            result.Add(ResourceCondition.createGoldCondition((int) condition["Gold"]));
        }
        if (condition["BattleEngaded"] != null) {
            result.Add(ResourceCondition.createBattleEngadedCondition((int) condition["BattleEngaded"]));
        }
        if (condition["BattleWon"] != null) {
            result.Add(ResourceCondition.createBattleWonCondition((int) condition["BattleWon"]));
        }
        // EnemySlainCondition receives the whole table, not just the EnemySlain value.
        if (condition["EnemySlain"] != null) {
            result.Add(new EnemySlainCondition(condition));
        }
        if (condition["chargeableInventoryCard"] != null) {
            result.Add(new ChargeableInventoryCardCondition((bool) condition["chargeableInventoryCard"]));
        }
        if (condition["beforeObstaclesResolve"] != null) {
            result.Add(new BeforeObstaclesResolveCondition((bool) condition["beforeObstaclesResolve"]));
        }
        if (condition["currentRegionBadFate"] != null) {
            result.Add(new CurrentRegionBadFateCondition((bool) condition["currentRegionBadFate"]));
        }
        // Bool entries pass their value as the expected state. In the condition classes of this
        // kind, such as AnyRegionBadFateCondition, false passes when the checked state is absent.
        if (condition["anyRegionBadFate"] != null) {
            result.Add(new AnyRegionBadFateCondition((bool) condition["anyRegionBadFate"]));
        }
        if (condition["currentRegionEnemy"] != null) {
            result.Add(new CurrentRegionEnemyCondition((bool) condition["currentRegionEnemy"]));
        }
        if (condition["anyRegionEnemy"] != null) {
            result.Add(new AnyRegionEnemyCondition((bool) condition["anyRegionEnemy"]));
        }
        if (condition["anyRegionBadFateOrEnemy"] != null) {
            result.Add(new AnyRegionBadFateOrEnemyCondition((bool) condition["anyRegionBadFateOrEnemy"]));
        }
        if (condition["hasBadFate"] != null) {
            result.Add(new CharacterActionHasBadFateCondition((bool) condition["hasBadFate"]));
        }
        if (condition["hasBadFateRegionOrAction"] != null) {
            result.Add(new CharacterActionOrCurrentRegionHasBadFateCondition((bool) condition["hasBadFateRegionOrAction"]));
        }
        if (condition["hasBadFateAnyRegionOrAction"] != null) {
            result.Add(new CharacterActionOrAnyRegionHasBadFateCondition((bool) condition["hasBadFateAnyRegionOrAction"]));
        }
        // This entry builds the combined last-action or before-obstacles check, which nests three
        // other conditions.
        if (condition["hasBadFateOnLastActionOrBeforeObstacleResolve"] != null) {
            result.Add(new BadFateOnLastActionOrBeforeObstacleResolve((bool) condition["hasBadFateOnLastActionOrBeforeObstacleResolve"]));
        }
        if (condition["hasBadFateOnCurrentAction"] != null) {
            result.Add(new BadFateOnCurrentAction((bool) condition["hasBadFateOnCurrentAction"]));
        }
        if (condition["hasBadFateOnLastAction"] != null) {
            result.Add(new BadFateOnLastAction((bool) condition["hasBadFateOnLastAction"]));
        }
        if (condition["hasBadFateOrWounded"] != null) {
            result.Add(new CharacterActionHasBadFateOrWoundedCondition((bool) condition["hasBadFateOrWounded"]));
        }
        if (condition["hasBadFateOrWoundedSevere"] != null) {
            result.Add(new CharacterActionHasBadFateOrSevereWoundedCondition((bool) condition["hasBadFateOrWoundedSevere"]));
        }
        if (condition["othersInRegion"] != null) {
            result.Add(new OthersInRegionCondition((bool) condition["othersInRegion"]));
        }
        if (condition["delayed"] != null) {
            result.Add(new DelayedCondition((bool) condition["delayed"]));
        }
        if (condition["wounded"] != null) {
            result.Add(new WoundedCondition((bool) condition["wounded"]));
        }
        if (condition["woundedSevere"] != null) {
            result.Add(new SevereWoundedCondition((bool) condition["woundedSevere"]));
        }
        if (condition["woundedRegular"] != null) {
            result.Add(new RegularWoundedCondition((bool) condition["woundedRegular"]));
        }
        // The action key maps to OnAnyActionCondition with a bool, while OnLastAction, OnAction
        // and OnDrawCard take a string value.
        if (condition["action"] != null) {
            result.Add(new OnAnyActionCondition((bool) condition["action"]));
        }
        if (condition["OnLastAction"] != null) {
            result.Add(new OnLastActionCondition((string) condition["OnLastAction"]));
        }
        if (condition["OnAction"] != null) {
            result.Add(new OnActionCondition((string) condition["OnAction"]));
        }
        if (condition["OnDrawCard"] != null) {
            result.Add(new OnDrawCardCondition((string) condition["OnDrawCard"]));
        }
        if (condition["lastDiscardCardType"] != null) {
            result.Add(new OnDiscardCardCondition((string) condition["lastDiscardCardType"]));
		}
        if (condition["avaiableFateGoodCardDiscardedByNotDandelion"] != null) {
            result.Add(new AvaiableFateGoodCardDiscardedByNotDandelionCondition((bool) condition["avaiableFateGoodCardDiscardedByNotDandelion"]));
		}
        // OnActionSubmit and OnActionNotSubmited reuse OnActionCondition with extra bool
        // arguments: true for the first, and false then true for the second.
        if (condition["OnActionSubmit"] != null) {
            result.Add(new OnActionCondition((string) condition["OnActionSubmit"], true));
        }
        if (condition["OnActionNotSubmited"] != null) {
            result.Add(new OnActionCondition((string) condition["OnActionNotSubmited"], false, true));
        }
        // newTurn adds a condition only when its value is true; false or a missing key adds
        // nothing, unlike the other bool entries.
        if (condition["newTurn"] != null && (bool) condition["newTurn"]) {
            result.Add(new NewTurnCondition());
        }
        if (condition["battle"] != null) {
            result.Add(new BattleCondition((bool) condition["battle"]));
        }
        if (condition["roll"] != null) {
            result.Add(new RollDiceModeCondition((bool) condition["roll"]));
        }
        if (condition["rolling"] != null) {
            result.Add(new RollingDiceCondition((bool) condition["rolling"]));
        }
        if (condition["character"] != null) {
            result.Add(new CharacterTypeCondition((string) condition["character"]));
        }
        if (condition["playerAmount"] != null) {
            result.Add(new PlayerAmountCondition((int) condition["playerAmount"]));
        }
        // placeBadFate compares against the free bad fate slots on the character's actions, and
        // placeBadFateRegion compares against the count from Region.GetRegionsWithFlag(false).
        if (condition["placeBadFate"] != null) {
            result.Add(new CharacterActionPlaceBadFateCondition((int) condition["placeBadFate"]));
        }
        if (condition["placeBadFateRegion"] != null) {
            result.Add(new PlaceBadFateRegionCondition((int) condition["placeBadFateRegion"]));
        }
        // InventoryCardType accepts either an ArrayList of Hashtables, adding one member per
        // element, or a single Hashtable; for example, a list of two tables adds two members.
        if (condition["InventoryCardType"] != null) {
            ArrayList inventoryCardTypeList = condition["InventoryCardType"] is ArrayList ? (ArrayList) condition["InventoryCardType"] : null;
            if (inventoryCardTypeList != null) {
                // The foreach casts each element to Hashtable, so any other element type throws
                // InvalidCastException.
                foreach (Hashtable inventoryCardType in inventoryCardTypeList) {
                    result.Add(new InventoryCardTypeCondition(inventoryCardType));
                }
            } else {
                result.Add(new InventoryCardTypeCondition((Hashtable) condition["InventoryCardType"]));
            }
        }
        if (condition["rollResultMatch"] != null) {
            result.Add(new RollResultMatchCondition((ArrayList) condition["rollResultMatch"]));
        }
        // rollResultMatchAny differs from rollResultMatch only in passing false for onlyAvaiable;
        // both keep battle validation on, with isBattle true.
        if (condition["rollResultMatchAny"] != null) {
            result.Add(new RollResultMatchCondition((ArrayList) condition["rollResultMatchAny"], false));
        }
        if (condition["rollResult"] != null) {
            result.Add(new RollResultCondition((bool) condition["rollResult"]));
        }
        if (condition["reroll"] != null) {
            result.Add(new ReRollCondition((bool) condition["reroll"]));
        }
        if (condition["rollResultSuccess"] != null) {
            result.Add(new RollResultSuccessCondition((bool) condition["rollResultSuccess"]));
        }
        if (condition["charge"] != null) {
            result.Add(new ChargeCondition((bool) condition["charge"]));
        }
        if (condition["otherCardCharge"] != null) {
            result.Add(new OtherCardChargeCondition((Hashtable) condition["otherCardCharge"]));
        }
        if (condition["chargeAmount"] != null) {
            result.Add(new ChargeAmountCondition((int) condition["chargeAmount"]));
        }
        if (condition["useOncePerRoll"] != null) {
            result.Add(new UseOncePerRollCondition((bool) condition["useOncePerRoll"]));
        }
        if (condition["useOncePerTurn"] != null) {
            result.Add(new UseOncePerTurnCondition((bool) condition["useOncePerTurn"]));
        }
        if (condition["potionLockPerRoll"] != null) {
            result.Add(new PotionLockPerRollCondition((string) condition["potionLockPerRoll"]));
        }
        if (condition["isInteractiveCharacter"] != null) {
            result.Add(new IsInteractiveCharacterCondition((bool) condition["isInteractiveCharacter"]));
        }
        // The quest entries compare their flag with the current character's quest state.
        if (condition["anyQuestCompleted"] != null) {
            result.Add(new AnyQuestCompletedCondition((bool) condition["anyQuestCompleted"]));
        }
        if (condition["mainQuestCompleted"] != null) {
            result.Add(new MainQuestCompletedCondition((bool) condition["mainQuestCompleted"]));
        }
        if (condition["beforeMainQuestCompleted"] != null) {
            result.Add(new BeforeMainQuestCompletedCondition((bool) condition["beforeMainQuestCompleted"]));
        }
        if (condition["sideQuestCompleted"] != null) {
            result.Add(new SideQuestCompletedCondition((bool) condition["sideQuestCompleted"]));
        }
        if (condition["supportQuestCompleted"] != null) {
            result.Add(new SupportQuestCompletedCondition((bool) condition["supportQuestCompleted"]));
        }
        if (condition["anySideOrSupportOnQuestCompleted"] != null) {
            result.Add(new AnySupportOrSideOnQuestCompletedCondition((bool) condition["anySideOrSupportOnQuestCompleted"]));
        }
        // anyOtherCharatersWithLeads checks every other character, while otherCharatersWithLeads
        // names one character as a string, resolved when the condition is built.
        if (condition["anyOtherCharatersWithLeads"] != null) {
            result.Add(new AnyOtherCharatersWithLeadsCondition((bool) condition["anyOtherCharatersWithLeads"]));
        }
        if (condition["otherCharatersWithLeads"] != null) {
            result.Add(new OtherCharatersWithLeadsCondition((string) condition["otherCharatersWithLeads"]));
        }

        // An empty table, or one with no recognised key, gives an empty set: true in AND mode and
        // false in OR mode.
        return result;
    }

    /// <summary>
    /// Fixed at construction, either from the constructor argument or from the isOr key in create.
    /// </summary>
    private bool isOr;
    /// <summary>
    /// Starts empty under either constructor, so Add and evaluate work on a fresh set.
    /// </summary>
    private List<CurrentCharacterCondition> conditions = new List<CurrentCharacterCondition>();
}
