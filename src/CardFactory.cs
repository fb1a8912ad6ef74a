using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

/// <summary>
/// Builds cards from deck definitions and command chains from ability scripts.
///
/// A deck definition is {"defaults": {description}, "cards": [card, ...]}. A card has "id",
/// "type" (a Card.Type name), "description", the tasks "draw", "use", "complete" and "discard",
/// "triggers", and optionally "active", "triggerable", "chargeable", "dischargeOnUseLock",
/// "charges", "chargeAmount", "removeChargeAmount" and "ai" (AiMeta). Enemies add "attack",
/// "defense", "special" and "beforeAction"; quests add "victoryPoints", the texts "payment",
/// "paymentDescription", "paymentShort", "locationCondition", "resourceCondition", "sideQuests"
/// and "supportQuest" (tasks with "id", "fullBody", "shortBody", "shortResource",
/// "victoryPoints", "supporterVictoryPoints", "charges", "draw", "use", "triggers").
/// A trigger is {"event": "A, B", "condition": {condition set}, "task": script}.
///
/// A script is a command or a list of commands run in order. A command is
/// {"type": class name, "params": {...}, "success": script, "fail": script}: without "success"
/// it goes on with the next command, without "fail" a failure skips the rest of the script.
/// </summary>
public class CardFactory
{
    private const string defaultLanguage = "English";

    private static readonly CardFactory instance = new CardFactory();
    private Dictionary<string, MethodInfo> factories;

    public static CardFactory Get
    {
        get { return instance; }
    }

    private CardFactory()
    {
        factories = new Dictionary<string, MethodInfo>();
        Type[] signature = { typeof(Hashtable), typeof(Command), typeof(Command) };
        foreach (Type type in typeof(CardFactory).Assembly.GetTypes())
        {
            MethodInfo create = type.GetMethod("create", BindingFlags.Public | BindingFlags.Static, null, signature, null);
            if (create != null && typeof(Command).IsAssignableFrom(create.ReturnType))
                factories[type.Name] = create;
        }
    }

    public static Card createCard(Card.Type type, CardDesctiption description, string id)
    {
        Card card = Card.isQuest(type) ? new Quest() : Card.isEnemy(type) ? new Enemy() : new Card();
        card.type = type;
        card.description = description;
        card.id = id;
        return card;
    }

    /// <summary>
    /// A Card.Type name, or names joined as "A, B"; anything else gives Unknown.
    /// </summary>
    public static Card.Type cardTypeParser(string name)
    {
        return EnumUtils.Parse<Card.Type>(name) ?? Card.Type.Unknown;
    }

    /// <summary>
    /// The parts missing from json are taken from defaults when given.
    /// </summary>
    public CardDesctiption createCardDescription(Hashtable json, CardDesctiption defaults)
    {
        CardDesctiption result = new CardDesctiption();
        foreach (FieldInfo field in typeof(CardDesctiption).GetFields())
        {
            object value = json != null && json[field.Name] != null ? parseText(json[field.Name]) : defaults != null ? field.GetValue(defaults) : null;
            field.SetValue(result, value);
        }
        return result;
    }

    /// <summary>
    /// A localised value: {"key": "LocalisationKey"} or one text per language, e.g.
    /// {"English": "Gold", "Polish": "Złoto"}. The text of the current language is taken, or of
    /// the default language when there is none or defaultLanguageOnly is set.
    /// </summary>
    public string parseLocalizedValue(Hashtable json, bool defaultLanguageOnly = false)
    {
        if (json["key"] != null)
            return (string)json["key"];
        string language = defaultLanguageOnly || DynamicLocalization.instance == null ? defaultLanguage : DynamicLocalization.instance.currentLanguage;
        return (string)(json[language] ?? json[defaultLanguage]);
    }

    /// <summary>
    /// The chain of a script followed by next; a null script gives next.
    /// </summary>
    public Command parseCommand(object json, Command next = null)
    {
        return parseScript(json, next, next);
    }

    private Command parseScript(object json, Command next, Command end)
    {
        ArrayList list = json as ArrayList;
        if (list == null)
            return json == null ? next : parseNode((Hashtable)json, next, end);
        for (int i = list.Count - 1; i >= 0; i--)
            next = parseNode((Hashtable)list[i], next, end);
        return next;
    }

    private Command parseNode(Hashtable node, Command next, Command end)
    {
        string type = (string)node["type"];
        MethodInfo create;
        if (type == null || !factories.TryGetValue(type, out create))
            throw new ArgumentException("Unknown command in card script: " + type);
        Command success = node["success"] != null ? parseScript(node["success"], next, end) : next;
        Command fail = node["fail"] != null ? parseScript(node["fail"], next, end) : end;
        try
        {
            return (Command)create.Invoke(null, new object[] { node, success, fail });
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    /// <summary>
    /// The cards of a deck definition, in the order written.
    /// </summary>
    public List<Card> createCards(string json)
    {
        Hashtable deck = (Hashtable)toTable(JToken.Parse(json));
        CardDesctiption defaults = createCardDescription((Hashtable)deck["defaults"], null);
        List<Card> cards = new List<Card>();
        foreach (Hashtable item in (ArrayList)deck["cards"])
            cards.Add(createCard(item, defaults));
        return cards;
    }

    private Card createCard(Hashtable json, CardDesctiption defaults)
    {
        Card card = createCard(cardTypeParser((string)json["type"]), createCardDescription((Hashtable)json["description"], defaults), (string)json["id"]);
        setTasks(card, card, json);
        card.chargeable = flag(json, "chargeable");
        card.aiMeta = json["ai"] != null ? createAiMeta((Hashtable)json["ai"]) : new AiMeta();
        card.isAIMeta = json["ai"] != null;
        card.triggers = createTriggers(card, json);

        Enemy enemy = card as Enemy;
        if (enemy != null)
        {
            enemy.attack = number(json, "attack");
            enemy.defense = number(json, "defense");
            enemy.special = number(json, "special");
            enemy.beforeAction = flag(json, "beforeAction");
        }

        Quest quest = card as Quest;
        if (quest != null)
        {
            quest.victoryPoints = number(json, "victoryPoints");
            quest.payment = text(json, "payment");
            quest.paymentDescription = text(json, "paymentDescription");
            quest.paymentShort = text(json, "paymentShort");
            quest.locationCondition = text(json, "locationCondition");
            quest.resourceCondition = text(json, "resourceCondition");
            if (json["sideQuests"] != null)
                foreach (Hashtable side in (ArrayList)json["sideQuests"])
                    quest.sideQuests.Add(createSideQuest(new SideQuest(quest), quest, side));
            if (json["supportQuest"] != null)
            {
                Hashtable support = (Hashtable)json["supportQuest"];
                quest.supportQuest = (SupportQuest)createSideQuest(new SupportQuest(quest), quest, support);
                quest.supportQuest.supporterVictoryPoints = number(support, "supporterVictoryPoints");
            }
        }
        return card;
    }

    private SideQuest createSideQuest(SideQuest side, Quest quest, Hashtable json)
    {
        setTasks(side, quest, json);
        side.fullBody = text(json, "fullBody");
        side.shortBody = text(json, "shortBody");
        side.shortResource = text(json, "shortResource");
        side.victoryPoints = number(json, "victoryPoints");
        side.triggers = createTriggers(side, json);
        return side;
    }

    private void setTasks(TaskPanert task, Card card, Hashtable json)
    {
        task.id = (string)json["id"];
        task.drawTask = createTask(json["draw"], card);
        task.useTask = createTask(json["use"], card);
        task.completeTask = createTask(json["complete"], card);
        task.discardTask = createTask(json["discard"], card);
        task.triggerable = flag(json, "triggerable");
        task.dischargeOnUseLock = flag(json, "dischargeOnUseLock");
        task.InitActive = flag(json, "active");
        task.InitMaxUseCount = number(json, "charges");
        if (json["chargeAmount"] != null)
            task.chargeAmount = (int)json["chargeAmount"];
        if (json["removeChargeAmount"] != null)
            task.removeChargeAmount = (int)json["removeChargeAmount"];
    }

    private static Task createTask(object json, Card card)
    {
        return json == null ? null : new Task(json, card);
    }

    private List<TaskDispatcher.Trigger> createTriggers(TaskPanert taskParent, Hashtable json)
    {
        List<TaskDispatcher.Trigger> triggers = new List<TaskDispatcher.Trigger>();
        if (json["triggers"] == null)
            return triggers;
        foreach (Hashtable item in (ArrayList)json["triggers"])
        {
            TaskDispatcher.Trigger trigger = new TaskDispatcher.Trigger();
            trigger.taskParent = taskParent;
            TaskDispatcher.Trigger.Event? events = EnumUtils.Parse<TaskDispatcher.Trigger.Event>((string)item["event"]);
            if (events == null)
                throw new ArgumentException("Unknown trigger event: " + item["event"]);
            trigger.events = events.Value;
            trigger.condition = CurrentCharacterConditionSet.create((Hashtable)item["condition"] ?? new Hashtable());
            trigger.task = createTask(item["task"], taskParent.getParentCard());
            triggers.Add(trigger);
        }
        return triggers;
    }

    private static AiMeta createAiMeta(Hashtable json)
    {
        AiMeta meta = new AiMeta();
        meta.sword = number(json, "sword");
        meta.shield = number(json, "shield");
        meta.special = number(json, "special");
        meta.diceForeach = (string)json["diceForeach"];
        if (json["reroll"] != null)
            meta.reroll = EnumUtils.Parse<AiMeta.ReRoll>((string)json["reroll"]).Value;
        return meta;
    }

    private string text(Hashtable json, string key)
    {
        return json[key] == null ? null : parseText(json[key]);
    }

    private string parseText(object value)
    {
        return value is Hashtable ? parseLocalizedValue((Hashtable)value) : (string)value;
    }

    private static int number(Hashtable json, string key)
    {
        return json[key] != null ? (int)json[key] : 0;
    }

    private static bool flag(Hashtable json, string key)
    {
        return json[key] != null && (bool)json[key];
    }

    /// <summary>
    /// Objects become Hashtables and arrays ArrayLists, as the command factories read them; whole
    /// numbers become int.
    /// </summary>
    private static object toTable(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                    table[property.Name] = toTable(property.Value);
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                    list.Add(toTable(item));
                return list;
            case JTokenType.Integer:
                return (int)token;
            case JTokenType.Float:
                return (double)token;
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.Null:
                return null;
            default:
                return (string)token;
        }
    }
}
