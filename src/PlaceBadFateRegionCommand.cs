/*
 * Places bad-fate markers on map regions that lack them, chosen relative to a named base region,
 * and sends any overflow elsewhere. When the amount covers every candidate, all of them are filled
 * automatically. The remainder then goes to character actions or, with ifPossiblePlaceAuto, to
 * fate-free regions anywhere. When there are more candidates than markers, one PlaceBadFateCommand
 * per marker lets the player choose. The create factory defers reading its parameters until the
 * returned command runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class PlaceBadFateRegionCommand : Command
{
    private int amount;
    private string baseRegionName;
    private RegionDirection direction;
    private bool isAll;

    private bool ifPossible;
    private bool ifPossiblePlaceAuto;

    private List<Region> regionsOfInterest;

    private Hashtable variableAmount;

    public PlaceBadFateRegionCommand(string baseRegion = null, RegionDirection direction = RegionDirection.THIS, int amount = 1, bool isAll = false, bool ifPossible = false, bool ifPossiblePlaceAuto = false, Command next = null, Hashtable variableAmount = null)
    {
        this.baseRegionName = baseRegion;
        this.direction = direction;
        this.amount = amount;
        this.isAll = isAll;
        this.ifPossible = ifPossible;
        this.ifPossiblePlaceAuto = ifPossiblePlaceAuto;
        this.next = next;
        this.variableAmount = variableAmount;
    }

    Command createPlaceCommand(int current, Command next = null)
    {
        return new PlaceBadFateCommand(regionsOfInterest, amount, current, next);
    }

    /// <summary>
    /// Direction is tested as bit flags, so a value carrying both NEIGHBOURS and THIS yields the
    /// matching neighbours followed by the base region; ANY ignores the base region. Regions match
    /// when isFate equals value, which defaults to false.
    /// </summary>
    public static List<Region> getRegionOfIntrest(Region baseRegion, RegionDirection direction, bool value = false)
    {
        if (direction == RegionDirection.ANY)
        {
            return Region.GetRegionsWithFlag(value);
        }

        List<Region> roi = new List<Region>();
        if ((direction & RegionDirection.NEIGHBOURS) != 0 && baseRegion.neighbor != null && baseRegion.neighbor.Count > 0)
        {
            roi.AddRange(baseRegion.neighbor.FindAll(r => { return r.isFate == value; }));
        }

        if ((direction & RegionDirection.THIS) != 0 && baseRegion.isFate == value)
        {
            roi.Add(baseRegion);
        }

        return roi;
    }

    public static List<Region> getRegionOfIntrest(string baseRegionName, RegionDirection direction, bool value = false)
    {
        return PlaceBadFateRegionCommand.getRegionOfIntrest(RegionPlaceEnemyCommand.getBaseRegion(baseRegionName), direction, value);
    }

    public override Command execute()
    {
        if( variableAmount != null)
        {
            this.amount = ResourceSet.getAmount(variableAmount);
        }

        // With isAll the amount becomes the candidate count, so every fate-free candidate is
        // filled.
        regionsOfInterest = getRegionOfIntrest(baseRegionName, direction);

        if (isAll == true)
        {
            amount = regionsOfInterest.Count;
        }

        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = false;
        }
        , next);

        int minCount = Mathf.Min(amount, regionsOfInterest.Count);
        // True when the amount covers all candidates, e.g. amount 3 with 2 regions gives minCount
        // 2 and leftAmount 1.
        if (regionsOfInterest.Count == minCount)
        {
            int leftAmount = amount - minCount;
            if (leftAmount > 0 && ifPossible == false && ifPossiblePlaceAuto == false)
            {
                // Wrapped inside the flag-setting step, so the leftover goes to actions after the
                // regions are filled and before isPlaceInProgress is cleared; either ifPossible
                // flag skips it.
                next = new PlaceBadFateOnActionCommand(leftAmount, next);
            }

            if (regionsOfInterest.Count > 0)
            {
                Region.AutoPlaceBadFate(regionsOfInterest);
            }

            if (leftAmount > 0 && ifPossiblePlaceAuto == true)
            {
                List<Region> leftRegionOfInterest = getRegionOfIntrest(baseRegionName, RegionDirection.ANY);
                if (leftRegionOfInterest.Count > 0)
                {
                    if (leftRegionOfInterest.Count > leftAmount)
                    {
                        // Trims the list to leftAmount entries by dropping a middle run and
                        // keeping the last entry: 5 regions with leftAmount 2 removes indices 1 to
                        // 3, leaving the first and last.
                        leftRegionOfInterest.RemoveRange(leftAmount - 1, leftRegionOfInterest.Count - leftAmount);
                    }
                    Region.AutoPlaceBadFate(leftRegionOfInterest);
                    regionsOfInterest.AddRange(leftRegionOfInterest);
                }
            }
        }
        else
        {
            // Action mode switches on at once and is switched off by a step queued after all the
            // placements.
            HandController.Get.SetActionMode(true);
            next = new DelegateCommand(() =>
            {
                HandController.Get.SetActionMode(false);
            }
            , next);

            // Built from minCount down to 1, so the commands run with current 1 first and minCount
            // last; amount 2 over 4 regions runs current 1, then 2.
            for (int i = minCount; i > 0; --i)
            {
                next = createPlaceCommand(i, next);
            }
        }

        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = true;
        }
        , next);
        return next;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        Hashtable parameters = (Hashtable)json["params"];
        string base_region = null;

        bool all = false;
        bool if_possible = false;
        bool if_possible_place_auto = false;
        int amount = 1;
        bool amountClampToBadFateOnAction = false;

        RegionDirection? direction = null;

        bool isReadVariableMode = false;

        // Parameters are read inside the delegate when the command runs, so the clamp below uses
        // the character's bad-fate count at that moment; the delegate's argument becomes the new
        // command's continuation.
        return new CommandDelegateCommand(command =>
        {
            if (parameters != null)
            {
                base_region = (string)parameters["region"];
                if (parameters["variable_amount"] != null)
                {
                    isReadVariableMode = true;
                }
                else if (parameters["amount"] != null)
                {
                    amount = (int)parameters["amount"];
                }

                // A missing or zero amount becomes 1 before the clamp, which can still lower it:
                // amount 3 with one bad fate on actions gives 1.
                if (amount == 0)
                {
                    amount = 1;
                }

                if (parameters != null && parameters["direction"] != null)
                {
                    direction = EnumUtils.Parse<RegionDirection>((string)parameters["direction"]);
                }

                if (parameters["all"] != null)
                {
                    all = (bool)parameters["all"];
                }

                if (parameters["if_possible"] != null)
                {
                    if_possible = (bool)parameters["if_possible"];
                }

                if (parameters["if_possible_place_auto"] != null)
                {
                    if_possible_place_auto = (bool)parameters["if_possible_place_auto"];
                }

                if (parameters["clamp_to_bad_fate_on_action"] != null)
                {
                    amountClampToBadFateOnAction = (bool)parameters["clamp_to_bad_fate_on_action"];
                }

                if (amountClampToBadFateOnAction)
                {
                    amount = System.Math.Min(amount, GameStateController.Get.currentCharacter.characterActions.getBadFateNumber());
                }
            }

            if( direction.HasValue == false)
            {
                direction = RegionDirection.THIS;
            }

            return new HideCardViewCommand(new PlaceBadFateRegionCommand(base_region, direction.Value, amount, all, if_possible, if_possible_place_auto, command, isReadVariableMode ? parameters : null));
        }, success);
    }

}
