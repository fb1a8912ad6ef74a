/*
 * Points a tutorial entry's title and description labels at localization keys built from the
 * tutorial id.
 */
using UnityEngine;

public class VideoTutorialItem : MonoBehaviour
{
  public UILabel titleLabel;
  public UILabel descriptionLabel;

  /// <summary>
  /// For id "3" the keys are Tutorial3Title and Tutorial3Description; a label without a
  /// UIDynamicLocalize component is left unchanged.
  /// </summary>
  public void Init(string tutorialId)
  {
    var localize = titleLabel.GetComponent<UIDynamicLocalize>();
    if(localize != null)
      localize.key = "Tutorial" + tutorialId.ToString() + "Title";
    localize = descriptionLabel.GetComponent<UIDynamicLocalize>();
    if (localize != null)
      localize.key = "Tutorial" + tutorialId.ToString() + "Description";
  }
}
