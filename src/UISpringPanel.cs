/*
 * A drop-down panel that also springs a child into place. The spring's first target is captured in
 * Awake. Enabling springs the child to zeroPosition, and the close animation springs it back to
 * the captured target. The alpha tween's finish event is routed to OnFinishedTween.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Ex/UI/Spring Panel")]
public class UISpringPanel : UIDropDownPanel
{
	public SpringPosition panelTween;

	public Vector3 zeroPosition;

	private Vector3 target;

	public Vector3 Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	private void Awake()
	{
		if (panelTween)
		{
			target = panelTween.target;
		}
	}

	protected void Start()
	{
		base.Start();

		tween = GetComponent<TweenAlpha>();

		if (tween)
		{
			EventDelegate.Set(tween.onFinished, OnFinishedTween);			
		}
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
		panelTween = null;
	}

	/// <summary>
	/// The base close animation starts first, then the spring heads back to the stored target.
	/// </summary>
	protected override void animateDestroy()
	{
		base.animateDestroy();
		tweenSpring(false);
	}

	protected void OnEnable()
	{
		base.OnEnable();
		tweenSpring(true);
	}

	protected void tweenSpring(bool forward)
	{
		if (panelTween)
		{
			panelTween.target = forward ? zeroPosition : target;
			panelTween.enabled = true;
		}
	}
}
