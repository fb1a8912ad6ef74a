using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The answer buttons of an action message: submit, cancel and other, the three branches of its
/// DialogCallbackCommand. Only the buttons whose branch exists are shown. A button's label is its
/// key's text when the panel names one, otherwise the message's own button text.
/// </summary>
public class NotificationAction : MonoBehaviour
{
	public UIButton submitButton;
	public UIButton cancelButton;
	public UIButton otherButton;

	public UILabel submitLabel;
	public UILabel cancelLabel;
	public UILabel otherLabel;

	public string submitKey;
	public string cancelKey;
	public string otherKey;

	internal NotificationSystem.MessageAction message;

	private Dictionary<NotificationSystem.MessageAction, DialogCallbackCommand> callbacks = new Dictionary<NotificationSystem.MessageAction, DialogCallbackCommand>();

	/// <summary>
	/// Messages wait in a queue, so the buttons are bound when the message is rendered; the chain
	/// goes on once the answered message has hidden.
	/// </summary>
	public void BindCallback(DialogCallbackCommand callback, NotificationSystem.MessageAction message)
	{
		callbacks[message] = callback;
		message.onHide = callback.OnHide;
	}

	public virtual void Render()
	{
		DialogCallbackCommand callback;
		if (callbacks.TryGetValue(message, out callback))
		{
			callbacks.Remove(message);
			callback.BindOnSubmit(UIEventListener.Get(submitButton.gameObject));
			callback.BindOnCancel(UIEventListener.Get(cancelButton.gameObject));
			callback.BindOnOther(UIEventListener.Get(otherButton.gameObject));
		}
		SetButton(submitButton, submitLabel, submitKey, message is NotificationSystem.MessageConfirm ? message.confirm : message.submit);
		SetButton(cancelButton, cancelLabel, cancelKey, message.cancel);
		SetButton(otherButton, otherLabel, otherKey, string.Empty);
	}

	protected void SetButton(UIButton button, UILabel label, string key, string text)
	{
		NGUITools.SetActive(button.gameObject, UIEventListener.Get(button.gameObject).onClick != null);
		label.text = string.IsNullOrEmpty(key) ? text : DynamicLocalization.Localize(key);
	}
}
