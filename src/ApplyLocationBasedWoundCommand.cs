/*
 * Builds a LocationBasedWound with a state and amount and hands it to a location for one character
 * type through applyLocationBasedWounds, then continues with next. create builds it from the JSON
 * parameters.
 */
using System;
using System.Collections;

internal class ApplyLocationBasedWoundCommand : Command
{
    private Character.Type characterType;
    private Location location;
    private WoundState woundState;
    private int amount;
    public ApplyLocationBasedWoundCommand(Character.Type characterType, Location location, WoundState woundState, int amount, Command next = null)
    {
        this.characterType = characterType;
        this.location = location;
        this.woundState = woundState;
        this.amount = amount;
        this.next = next;
    }

    public override Command execute()
    {
        LocationBasedWound wound = new LocationBasedWound(woundState, amount);

        location.applyLocationBasedWounds(characterType, wound);

        return next;
    }



    public static Command create(Hashtable json, Command success, Command fail)
    {
        // params and the wound code must be present, because these casts have no fallback.
        Hashtable param = (Hashtable)json["params"];

        Character.Type character = EnumUtils.Parse<Character.Type>((string)param["character"]).Value;

        Location location = Location.GetLocationByName((string)param["location"]);

        // The integer code maps 1 to REGULAR and 2 to POISONED. Any other value, including 0,
        // throws ArgumentException, so NONE is never passed on.
        int woundAsInt = (int)param["wound"];
        WoundState woundState = WoundState.NONE;
        switch (woundAsInt)
        {
            case 1:
                woundState = WoundState.REGULAR;
                break;
            case 2:
                woundState = WoundState.POISONED;
                break;
            default:
                throw new ArgumentException();
                
        }


        // amount defaults to 1 when the key is missing.
        int amount = 1;
        if (param["amount"] != null)
            amount = (int)param["amount"];


        return new ApplyLocationBasedWoundCommand(character, location, woundState, amount, success);
    }
}
