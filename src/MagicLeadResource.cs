/*
 * Adds or spends the character's magic leads. evaluate rejects any spend that exceeds the current
 * count.
 */
using UnityEngine;

[SerializeAll]
class MagicLeadResource : LeadResource
{
		public MagicLeadResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public MagicLeadResource() : base()
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Lead-Blue";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.magicLead + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.magicLead + amount;
			character.lead.magicLead = res;

			// Trims amount by the shortfall: 0 held, amount -2, res -2, amount 0.
			if (res < 0) {
				amount -= res;
			}
		}

		/// <summary>
		/// Only gains feed the all-games magic lead counter; spends and zero add nothing.
		/// </summary>
		override protected void incrementCounter() {
			if (amount <= 0) return;

			AchievementManager.Get.AddValue(AllGamesCounter.MagicLead, amount);
		}
}
