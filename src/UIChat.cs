using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat window: the received lines, newest last, and an input whose submitted text is handed
/// to sendChatMessage.
/// </summary>
public class UIChat : MonoBehaviour
{
	public UILabel textList;

	public UIInput input;

	public int maxLines = 50;

	public System.Action<string> sendChatMessage;

	private List<string> lines = new List<string>();

	private void Awake()
	{
		EventDelegate.Add(input.onSubmit, OnSubmit);
	}

	private void OnSubmit()
	{
		string text = input.value;
		input.value = string.Empty;
		if (!string.IsNullOrEmpty(text) && sendChatMessage != null)
		{
			sendChatMessage(text);
		}
	}

	public void Publish(string line)
	{
		lines.Add(line);
		if (lines.Count > maxLines)
		{
			lines.RemoveAt(0);
		}
		textList.text = string.Join("\n", lines.ToArray());
	}

	public void Clear()
	{
		lines.Clear();
		textList.text = string.Empty;
	}
}
