using UnityEngine;

/// <summary>
/// Choice of the deck to draw from: the submit button shows the first deck's back, the other
/// button the second deck's.
/// </summary>
public class NotificationActionDraw : NotificationAction
{
	public UISprite deck;

	public UISprite otherDeck;

	private string spriteName;

	private string spriteOtherName;

	public void Init(string spriteName, string spriteOtherName)
	{
		this.spriteName = spriteName;
		this.spriteOtherName = spriteOtherName;
	}

	public override void Render()
	{
		base.Render();
		deck.spriteName = spriteName;
		otherDeck.spriteName = spriteOtherName;
		NGUITools.SetActive(otherDeck.gameObject, !string.IsNullOrEmpty(spriteOtherName));
	}
}
