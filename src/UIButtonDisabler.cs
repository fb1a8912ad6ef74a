using UnityEngine;

/// <summary>
/// Switches the button on the same object on or off: its NGUI button state, its collider (so it
/// takes no clicks) and the optional effect that draws attention to it.
/// </summary>
public class UIButtonDisabler : MonoBehaviour
{
	public DeactivableParticleSystem fx;

	private bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			UIButton button = GetComponent<UIButton>();
			if (button != null)
			{
				button.isEnabled = value;
			}
			if (collider != null)
			{
				collider.enabled = value;
			}
			if (fx != null)
			{
				if (value)
				{
					fx.Activate();
				}
				else
				{
					fx.Deactivate();
				}
			}
		}
	}
}
