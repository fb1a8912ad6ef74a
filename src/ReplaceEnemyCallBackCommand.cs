/*
 * Collects the regions picked during a replacement. OnDone removes the selection handler and
 * queues, for each region, a ReplaceEnemyCommand from removeType to replaceType, all ahead of the
 * PlaceRegionEnemy trigger dispatch.
 */
using System.Collections.Generic;

internal class ReplaceEnemyCallBackCommand : CallbackCommand
{
    List<Region> regions;

    List<Region> regionsOfInterest;

	Card.Type removeType;
	Card.Type replaceType;

	public ReplaceEnemyCallBackCommand(List<Region> regionsOfInterest, Command next, Card.Type removeType, Card.Type replaceType)
    {
        this.next = next;

        this.regions = new List<Region>();

        this.regionsOfInterest = regionsOfInterest;

		Region.onSelected = onSelected;
		this.removeType = removeType;
		this.replaceType = replaceType;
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

        // Wrapping reverses the order, so the last picked region is processed first.
        foreach (var region in regions)
        {
            next = new ReplaceEnemyCommand(region, removeType, replaceType, next);
        }
        isDone = true;
    }
}
