using System;
using UnityEngine;

/// <summary>
/// The selection prompt of the board (a region to place on), with a title over the info.
/// </summary>
public class MapSelectionInfoController : UISelectionInfo
{
	public static MapSelectionInfoController Get { get; private set; }

	public UILabel title;

	private new void Awake()
	{
		Get = this;
		base.Awake();
	}

	public void Show(Transform target, string titleKey, string info, Action onConfirm, Action onCancel)
	{
		title.text = DynamicLocalization.Localize(titleKey);
		this.onConfirm = onConfirm;
		this.onCancel = onCancel;
		Show(target, info);
	}
}
