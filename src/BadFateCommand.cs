/*
 * Draws one card from the bad fate deck after clearing the region's fate flag. BadFateCommand
 * wraps the draw in ExecuteRemoveBadFateRegionCommand, which sets isFate to false when the region
 * is not null and then passes control to the draw.
 */
using UnityEngine;
class BadFateCommand : Command {

	private Region region;
	public BadFateCommand(Command next = null, Region region = null) {
	    this.next = next;
		this.region = region;
    }
    public override Command execute() {		
		return new ExecuteRemoveBadFateRegionCommand(new DrawCardStartCommand (GameStateController.Get.FateBadDeck, 1, next, null, true, false, false, false, false, null), region);
    }
}

class ExecuteRemoveBadFateRegionCommand : Command {
	private Region region;
	public ExecuteRemoveBadFateRegionCommand(Command next, Region region = null) {
		this.next = next;
		this.region = region;
	}
	public override Command execute() {
		if (region != null) {
			region.isFate = false;
		}
		return next;
	}
}
