/*
 * Models achievements whose progress is read live from shared counters. Achievement wraps one
 * counter property and, when constructed, registers itself in AchievementManager's usage list for
 * that counter, so AchievementManager.Get must already exist before any Achievement is built.
 * MetaAchievement instead counts how many of its properties are currently active. Both report
 * steps and a 0–100 percentage through IAchievement.
 */
using System;
using System.Collections.Generic;



public interface IAchievement
{
	AchId id { get; }

	string remoteId { get; }

	bool IsFulfilled();

	int TotalSteps	{ get; }
	int CompletedSteps { get; }
	double Progress { get; }
}

public class Achievement : IAchievement
{
	public bool isUnlocked;

	private AchievementCounterProperty counterProperty;

	/// <summary>
	/// Adds this achievement to the usage list for the counter, creating the list the first time
	/// the counter is seen, so several achievements on one counter share a single list.
	/// </summary>
	public Achievement(AchId ach, AllGamesCounter counter, int activationValue)
	{
		id = ach;
		counterProperty = new AllGamesAchievementProperty(counter, activationValue);

		Dictionary<AllGamesCounter, List<Achievement>> usage = AchievementManager.Get.allGamesCountersUsage;
		if (usage.ContainsKey(counter))
		{
			usage[counter].Add(this);
		}
		else
		{
			usage.Add(counter, new List<Achievement> { this });
		}
	}

	/// <summary>
	/// Same registration as the all-games constructor, but in the single-game usage dictionary.
	/// </summary>
	public Achievement(AchId ach, SingleGameCounter counter, int activationValue)
	{
		id = ach;
		counterProperty = new SingleGameAchievementProperty(counter, activationValue);

		Dictionary<SingleGameCounter, List<Achievement>> usage = AchievementManager.Get.singleGameCountersUsage;
		if (usage.ContainsKey(counter))
		{
			usage[counter].Add(this);
		}
		else
		{
			usage.Add(counter, new List<Achievement> { this });
		}
	}

	#region IAchievement
	public AchId id { get; internal set; }

	/// <summary>
	/// The lookup uses the dictionary indexer, so an id with no entry in AchievementData.remoteIds
	/// throws KeyNotFoundException.
	/// </summary>
	public string remoteId { get { return AchievementData.remoteIds[id]; } }

	public bool IsFulfilled()
	{
		return counterProperty.IsActive;
	}

	/// <summary>
	/// Clamped to at least 1 so Progress never divides by zero; an activationValue of 0 gives 1
	/// total step.
	/// </summary>
	public int TotalSteps { get { return Math.Max(counterProperty.activationValue, 1); } }

	/// <summary>
	/// Capped at TotalSteps so Progress never exceeds 100; for example, Value 7 with
	/// activationValue 5 gives 5 steps and Progress 100.
	/// </summary>
	public int CompletedSteps { get { return Math.Min(counterProperty.Value, Math.Max(counterProperty.activationValue, 1)); } }

	public double Progress { get { return ((double)CompletedSteps / TotalSteps) * 100; } }
	#endregion
}

public class MetaAchievement : IAchievement
{
	public bool isUnlocked;
	public List<AchievementProperty> properties = new List<AchievementProperty>();

	public MetaAchievement(AchId ach)
	{
		id = ach;
	}

	#region IAchievement
	public AchId id { get; internal set; }

	public string remoteId { get { return AchievementData.remoteIds[id]; } }

	public bool IsFulfilled()
	{
		// Fulfilled once the active count equals the number of properties.
		return CompletedSteps == properties.Count;
	}

	public int TotalSteps { get { return Math.Max(properties.Count, 1); } }

	public int CompletedSteps { 
		get {
			int c = 0;
			foreach (var p in properties) {
				if (p.IsActive)
					c++;
			}
			return c;
		} 
	}

	/// <summary>
	/// For example, 2 of 3 active properties gives 66.67.
	/// </summary>
	public double Progress { get { return ((double)CompletedSteps / TotalSteps) * 100; } }
	#endregion
}
