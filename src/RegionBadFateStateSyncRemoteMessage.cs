/*
 * Copies a region's bad-fate state to peers. The region is identified by its game object name and
 * looked up by that name on arrival; then only isFate is written, inside a queued DelegateCommand.
 */
using UnityEngine;

[SerializeAll]
public class RegionBadFateStateSyncRemoteMessage : BasicRemoteMessage {
    private string regionName;
    private bool isFate;

    public RegionBadFateStateSyncRemoteMessage(Region region) {
        this.regionName = region.gameObject.name;
        this.isFate = region.isFate;
    }

	public RegionBadFateStateSyncRemoteMessage() { }

	public override void Execute() {
         CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
             Debug.Log ("RegionBadFateStateSyncRemoteMessage");
             Region region = Region.GetRegionByName(this.regionName);
             region.isFate = this.isFate; 
         }, null));
	}
}
