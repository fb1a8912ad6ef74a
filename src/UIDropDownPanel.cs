using UnityEngine;

/// <summary>
/// A tweenable panel that drops down; the tween may be assigned after Awake, so it is bound to the
/// finish handler in Start and released in OnDestroy.
/// </summary>
[AddComponentMenu("NGUI/Ex/UI/Drop Down Panel")]
public class UIDropDownPanel : UITweenable
{
	protected void Start()
	{
		if (tween == null)
		{
			tween = GetComponent<UITweener>();
		}
		if (tween)
		{
			EventDelegate.Set(tween.onFinished, OnFinishedTween);
		}
	}

	protected void OnDestroy()
	{
		if (tween)
		{
			EventDelegate.Remove(tween.onFinished, OnFinishedTween);
		}
	}
}
