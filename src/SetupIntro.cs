/*
 * Runs the intro setup screen. On enable it hides the video object, hooks the toggle's finish
 * callback and activates every listed particle effect. OnIntroduction plays the named video,
 * handing OnMenu to the player, and deactivates the effects while leaving the panel expanded.
 * OnMenu deactivates effects, collapses the panel and raises onMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetupIntro : MonoBehaviour 
{
    public List<DeactivableParticleSystem> deactivableFx;
    public SetupVideo video;
    private UIAnimatedToogle toogle;
    public string videoName = "Introduction";

    public event System.Action onMenu;

    void Awake() 
    {
        toogle = GetComponent<UIAnimatedToogle>();
    }

    public void Hide(bool colapse = true) 
    {
        foreach (var fx in deactivableFx) 
        {
            fx.Deactivate();
        }

        if (colapse) {
            toogle.colapse(false);
        }
    }

    void OnEnable () 
    {
        NGUITools.SetActive(video.gameObject, false);

        // Paired with the removal in OnDisable, so repeated enable cycles keep one subscription.
        toogle.onFinished += onFinished;

        foreach (var fx in deactivableFx) 
        {
            fx.Activate();
        }
    }

    void OnDisable() 
    {
        toogle.onFinished -= onFinished;
    }

    void onFinished(bool isExpand) 
    {
        // Invalidate the widget when expanding
        if (isExpand) 
        {
            GetComponent<UIWidget>().Invalidate(true);
        }
    }
    

    public void OnIntroduction()
    {
        video.Play(videoName, OnMenu, false);

        // Passing false stops effects but skips the collapse.
        Hide(false);
    }

    public void OnMenu() 
    {
        Hide();

        if (onMenu != null) 
        {
            onMenu();
        }
    }
}
