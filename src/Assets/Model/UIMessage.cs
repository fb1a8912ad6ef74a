using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// A label showing a message given as a localization key or as ready text; a key is translated
	/// again when the language changes.
	/// </summary>
	public class UIMessage : MonoBehaviour
	{
		public UILabel label;

		private string message;

		public void SetLocalizedMessage(string message)
		{
			this.message = message;
			label.text = DynamicLocalization.Localize(message);
		}

		private void OnLocalize(DynamicLocalization localization)
		{
			if (message != null)
			{
				label.text = localization.Get(message);
			}
		}
	}
}
