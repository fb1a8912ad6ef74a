using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ButtonScrollList whose options carry data (a count, a time); data is the value of this list's
/// own selection, whatever was last picked in other lists.
/// </summary>
public class UIVariantList : ButtonScrollList
{
	private List<object> values = new List<object>();

	private ScrollDropDownItem selected;

	private void Awake()
	{
		onSelect += () => selected = current;
	}

	public void AddItem(string label, object data)
	{
		// The option's value is its index, so equal labels or data stay apart.
		Add(label, values.Count.ToString());
		values.Add(data);
	}

	public new void Clear()
	{
		base.Clear();
		values.Clear();
		selected = null;
	}

	public void SetSelected(int index)
	{
		value = index.ToString();
	}

	public object data
	{
		get { return selected != null ? values[int.Parse(selected.value)] : null; }
	}
}
