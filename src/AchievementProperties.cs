/// <summary>
/// Defines conditions that can be checked for being active. Counter-based properties become active
/// once their counter reaches activationValue, and the two concrete kinds read that counter from
/// AchievementManager's all-games or single-game dictionary on every access. No value is cached, so
/// IsActive and Value follow the counters as they change.
/// </summary>
public abstract class AchievementProperty
{
	public abstract bool IsActive { get; }
}

public class AllGamesAchievementProperty : AchievementCounterProperty
{
	public readonly AllGamesCounter counter;

	public AllGamesAchievementProperty(AllGamesCounter counter, int activationValue) : base(activationValue)
	{
		this.counter = counter;
	}

	public override int Value
	{
		get { return AchievementManager.Get.allGamesCounters[counter]; }
	}
}

public class SingleGameAchievementProperty : AchievementCounterProperty
{
	public readonly SingleGameCounter counter;

	public SingleGameAchievementProperty(SingleGameCounter counter, int activationValue) : base(activationValue)
	{
		this.counter = counter;
	}

	public override int Value
	{
		get { return AchievementManager.Get.singleGameCounters[counter]; }
	}
}

public abstract class AchievementCounterProperty : AchievementProperty
{
	public int activationValue;

	public AchievementCounterProperty(int activationValue)
	{
		this.activationValue = activationValue;
	}

	public override bool IsActive
	{
		// The check is inclusive; with activationValue 10, a Value of 9 gives false and a Value of
		// 10 gives true.
		get { return Value >= activationValue; }
	}

	public abstract int Value { get; }
}
