/*
 * Tracks region picks while bad fate is placed. The constructor installs a handler on the static
 * Region.onSelected, and each picked region leaves regionsOfInterest and gets isFate set to value.
 * OnDone removes the handler, hides the map info and dispatches PlaceRegionBadFate triggers before
 * next.
 */
using System.Collections.Generic;

internal class PlacingBadFateCallBackCommand : CallbackCommand
{
    List<Region> regions;

    List<Region> regionsOfInterest;

    bool value;

    public PlacingBadFateCallBackCommand(List<Region> regionsOfInterest, Command next, bool value = true)
    {
        this.next = next;

        this.regions = new List<Region>();

        this.regionsOfInterest = regionsOfInterest;

        this.value = value;

        // Region.onSelected holds a single handler, so creating this replaces any selection
        // handler installed before it.
        Region.onSelected = onSelected;
    }

    void onSelected(Region region)
    {
        regionsOfInterest.Remove(region);
        regions.Add(region);

        region.isFate = value;
    }

    public void OnDone()
    {
        HUDController.Get.hideMapInfo();
        HandController.Get.onPlacingActionFinished -= OnDone;

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.PlaceRegionBadFate, next, delayed: false);

        Region.onSelected = null;

        isDone = true;
    }
}
