using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the game's scene as loading it would, then runs the engine's frame loop while a
/// person drives it through standard input (click NAME, type NAME TEXT, drag NAME TARGET, show, quit); a click on the dice throws them.
/// </summary>
public static class Program
{
    // The whole scene, in the order its objects rely on each other; the first frame starts the menu.
    public static void BuildScene(bool debug = false)
    {
        BoardScene.Build();
        UtilsSingleton.Get.debug = debug;
        GameObject hud = HudScene.Build();
        GameObject online = OnlineScene.Build();
        MenuScene.Build();
        // The game's interface lays its widgets out over the screen, each in a place of its own, so a
        // person's press is told by where it lands (the time limit watches it).
        int place = 0;
        foreach (GameObject root in new[] { hud, online, GameStateController.Get.gameStartTransition.gameObject, GameStateController.Get.menuButton.gameObject })
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                t.position = new Vector3(place % 32 * 40 - 620, 340 - place++ / 32 * 30, 0);
        // The heroes' inventory decks lie at the hand's piles, which show their top cards.
        Inventory inventory = HandController.Get.inventory;
        foreach (Character hero in GameStateController.Get.turnSwitcher.characters)
            foreach (var (deck, pile) in new (UIDeck, Component)[] { (hero.inventoryFate, inventory.Fate), (hero.inventoryXP, inventory.XP), (hero.inventoryTrail, inventory.Investigation), (hero.inventoryQuset, inventory.Quest) })
                deck.transform.position = pile.transform.position;
    }

    public static void Main(string[] args)
    {
        BuildScene(args.Contains("--debug"));
        var lines = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Enqueue(line); }) { IsBackground = true }.Start();
        while (true)
        {
            // One line a frame, as a person's taps come.
            if (lines.TryDequeue(out string line) && !Command(line.Trim())) Application.Quit();
            Engine.Step();
            Thread.Sleep((int)(Engine.frameTime * 1000));
        }
    }

    // One line of input; false ends the program (as the player quits: scripts told, progress saved).
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "", rest = words.Length > 1 ? words[1] : "";
        string[] typed = rest.Split(' ', 2);
        string name = verb == "type" || verb == "drag" ? typed[0] : rest;
        GameObject target = name != "" ? Find(name) : null;
        if (verb == "quit") return false;
        if (verb == "show") Show();
        else if (name == "" || (verb != "click" && verb != "type" && verb != "drag")) Console.WriteLine("click NAME | type NAME TEXT | drag NAME TARGET | show | quit");
        else if (target == null) Console.WriteLine("no active object " + name);
        else if (verb == "drag") { GameObject drop = typed.Length > 1 ? Find(typed[1]) : null; if (drop != null) UICamera.DragAndDrop(target, drop); else Console.WriteLine("no drop target"); }
        else if (verb == "click" && target.GetComponent<TapRecognizer>() != null) target.GetComponent<TapRecognizer>().Raise(new TapGesture());
        else if (verb == "click") UICamera.Click(target);
        else Type(target, typed.Length > 1 ? typed[1] : "");
        return true;
    }

    // The active object of that name, or else the one whose label reads so (list entries share a name).
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        UILabel label = go == null ? Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.text == name && l.transform.parent != null) : null;
        // A die or a success slot goes by the face it shows (show lists them), the first free one.
        Component face = go != null || label != null ? null : (Component)Object.FindObjectsOfType<UIRollResultItem>().FirstOrDefault(i => i.available && i.background.spriteName == name)
            ?? Object.FindObjectsOfType<UIRollSuccesSlot>().FirstOrDefault(s => s.available && s.background.spriteName == name);
        return go ?? (label != null ? label.transform.parent.gameObject : face != null ? face.gameObject : null);
    }

    // An input takes the text and submits it; a slider takes the number as a drag would.
    static void Type(GameObject target, string text)
    {
        UIInput input = target.GetComponent<UIInput>();
        UISlider slider = target.GetComponent<UISlider>();
        if (input != null) { input.value = text; input.Submit(); }
        else if (slider != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
        {
            UICamera.currentTouch = new UICamera.MouseOrTouch { current = target };
            slider.value = value;
            UICamera.currentTouch = null;
        }
        else Console.WriteLine("not an input or slider: " + target.name);
    }

    // The renderer's plain stand-in: the buttons (with their labels and state), the other labels, the dice results and free success slots (by face), the on-screen log.
    static void Show()
    {
        foreach (UIButton button in Object.FindObjectsOfType<UIButton>())
        {
            var texts = button.GetComponentsInChildren<UILabel>().Select(l => l.text.Trim().Replace("\n", " / ")).Where(t => t != "" && t != button.name);
            UIToggle toggle = button.GetComponent<UIToggle>();
            Console.WriteLine(("[" + button.name + "] " + string.Join(" ", texts)).TrimEnd() + (toggle != null && toggle.value ? " (on)" : "") + (button.isEnabled ? "" : " (disabled)"));
        }
        foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
            if (label.text != "" && NGUITools.FindInParents<UIButton>(label.gameObject) == null)
                Console.WriteLine(label.name + ": " + label.text.Trim().Replace("\n", " / "));
        foreach (UIRollResultItem die in Object.FindObjectsOfType<UIRollResultItem>())
            Console.WriteLine("die: " + die.background.spriteName + (die.available ? "" : " (used)"));
        foreach (UIRollSuccesSlot slot in Object.FindObjectsOfType<UIRollSuccesSlot>())
            if (slot.available) Console.WriteLine("slot: " + slot.background.spriteName);
        foreach (string text in Drawn())
            Console.WriteLine("log: " + text);
    }

    // What OnGUI drew in the last frame (the debug overlay), without its blank spacer line.
    public static IEnumerable<string> Drawn() => GUILayout.labels.Select(l => l.text).Where(t => t != "");
}
