using System.Collections.Generic;

/// <summary>
/// Choice among dice results: each button shows one result.
/// </summary>
public class NotificationActionResult : NotificationAction
{
	private List<GenericDiceSide> result;

	public void Init(List<GenericDiceSide> result)
	{
		this.result = result;
	}

	public override void Render()
	{
		base.Render();
		UILabel[] labels = { submitLabel, cancelLabel, otherLabel };
		for (int i = 0; i < labels.Length && i < result.Count; i++)
		{
			labels[i].text = string.Format("[{0}DiceSide]", result[i]);
		}
	}
}
