/*
 * Collects the regions picked during a removal. OnDone removes the selection handler and queues a
 * remove-mode ChooseFateOrEnemyCommand for each region ahead of the PlaceRegionEnemy trigger
 * dispatch.
 */
using System.Collections.Generic;

internal class RemoveEnemyCallBackCommand : CallbackCommand
{
    List<Region> regions;

    List<Region> regionsOfInterest;

    public RemoveEnemyCallBackCommand(List<Region> regionsOfInterest, Command next)
    {
        this.next = next;

        this.regions = new List<Region>();

        this.regionsOfInterest = regionsOfInterest;

        Region.onSelected = onSelected;
    }

    void onSelected(Region region)
    {
        regionsOfInterest.Remove(region);
        regions.Add(region);
    }

    public void OnDone()
    {
        HUDController.Get.hideMapInfo();
        HandController.Get.onPlacingActionFinished -= OnDone;

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.PlaceRegionEnemy, next, delayed: false);

        Region.onSelected = null;

        // Each command wraps the chain, so the last region picked is handled first.
        foreach (var region in regions)
        {
            next = new ChooseFateOrEnemyCommand(region, next, remove: true);
        }
        isDone = true;
    }
}
