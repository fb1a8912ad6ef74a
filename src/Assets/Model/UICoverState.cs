using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// A marker drawn over an action (wound, poison, bad fate). Init sets it at once, Enter and Exit
	/// animate through the optional tweener, and TempUpdate hides an active marker for a while
	/// without changing whether it is set.
	/// </summary>
	public class UICoverState : MonoBehaviour
	{
		public UISprite cover;

		public UITweenable tweener;

		private bool isActive;

		public void Init(bool active)
		{
			isActive = active;
			Show(active, false);
		}

		public void Enter()
		{
			isActive = true;
			Show(true, true);
		}

		public void Exit()
		{
			isActive = false;
			Show(false, true);
		}

		public void TempUpdate(bool show)
		{
			Show(isActive && show, false);
		}

		private void Show(bool show, bool animate)
		{
			if (animate && tweener != null)
			{
				if (show)
				{
					tweener.expand();
				}
				else
				{
					tweener.colapse();
				}
			}
			else
			{
				NGUITools.SetActive(cover.gameObject, show);
			}
		}
	}
}
