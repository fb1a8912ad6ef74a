/*
 * Adds or spends the character's diplomacy leads. evaluate refuses any spend that would take the
 * count below zero.
 */
using UnityEngine;

[SerializeAll]
class DiplomacyLeadResource : LeadResource
{
		public DiplomacyLeadResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public DiplomacyLeadResource() : base()
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Lead-Purple";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.diplomacyLead + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.diplomacyLead + amount;
			character.lead.diplomacyLead = res;

			// Trims amount by the shortfall: 2 held, amount -5, res -3, amount -2.
			if (res < 0) {
				amount -= res;
			}
		}

		/// <summary>
		/// Only positive amounts go to the all-games diplomacy lead counter.
		/// </summary>
		override protected void incrementCounter() {
			if (amount <= 0) return;

			AchievementManager.Get.AddValue(AllGamesCounter.DiplomacyLead, amount);
		}
}
