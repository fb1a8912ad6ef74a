/*
 * On click, opens the localized form of url unless url is empty.
 */
using UnityEngine;

public class OpenUrlOnClick : MonoBehaviour
{
    public string url;

    void OnClick()
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(DynamicLocalization.Localize(url));
        }
    }
}
