/*
 * Fills one achievement row in the UI. It points the title and description localization at keys
 * built from the achievement id, then either shows the id-named icon for an unlocked achievement
 * or shows the locked icon with a progress bar filled from Progress.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel titleLabel;
	public UILabel descriptionLabel;

	public string lockedSpriteName;

	public UISprite progressBgSprite;
	public UISprite progressSprite;

	public void Init(Achievement ach)
	{
		var localize = titleLabel.GetComponent<UIDynamicLocalize>();
		if (localize != null)
		{
			localize.key = ach.id.ToString() + "_Title";
		}
		localize = descriptionLabel.GetComponent<UIDynamicLocalize>();
		if (localize != null)
		{
			localize.key = ach.id.ToString() + "_Description";
		}

		// The progress bar and its background are shown only while the achievement is locked.
		NGUITools.SetActive(progressBgSprite.gameObject, !ach.isUnlocked);
		NGUITools.SetActive(progressSprite.gameObject, !ach.isUnlocked);

		if (ach.isUnlocked)
		{
			iconSprite.spriteName = ach.id.ToString();
		}
		else
		{
			iconSprite.spriteName = lockedSpriteName;
			// Progress is a percentage, so dividing by 100 gives the 0–1 fill; for example,
			// Progress 40 gives 0.4.
			progressSprite.fillAmount = (float)(ach.Progress / 100);
		}
	}

}
