/*
 * Shows or hides the delayed-turn notice: a stored flag decides whether the label is filled and
 * expanded or the tweener is collapsed.
 */
using UnityEngine;

public class DelayInfoController : MonoBehaviour {

	public UILabel label;
	public UITweenable tweener;

	private bool delayed = false;

	/// <summary>
	/// With hideOrShow false only the flag changes, and the view waits for a later call to
	/// expandIfNeeded.
	/// </summary>
	public void setDelay(bool value, bool hideOrShow = true) {
		this.delayed = value;
		if (hideOrShow) {
			expandIfNeeded();
		}
	}

	public void expandIfNeeded() {
		if (this.delayed) {
			label.text = string.Format(DynamicLocalization.instance.Get("MsgDelayedInfo"));
			tweener.expand();
		} else {
			this.colapse();
		}
	}

	public void colapse() {
		tweener.colapse();
	}
}
