using UnityEngine;

/// <summary>
/// The tweenable used for whole screens and dialogs. In subdialog mode an expand replays the
/// opening even when the panel is already open, so onFinished always reports the transition.
/// </summary>
[AddComponentMenu("NGUI/Ex/UI/Animated Toogle")]
public class UIAnimatedToogle : UITweenable
{
	public new void expand(bool subdialogMode = false)
	{
		base.expand(subdialogMode && gameObject.activeSelf);
	}

	public void colapse(bool subdialogMode)
	{
		colapse();
	}
}
