using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// The button of an action: idle (a click starts the action), in use (a click cancels it),
	/// used or disabled (no clicks). It shows the matching icon of its action.
	/// </summary>
	public class UIActionButton : MonoBehaviour
	{
		private enum State
		{
			Idle,
			InUse,
			Used,
			Disabled
		}

		private State state = State.Disabled;

		private System.Action onAction;

		private System.Action onCancel;

		public void Bind(System.Action onAction, System.Action onCancel)
		{
			this.onAction = onAction;
			this.onCancel = onCancel;
		}

		/// <summary>
		/// Same rule as UIAction.SetEnabled: a used slot shows used, a wounded slot disabled, any
		/// other idle (bad fate is drawn when the action is taken).
		/// </summary>
		public void Init(ActionSlot slot)
		{
			if ((slot & ActionSlot.Used) == ActionSlot.Used)
			{
				SetState(State.Used);
			}
			else if ((slot & ActionSlot.WoundItem) != ActionSlot.Unknown)
			{
				SetState(State.Disabled);
			}
			else
			{
				SetState(State.Idle);
			}
		}

		public void DispatchIdle()
		{
			SetState(State.Idle);
		}

		public void DispatchInUse()
		{
			SetState(State.InUse);
		}

		public void DispatchDisabled()
		{
			SetState(State.Disabled);
		}

		/// <summary>
		/// silent is set when the hand is only redrawn; a freshly completed action plays its sound.
		/// </summary>
		public void DispatchUsed(bool silent)
		{
			if (!silent && state != State.Used)
			{
				MasterAudio.PlaySound("Action-Used");
			}
			SetState(State.Used);
		}

		public bool isCancel()
		{
			return state == State.InUse;
		}

		private void SetState(State newState)
		{
			state = newState;
			UIAction action = NGUITools.FindInParents<UIAction>(gameObject);
			if (action != null)
			{
				SetActive(action.iconIdle, newState == State.Idle);
				SetActive(action.iconInUse, newState == State.InUse);
				SetActive(action.iconDisabled, newState == State.Used || newState == State.Disabled);
			}
			if (collider != null)
			{
				collider.enabled = newState == State.Idle || newState == State.InUse;
			}
		}

		private static void SetActive(UISprite sprite, bool active)
		{
			if (sprite != null)
			{
				NGUITools.SetActive(sprite.gameObject, active);
			}
		}

		private void OnClick()
		{
			if (state == State.Idle && onAction != null)
			{
				onAction();
			}
			else if (state == State.InUse && onCancel != null)
			{
				onCancel();
			}
		}
	}
}
