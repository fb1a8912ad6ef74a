/*
 * Builds the board part of the scene in code: BuildMap turns the map table into region and
 * location objects, then links them along the road table into the pathfinding graph, the
 * locations' waypoint lists and the regions' neighbour lists. Build then fills the
 * GameStateController's shared decks by reflection, makes the four heroes through Hero and hands
 * them to the turn switcher. Deck and CardPrefab rely on the static prefabs root, which Build
 * creates before anything else, and CardPrefab keeps one card template per face type across calls.
 * Objects stay inactive while their components are added and wired, and are switched on only once
 * their fields are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board of the game's scene in its plainest form, joined as the scene joins it: four regions
/// with their locations, roads and neighbours (the pathfinding graph of the AI), the shared decks,
/// the four heroes with their AI, the order of play and the GameStateController.
/// </summary>
public static class BoardScene
{
    // Region, its locations: name, position, heal, combat/diplomacy/magic leads, selectable lead.
    static readonly object[][] map =
    {
        new object[] { "Highlands", new object[] { "Fortress", 0f, 0f, false, 1, 0, 0, false }, new object[] { "Watchtower", 2f, 1f, false, 0, 0, 0, false } },
        new object[] { "Coast", new object[] { "Harbour", 4f, 0f, false, 0, 1, 0, false }, new object[] { "Lighthouse", 6f, 1f, false, 0, 0, 0, false } },
        new object[] { "Marshes", new object[] { "Temple", 0f, 4f, true, 0, 0, 0, false }, new object[] { "Mill", 2f, 5f, false, 0, 0, 0, false } },
        new object[] { "Plains", new object[] { "Capital", 4f, 4f, false, 1, 1, 1, true }, new object[] { "Tower", 6f, 5f, false, 0, 0, 1, false } },
    };
    /// <summary>
    /// Each pair names two locations by their map name. BuildMap links every pair both ways, and a
    /// pair whose ends lie in different regions also makes those regions neighbours. A name missing
    /// from the map makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    static readonly string[][] roads =
    {
        new[] { "Fortress", "Watchtower" }, new[] { "Watchtower", "Harbour" }, new[] { "Harbour", "Lighthouse" },
        new[] { "Fortress", "Temple" }, new[] { "Temple", "Mill" }, new[] { "Mill", "Capital" }, new[] { "Capital", "Tower" },
        new[] { "Harbour", "Capital" }, new[] { "Lighthouse", "Tower" }, new[] { "Watchtower", "Mill" },
    };
    /// <summary>
    /// Each id must match a public field named id + "Deck" on GameStateController, and it is also
    /// the path under Resources/Decks that the deck loads its definition from.
    /// </summary>
    static readonly string[] sharedDecks = { "FateBad", "FateGood", "TrailMagic", "TrailDiplomacy", "TrailCombat", "Event",
        "QuestMagic", "QuestDiplomacy", "QuestCombat", "EnemySmall", "EnemyMedium", "EnemyBig" };

    /// <summary>
    /// Inactive root that holds the waypoint and the card templates. Build sets it first, and
    /// BuildMap and CardPrefab read it, so they must only run after that assignment.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Returns the board root with its decks, controller, heroes, switcher and view. The Regions
    /// object made by BuildMap is a separate top-level object, not a child of the board.
    /// </summary>
    public static GameObject Build()
    {
        // Prefabs sit under an inactive root, so only their copies come alive.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject board = new GameObject("Board");

        // Runs before the heroes are made, because each hero takes its starting Location from this
        // dictionary.
        Dictionary<string, Location> locations = BuildMap();

        GameObject decks = Child(board, "Decks");
        GameObject gscObject = Child(board, "GameStateController");
        // The controller stays inactive while its deck fields and references are filled. Unity
        // defers Awake on an inactive object, so the controller's callbacks run only once
        // everything is set.
        gscObject.SetActive(false);
        GameStateController gsc = gscObject.AddComponent<GameStateController>();
        // For example, "QuestMagic" sets the field QuestMagicDeck with the UIQuest face,
        // "EnemyBig" sets EnemyBigDeck with UIEnemy, and "Event" uses UIEvent. The Fate and Trail
        // decks pass null and fall back to the plain UICard face in Deck. An id with no matching
        // public field makes GetField return null, and SetValue then throws.
        foreach (string id in sharedDecks)
            typeof(GameStateController).GetField(id + "Deck").SetValue(gsc, Deck(decks, id, id, null,
                id.StartsWith("Quest") ? typeof(UIQuest) : id.StartsWith("Enemy") ? typeof(UIEnemy) : id == "Event" ? typeof(UIEvent) : null));

        GameObject heroes = Child(board, "Heroes");
        // The heroes' parent stays inactive until the last lines of Build, so heroes and their AI
        // wake only after the GameStateController, even though Hero activates each hero object
        // itself.
        heroes.SetActive(false);
        // The list order becomes the order of play handed to PlayerTurnSwitcher. Each hero has its
        // own component type and AI type, starts at a named location and has its own colour.
        List<Character> characters = new List<Character>
        {
            Hero<Geralt, GeraltAI>(heroes, "Geralt", locations["Fortress"], new Color(0.75f, 0.75f, 0.8f)),
            Hero<Triss, TrissAI>(heroes, "Triss", locations["Tower"], new Color(0.9f, 0.3f, 0.2f)),
            Hero<Yarpen, YarpenAI>(heroes, "Yarpen", locations["Temple"], new Color(0.9f, 0.65f, 0.2f)),
            Hero<Dandelion, DandelionAI>(heroes, "Dandelion", locations["Harbour"], new Color(0.3f, 0.55f, 1f)),
        };

        GameObject switcherObject = Child(board, "PlayerTurnSwitcher");
        // The switcher gets its characters while inactive and is switched on at once, before the
        // GameStateController that later holds it as turnSwitcher.
        switcherObject.SetActive(false);
        PlayerTurnSwitcher switcher = switcherObject.AddComponent<PlayerTurnSwitcher>();
        switcher.characters = characters;
        switcherObject.SetActive(true);

        gsc.turnSwitcher = switcher;
        // The inactivity controller's timeLabel is read right after AddComponent, and the tween of
        // the label's object is what the controller animates.
        gsc.invactivityController = Child(board, "Invactivity").AddComponent<InvactivityController>();
        gsc.invactivityController.tweenTarget = gsc.invactivityController.timeLabel.gameObject;
        // The board's view: shown by Init, folded away (a short fade) on the way back to the menu.
        GameObject view = Child(board, "GameView");
        view.SetActive(false);
        view.AddComponent<TweenAlpha>();
        // This toggle on the board's view becomes the controller's start transition. HudScene
        // later reaches the view through it to move the hand and the carousel under it.
        gsc.gameStartTransition = view.AddComponent<UIAnimatedToogle>();
        gscObject.AddComponent<UtilsSingleton>();
        // The UtilsSingleton is added while the object is still inactive, and the controller is
        // switched on only after every reference is set; the heroes follow it.
        gscObject.SetActive(true);
        heroes.SetActive(true);
        return board;
    }

    /// <summary>
    /// Makes one region object per map row, with its locations as children, and returns the
    /// locations by name. Location names must be unique across regions, because a later entry with
    /// the same name would replace the earlier one in the dictionary.
    /// </summary>
    static Dictionary<string, Location> BuildMap()
    {
        GameObject regionsRoot = new GameObject("Regions");
        // A single waypoint object under the inactive prefab root serves every region as its
        // active, highlighted and selected waypoint.
        GameObject waypoint = Child(prefabs, "Waypoint");
        waypoint.AddComponent<ParticleSystem>();
        Dictionary<string, Location> locations = new Dictionary<string, Location>();
        List<Region> regions = new List<Region>();

        foreach (object[] row in map)
        {
            // Entry 0 of a row is the region name and the rest are its locations. The region is
            // later moved to their mean position: for Highlands, (0, 0) and (2, 1) each add half,
            // giving (1, 0, 0.5).
            GameObject regionObject = Child(regionsRoot, (string)row[0]);
            regionObject.tag = "Region";
            Child(regionObject, "FateMarker");
            Region region = regionObject.AddComponent<Region>();
            region.waypointActive = region.waypointHighlighted = region.waypointSelected = waypoint;
            region.fxDispatcher = regionObject.AddComponent<FXRegionDispatcher>();
            region.enemies = regionObject.AddComponent<Enemies>();
            // Each region has its own enemy deck with no id, so no definition asset is loaded for
            // it. Its cards use the UIEnemy face.
            region.enemies.enemyDeck = Deck(regionObject, "Enemies", null, null, typeof(UIEnemy));
            region.neighbor = new List<Region>();
            // The region lies amid its locations, so a tap on it lands apart from them and the others.
            for (int i = 1; i < row.Length; i++)
                regionObject.transform.position += new Vector3((float)((object[])row[i])[1], 0f, (float)((object[])row[i])[2]) / (row.Length - 1);
            List<Location> regionLocations = new List<Location>();
            for (int i = 1; i < row.Length; i++)
            {
                // The entry layout is: 0 name, 1 x, 2 z, 3 heal flag, 4 to 6 combat, diplomacy and
                // magic leads, 7 selectable lead. Unboxing needs the exact types, so an int
                // written as 1f, or a float written as 0, throws InvalidCastException.
                object[] l = (object[])row[i];
                GameObject locationObject = Child(regionObject, (string)l[0]);
                locationObject.tag = "Location";
                // Sets the world position, not a local one: the location is placed absolutely even
                // though its region has already moved.
                locationObject.transform.position = new Vector3((float)l[1], 0f, (float)l[2]);
                Location location = locationObject.AddComponent<Location>();
                location.region = region;
                location.isHeal = (bool)l[3];
                location.leadCombat = (int)l[4];
                location.leadDiplomacy = (int)l[5];
                location.leadMagic = (int)l[6];
                location.leadSelectable = (bool)l[7];
                // Each location gets its own highlighted waypoint, with a label such as "Capital
                // (Plains)", hidden until something shows it.
                location.waypointHighlighted = Child(locationObject, "Waypoint");
                location.waypointHighlighted.AddComponent<UILabel>().text = location.name + " (" + region.name + ")";
                location.waypointHighlighted.SetActive(false);
                locations[location.name] = location;
                regionLocations.Add(location);
            }
            region.locations = regionLocations.ToArray();
            regions.Add(region);
        }

        // The roads join the locations, their regions become neighbours, and the AI finds its way
        // along them.
        Dictionary<Location, Pathfinding.GraphNode> nodes = new Dictionary<Location, Pathfinding.GraphNode>();
        // Every location needs a graph node before any road is linked, because Link looks up both
        // ends in nodes. This relies on an active AstarPath instance when Build runs.
        foreach (Location location in locations.Values)
            nodes[location] = AstarPath.active.AddNode(location.transform.position);
        foreach (string[] road in roads)
        {
            Location a = locations[road[0]], b = locations[road[1]];
            // One LocationPath object is shared by both ends, so each road appears once in each
            // location's waypoints list.
            LocationPath path = new LocationPath(a, b);
            a.waypoints.Add(path);
            b.waypoints.Add(path);
            AstarPath.active.Link(nodes[a], nodes[b]);
            // The Contains check keeps the neighbour lists free of duplicates. Fortress–Temple and
            // Watchtower–Mill both join Highlands and Marshes, but that pair is added only once.
            // Since both sides are always added together, checking one side is enough.
            if (a.region != b.region && !a.region.neighbor.Contains(b.region))
            {
                a.region.neighbor.Add(b.region);
                b.region.neighbor.Add(a.region);
            }
        }
        return locations;
    }

    /// <summary>
    /// Makes one hero with component T and AI TAI under the heroes parent. The hero object is
    /// inactive while its fields and decks are set, so T wakes with them filled, and the AI is
    /// added last. Activation here does not wake it while the parent is still inactive.
    /// </summary>
    static T Hero<T, TAI>(GameObject heroes, string name, Location start, Color color) where T : Character where TAI : CharacterAI
    {
        GameObject heroObject = Child(heroes, name);
        heroObject.SetActive(false);
        GameObject figurine = Child(heroObject, "Figurine");
        Child(figurine, "Highlight");
        heroObject.AddComponent<Seeker>();
        T hero = heroObject.AddComponent<T>();
        hero.figurine = figurine;
        hero.location = start;
        hero.color = color;
        hero.initGold = 1;
        hero.lead = new LeadModel { magicEvidenceRatio = 3, diplomacyEvidenceRatio = 3, combatEvidenceRatio = 3 };
        // Only the Yarpen hero passes true to CharacterActions, and only it also gets a team deck
        // below.
        hero.characterActions = new CharacterActions(hero is Yarpen);
        hero.playerMode = Character.PlayerMode.Local;
        hero.inventoryFate = Deck(heroObject, "InventoryFate", null, hero);
        hero.inventoryTrail = Deck(heroObject, "InventoryTrail", null, hero);
        hero.inventoryXP = Deck(heroObject, "InventoryXP", null, hero, typeof(UIXp));
        hero.inventoryQuset = Deck(heroObject, "InventoryQuest", null, hero, typeof(UIQuest));
        // The XP deck loads from "XP" plus the hero's name, for example Decks/XPTriss. The
        // inventory decks have no id and load no definition.
        hero.XPDeck = Deck(heroObject, "XPDeck", "XP" + name, hero, typeof(UIXp));
        // The team deck is the only deck in the board made with autoDraw set.
        if (hero is Yarpen)
            (hero as Yarpen).team = Deck(heroObject, "Team", "XPYarpenTeam", hero, null, true);
        heroObject.AddComponent<TAI>();
        heroObject.SetActive(true);
        return hero;
    }

    /// <summary>
    /// A deck with its cards from Resources/Decks/&lt;id&gt; (none without id), whose cards show
    /// through the given card face; an autoDraw deck starts in its owner's hand.
    /// </summary>
    static UIDeck Deck(GameObject parent, string name, string id, Character owner, Type face = null, bool autoDraw = false)
    {
        GameObject deckObject = Child(parent, name);
        // The deck stays inactive while its id, owner, autoDraw, card template and definition are
        // set, so UIDeck wakes with all of them.
        deckObject.SetActive(false);
        UIDeck deck = deckObject.AddComponent<UIDeck>();
        deck.id = id;
        deck.owner = owner;
        deck.autoDraw = autoDraw;
        deck.cardPrefab = CardPrefab(face ?? typeof(UICard));
        // Resources.Load returns null when no asset exists at the path, which leaves
        // definitionJson null, as for a deck without an id.
        if (id != null)
            deck.definitionJson = Resources.Load<TextAsset>("Decks/" + id);
        deckObject.SetActive(true);
        return deck;
    }

    /// <summary>
    /// Card templates by face type. The cache is static, so it survives between Build calls. A
    /// destroyed template compares equal to null under Unity's equality and is rebuilt.
    /// </summary>
    static readonly Dictionary<Type, GameObject> cardPrefabs = new Dictionary<Type, GameObject>();

    /// <summary>
    /// Returns the shared template for a face, building it on first use under the prefab root. The
    /// template gets the common card components, a highlight child, the face component, a Front
    /// child for the background, and extra children for quest and XP faces.
    /// </summary>
    static GameObject CardPrefab(Type face)
    {
        GameObject card;
        if (cardPrefabs.TryGetValue(face, out card) && card != null)
            return card;
        card = cardPrefabs[face] = Child(prefabs, face.Name);
        foreach (Type component in new[] { typeof(UIPanel), typeof(UIDragScrollView), typeof(SpringPosition), typeof(BoxCollider), typeof(Animation) })
            card.AddComponent(component);
        GameObject highlite = Child(card, "Highlite");
        highlite.AddComponent<ColorablePlaygroundPresetLaserC>();
        // AddComponent(Type) returns Component, and the cast requires face to be a UICardBase
        // type. Deck passes UICard by default, or one of the card faces.
        UICardBase view = (UICardBase)card.AddComponent(face);
        view.highlite = highlite.AddComponent<DeactivableParticleSystem>();
        // The face sits on a front of its own, which an enemy not yet revealed hides for its back.
        view.Background.transform.parent = Child(card, "Front").transform;
        // A quest face gets three side quests and one support quest, each with its own complete
        // button, in the order the UIQuest lists expect.
        if (view is UIQuest)
        {
            UIQuest quest = (UIQuest)view;
            quest.CompleteButton = Child(card, "CompleteButton").AddComponent<UIBasicButton>();
            quest.sideQuests = new List<UISubQuest> { SubQuest(card, "SideQuest1"), SubQuest(card, "SideQuest2"), SubQuest(card, "SideQuest3") };
            quest.supportQuests = SubQuest(card, "SupportQuest");
        }
        if (view is UIXp)
        {
            // The bribe button sits two levels down, under a Bribe child. It gets a button and an
            // event listener, and UIXp holds its UIButtonDisabler.
            GameObject bribe = Child(Child(card, "Bribe"), "BribeButton");
            bribe.AddComponent<UIButton>();
            bribe.AddComponent<UIEventListener>();
            ((UIXp)view).bribeButton = bribe.AddComponent<UIButtonDisabler>();
        }
        return card;
    }

    /// <summary>
    /// Makes a named sub-quest child of the card with its own CompleteButton child.
    /// </summary>
    static UISubQuest SubQuest(GameObject card, string name)
    {
        UISubQuest subQuest = Child(card, name).AddComponent<UISubQuest>();
        subQuest.CompleteButton = Child(subQuest.gameObject, "CompleteButton").AddComponent<UIBasicButton>();
        return subQuest;
    }

    /// <summary>
    /// Setting transform.parent keeps the child's world position, so a new child sits at the world
    /// origin, whatever its parent's position, until its position is set.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
