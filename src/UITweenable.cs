/*
 * Shows and hides a GameObject through one UITweener, played forward to expand and backward to
 * collapse. expand activates the object, whose OnEnable plays the show tween, or replays that
 * tween when a collapse is under way or force is set. colapse starts the reverse tween, and
 * OnFinishedTween deactivates the object when the reverse ends. destroing marks a collapse in
 * progress, and onStart and onFinished receive true for expand and false for collapse.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Ex/UI/Tweenable")]
public class UITweenable : MonoBehaviour
{
	public delegate void OnFinished(bool isExpand);

	public delegate void OnStart(bool isExpand);

	public OnFinished onFinished;

	public OnStart onStart;

	public UITweener tween;

	private bool destroing;

	public bool resetOnPlay = true;

	public void toogle()
	{
		if (gameObject.activeSelf)
		{
			colapse();
		}
		else
		{
			expand();
		}
	}

	public void colapse()
	{
		// Already hidden, so completion is reported at once without animating.
		if (gameObject.activeSelf == false)
		{
			if (onFinished != null)
			{
				onFinished(false);
			}
		}
		else
		{
			animateDestroy();
		}
	}

    public void expand(bool force = false)
    {
		enabled = true;

        // Visible and not collapsing: there is nothing to do unless forced.
        if (gameObject.activeSelf && destroing == false && force == false)
        {
            return;
        }

        // A collapse under way is turned around by playing the show tween on the still-active
        // object.
        if (destroing || force)
        {
            destroing = false;
            animateShow();
        }
        else
        {
            // Activating the object triggers OnEnable, which plays the show tween.
            NGUITools.SetActive(gameObject, true);
        }

        if (onStart != null)
        {
            onStart(true);
        }
    }

	protected void Awake()
	{
		if (tween == null)
		{
			tween = GetComponent<UITweener>();
		}

		if (tween)
		{
			EventDelegate.Set(tween.onFinished, OnFinishedTween);
		}

		destroing = false;
	}

	public void Reset(bool resetDirection = false, bool forwardDirection = false)
	{
		if (tween == null)
		{
			return;
		}

		if (resetDirection)
		{
			tween.Play(forwardDirection);
		}

		tween.enabled = false;
		tween.ResetToBeginning();
	}

	protected void OnFinishedTween()
	{
		// The finished tween's direction tells which animation ended.
		bool expand = UITweener.current.direction == AnimationOrTween.Direction.Forward;

		if (expand == false)
		{
			NGUITools.SetActive(gameObject, false);
		}

		destroing = false;

		if (onFinished != null)
		{
			onFinished(expand);
		}
	}

	protected virtual void animateShow()
	{
		setupTween(tween, true);
	}

	protected virtual void animateDestroy()
	{
		destroing = true;
		setupTween(tween, false);

		if (onStart != null)
		{
			onStart(false);
		}
	}

	protected void OnEnable()
	{
		animateShow();
	}

	protected void setupTween(UITweener tweener, bool forward)
	{
		if (tweener)
		{
			if (resetOnPlay)
			{
				tweener.ResetToBeginning();
			}
			
			tweener.enabled = false;
			// Expanding eases in and collapsing eases out; with resetOnPlay the tween restarts
			// from its beginning instead of from its current point.
			tweener.method = forward ? UITweener.Method.EaseIn : UITweener.Method.EaseOut;
			tweener.Play(forward);
		}
	}
}
