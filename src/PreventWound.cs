/// <summary>
/// Holds a wound-prevention request: whether prevention applies, whether it covers everything, and
/// how many regular and severe wounds remain to be prevented. The constructor defaults both counts
/// to 0, but Reset defaults them to 1. The Decrease methods subtract and clamp to 0–100, so a count
/// of 1 decreased by 3 becomes 0.
/// </summary>
public class PreventWound {
	public bool isPrevent = false;
	public bool preventAll = false;

	public int woundAmount = 0;
	public int severeWoundAmount = 0;

	public PreventWound(bool isPrevent = false, int woundAmount = 0, int severeWoundAmount = 0, bool preventAll = false)
	{
		this.isPrevent = isPrevent;
		this.preventAll = preventAll;
		this.woundAmount = woundAmount;
		this.severeWoundAmount = severeWoundAmount;
	}

	public void Reset(bool isPrevent = false, int woundAmount = 1, int severeWoundAmount = 1, bool preventAll = false)
	{
		this.isPrevent = isPrevent;
		this.preventAll = preventAll;
		this.woundAmount = woundAmount;
		this.severeWoundAmount = severeWoundAmount;
	}

	public void DecreaseWoundAmount(int amount)
	{
		woundAmount -= amount;
		woundAmount = UnityEngine.Mathf.Clamp(woundAmount, 0, 100);
	}

	public void DecreaseSevereWoundAmount(int amount)
	{
		severeWoundAmount -= amount;
		severeWoundAmount = UnityEngine.Mathf.Clamp(severeWoundAmount, 0, 100);
	}
}
