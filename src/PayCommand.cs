/*
 * Charges gold for a step. If the gold condition for the amount holds, a broadcast gold deduction
 * leads to the paid branch, directly when obligatory or otherwise after a confirmation dialog
 * whose cancel goes to fail. Without enough gold it goes straight to fail.
 */
using System.Collections;

internal class PayCommand : Command
{
    int amount;

    Command fail;

    NotificationSystem.MessageBody msg;

	bool obligattory;

    public PayCommand(int amount, NotificationSystem.MessageBody msg, Command paid, Command fail, bool obligattory = false)
    {
        this.amount = amount;

        this.next = paid;
        this.fail = fail;

        this.msg = msg;
		this.obligattory = obligattory;
    }

    public override Command execute()
    {
        // Affordability is checked when execute runs, before any dialog is shown.
        if (ResourceCondition.createGoldCondition(amount).evaluate())
        {
            next = new ResourceCommand(new GoldResource(-amount), next, brodcast: true);

			if (obligattory)
			{
				return next;
			}
			else
			{
				return new ConfirmationDialogCommand(next, fail, msg);
			}
        }
        else
        {
            return fail;
        }
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        Hashtable param = (Hashtable)json["params"];

        // params and amount are required. obligatory defaults to false, and the dialog text comes
        // from the nested message table.
        int amount = (int)param["amount"];
		bool obligatory = false;
		if (param["obligatory"] != null) obligatory = (bool)param["obligatory"];
        return new PayCommand(amount, NotificationSystem.MessageBody.create((Hashtable)param["message"]), success, fail, obligatory);
    }
}
