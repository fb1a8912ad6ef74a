/*
 * Shows or hides a set of mesh renderers together, but only when disableVisibilityControle is
 * false; it defaults to true, so SetVisible does nothing unless that is changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRollStage : MonoBehaviour
{
    public List<MeshRenderer> renderers;
    public bool disableVisibilityControle = true;

    public void SetVisible(bool isVisible) {
        if (disableVisibilityControle)
        {
            return;
        }
        foreach (MeshRenderer renderer in renderers)
        {
            renderer.enabled = isVisible;
        }
    }
}
