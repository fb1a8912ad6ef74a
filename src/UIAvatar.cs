/*
 * Copies a character's avatar name and background sprite into the avatar widgets and resizes the
 * frame to the sprite.
 */
using UnityEngine;
using Assets.Model;

public class UIAvatar : MonoBehaviour
{
	public UILabel avatarName;

	public UISprite avatarFrame;

	public void Reset(Character character)
	{
		avatarName.text = character.avatarName;
		avatarFrame.spriteName = character.backgroundSprite;
		avatarFrame.MakePixelPerfect();
	}
}
