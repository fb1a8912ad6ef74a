/*
 * Special actions for individual characters. Each interactive path shows a notification and puts
 * ActionSubmitCommand on the special switch before the passive chain; the passive path applies the
 * effect directly, selecting and using team cards, charging every matching potion, charging one
 * spell, or gaining 2 gold. The gold special checks a break flag first and, when it is set,
 * submits the action without the gold.
 */
using System.Collections;

class YarpenSpecialCommand : ModedCommand
{
	int amount;
	bool isAction;

	public YarpenSpecialCommand(Command next = null, int amount = 2, bool isAction = true)
	{
		this.next = next;
		this.amount = amount;
		this.isAction = isAction;
	}

	public override Command executeInteractive()
	{
		// JSON-created instances pass isAction false, so they skip the notification and submit;
		// the constructor default uses amount 2 as an action.
		if (isAction)
		{
			return new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionYarpenSpecial(), new ActionSubmitCommand(HandController.Get.specialActionSwitch, executePassive()));
		}
		else
		{
			return executePassive();
		}
	}

	public override Command executePassive()
	{
		return new SelectInventoryCardCommand(amount, next, SelectInventoryCardCommand.Mode.USE, Card.Type.XPYarpenTeam);
	}

	public static Command create(Hashtable json, Command success, Command fail)
	{
		Hashtable param = (Hashtable)json["params"];
		int amount = 1;
		if (param != null && param["amount"] != null)
		{
			amount = (int)param["amount"];
		}

		return new YarpenSpecialCommand(success, amount, false);
	}
}

class GeraltSpecialCommand : ModedCommand
{

	public GeraltSpecialCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command executeInteractive()
	{
		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionGeraltSpecial(), new ActionSubmitCommand(HandController.Get.specialActionSwitch, executePassive()));
	}

	public override Command executePassive()
	{
		// Amount 0 is raised by ALL to every chargeable potion, each auto-selected and charged
		// once, since ADD without REMOVE takes the single-charge branch.
		return new SelectInventoryCardCommand(0, next, SelectInventoryCardCommand.Mode.CHARGE_ADD_ALL, Card.Type.XPGeraltPotion);
	}
}

class TrissSpecialCommand : ModedCommand
{

	public TrissSpecialCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command executeInteractive()
	{
		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionTrissSpecial(), new ActionSubmitCommand(HandController.Get.specialActionSwitch, executePassive()));
	}

	public override Command executePassive()
	{
		return new SelectInventoryCardCommand(1, next, SelectInventoryCardCommand.Mode.CHARGE_ADD, Card.Type.XPTrissSpell);
	}
}

class DandelionSpecialCommand : ModedCommand
{

	public DandelionSpecialCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command executeInteractive()
	{
		return
			new VerifyBreakSpecialCommand(
			new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionDandelionSpecial(false), new ActionSubmitCommand(HandController.Get.specialActionSwitch, executePassive()))
			//when break
			, 
			new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionDandelionSpecial(true), new ActionSubmitCommand(HandController.Get.specialActionSwitch, next))
			);
	}

	public override Command executePassive()
	{
		// The passive path grants the gold directly, without submitting the action.
		return new ResourceCommand(new GoldResource(2), next, true);
	}
}

class VerifyBreakSpecialCommand : Command
{
	Command stopSpecial;
	public VerifyBreakSpecialCommand(Command makeSpecial = null, Command stopSpecial = null)
	{
		next = makeSpecial;

		this.stopSpecial = stopSpecial;
	}

	/// <summary>
	/// The flag is cleared when read, so it redirects only one special; the stop chain still
	/// submits the action but skips the gold.
	/// </summary>
	public override Command execute()
	{
		if (GameStateController.Get.currentCharacter.isBreakSpecialAction)
		{
			GameStateController.Get.currentCharacter.isBreakSpecialAction = false;

			next = stopSpecial;
		}
		
		return next;
	}
}
