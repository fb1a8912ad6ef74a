/*
 * Sets a widget's content from DynamicLocalization. A label gets the translated text, or the
 * translation becomes the default text of the UIInput that owns the label, and a sprite gets the
 * translated sprite name and is resized. It localizes on Start, on re-enable after Start, and on
 * OnLocalize when the language has changed.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Ex/UI/Dynamic Localize")]
public class UIDynamicLocalize : MonoBehaviour
{
    public string key;

    string mLanguage;
    bool mStarted = false;

 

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
        mStarted = true;
        if (DynamicLocalization.instance != null) Localize();
    }

 
    public void Localize()
    {
        var localization = DynamicLocalization.instance;
        var widget = GetComponent<UIWidget>();

        var label = widget as UILabel;
        var sprite = widget as UISprite;

        // On the first run, an empty key on a label is taken from the label's current text; after
        // that the key stays fixed.
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && label != null)
            key = label.text;

        // If there is still no key, the widget's name serves as the key.
        var value = string.IsNullOrEmpty(key) ? localization.Get(widget.name) : localization.Get(key);

        
        if (label != null )
        {
            var input = NGUITools.FindInParents<UIInput>(label.gameObject);
            if (input != null && input.label == label)
            {
                input.defaultText = value;
            }
            else
            {
                label.text = value;
            }
            
        }
        else if (sprite != null)
        {
            sprite.spriteName = value;
            sprite.MakePixelPerfect();
        }

        mLanguage = localization.currentLanguage;
    }
}
