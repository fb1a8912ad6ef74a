/*
 * Tracks the character's engaged-battle count without any activity entry. A negative amount passes
 * evaluate only if the count stays at zero or above, and applay either overwrites the count
 * (reset) or adds to it.
 */
using UnityEngine;

[SerializeAll]
class BattleEngadedResource : Resource
{
    public BattleEngadedResource() : base()
	{
	}

    public BattleEngadedResource( int amount, Character character = null, bool reset = false) : base(amount, character, reset)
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

		return getCharacter().battleEngaded + amount >= 0;
	}

	public override void applay()
	{
        if (reset) {
            getCharacter().battleEngaded = amount;
        } else {
            getCharacter().battleEngaded += amount;
        }
    }
}
