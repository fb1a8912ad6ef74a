/*
 * Runs the activity feed UI as a single instance: a toggle button opens and closes an animated
 * panel, and the Submit overloads add ActivityItem entries to that panel, broadcasting them to
 * remote players first when asked. Awake keeps the first instance and calls Reset, while any
 * duplicate destroys its own game object. OnEnable and OnDisable attach and detach the toggle
 * handler, so the button drives the window only while this component is enabled. Reset is the one
 * place that returns the panel, window, alert and button to a known state.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour
{
    private static ActivityController instance;
    public static ActivityController Get
    {
        get
        {
            return instance;
        }
    }

    public UIActivityPanel activityPanel;
    public UIToggle activityButton;
    public UITweenable activityAlert;
    public UIActivityCardViewer activityCardViewer;
    private UIAnimatedToogle windowTweener;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Reset runs here before OnEnable has looked up windowTweener, so on this first call
            // its null check skips the window step.
            Reset();
        }
        else
        {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    void OnEnable()
    {
        if (windowTweener == null)
        {
            // Looked up once and kept, so later enables reuse the same component.
            windowTweener = activityPanel.GetComponent<UIAnimatedToogle>();
        }

        EventDelegate.Add(activityButton.onChange, OnActivityToogle);
    }

    void OnDisable()
    {
        EventDelegate.Remove(activityButton.onChange, OnActivityToogle);
    }

    private bool lastToogleValue = false;
    private void OnActivityToogle()
    {
        // A notification with an unchanged value is ignored, so Init and the expand or collapse
        // run once per real change.
        if (lastToogleValue == UIToggle.current.value) return;
        lastToogleValue = UIToggle.current.value;

        // While the window is open the button's tween target shrinks to zero over 0.15 seconds,
        // and it grows back to one when the window closes.
        TweenScale.Begin(activityButton.GetComponent<UIButton>().tweenTarget, 0.15f, UIToggle.current.value ? Vector3.zero : Vector3.one);

        if (UIToggle.current.value)
        {
            // This must only happends in Show
            activityPanel.Init();

            // Reset deactivates the window object, so it must be active again before it can
            // expand.
            NGUITools.SetActive(windowTweener.gameObject, true);
            windowTweener.expand(true);
            activityAlert.colapse();
        }
        else
        {
            windowTweener.colapse(false);
        }
    }

    /// <summary>
    /// When broadcasting, the message goes out before the item is added locally;
    /// changeVisualStateInHUD is passed through to the panel.
    /// </summary>
    public void Submit(ActivityItem item, bool brodcast = false, bool changeVisualStateInHUD = true)
    {
        if (brodcast)
        {
            RemoteController.Get.BroadcastMessage(new ActivityRemoteMessage(item), false);
        }

        activityPanel.Add(item, changeVisualStateInHUD);
    }

    public void Submit(string icon, string label, bool like = false, bool characterColor = true, Character.Type characterType = Character.Type.NONE, bool changeVisualStateInHUD = true, params object[] labelArgs)
    {
        Submit(new ActivityItem(icon, label, like, characterColor, characterType, labelArgs), false, changeVisualStateInHUD);
    }

    public void SubmitAndBrodcast(string icon, string label, bool like = false, params object[] labelArgs)
    {
        Submit(new ActivityItem(icon, label, like, true, Character.Type.NONE, labelArgs), true);
    }

    public void SubmitCard(string cardId, string icon, string label, bool like = false, bool characterColor = true, Character.Type characterType = Character.Type.NONE, params object[] labelArgs)
    {
        ActivityItem item = new ActivityItem(icon, label, like, characterColor, characterType, labelArgs);
        // The constructor takes no card id, so it is set afterwards; the item is added locally
        // only.
        item.cardId = cardId;
        Submit(item, false);
    }

    public void SubmitCardAndBrodcast(string cardId, string icon, string label, bool like = false, params object[] labelArgs)
    {
        ActivityItem item = new ActivityItem(icon, label, like, true, Character.Type.NONE, labelArgs);
        item.cardId = cardId;
        Submit(item, true);
    }
    public void Reset(bool show = false)
    {
        activityCardViewer.Hide();

        // The panel keeps its items only when showing an object that is already active; every
        // other call empties it.
        if (!show || !gameObject.activeSelf)
        {
            activityPanel.Clear();
        }

        if (windowTweener != null && !show)
        {
            NGUITools.SetActive(windowTweener.gameObject, false);
            // The closed window matches a false toggle state, so the next open is not filtered out
            // as a repeat.
            lastToogleValue = false;
        }

        if (activityAlert != null)
        {
            NGUITools.SetActive(activityAlert.gameObject, false);
        }

        if (NGUITools.GetActive(gameObject) != show)
        {
            NGUITools.SetActive(gameObject, show);
        }

        if (activityButton != null)
        {
            // The button is switched on only when showing and the current character is not in
            // interactive mode.
            activityButton.value = show && !GameStateController.Get.currentCharacter.isInteractiveMode();

            if (!activityButton.value)
            {
                // The shrink from an open state is undone at once rather than tweened.
                activityButton.GetComponent<UIButton>().tweenTarget.transform.localScale = Vector3.one;
            }
        }
    }
}
