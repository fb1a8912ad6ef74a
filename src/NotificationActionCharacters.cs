/*
 * Gives each answer button of a hero choice that hero's name, after the base render has bound and
 * shown the buttons.
 */
using System.Collections.Generic;

/// <summary>
/// Choice among heroes: each button shows a hero's name.
/// </summary>
public class NotificationActionCharacters : NotificationAction
{
	private List<Character> characters;

	public void Init(List<Character> characters)
	{
		this.characters = characters;
	}

	public override void Render()
	{
		base.Render();
		UILabel[] labels = { submitLabel, cancelLabel, otherLabel };
		// Buttons take heroes in list order; heroes past the third get no label.
		for (int i = 0; i < labels.Length && i < characters.Count; i++)
		{
			labels[i].text = string.IsNullOrEmpty(characters[i].remoteName) ? characters[i].avatarName : characters[i].remoteName;
		}
	}
}
