/*
 * Shared label for lead resources: the sign of amount picks a spent or received text, which is
 * filled with its absolute value.
 */
using UnityEngine;

[SerializeAll]
abstract class LeadResource : ActivityResource
{
	public LeadResource() : base()
	{
	}

	public LeadResource( int amount, Character character = null ) : base (amount, character)
	{
	}

	public override string activityLabel {
		get {
			string key = amount < 0 ? "ActivitySpentLeads" : "ActivityReceivedLeads";
			return string.Format(DynamicLocalization.instance.Get(key), Mathf.Abs(amount));
		}
	}

}
