/// <summary>
/// Places one token of the given Region.PlaceMode, bad fate by default, on one of the given
/// regions. executeInternal subscribes a PlacingBadFateCallBackCommand to the hand's
/// placing-finished event, activates the regions for a single token and updates the HUD. A human
/// with several candidates then picks on the map; in the other cases the regions are selected in
/// code. Either way the callback is returned as the next command. amount and current are used only
/// by the map info display.
/// </summary>
internal class PlaceBadFateCommand : ModedCommand
{
    private int amount;
    private int current;
    private System.Collections.Generic.List<Region> regionsOfInterest;
    private Region.PlaceMode mode;
    public PlaceBadFateCommand(System.Collections.Generic.List<Region> regionsOfInterest, int amount = 1, int current = 0, Command next = null, Region.PlaceMode mode = Region.PlaceMode.FATE)
    {
        this.regionsOfInterest = regionsOfInterest;
        this.amount = amount;
        this.current = current;
        this.next = next;
        this.mode = mode;
    }
    private Command executeInternal(bool isInteractive)
    {
        if (regionsOfInterest.Count > 0)
        {
            // The last argument is true only in FATE mode.
            var callback = new PlacingBadFateCallBackCommand(regionsOfInterest, next, mode == Region.PlaceMode.FATE);
            HandController.Get.onPlacingActionFinished += callback.OnDone;

            // One token per activation: the callers chain one of these per token.
            Region.ActivateRegions(mode, regionsOfInterest, 1);
            HUDController.Get.renderPlaceBadFate(mode);
            
            if (isInteractive && (regionsOfInterest.Count > 1))
            {
                HUDController.Get.showPlaceBadFateMapInfo(amount, current, mode);
                return callback;
            }
            else
            {
                // A human with only one candidate gets that region picked for them; the AI picks
                // its own region.
                System.Collections.Generic.List<Region> regions = isInteractive ? regionsOfInterest : GameStateController.Get.currentCharacter.getAI().placeBadFateInRegion(regionsOfInterest, 1);

                // Looping over a copy keeps the loop unaffected if selecting changes the source
                // list.
                System.Collections.Generic.List<Region> regionsCopy = new System.Collections.Generic.List<Region>(regions);
                foreach (var region in regionsCopy)
                {
                        region.Select(true);
                }
                return callback;
            }
        }
        else UnityEngine.Debug.LogError("invalid region to place bad fate"); return next;

    }
    
    public override Command executeInteractive()
    {
        return executeInternal(true);
    }

    public override Command executePassive()
    {
        return executeInternal(false);
    }
}
