using UnityEngine;

/// <summary>
/// A one-shot button (complete a quest): enabled, disabled or used. Only an enabled button takes
/// the click, and it turns used at once so the action cannot run twice.
/// </summary>
public class UIBasicButton : MonoBehaviour
{
	private enum State
	{
		Enabled,
		Disabled,
		Used
	}

	public UISprite background;

	public string spriteName = "Button";

	public System.Action onClick;

	private State state = State.Disabled;

	public void Init()
	{
		Dispatch(State.Disabled);
	}

	public void DispatchEnabled()
	{
		Dispatch(State.Enabled);
	}

	public void DispatchDisabled()
	{
		Dispatch(State.Disabled);
	}

	public void DispatchUsed()
	{
		Dispatch(State.Used);
	}

	private void Dispatch(State newState)
	{
		state = newState;
		// Sprites follow the UIAction naming: "Button", "Button-Disabled", "Button-Used".
		background.spriteName = newState == State.Enabled ? spriteName : string.Format("{0}-{1}", spriteName, newState);
		if (collider != null)
		{
			collider.enabled = newState == State.Enabled;
		}
	}

	private void OnClick()
	{
		if (state != State.Enabled)
		{
			return;
		}
		DispatchUsed();
		if (onClick != null)
		{
			onClick();
		}
	}
}
