/*
 * Swaps the object's material between two assets to match the current DynamicLocalization
 * language. It applies the swap at Start, on re-enable, and whenever the static onLocalize event
 * reports a language change.
 */
using UnityEngine;

public class LocalizedMaterial : MonoBehaviour
{
    public Material PL;
    public Material EN;
    
    private Renderer rendererObj;
    private bool mStarted = false;
    private string mLanguage;

    void OnLocalize (DynamicLocalization loc)
    {
        if (mLanguage != loc.currentLanguage) Localize();
    }
    /// <summary>
    /// Skipped before Start, because rendererObj is only cached there.
    /// </summary>
    void OnEnable() { if (mStarted && DynamicLocalization.instance != null) Localize(); }

    void Start ()
    {
        rendererObj = gameObject.renderer;
        mStarted = true;
        if (DynamicLocalization.instance != null) Localize();

        DynamicLocalization.onLocalize += OnLocalize;
    }

    void OnDestroy ()
    {
        DynamicLocalization.onLocalize -= OnLocalize;
    }

    /// <summary>
    /// Force-localize the material.
    /// </summary>

    public void Localize ()
    {
        DynamicLocalization loc = DynamicLocalization.instance;
        mLanguage = loc.currentLanguage;

        // Only the exact name "Polish" selects PL; any other language falls back to EN.
        bool isPL = mLanguage == "Polish";
        rendererObj.material = isPL ? PL : EN;
    }
}
