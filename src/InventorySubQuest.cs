/*
 * Fills one side-quest row of labels, or clears it for an empty slot. render builds the name text
 * in steps: a state prefix and color, then the localized short body, then a use count when
 * maxUseCount is positive. The resource label is localized separately. The VictoryPoints label is
 * optional and is skipped when null.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InventorySubQuest : MonoBehaviour
{
    public UILabel Name;
    public UILabel Resource;
    public UILabel VictoryPoints;
    
    private Color defaultColor = Color.black;
    private Color failColor = Color.red;
    private Color doneColor = NGUIText.ParseColor("d87000");
    private Color countOfColor = NGUIText.ParseColor("FF9500");

    /// <summary>
    /// Only the text is cleared, so the name color from the last render stays.
    /// </summary>
    public void renderEmpty()
    {
        Name.text = string.Empty;
        Resource.text = string.Empty;
        if (VictoryPoints != null)
            VictoryPoints.text = string.Empty;
    }

    /// <summary>
    /// Every branch sets Name.color, so a reused row never keeps an earlier state's color.
    /// </summary>
    public void render(SideQuest sideQuest)
    {
        if (sideQuest.state == SideQuest.State.DONE)
        {
            Name.text = "[Done] ";
            Name.color = doneColor;
        } else if (sideQuest.state == SideQuest.State.FAILED)
        {
            Name.text = "[Failed] ";
            Name.color = failColor;
        } else
        {
            Name.text = string.Empty;
            Name.color = defaultColor;
        }
        // This is appended with +=, so the state prefix set above stays in front of the localized
        // body.
        Name.text += DynamicLocalization.Localize(sideQuest.shortBody);
        if (sideQuest.maxUseCount > 0)
        {
            // Done and failed entries keep the name color. Open entries wrap the count in an NGUI
            // color tag closed with [-].
            string format = sideQuest.state == SideQuest.State.DONE || sideQuest.state == SideQuest.State.FAILED ? " {0}" : "[{1}] {0}[-]";
            // Example: with the format "{0}/{1}", useCount 2 and maxUseCount 3 render as " 2/3" in
            // orange.
            Name.text += string.Format(format, string.Format(DynamicLocalization.instance.Get("CountOf"), sideQuest.useCount, sideQuest.maxUseCount), NGUIText.EncodeColor(countOfColor));
        }
        Resource.text = DynamicLocalization.Localize(sideQuest.shortResource);
        if (VictoryPoints != null)
        {
            VictoryPoints.text = string.Format("{0}", sideQuest.victoryPoints);
        }
    }
}
