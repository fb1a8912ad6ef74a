/*
 * Sets the turn banner for either a player change or a game-state message, choosing the avatar and
 * bottom sprites and resizing both.
 */
using Assets.Model;
using UnityEngine;

public class UITurnMessage : MonoBehaviour
{
	public UISprite avatar;
	public UISprite bottom;
	public UIMessage title;

	public void renderPlayerChange(Character character, string message = "")
	{
		if (string.IsNullOrEmpty(message))
		{
			// Without a message, the key is built from the character name, e.g. name X gives
			// MsgTurnChangeX; the avatar sprite uses the name too.
			message = "MsgTurnChange" + character.name;
		}
		title.SetLocalizedMessage(message);

		avatar.spriteName = "Turn-Change-Avatar-" + character.name;
		bottom.spriteName = "Turn-Change-Bottom";
		bottom.MakePixelPerfect();
		avatar.MakePixelPerfect();
	}

	public void renderGameState(string message = "")
	{
		title.SetLocalizedMessage(message);

		avatar.spriteName = "Turn-Game-State-Top";
		bottom.spriteName = "Turn-Change-Bottom";
		bottom.MakePixelPerfect();
		avatar.MakePixelPerfect();
	}
}
