using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map node of a region, joined to its neighbours by paths. A move highlights the locations within
/// a radius of the hero's one; picking one builds the move. Heroes stand on their own slots; a
/// healing location heals on arrival and a city hands out its leads.
/// </summary>
public class Location : MonoBehaviour
{
    private enum State
    {
        IDLE = 0,
        HIGHLIGHTED = 1,
        SELECTED = 2
    }

    public Region region;
    public bool isHeal;
    public int leadCombat;
    public int leadDiplomacy;
    public int leadMagic;
    public bool leadSelectable;
    public List<LocationPath> waypoints = new List<LocationPath>();
    /// <summary>
    /// Marker shown while the location is offered as a destination.
    /// </summary>
    public GameObject waypointHighlighted;

    public float moveTime = 1f;
    public float slotSpacing = 1f;

    private State state;
    /// <summary>
    /// Shared by the destinations of one move: who moves, with which action, and the callback
    /// that takes the built move.
    /// </summary>
    private static Action<Command> onSelected;
    private static bool isFastActionMove;
    private bool isPending;

    private Character[] slots = new Character[4];
    private Dictionary<Character.Type, List<LocationBasedWound>> locationBasedWounds = new Dictionary<Character.Type, List<LocationBasedWound>>();

    public static List<Location> GetAllLocations()
    {
        List<Location> result = new List<Location>();
        foreach (GameObject locationObj in GameObject.FindGameObjectsWithTag("Location"))
        {
            Location location = locationObj.GetComponent<Location>();
            if (location != null)
                result.Add(location);
        }
        return result;
    }

    public static Location GetLocationByName(string name)
    {
        Location location = GetAllLocations().Find(l => l.name == name);
        if (location == null)
            Debug.LogWarning("Can not find location by name: " + name);
        return location;
    }

    /// <summary>
    /// The destinations offered by the current move.
    /// </summary>
    public static List<Location> getHightlightedLocations()
    {
        return GetAllLocations().FindAll(l => l.state == State.HIGHLIGHTED);
    }

    /// <summary>
    /// Steps along the paths from this location to every location within the radius.
    /// </summary>
    private Dictionary<Location, int> GetDistances(int radius)
    {
        Dictionary<Location, int> distances = new Dictionary<Location, int>();
        distances[this] = 0;
        Queue<Location> open = new Queue<Location>();
        open.Enqueue(this);
        while (open.Count > 0)
        {
            Location current = open.Dequeue();
            if (distances[current] == radius)
                continue;
            foreach (LocationPath path in current.waypoints)
            {
                Location next = path.getConection(current);
                if (!distances.ContainsKey(next))
                {
                    distances[next] = distances[current] + 1;
                    open.Enqueue(next);
                }
            }
        }
        distances.Remove(this);
        return distances;
    }

    /// <summary>
    /// With onlyAtRadius only the locations exactly radius steps away count, the ones a shorter
    /// move cannot reach.
    /// </summary>
    public int CountMoveDestinations(int radius, bool onlyAtRadius = false)
    {
        int count = 0;
        foreach (KeyValuePair<Location, int> pair in GetDistances(radius))
        {
            if (!onlyAtRadius || pair.Value == radius)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Highlights the destinations of a move from here. A null onSelected only shows them, as for
    /// the move of a remote hero.
    /// </summary>
    public void SetOrgin(int radius, bool isFastActionMove, Action<Command> onSelected)
    {
        SetIdle(true);
        Location.onSelected = onSelected;
        Location.isFastActionMove = isFastActionMove;
        foreach (Location location in GetDistances(radius).Keys)
        {
            location.SetState(State.HIGHLIGHTED);
        }
    }

    /// <summary>
    /// all clears every highlight and forgets the pending move; otherwise only this location goes
    /// back to idle.
    /// </summary>
    public void SetIdle(bool all = false)
    {
        if (all)
        {
            foreach (Location location in GetAllLocations())
                location.SetIdle();
            onSelected = null;
            return;
        }
        if (isPending)
            MapSelectionInfoController.Get.Hide();
        isPending = false;
        SetState(State.IDLE);
    }

    public void SetSelected()
    {
        SetState(State.SELECTED);
    }

    private void SetState(State state)
    {
        this.state = state;
        NGUITools.SetActive(waypointHighlighted, state == State.HIGHLIGHTED);
    }

    void OnClick()
    {
        Select(GameStateController.Get.currentCharacter);
    }

    /// <summary>
    /// The first pick of a destination asks for confirmation, a second pick or force confirms.
    /// </summary>
    public void Select(Character character, bool force = false)
    {
        if (state != State.HIGHLIGHTED || onSelected == null)
            return;

        if (force || isPending)
        {
            Confirm(character);
            return;
        }

        foreach (Location location in getHightlightedLocations())
        {
            if (location.isPending)
            {
                location.isPending = false;
                MapSelectionInfoController.Get.Hide();
            }
        }
        isPending = true;
        MapSelectionInfoController.Get.Show(transform, "LocationInfoTitle", name,
            () => Confirm(character),
            () => { isPending = false; MapSelectionInfoController.Get.Hide(); });
    }

    /// <summary>
    /// The move ends its action whether it runs or is broken: the figurine walks here, then the
    /// location-based wounds apply; a fast move draws its foul fate card before the action ends.
    /// </summary>
    private void Confirm(Character character)
    {
        if (isPending)
            MapSelectionInfoController.Get.Hide();
        isPending = false;

        Action<Command> callback = onSelected;
        onSelected = null;

        Command endMove = new ActionEndCommand(isFastActionMove ? HandController.Get.fastMoveActionSwitch : HandController.Get.moveActionSwitch);
        if (isFastActionMove)
            endMove = new BadFateCommand(endMove);
        Command makeMove = new MoveAnimationCommand(this, character, new CheckLocationBasedWoundsCommand(character, this, endMove));
        callback(new SelectLocationCommand(this, new VerifyBreakMoveCommand(makeMove, endMove)));
    }

    /// <summary>
    /// The hero belongs to this location at once; the figurine then walks here and onDone follows
    /// its arrival.
    /// </summary>
    public void MoveAnimation(Character character, Action<Location> onDone)
    {
        SetIdle(true);
        Vector3 start = character.figurine.transform.position;
        TakeSlot(character);
        StartCoroutine(Walk(character.figurine.transform, start, SlotPosition(character), onDone));
    }

    private IEnumerator Walk(Transform figurine, Vector3 start, Vector3 end, Action<Location> onDone)
    {
        for (float time = 0; time < moveTime; time += Time.deltaTime)
        {
            figurine.position = Vector3.Lerp(start, end, time / moveTime);
            yield return null;
        }
        figurine.position = end;
        if (onDone != null)
            onDone(this);
    }

    public void PlaceCharacterInLocation(Character character)
    {
        TakeSlot(character);
        character.figurine.transform.position = SlotPosition(character);
    }

    private void TakeSlot(Character character)
    {
        if (character.location != null)
            character.location.ResetMoveSlotForCharacter(character);
        character.location = this;
        slots[Array.IndexOf(slots, null)] = character;
    }

    public void ResetMoveSlotForCharacter(Character character)
    {
        int slot = Array.IndexOf(slots, character);
        if (slot >= 0)
            slots[slot] = null;
    }

    private Vector3 SlotPosition(Character character)
    {
        return transform.position + Vector3.right * slotSpacing * (Array.IndexOf(slots, character) - (slots.Length - 1) / 2f);
    }

    /// <summary>
    /// A new game starts with no highlight and no location-based wound.
    /// </summary>
    public void Reset()
    {
        SetIdle();
        locationBasedWounds.Clear();
    }

    public bool hasLeads()
    {
        return leadCombat > 0 || leadDiplomacy > 0 || leadMagic > 0;
    }

    public void applyLocationBasedWounds(Character.Type characterType, LocationBasedWound wound)
    {
        if (!locationBasedWounds.ContainsKey(characterType))
            locationBasedWounds[characterType] = new List<LocationBasedWound>();
        locationBasedWounds[characterType].Add(wound);
    }

    /// <summary>
    /// The stored list itself, so that used-up wounds can be pruned from it; null when none.
    /// </summary>
    public List<LocationBasedWound> getLocationBasedWoundsFor(Character.Type characterType)
    {
        List<LocationBasedWound> wounds;
        locationBasedWounds.TryGetValue(characterType, out wounds);
        return wounds;
    }
}
