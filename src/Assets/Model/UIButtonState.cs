using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// The "can be chosen" look of an action while something is being placed on the actions; a
	/// click on the action is passed on only while the state is entered.
	/// </summary>
	public class UIButtonState : MonoBehaviour
	{
		public UISprite marker;

		private System.Action onClick;

		public bool inProgress { get; private set; }

		public void Init(System.Action onClick)
		{
			this.onClick = onClick;
		}

		public void Enter()
		{
			inProgress = true;
			NGUITools.SetActive(marker.gameObject, true);
		}

		public void Exit()
		{
			inProgress = false;
			NGUITools.SetActive(marker.gameObject, false);
		}

		public void Click()
		{
			if (inProgress && onClick != null)
			{
				onClick();
			}
		}
	}
}
