/*
 * Turns location data and card JSON parameters into lead changes that run as part of the command
 * chain. SetPotionLockPerRoll stores a lock type on the roll controller and continues.
 * ApplayLocationLeadsCommand copies a location's three lead amounts into a LeadModel and either
 * applies them as one resource change or hands them to SelectLeadsCommand. SelectLeadsCommand's
 * initLeadCommands prepares up to three alternative chains, one per lead type, and each of them
 * ends at the original next. The interactive path then runs the only chain, asks the player to
 * choose one, or skips to next, and the passive path lets the source character's AI pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SetPotionLockPerRoll : Command
{
    private RollDiceController.PotionLockType lockType;

    public SetPotionLockPerRoll(RollDiceController.PotionLockType lockType, Command next = null) : base()
    {
        this.next = next;
        this.lockType = lockType;
    }

    public override Command execute()
    {
        RollDiceController.Get.potionLockPerRoll = lockType;
        return next;
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable paramz = (System.Collections.Hashtable)json["params"];
        // Without a lockType key the lock is set back to NONE, not left as it was.
        RollDiceController.PotionLockType lockType = RollDiceController.PotionLockType.NONE;
        if (paramz["lockType"] != null)
            lockType = EnumUtils.Parse<RollDiceController.PotionLockType>((string)paramz["lockType"]).Value;
        return new SetPotionLockPerRoll(lockType, success);
    }
}


internal class ApplayLocationLeadsCommand : Command
{
    private Character character;
    private Location location;

    public ApplayLocationLeadsCommand(Location location, Character character, Command next = null) : base()
	{
        this.location = location;
        this.character = character;
		this.next = next;
	}

	public override Command execute()
	{
		// City leads replace the character's amounts with the location's per type; selectable
		// cities let the player choose one type.
		if (location.hasLeads())
		{
			LeadModel leadModel = new LeadModel(character.lead);
			leadModel.diplomacyLead = location.leadDiplomacy;
			leadModel.combatLead = location.leadCombat;
			leadModel.magicLead = location.leadMagic;

            if (location.leadSelectable) {
                // fromCity is true here and is passed on to the choose-type message; no character
                // names are given.
                return new SelectLeadsCommand(leadModel, true, next);
            }
            else {
                // All three types are applied together in one resource change, with no choice for
                // the player.
                return new ResourceCommand(ResourceSet.create(leadModel), next, true);
            }
		}
        else
        {
            return next;
        }
	}
}

/// <summary>
/// Grants or moves leads between characters; chSrc gains and chDst loses the same amount, unless
/// they are the same character.
/// </summary>
internal class SelectLeadsCommand : ModedCommand
{
    /// <summary>
    /// index is the picker's own slot in the list, so it can remove itself; the result tells
    /// whether it applied the value.
    /// </summary>
    private delegate bool leadOperationDelegate(int index, int value);

    private string titleKey;
    private LeadModel lead;
	private bool randomLead;
    private bool fromCity;
	/// <summary>
	/// Amount that may go to any one type; its sign decides between a gain and a loss.
	/// </summary>
	private int anyLead;
	/// <summary>
	/// The three prepared chains, one per lead type; a null entry means that type is not offered.
	/// </summary>
	private Command magic;
	private Command diplomacy;
	private Command combat;
    private Character chSrc;
    private Character chDst;
    /// <summary>
    /// When true, the source change is left out and only the destination change is built.
    /// </summary>
    private bool testSrc;

    public SelectLeadsCommand(LeadModel lead, bool fromCity, Command next = null, string characterNameSrc = null, string characterNameDst = null, bool testSrc = false, bool randomLead = false, int anyLead = 0, string titleKey = null) : base()
	{
        this.lead = lead;
        this.next = next;
        this.fromCity = fromCity;
		this.anyLead = anyLead;
		this.randomLead = randomLead;
        this.titleKey = titleKey;

        // Names are resolved when the command is constructed, which for cards happens when the
        // delegate in create runs.
        chSrc = GameStateController.Get.GetCharacter(characterNameSrc);
        chDst = GameStateController.Get.GetCharacter(characterNameDst);
        this.testSrc = testSrc;
	}

    /// <summary>
    /// Built in reverse, so the source change runs before the destination change.
    /// </summary>
    private Command getCommand(LeadModel lead, Command next)
    {
        // When source and destination are the same character, only the source change remains, so
        // the amount is applied once instead of cancelling out.
        if (chSrc != chDst)
            next = new ResourceCommand(ResourceSet.create(lead.Invers, chDst), next, true);
        // With testSrc set, only the destination change is left when the characters differ, and
        // nothing at all when they are the same.
        if (!testSrc)
            next = new ResourceCommand(ResourceSet.create(lead, chSrc), next, true);
        return next;
    }

    /// <summary>
    /// Same pattern as getCommand for one type: with value 2 the source gains 2 magic lead first,
    /// then the destination loses 2.
    /// </summary>
    private Command getMagicCommand(int value, Command next)
    {
        if (chSrc != chDst)
            next = new ResourceCommand(new MagicLeadResource(-value, chDst), next, true);
        if (!testSrc)
            next = new ResourceCommand(new MagicLeadResource(value, chSrc), next, true);
        return next;
    }

    private Command getDiplomacyCommand(int value, Command next)
    {
        if (chSrc != chDst)
            next = new ResourceCommand(new DiplomacyLeadResource(-value, chDst), next, true);
        if (!testSrc)
            next = new ResourceCommand(new DiplomacyLeadResource(value, chSrc), next, true);
        return next;
    }

    private Command getCombatCommand(int value, Command next)
    {
        if (chSrc != chDst)
            next = new ResourceCommand(new CombatLeadResource(-value, chDst), next, true);
        if (!testSrc)
            next = new ResourceCommand(new CombatLeadResource(value, chSrc), next, true);
        return next;
    }

	/// <summary>
	/// Adjusts lead in place and fills magic, diplomacy and combat, which the two execute methods
	/// then choose from.
	/// </summary>
	private void initLeadCommands()
    {
		// A fixed loss larger than the current amount of a type is dropped to zero rather than
		// taken partly.
		if (chSrc.lead.diplomacyLead + lead.diplomacyLead < 0)
			lead.diplomacyLead = 0;
		if (chSrc.lead.combatLead + lead.combatLead < 0)
			lead.combatLead = 0;
		if (chSrc.lead.magicLead + lead.magicLead < 0)
			lead.magicLead = 0;

		// A non-zero any-type amount takes precedence; the non-random branch below ignores the
		// named amounts except for the dialog wording.
		if (anyLead != 0)
		{
            LeadModel characterLead = chSrc.lead;

            if (randomLead)
            {
                bool negative = anyLead < 0;
                int anyValue = Mathf.Abs(anyLead);

                // The applied set takes over the character's current evidence ratios.
                lead.magicEvidenceRatio = characterLead.magicEvidenceRatio;
                lead.diplomacyEvidenceRatio = characterLead.diplomacyEvidenceRatio;
                lead.combatEvidenceRatio = characterLead.combatEvidenceRatio;

                // A loss of at least the total clears every lead type; e.g. total 3 and Lead -5
                // takes all 3.
                if (negative && characterLead.leadSum() <= anyValue)
                {
                    lead.magicLead = -characterLead.magicLead;
                    lead.diplomacyLead = -characterLead.diplomacyLead;
                    lead.combatLead = -characterLead.combatLead;
                }
                else
                {
                    // Each successful pick moves a single type by one point in the direction of
                    // anyLead.
                    int modif = negative ? -1 : 1;
                    List<leadOperationDelegate> leadOperation = new List<leadOperationDelegate>();
                    // Each picker removes itself from the list once its type would go negative, so
                    // only types with stock stay eligible.
                    leadOperation.Add((index, val) => {
                        if (characterLead.magicLead + lead.magicLead + val < 0)
                        {
                            leadOperation.RemoveAt(index);
                            return false;
                        }
                        lead.magicLead += val;
                        return true;
                    });
                    leadOperation.Add((index, val) => {
                        if (characterLead.combatLead + lead.combatLead + val < 0)
                        {
                            leadOperation.RemoveAt(index);
                            return false;
                        }
                        lead.combatLead += val;
                        return true;
                    });
                    leadOperation.Add((index, val) => {
                        if (characterLead.diplomacyLead + lead.diplomacyLead + val < 0)
                        {
                            leadOperation.RemoveAt(index);
                            return false;
                        }
                        lead.diplomacyLead += val;
                        return true;
                    });
                    // i counts only successful picks; the loop also stops when no type is left.
                    for (int i = 0; i < anyValue && leadOperation.Count > 0;)
                    {
                        // Random.Range on ints excludes the upper bound, so index always names an
                        // existing picker. Example: a loss of 2 with magic 1, combat 0, diplomacy
                        // 3 removes combat's picker when it is drawn, and magic's after its one
                        // point, until two points have been taken.
                        int index = UnityEngine.Random.Range(0, leadOperation.Count);
                        if (leadOperation[index](index, modif))
                            i++;
                    }
                }

                // The random result becomes next itself while magic, diplomacy and combat stay
                // null, so executeInteractive returns it without a dialog.
                next = getCommand(lead, next);
            }
            else
            {
                // Non-random loss offers only types holding at least the full amount; a gain
                // offers all three.
                if (anyLead > 0 || characterLead.magicLead >= Math.Abs(anyLead))
                    magic = anyLead != 0 ? getMagicCommand(anyLead, next) : null;
                // Example: a loss of 2 with magic 1, diplomacy 3 and combat 2 offers only
                // diplomacy and combat.
                if (anyLead > 0 || characterLead.diplomacyLead >= Math.Abs(anyLead))
                    diplomacy = anyLead != 0 ? getDiplomacyCommand(anyLead, next) : null;
                if (anyLead > 0 || characterLead.combatLead >= Math.Abs(anyLead))
                    combat = anyLead != 0 ? getCombatCommand(anyLead, next) : null;
            }
		}
		else
		{
			// Each non-zero named type becomes a separate alternative, not part of a combined
			// change; magic 1 and combat 1 make the player pick one of them.
			magic = lead.magicLead != 0 ? getMagicCommand(lead.magicLead, next) : null;
			diplomacy = lead.diplomacyLead != 0 ? getDiplomacyCommand(lead.diplomacyLead, next) : null;
			combat = lead.combatLead != 0 ? getCombatCommand(lead.combatLead, next) : null;
		}
	}

	/// <summary>
	/// When only one type is available it is applied without asking the player.
	/// </summary>
	public override Command executeInteractive()
	{
		initLeadCommands();
        // Nothing was prepared, for example when every loss was dropped to zero, so the chain
        // simply continues.
        if (magic == null && diplomacy == null && combat == null)
            return next;
        if(magic != null && diplomacy == null && combat == null)
            return magic;
        if (magic == null && diplomacy != null && combat == null)
            return diplomacy;
        if (magic == null && diplomacy == null && combat != null)
            return combat;
        // The dialog is worded as a loss when the total or the any-lead amount is negative.
        return new NotificationCommand(NotificationSystem.MessageFactory.createMsgChooseLeadType(fromCity, lead.leadSum() < 0 || anyLead < 0, titleKey), magic, diplomacy, combat);
	}

    public override Command executePassive()
    {
        initLeadCommands();
        // The AI of the source character chooses among the same prepared chains the player would
        // see.
        CharacterAI ai = chSrc.getAI();
        return ai.pickLead(magic, diplomacy, combat);
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        // Params are read when the command runs, not when the card is parsed.
        return new CommandDelegateCommand(
            (command) => {
                System.Collections.Hashtable paramz = (System.Collections.Hashtable)json["params"];

                LeadModel lead = new LeadModel();
                int anyLead = 0;
                // Random spreading is the default; the parameter random set to false turns it into
                // a choice of one type.
                bool random = true;

                // Named type amounts and the any-type Lead amount are separate; a non-zero Lead
                // takes the any-type path in initLeadCommands.
                if (paramz["DiplomacyLead"] != null)
                    lead.diplomacyLead = ResourceSet.getAmount(paramz["DiplomacyLead"]);

                if (paramz["CombatLead"] != null)
                    lead.combatLead = ResourceSet.getAmount(paramz["CombatLead"]);

                if (paramz["MagicLead"] != null)
                    lead.magicLead = ResourceSet.getAmount(paramz["MagicLead"]);

                if (paramz["Lead"] != null)
                    anyLead = ResourceSet.getAmount(paramz["Lead"]);

                if (paramz["random"] != null)
                    random = (bool)paramz["random"];

                string characterSrcName = null;
                if (paramz["characterSrc"] != null)
                    characterSrcName = (string)paramz["characterSrc"];

                string characterDstName = null;
                if (paramz["characterDst"] != null)
                    characterDstName = (string)paramz["characterDst"];

                bool testSrc = false;
                if (paramz["testSrc"] != null)
                    testSrc = (bool)paramz["testSrc"];

                // An explicit titleKey wins over a localized title table.
                string titleKey = null;
                if (paramz["titleKey"] != null)
                    titleKey = (string)paramz["titleKey"];
                else if (paramz["title"] != null)
                    titleKey = CardFactory.Get.parseLocalizedValue((System.Collections.Hashtable)paramz["title"], true);

                // fromCity is false for card effects, and the delegate's command argument becomes
                // next, so the chosen change continues into it.
                return new SelectLeadsCommand(lead, false, command, characterSrcName, characterDstName, testSrc, random, anyLead, titleKey);
            }, success);
    }
}
