/*
 * Binds the child toggles named PL and EN to the localization language. On Start it finds every
 * UIToggle under this object, including inactive ones, hooks their change events and ticks the
 * toggle that matches DynamicLocalization's current language. Ticking a toggle then writes Polish
 * or English back into DynamicLocalization.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Ex/Interaction/Dynamic Language Selection")]
public class DynamicLanguageSelection : MonoBehaviour
{
    private UIToggle PL;
    private UIToggle EN;

 

    void Start()
    {
        var toggles = GetComponentsInChildren<UIToggle>(true);

        for(int i = 0, imax = toggles.Length;i<imax; ++i)
        {
            var toggle = toggles[i];
            if (toggle == this)
                continue;

            if (toggle.name == "PL")
            {
                PL = toggle;
                // EventDelegate.Set replaces any handlers already on onChange, so calling Start
                // again does not stack callbacks.
                EventDelegate.Set(PL.onChange, OnPL);
            }
            else if (toggle.name == "EN")
            {
                EN = toggle;
                EventDelegate.Set(EN.onChange, OnEN);
            }
            else
            {
                Debug.LogWarning("Unknown Language: " + toggle.name);
            }
        }

        SetSelection();
    }

    void OnPL()
    {
        // onChange also fires when a toggle turns off, and only the on state picks a language.
        if (UIToggle.current.value)
            OnLanguageSelection("Polish");
    }

    void OnEN()
    {
        if (UIToggle.current.value)
            OnLanguageSelection("English");
    }

    void SetSelection()
    {
        if (DynamicLocalization.instance != null && DynamicLocalization.instance.languages != null)
        {
            // Any language other than Polish, including an unset one, ticks EN.
            if (DynamicLocalization.instance.currentLanguage == "Polish")
            {
                PL.value = true;
            }
            else
            {
                EN.value = true;
            }
        }
    }


    void OnLanguageSelection(string language)
    {
        if (DynamicLocalization.instance != null)
        {
            DynamicLocalization.instance.currentLanguage = language;
        }
    }
}
