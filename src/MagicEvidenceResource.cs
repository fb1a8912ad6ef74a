/*
 * Adds or spends the character's magic evidence. A spend passes evaluate only when the
 * recalculated count covers it.
 */
using UnityEngine;

[SerializeAll]
class MagicEvidenceResource : ProofResource
{
		public MagicEvidenceResource() : base()
		{
		}

		public MagicEvidenceResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Proof-Blue";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.recalculatedMagicEvidence + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.recalculatedMagicEvidence + amount;
			character.lead.recalculatedMagicEvidence = res;

			// Trims amount by the shortfall: 1 held, amount -3, res -2, amount -1.
			if (res < 0) {
				amount -= res;
			}
		}
}
