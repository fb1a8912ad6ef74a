using UnityEngine;

/// <summary>
/// While a card is shown in the middle of the screen, a blocker keeps the board and the HUD from
/// taking clicks; shows and hides are counted, so the last hide frees them.
/// </summary>
public class NotifyInteractableController : MonoBehaviour
{
	public static NotifyInteractableController Get { get; private set; }

	public UIWidget blocker;

	private int shownCards;

	private void Awake()
	{
		Get = this;
		NGUITools.SetActive(blocker.gameObject, false);
	}

	public void cardShow()
	{
		shownCards++;
		NGUITools.SetActive(blocker.gameObject, true);
	}

	public void cardHide()
	{
		shownCards = Mathf.Max(0, shownCards - 1);
		NGUITools.SetActive(blocker.gameObject, shownCards > 0);
	}
}
