/*
 * Tracks the character's won-battle count and posts nothing to the feed. A loss is allowed only if
 * the count would not go below zero, and applay replaces the count when reset is set and otherwise
 * adds the amount.
 */
using UnityEngine;

[SerializeAll]
class BattleWonResource : Resource
{
    public BattleWonResource() : base()
	{
	}

    public BattleWonResource( int amount, Character character = null, bool reset = false) : base(amount, character, reset)
{
}

public override string activityIcon
    {
        get
        {
            return string.Empty;
        }
    }

    public override string activityLabel
    {
        get
        {
            return string.Empty;
        }
    }

	public override bool evaluate()
	{
		if (amount >= 0) return true;

		return getCharacter().battleWon + amount >= 0;
	}

	public override void applay()
	{
        if (reset) {
            getCharacter().battleWon = amount;
        } else {
            getCharacter().battleWon += amount;
        }
    }
}
