/*
 * Adds or spends the character's gold. It announces the change in the activity feed with a gold
 * icon and a spent or received label, and names a gold pickup sound in msgSfx.
 */
using System;
using UnityEngine;

[SerializeAll]
class GoldResource : ActivityResource
{
		public GoldResource() : base()
		{
		}

		public GoldResource(int amount, Character character = null) : base(amount, character)
		{
		}

		public override string activityIcon {
			get {
				return "Activity-Gold";
			}
		}

		public override string activityLabel {
			get {
				// The sign picks the key and the absolute value fills it: amount -7 shows the
				// spent text with 7.
				string key = amount < 0 ? "ActivitySpentGold" : "ActivityReceivedGold";
				return string.Format(DynamicLocalization.instance.Get(key), Mathf.Abs(amount));
			}
		}
		public override string msgSfx {
			get {
				return "Loot-Receive-Gold";
			}
		}

		override protected bool _evaluate()
		{
			if (amount >= 0) return true;

			return getCharacter().gold + amount >= 0;
		}

		override protected void _applay()
		{
			Character character = getCharacter();

			// The gold setter stops at zero; amount shrinks by the shortfall so the message and
			// counters use the taken sum: 4 held, amount -10, res -6, amount -4.
			int res = character.gold + amount;
			character.gold = res;

			if (res < 0) {
				amount -= res;
			}
		}

		/// <summary>
		/// Gains go to the gold counter, and losses go to the lost-gold counter as a positive
		/// number; zero records nothing.
		/// </summary>
		override protected void incrementCounter() {
			if (amount > 0) {
				AchievementManager.Get.AddValue(AllGamesCounter.Gold, amount);
			} else if (amount < 0) {
				AchievementManager.Get.AddValue(AllGamesCounter.LooseGold, Math.Abs(amount));
			}
		}
}
