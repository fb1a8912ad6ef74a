/*
 * Adds or spends the character's combat leads. evaluate rejects any spend larger than the current
 * count.
 */
using UnityEngine;

[SerializeAll]
class CombatLeadResource : LeadResource
{
		public CombatLeadResource() : base()
		{
		}

		public CombatLeadResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Lead-Red";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().lead.combatLead + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			int res = character.lead.combatLead + amount;
			character.lead.combatLead = res;

			// Trims amount by the shortfall: 1 held, amount -4, res -3, amount -1.
			if (res < 0) {
				amount -= res;
			}
		}

		/// <summary>
		/// Only gains feed the all-games counter; spends and zero add nothing.
		/// </summary>
		override protected void incrementCounter() {
			if (amount <= 0) return;

			AchievementManager.Get.AddValue(AllGamesCounter.CombatLead, amount);
		}
}
