/*
 * Adds or spends victory points. It posts the change to the activity feed with a victory point
 * icon and a spent or received label, and records achievement counters.
 */
using System;
using UnityEngine;

[SerializeAll]
class VictoryPointsResource : ActivityResource
{
		public VictoryPointsResource() : base()
		{
		}

		public VictoryPointsResource( int amount, Character character = null ) : base (amount, character)
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Add-VP";
			}
		}

		public override string activityLabel {
			get {
				// The key depends on the sign and the value is shown as an absolute number: amount
				// -2 uses the spent text with 2.
				string key = amount < 0 ? "ActivitySpentVP" : "ActivityReceivedVP";
				return string.Format(DynamicLocalization.instance.Get(key), Mathf.Abs(amount));
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().victoryPoints + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			// The points setter stops at zero; amount shrinks by the shortfall: 3 held, amount -7,
			// res -4, amount -3.
			int res = character.victoryPoints + amount;
			character.victoryPoints = res;

			if (res < 0) {
				amount -= res;
			}
		}

		/// <summary>
		/// Gains count toward both the all-games and the single-game counters. Losses count only
		/// toward the all-games lost-points counter, as a positive number.
		/// </summary>
		override protected void incrementCounter() {
			if (amount > 0) {
				AchievementManager.Get.AddValue(AllGamesCounter.VP, amount);
				AchievementManager.Get.AddValue(SingleGameCounter.VP, amount);
			} else if (amount < 0) {
				AchievementManager.Get.AddValue(AllGamesCounter.LooseVP, Math.Abs(amount));
			}
		}
}
