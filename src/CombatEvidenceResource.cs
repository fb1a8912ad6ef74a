/*
 * Adds or spends the character's combat evidence. A spend passes evaluate only if the recalculated
 * count stays at zero or above.
 */
using UnityEngine;

[SerializeAll]
class CombatEvidenceResource : ProofResource
{
		public CombatEvidenceResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public CombatEvidenceResource() : base()
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Proof-Red";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.recalculatedCombatEvidence + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.recalculatedCombatEvidence + amount;
			character.lead.recalculatedCombatEvidence = res;

			// Trims amount to what the count held: 2 held, amount -5, res -3, amount -2.
			if (res < 0) {
				amount -= res;
			}
		}
}
