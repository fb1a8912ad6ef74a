/*
 * Installs a new PreventWound on the current character from parsed parameters, replacing whatever
 * prevention it held; PlaceWoundCommand reads it to skip or reduce later wounds.
 */
using System.Collections;

class PreventPlaceWoundCommand : Command
{
    private bool all;
    private int woundAmount;
    private int severeWoundAmount;

    public PreventPlaceWoundCommand(Command next, bool all = false, int woundAmount = 0, int severeWoundAmount = 0)
    {
        this.next = next;
        this.all = all;
        this.woundAmount = woundAmount;
        this.severeWoundAmount = severeWoundAmount;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        // Absent parameters leave all off and both amounts at zero.
        bool all = false;
        int woundAmount = 0;
        int severeWoundAmount = 0;
        Hashtable parameters = (Hashtable)json["params"];
        if (parameters["all"] != null)
        {
            all = (bool)parameters["all"];
        }
        if (parameters["wound_amount"] != null)
        {
            woundAmount = (int)parameters["wound_amount"];
        }
        if (parameters["severe_wound_amount"] != null)
        {
            severeWoundAmount = (int)parameters["severe_wound_amount"];
        }

        return new PreventPlaceWoundCommand(success, all, woundAmount, severeWoundAmount);
    }

    public override Command execute()
    {
        // The first argument is always true, whatever the parsed values.
        GameStateController.Get.currentCharacter.preventWound = new PreventWound(true, woundAmount, severeWoundAmount, all);
        return next;
    }
}
