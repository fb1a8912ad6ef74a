/*
 * Keeps exactly one answer panel visible. Render hides all nine, lets the message choose its
 * panel, attaches the message, shows the panel and then asks the message to draw its action.
 */
using UnityEngine;

/// <summary>
/// Holds the answer panels of the action messages and shows the one the message asks for.
/// </summary>
public class NotificationActionPanel : MonoBehaviour
{
	public NotificationAction submitPanel;
	public NotificationAction confirmationPanel;
	public NotificationAction leadsPanel;
	public NotificationAction enemyPanel;
	public NotificationAction resultPanel;
	public NotificationAction charactersPanel;
	public NotificationAction investigationPanel;
	public NotificationAction drawPanel;
	public NotificationAction dicePanel;

	public void Render(NotificationSystem.MessageAction message)
	{
		// Every panel field must be assigned, since each one's gameObject is read here.
		NotificationAction[] panels = { submitPanel, confirmationPanel, leadsPanel, enemyPanel, resultPanel, charactersPanel, investigationPanel, drawPanel, dicePanel };
		foreach (NotificationAction panel in panels)
		{
			NGUITools.SetActive(panel.gameObject, false);
		}
		NotificationAction current = message.GetNotificationAction();
		// The message is attached before the panel is shown and before RenderAction runs, so the
		// panel already holds it when drawn.
		current.message = message;
		NGUITools.SetActive(current.gameObject, true);
		message.RenderAction();
	}
}
