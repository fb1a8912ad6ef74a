/*
 * Works like UISpringPanel, but it opens to the local origin. Target has only a setter: it moves
 * the spring's transform there at once and makes that point the close target.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Ex/UI/Spring Panel")]
public class UISpringPanel3Btn : UIDropDownPanel
{
	public SpringPosition panelTween;

	private Vector3 target;

	public Vector3 Target
	{
		set
		{
			target = value;
			panelTween.transform.localPosition = value;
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
			EventDelegate.Set(tween.onFinished, new EventDelegate.Callback (OnFinishedTween));			
		}
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
		panelTween = null;
	}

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
			// Opening always springs to Vector3.zero; closing goes to the last Target set, or to
			// the one captured in Awake.
			panelTween.target = forward ? Vector3.zero : target;
			panelTween.enabled = true;
		}
	}
}
