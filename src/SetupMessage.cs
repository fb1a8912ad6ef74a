/*
 * One on-screen message panel. SetMessage fills the headline, title and description labels from a
 * Body and toggles the spinner. Show plays an open animation, and Hide plays a close animation
 * before destroying the object. The hash of the last Body applied is kept so the controller can
 * skip a message that is already displayed.
 */
using UnityEngine;
using System;

public class SetupMessage : MonoBehaviour
{

    public UILabel labelHeadline;
    public UILabel labelTitle;
    public UILabel labelDescription;
    public UITweener tweenSpeener;

    public Color colorTitleNormal = Color.white;
    public Color colorTitleImportant = Color.red;
    public Color colorDescriptionDefault = Color.white;
    public Color colorHeadlineDefault = Color.white;

    public Action onShow;
    public Action onHide;

    /// <summary>
    /// Hash of the last Body passed to SetMessage; Equals compares a new body against it.
    /// </summary>
    int mHash;

    void SetLabel(UILabel label, string text, Color color)
    {
        // An empty or null text hides the label; any other text goes through DynamicLocalization
        // before display.
        var visible = !string.IsNullOrEmpty(text);
        NGUITools.SetActive(label.gameObject, visible);
        label.text = visible ? DynamicLocalization.instance.Get(text) : string.Empty;
        label.color = color;
    }

    public bool Equals(Body body)
    {
        return mHash == body.GetHash();
    }

    public void SetMessage(Body body)
    {
        mHash = body.GetHash();
        SetMessage(
            body.msgTitle, 
            body.msgDescription, 
            body.msgHeadline, 
            body.isSpeenr, 
            body.isImportant
        );
    }

    void SetMessage(string msgTitle, string msgDescription = null, string msgHeadline = null, bool isSpeenr = false, bool isImportant = false)
    {
        SetLabel(labelTitle, msgTitle, isImportant ? colorTitleImportant : colorTitleNormal);
        SetLabel(labelDescription, msgDescription, colorDescriptionDefault);
        SetLabel(labelHeadline, msgHeadline, colorHeadlineDefault);
        NGUITools.SetActive(tweenSpeener.gameObject, isSpeenr);
    }


    public void Show()
    {
        // An inactive object cannot run the coroutine, so onShow is raised at once instead of
        // after the Open animation.
        if (NGUITools.GetActive(this)) {
            StartCoroutine(AnimationExtensions.PlayWithOptions(animation, "Open", 
                 delegate() {
                    if (onShow != null) onShow(); 
                }
            ));
            return;
        } else {
            if (onShow != null) onShow();
            return;
        }

    }

    public void Hide(bool force = false)
    {
        // Forced or inactive panels skip the Close animation and are destroyed immediately; onHide
        // still runs before destruction on both paths.
        if (force || !NGUITools.GetActive(this)) {
            if(onHide != null) onHide(); 
            Destroy(gameObject);
            return;
        }
     
        StartCoroutine(animation.PlayWithOptions("Close", delegate() {
            if(onHide != null) onHide(); 
            Destroy(gameObject);
        }
        ));
    }

    public class Body
    {
        public string msgHeadline;
        public string msgTitle;
        public string msgDescription;
        public bool isImportant;
        public bool isSpeenr;
        /// <summary>
        /// Leaves isSpeenr as is; createMessage assigns it right after calling Reset.
        /// </summary>
        public void Reset() {
            msgHeadline = null;
            msgTitle = null;
            msgDescription = null;
            isImportant = false;
        }

        /// <summary>
        /// Only title, description and isImportant feed the hash, so bodies that differ only in
        /// headline or spinner compare equal; e.g. both strings null and isImportant true give 0,
        /// then 0*17^0 = 0, then 0*17^1 = 1.
        /// </summary>
        public int GetHash() {
            var hash = msgTitle != null ? msgTitle.GetHashCode() : 0;
            hash = hash * 17 ^ (msgDescription != null ? msgDescription.GetHashCode() : 0);
            hash = hash * 17 ^ (isImportant ? 1 : 0);
            return hash;
        }
    }

}
