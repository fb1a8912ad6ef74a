/*
 * Shows one HUD message built from a Body. SetMessage localizes and formats the text, turns on one
 * of five label layouts, picks the background, wires an optional button, and keeps the body's hash
 * so Equals can tell whether the same content is already shown. Show and Hide play the open or
 * close animation when the object is active, or act at once when it is not, and raise onShow or
 * onHide. Hide ends by destroying the game object.
 */
using UnityEngine;

using System;

public class HudMessage : MonoBehaviour
{
    /// <summary>
    /// Plain data that describes a message; Reset clears every field so one instance can be filled
    /// again.
    /// </summary>
    public class Body
    {
        public string msgText;
        public string buttonLabel;
        public bool isAction;
        public bool isImportant;
        public bool isSelector;
        public object[] msgArgs;
        public Action onClick;
        public void Reset()
        {
            msgText = null;
            buttonLabel = null;
            isAction = false;
            isImportant = false;
            isSelector = false;
            msgArgs = null;
            onClick = null;
        }

        /// <summary>
        /// Combines every field except onClick, so bodies differing only in callback hash alike.
        /// msgArgs may be null (no arguments) but must not hold null entries, or the loop throws.
        /// </summary>
        public int GetHash()
        {
            int hash = (msgText != null ? msgText.GetHashCode() : 0);
            hash = hash * 17 ^ (buttonLabel != null ? buttonLabel.GetHashCode() : 0);
            hash = hash * 17 ^ (isAction ? 1 : 0);
            hash = hash * 17 ^ (isImportant ? 1 : 0);
            hash = hash * 17 ^ (isSelector ? 1 : 0);
            foreach (object arg in msgArgs ?? new object[0])
            {
                hash = hash * 17 ^ arg.GetHashCode();
            }
            return hash;
        }
    }


    public UISprite backgroundNormal;
    public UISprite backgroundImportant;

    public UIEventListener buttonListener;
    public UILabel buttonLabel;

    public UILabel labelAction;
    public UILabel labelActionAndButton;
    public UILabel labelSelector;
    public UILabel labelButton;
    public UILabel labelNormal;

    public Action onClick;
    public Action<HudMessage> onShow;
    public Action<HudMessage> onHide;

    /// <summary>
    /// Hash of the last body passed to SetMessage, compared by Equals.
    /// </summary>
    private int mHash;

    private void SetBackground(bool important)
    {
        NGUITools.SetActive(backgroundNormal.gameObject, !important);
        NGUITools.SetActive(backgroundImportant.gameObject, important);
    }

    private void SetLabel(UILabel label, string text, bool isActive)
    {
        NGUITools.SetActive(label.gameObject, isActive);
        label.text = (isActive ? text : string.Empty);
    }

    private void SetButton(string label, bool isActive)
    {
        SetLabel(buttonLabel, label, isActive);

        NGUITools.SetActive(buttonListener.gameObject, isActive);        
        buttonListener.GetComponent<UIButtonDisabler>().isEnabled = isActive;

         
        if (isActive)
        {
            // The handler unhooks itself and disables the button before it calls onClick, so a
            // message's action runs once even on repeated taps. It reads the onClick field at
            // click time, so it uses the value SetMessage assigns after this call.
            buttonListener.onClick = (go) =>
                                     {
                                         buttonListener.onClick = null;
                                         buttonListener.GetComponent<UIButtonDisabler>().isEnabled = false;

                                         if (onClick != null)
                                         {
                                             onClick();
                                         }
                                     };

        } else
        {
            buttonListener.onClick = null;    
        }

    }

    /// <summary>
    /// Equality is by hash only, so bodies that differ only in onClick, or whose hashes collide,
    /// count as equal.
    /// </summary>
    public bool Equals(Body body)
    {
        return mHash == body.GetHash();
    }

    public void SetMessage(Body body)
    {
        mHash = body.GetHash();
        // A null msgArgs becomes an empty array, so string.Format gets no arguments.
        SetMessage(body.msgText, body.buttonLabel, body.isAction, body.isSelector, body.isImportant, body.msgArgs ?? new object[0]);

        onClick = body.onClick;
    }

    private void SetMessage(string msgText, string buttonLabel = null, bool isAction = false, bool isSelector = false, bool isImportant = false, params object[] args)
    {

        bool isButtonActive = !string.IsNullOrEmpty(buttonLabel);
        // msgText is a localization key whose translation is the format string. For example, a
        // translation of "Score {0}" with args {5} yields "Score 5".
        string msg = string.Format(DynamicLocalization.instance.Get(msgText), args);

        // The four non-selector labels split on isAction and on whether a button label exists, and
        // isSelector overrides them all. Exactly one label ends up active.
        SetLabel(labelAction, msg, isAction && !isButtonActive && !isSelector);
        SetLabel(labelActionAndButton, msg, isAction && isButtonActive && !isSelector);

        SetLabel(labelSelector, msg, isSelector);

        SetLabel(labelButton, msg, !isAction && isButtonActive && !isSelector);
        SetLabel(labelNormal, msg, !isAction && !isButtonActive && !isSelector);

        

        // Any action, button, selector or important message uses the important background; only a
        // plain text message keeps the normal one.
        SetBackground(isAction || isButtonActive || isSelector || isImportant);

        if (isButtonActive)
        {
            // Button text is also a localization key, and it is translated only when a button is
            // shown.
            buttonLabel = DynamicLocalization.instance.Get(buttonLabel);
        }


        SetButton(buttonLabel, isButtonActive);

    }

 

    public void Show()
    {
        // When the object is active, the opening animation plays and onShow is raised from its
        // completion callback. An inactive object cannot run a coroutine, so onShow is raised
        // immediately.
        if (NGUITools.GetActive(this))
        {
            
            StartCoroutine(animation.PlayWithOptions("Message-Open", () => {
                                                            if (onShow != null)
                                                                onShow(this);
                                                     }));
        } else
        {
            if (onShow != null)
                onShow(this);
        }
    }

    public void Hide(bool force = false)
    {
        // Forced or inactive hides skip the closing animation: they raise onHide and destroy right
        // away.
        if (force || !NGUITools.GetActive(this))
        {
            if (onHide != null)
                onHide(this);

            Destroy(gameObject);
        } else
        {
            StartCoroutine(animation.PlayWithOptions("Message-Close", () =>
            {
                if (onHide != null)
                    onHide(this);


                Destroy(gameObject);
            }));
        }
    }
}
