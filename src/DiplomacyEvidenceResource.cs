/*
 * Adds or spends the character's diplomacy evidence. Spending more than the recalculated count
 * fails evaluate.
 */
using UnityEngine;

[SerializeAll]
class DiplomacyEvidenceResource : ProofResource
{
		public DiplomacyEvidenceResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public DiplomacyEvidenceResource() : base()
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Proof-Purple";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.recalculatedDiplomacyEvidence + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.recalculatedDiplomacyEvidence + amount;
			character.lead.recalculatedDiplomacyEvidence = res;

			// Trims amount by the shortfall so the feed shows what was taken: 3 held, amount -6,
			// res -3, amount -3.
			if (res < 0) {
				amount -= res;
			}
		}
}
