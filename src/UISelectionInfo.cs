using UnityEngine;

/// <summary>
/// A small prompt shown next to the thing being chosen, with confirm and cancel buttons. Either
/// button closes it before its callback runs.
/// </summary>
public class UISelectionInfo : MonoBehaviour
{
	public UILabel label;

	public UIButton confirmButton;

	public UIButton cancelButton;

	public Vector3 offset;

	public System.Action onConfirm;

	public System.Action onCancel;

	protected void Awake()
	{
		UIEventListener.Get(confirmButton.gameObject).onClick = go => Close(onConfirm);
		UIEventListener.Get(cancelButton.gameObject).onClick = go => Close(onCancel);
	}

	private void Close(System.Action callback)
	{
		Hide();
		if (callback != null)
		{
			callback();
		}
	}

	public void Show(Transform target, string info)
	{
		label.text = DynamicLocalization.Localize(info);
		transform.position = target.position + offset;
		NGUITools.SetActive(gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
