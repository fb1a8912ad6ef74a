/*
 * Renders one activity log entry. Init localizes the label and its string arguments, formats them,
 * and may wrap the text in the character's colour. It then shows either the plain label or the
 * like label and like button. An entry with a card id keeps a cloned card, which the tooltip shows
 * and hides through the activity card viewer. OnLike disables the like button and broadcasts a
 * chat message naming the character.
 */
using UnityEngine;
using Assets.Model;

public class UIActivityItem : MonoBehaviour
{
	public UISprite icon;

	public UILabel label;

	public UILabel likeLabel;

	public Character.Type characterType;

	public UIButton likeButton;
#pragma warning disable
	private Card card;

	public void Init(ActivityItem item)
	{
		icon.spriteName = item.icon;
		icon.MakePixelPerfect();
		// Only string arguments are localized, and they are written back into item.labelArgs, so
		// the item's own array changes.
		for (int i = 0; i < item.labelArgs.Length; i++)
		{
			if (item.labelArgs[i] is string)
			{
				item.labelArgs[i] = DynamicLocalization.Localize((string)item.labelArgs[i]);
			}
		}
		string text = string.Format(DynamicLocalization.Localize(item.label), item.labelArgs);
		// NONE means the current character; the resolved type is kept for OnLike.
		Character character = ((item.characterType == Character.Type.NONE) ? GameStateController.Get.currentCharacter : GameStateController.Get.GetCharacterByType(item.characterType));
		if (character != null)
		{
			characterType = character.characterType;
			if (item.characterColor)
			{
				text = string.Format("[{0}]{1}[-]", NGUIText.EncodeColor(character.color), text);
			}
		}
		if (!string.IsNullOrEmpty(item.cardId))
		{
			// The clone, not the card found in the game state, is marked revealed when it is an
			// enemy.
			card = GameStateController.Get.FindCardById(item.cardId).Clone();
			if (card.isEnemy())
			{
				((Enemy)card).isRevealed = true;
			}
		}

		// A like entry falls back to a plain one unless the game is remote and the current
		// character is in remote mode.
		if(item.like && !showLike())
			item.like = false;

		if (item.like)
		{
			likeLabel.text = text;
		}
		else
		{
			label.text = text;
		}

		NGUITools.SetActive(label.gameObject, !item.like);
		NGUITools.SetActive(likeLabel.gameObject, item.like);
		NGUITools.SetActive(likeButton.gameObject, item.like);
	}
	
	private bool showLike()
	{
		if(GameStateController.Get.remoteGame && GameStateController.Get.currentCharacter.isRemoteMode())
			return true;
		else
			return false;
	}

	public void OnLike()
	{
		likeButton.isEnabled = false;
		Character character = GameStateController.Get.GetCharacterByType(characterType);
		// remoteName is used when set; an empty or null one falls back to the character name.
		string characterNick = string.IsNullOrEmpty(character.remoteName) ? character.name : character.remoteName;
		ChatController.Get.BroadcastChatMessage(OnlineGameController.Get.playerName(), "MsgChatActivityLike", new object[] { characterNick });
	}

	private void OnTooltip(bool show)
	{
		if (show)
		{
			ShowCard();
		}
		else
		{
			HideCard();
		}
	}
	
	private void ShowCard()
	{
		if (card == null)
		{
			return;
		}
		CancelInvoke();
		ActivityController.Get.activityCardViewer.Show(card);
	}

	private void HideCard()
	{
		if (card == null)
		{
			return;
		}
		CancelInvoke();
		ActivityController.Get.activityCardViewer.Hide();
	}
}
