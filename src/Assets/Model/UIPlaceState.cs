/*
 * Shows a confirm and a cancel button as one pair, passing their clicks to the callbacks Init
 * stores; Enter and Exit show or hide both buttons together.
 */
using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// The chosen action of a placement, waiting for the player to confirm or cancel it.
	/// </summary>
	public class UIPlaceState : MonoBehaviour
	{
		public UIButton confirmButton;

		public UIButton cancelButton;

		private System.Action onConfirm;

		private System.Action onCancel;

		public void Init(System.Action onConfirm, System.Action onCancel)
		{
			this.onConfirm = onConfirm;
			this.onCancel = onCancel;
			// The handlers read the fields when clicked, so a null callback ignores the click, and
			// calling Init again replaces the earlier handlers rather than adding to them.
			UIEventListener.Get(confirmButton.gameObject).onClick = go => { if (this.onConfirm != null) this.onConfirm(); };
			UIEventListener.Get(cancelButton.gameObject).onClick = go => { if (this.onCancel != null) this.onCancel(); };
		}

		public void Enter()
		{
			Show(true);
		}

		public void Exit()
		{
			Show(false);
		}

		private void Show(bool show)
		{
			NGUITools.SetActive(confirmButton.gameObject, show);
			NGUITools.SetActive(cancelButton.gameObject, show);
		}
	}
}
