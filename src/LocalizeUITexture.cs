/*
 * Swaps a UITexture between a Polish and an English texture to follow DynamicLocalization's
 * current language, with any language other than Polish using EN, and resizes the widget to the
 * texture. It reapplies on Start, on re-enable after Start, and on OnLocalize only when the
 * language differs from the one last applied.
 */
using UnityEngine;


[AddComponentMenu("NGUI/Ex/UI/Dynamic Localize Texture")]
[RequireComponent(typeof(UITexture))]
public class LocalizeUITexture : MonoBehaviour
{
    public Texture2D PL;
    public Texture2D EN;

    UITexture image;
    bool mStarted = false;
    string mLanguage;

  

    void OnLocalize(DynamicLocalization loc)
    {
        if (mLanguage != loc.currentLanguage) 
            Localize();
    }

    void OnEnable()
    {
        if (mStarted && DynamicLocalization.instance != null) 
            Localize();
    }

 
    void Start()
    {
        image = GetComponent<UITexture>();

        mStarted = true;
        if (DynamicLocalization.instance != null) 
            Localize();
    }

 
    public void Localize()
    {
        var localization = DynamicLocalization.instance;

        mLanguage = localization.currentLanguage;

        var isPL = mLanguage == "Polish";

        image.mainTexture = isPL ? PL : EN;
        image.MakePixelPerfect();
    }
}
