/*
 * Shared label for proof resources: a negative amount uses the spent text and any other amount the
 * received one, both showing the absolute value.
 */
using UnityEngine;

[SerializeAll]
abstract class ProofResource : ActivityResource
{
	public ProofResource() : base()
	{
	}

	public ProofResource( int amount, Character character = null ) : base (amount, character)
	{
	}

	public override string activityLabel {
		get {
			string key = amount < 0 ? "ActivitySpentProofs" : "ActivityReceivedProofs";
			return string.Format(DynamicLocalization.instance.Get(key), Mathf.Abs(amount));
		}
	}

}
