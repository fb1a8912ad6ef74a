/*
 * Represents one map region that can carry a fate flag and enemies and that takes part in a shared
 * placing step. ActivateRegions sets the static placeMode and placeCounter and marks the given
 * regions ACTIVE. A click moves a region to HIGHLIGHTED with a confirm/cancel info panel. Confirm
 * applies the mode to isFate, raises onSelected, and counts down until every region reverts to
 * IDLE and HandController's onPlacingActionFinished runs. LateUpdate catches any change to isFate
 * and updates the fate effect, the activity log and the remote sync. Each state is shown by a
 * spawned waypoint particle object, which is destroyed after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Region : MonoBehaviour
{
    public delegate void RegionDelegate(Region region);
    /// <summary>
    /// Static, so one handler list serves every region. Confirm raises it after isFate has been
    /// updated.
    /// </summary>
    public static RegionDelegate onSelected = null;

    public enum PlaceMode
    {
        IDLE = 0,
        FATE = 1,
        FATE_REMOVE = 2,
        ENEMY = 3,
        ENEMY_REMOVE = 4
    }

    private enum State
    {
        IDLE = 0,
        ACTIVE = 1,
        HIGHLIGHTED = 2,
        SELECTED = 3
    }

    public Location[] locations;

    public bool isFate = false;
    public Enemies enemies;

    public GameObject waypointActive, waypointSelected, waypointHighlighted;
    public List<Region> neighbor;
    public Vector3 tooltipOffset = Vector3.zero;

    public FXRegionDispatcher fxDispatcher;

    private GameObject currentWaypoint;
    private Transform fateMarker;
    private List<GameObject> waypointsToCleanup = new List<GameObject>();

    /// <summary>
    /// Starts false. A region whose isFate is already true therefore gets a second UpdateFateMarker
    /// on its first LateUpdate, after the call from Start.
    /// </summary>
    private bool lastFate;

    private State state;
    /// <summary>
    /// placeMode and placeCounter are shared by all regions, so only one placing step runs at a
    /// time. For example, ActivateRegions(FATE, list, 2) needs two Confirms: the first leaves the
    /// counter at 1 and the second brings it to 0 and ends the step.
    /// </summary>
    private static PlaceMode placeMode;
    private static int placeCounter;

    public void Start()
    {
        state = State.IDLE;
        fateMarker = transform.FindChild("FateMarker");

        UpdateFateMarker();
    }

    public bool areEnemies
    {
        get { return EnemyCount > 0; }
    }

    public string regionIcon
    {
        // Wraps the object name in brackets; a region named X gives "[X]". That text is put into
        // the activity message.
        get { return string.Format("[{0}]", name); }
    }

    public int EnemyCount
    {
        get
        {
            if (enemies != null)
                return enemies.Count;
            else
                return 0;
        }
    }

    public bool areEnemiesOfType(Card.Type type)
    {
        // Each of the three enemy sizes is checked against its own count. Any other card type
        // falls back to whether the region has any enemies at all.
        if (type == Card.Type.EnemySmall) return enemies.info.smallCnt > 0;
        if (type == Card.Type.EnemyMedium) return enemies.info.mediumCnt > 0;
        if (type == Card.Type.EnemyBig) return enemies.info.bigCnt > 0;

        return areEnemies;
    }

    public void UpdateFateMarker()
    {
        // Does nothing when Start found no FateMarker child. The activity text is chosen by the
        // current isFate and is skipped while the auto-place flag is set. The sync broadcast is
        // not affected by that flag.
        if (fateMarker != null)
        {
            fxDispatcher.DispatchFate(isFate);

            if (!GameStateController.Get.disableActivitesForAutoPlace)
            {
                ActivityController.Get.
                    Submit("Activity-Fate-Foul",
                            string.Format(DynamicLocalization.instance.Get(isFate ? "ActivityPlacedFoulFateInRegion" : "ActivityRemovedFoulFateFromRegion"),
                                            regionIcon),
                            changeVisualStateInHUD: false);
            }

            // sync state of fate to remote opponent
            RemoteController.Get.BroadcastMessage(new RegionBadFateStateSyncRemoteMessage(this));
        }
    }

    void LateUpdate()
    {
        // Because isFate is polled here, code can assign it directly (Confirm, AutoPlaceBadFate,
        // ResetAll), and the effect, activity and sync still follow once per change.
        if (lastFate != isFate) {
            lastFate = isFate;

            UpdateFateMarker();
        }
    }

    void Activate()
    {
        renderState(waypointActive);
        state = State.ACTIVE;
    }

    void showInfo()
    {
        int dummyCount = 0;

        if (isFate)
            dummyCount++;

        // The body is the fate line followed by the enemy summary. When both are empty it becomes
        // the ClearWayInfo text. The panel is anchored to currentWaypoint, which Select creates
        // just before calling this.
        string tooltipBody = isFate ? "1 x [BadFateMarkerWhite] " : string.Empty;
        tooltipBody += enemies.info.Print(true);

        if (string.IsNullOrEmpty(tooltipBody))
        {
            tooltipBody = DynamicLocalization.instance.Get("ClearWayInfo");

        }

        MapSelectionInfoController.Get.Show(
            currentWaypoint.transform,
            "RegionInfoTitle",
            tooltipBody,
            new Action(Confirm),
            new Action(Cancel)
        );
    }

    public override string ToString()
    {
        string result = base.ToString();

        result += isFate ? " 1 x [BadFateMarkerWhite]" : string.Empty;
        result += " " + enemies.info.Print(true);

        return result;

    }

    void hideInfo()
    {
        MapSelectionInfoController.Get.Hide();
    }

    void Cancel()
    {
        hideInfo();
        // Returns to ACTIVE with the counter unchanged, so the region can be highlighted again.
        state = State.ACTIVE;
        renderState(waypointActive);
    }

    void Confirm()
    {
        hideInfo();
        state = State.SELECTED;

        if (placeMode == PlaceMode.FATE)
            isFate = true;
        else if (placeMode == PlaceMode.FATE_REMOVE)
            isFate = false;

        if (onSelected != null)
            onSelected(this);

        placeCounter--;
        currentWaypoint.GetComponent<ParticleSystem>().enableEmission = false;

        // The check uses <= so a step started with requiredPlaceCount 0 also ends. Its first
        // Confirm takes the counter to -1, which is clamped back to 0.
        if (placeCounter <= 0)
        {
            placeCounter = 0;
            placeMode = PlaceMode.IDLE;

            RevertAllToIdle();
            HUDController.Get.renderEmpty();

            if (HandController.Get.onPlacingActionFinished != null)
                HandController.Get.onPlacingActionFinished();
        }
    }

    public void Select(bool force = false)
    {
        // If the region is ACTIVE and not forced, it becomes the single highlighted region: any
        // other HIGHLIGHTED region is sent back to ACTIVE and its panel hidden. If forced, it
        // confirms from any state. Otherwise it can only show enemies, and only outside a placing
        // step and action mode. A SELECTED region falls into that last branch, so it cannot be
        // picked again in the same step.
        if (state == State.ACTIVE && !force)
        {
            List<Region> regions = GetAllRegions();
            foreach (Region region in regions)
            {
                if (region.state == State.HIGHLIGHTED)
                {
                    region.renderState(waypointActive);
                    region.hideInfo();
                    region.state = State.ACTIVE;
                }
            }

            state = State.HIGHLIGHTED;
            renderState(waypointHighlighted);
            showInfo();

        }
        else if (force)
            Confirm();
        else if (areEnemies && placeMode == PlaceMode.IDLE && !HandController.Get.IsActionMode())
        {
            // In a remote game, while the current character is in remote mode, clicking shows
            // nothing.
            if (RemoteController.Get != null && GameStateController.Get.remoteGame &&
                GameStateController.Get.currentCharacter != null && GameStateController.Get.currentCharacter.isRemoteMode())
                return;

            enemies.Show();
        }
    }

    void OnClick()
    {
        BoardCameraController.Get.FlyTo(transform.position, followRadius: -1, changeViewAngle: true);
        Select();
    }

    void OnTooltip(bool show)
    {

        if (show)
        {

            string result = enemies.info.Print(true);

            if (string.IsNullOrEmpty(result))
                result = DynamicLocalization.instance.Get("RegionInfoNone");

            UIFixedTooltip.ShowAtMouseOffset("TooltipRegionTitle", result, tooltipOffset, true, false);
        }
        else
        {
            UIFixedTooltip.Hide();
        }

    }

    void RevertAllToIdle()
    {
        // Every non-idle region stops emitting. Their waypoints are queued on this region's list
        // and removed by this region's CleanupWaypoints 3 s later.
        List<Region> regions = GetAllRegions();
        foreach (Region region in regions)
        {
            if (region.state != State.IDLE)
            {
                region.currentWaypoint.GetComponent<ParticleSystem>().enableEmission = false;
                waypointsToCleanup.Add(region.currentWaypoint);

                region.state = State.IDLE;
            }
        }

        Invoke("CleanupWaypoints", 3);
    }

    void CleanupWaypoints()
    {
        foreach (var waypoint in waypointsToCleanup)
        {
            Destroy(waypoint);
        }

        waypointsToCleanup.Clear();
    }

    /// <summary>
    /// With imidied true the queued waypoints are destroyed now. Otherwise emission stops and they
    /// are destroyed after 3 s, so the particles fade out first.
    /// </summary>
    void RemoveCurrentWaypoint(bool imidied = false)
    {
        if (currentWaypoint != null)
        {
            waypointsToCleanup.Add(currentWaypoint);

            if (imidied)
            {
                CleanupWaypoints();
            }
            else
            {
                currentWaypoint.GetComponent<ParticleSystem>().enableEmission = false;
                Invoke("CleanupWaypoints", 3);
            }

        }
    }

    void renderState(GameObject waypoint)
    {
        RemoveCurrentWaypoint();

        if (waypoint != null)
        {
            // The clone is parented to the region, centred, scaled by 40 and put on the region's
            // layer before its emission is switched on.
            currentWaypoint = Instantiate(waypoint) as GameObject;
            currentWaypoint.GetComponent<ParticleSystem>().enableEmission = false;
            currentWaypoint.transform.parent = transform;
            currentWaypoint.transform.localPosition = Vector3.zero;
            currentWaypoint.transform.localScale = Vector3.one * 40;
            currentWaypoint.layer = gameObject.layer;
            currentWaypoint.GetComponent<ParticleSystem>().enableEmission = true;
        }
    }

    public static List<Region> GetAllRegions()
    {
        List<Region> result = new List<Region>();
        GameObject[] regionObjects;

        // Objects tagged Region that have no Region component are skipped.
        regionObjects = GameObject.FindGameObjectsWithTag("Region");
        foreach (GameObject regionObj in regionObjects)
        {
            Region region = regionObj.GetComponent<Region>();
            if (region != null)
                result.Add(region);
        }

        return result;
    }

    public static Region GetRegionByName (string name)
    {
        // Looks only under a "Regions" object by exact path. It returns null and logs a warning
        // when nothing is found.
        GameObject regionObj = GameObject.Find("Regions/"+name);
        Region region = regionObj != null ? regionObj.GetComponent<Region>() : null;

        if (region != null)
            return region;

        Debug.LogWarning("Can not find region by name: "+name);

        return null;
    }

    public static List<Region> GetRegionsWithFlag(bool isBadFate)
    {
        List<Region> result = GetAllRegions();
        // Keeps only regions whose isFate equals the requested flag.
        result.RemoveAll(r => r.isFate != isBadFate);

        return result;
    }

    public static void ActivateRegions(PlaceMode mode, List<Region> regions, int requiredPlaceCount = 1)
    {
        placeCounter = requiredPlaceCount;
        placeMode = mode;

        foreach (Region region in regions)
        {
            region.Activate();
        }
    }

    /// <summary>
    /// Only sets the flags. LateUpdate on each region then runs UpdateFateMarker.
    /// </summary>
    public static void AutoPlaceBadFate(List<Region> regions, bool value = true)
    {
        foreach (Region region in regions)
        {
            region.isFate = value;
        }
    }

    /// <summary>
    /// Clears the placing step, every fate flag and every region's enemies. It does not change
    /// region states or waypoints.
    /// </summary>
    public static void ResetAll()
    {
        placeCounter = 0;
        placeMode = PlaceMode.IDLE;

        List<Region> regions = GetAllRegions();
        foreach (Region region in regions)
        {
            region.isFate = false;
            region.enemies.Reset();
        }
    }

    public static bool AnyRegionEnemy()
    {
        List<Region> regions = GetAllRegions();

        foreach (Region region in regions)
        {
            if (region.areEnemies)
                    return true;
        }
        return false;
    }
}
