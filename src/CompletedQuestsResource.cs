/*
 * Changes the character's completed quest count with no activity entry. A negative amount passes
 * evaluate only if the count would not drop below zero.
 */
using UnityEngine;

[SerializeAll]
class CompletedQuestsResource : Resource
{
    public CompletedQuestsResource() : base()
	{
	}

	public CompletedQuestsResource(int amount, Character character = null) : base(amount, character, false)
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

		return getCharacter().completedQuests + amount >= 0;
	}

	public override void applay()
	{
        // Zero is skipped. Unlike the activity resources, the amount is added as given and is not
        // trimmed.
        if (amount == 0) return;

		getCharacter().completedQuests += amount;
	}
}
