// Stands in for the NGUI toolkit: buttons, event listeners, toggles, inputs, progress bars, grids, scroll views and drag-and-drop.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;
    Color mDefaultColor = Color.white;

    protected virtual void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }

    // The colour of the target's widget while the button is enabled.
    public Color defaultColor
    {
        get => mDefaultColor;
        set
        {
            mDefaultColor = value;
            var w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
            if (w != null && isEnabled) w.color = value;
        }
    }

    public virtual bool isEnabled { get => enabled; set => enabled = value; }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    // Stands for the collider when the object has none: a disabled button takes no touches.
    internal bool colliderEnabled = true;

    public override bool isEnabled
    {
        get { var c = collider; return enabled && (c != null ? c.enabled : colliderEnabled); }
        set { var c = collider; if (c != null) c.enabled = value; else colliderEnabled = value; }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public object parameter;
    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;
    // Toggles sharing a non-zero group are exclusive: checking one unchecks the others.
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive = true, mStarted;

    // A checked toggle of a group is not unchecked directly, only by checking another one.
    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set { if (!mStarted) startsActive = value; else if (group == 0 || value) Set(value); }
    }

    protected void OnEnable() => list.Add(this);
    protected void OnDisable() => list.Remove(this);

    // Starting sets the first value, which raises onChange.
    protected void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    protected void OnClick() { if (enabled) value = !value; }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (var t in list.ToArray()) if (t && t != this && t.group == group) t.Set(false);
        mIsActive = state;
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "", mDefaultText;
    bool mDoInit = true;

    // An input left without a label by the scene gets its child label, or a new one.
    protected void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>() ?? NGUITools.AddChild<UILabel>(gameObject);
    }

    // The label's first text is shown while the input is empty.
    void Init()
    {
        if (!mDoInit) return;
        mDoInit = false;
        mDefaultText = label.text;
    }

    public string defaultText { get { Init(); return mDefaultText; } set { Init(); mDefaultText = value; UpdateLabel(); } }

    public string value
    {
        get { Init(); return mValue; }
        set
        {
            Init();
            if (mValue == (value ?? "")) return;
            mValue = value ?? "";
            UpdateLabel();
            if (current != null) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    void UpdateLabel() => label.text = mValue == "" ? mDefaultText : mValue;

    public void Submit()
    {
        if (!NGUITools.GetActive(this) || current != null) return;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1;

    public float value
    {
        get => mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null || !NGUITools.GetActive(this)) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

// Lays its children out in cells, in one row.
public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200;
    public bool hideInactive;

    // Asks for a reposition in the next frame.
    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * i, 0, z);
            ++i;
        }
    }
}

// Scrolls its children sideways inside its panel's clip region by moving itself and the clip offset the other way.
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIPanel panel => GetComponent<UIPanel>();

    // Extent of the child widgets and of the clip region in the scroll view's space, as (left, bottom, right, top).
    bool Areas(out Vector4 content, out Vector4 clip)
    {
        var c = panel.finalClipRegion;
        clip = new Vector4(c.x - c.z / 2, c.y - c.w / 2, c.x + c.z / 2, c.y + c.w / 2);
        content = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
        var ws = GetComponentsInChildren<UIWidget>();
        foreach (var w in ws)
        {
            Vector3 lo = transform.InverseTransformPoint(w.transform.TransformPoint(new Vector3(-w.width / 2f, -w.height / 2f, 0)));
            Vector3 hi = transform.InverseTransformPoint(w.transform.TransformPoint(new Vector3(w.width / 2f, w.height / 2f, 0)));
            content = new Vector4(Math.Min(content.x, lo.x), Math.Min(content.y, lo.y), Math.Max(content.z, hi.x), Math.Max(content.w, hi.y));
        }
        return ws.Length > 0 && c.z > 0 && c.w > 0;
    }

    void MoveRelative(float x)
    {
        transform.localPosition += new Vector3(x, 0, 0);
        var o = panel.clipOffset;
        panel.clipOffset = new Vector2(o.x - x, o.y);
    }

    // Brings the content's left edge to the clip region's left edge.
    public void ResetPosition()
    {
        if (NGUITools.GetActive(this) && Areas(out var content, out var clip)) MoveRelative(clip.x - content.x);
    }

    // On release, content that strays from the clip region is brought back: a small one inside it, a large one over it.
    public void Press(bool pressed)
    {
        if (pressed || !Areas(out var content, out var clip)) return;
        MoveRelative(Fit(content.x, content.z, clip.x, clip.z));
    }

    static float Fit(float lo, float hi, float areaLo, float areaHi)
    {
        float diff = (hi - lo) - (areaHi - areaLo);
        if (diff > 0) { areaLo -= diff; areaHi += diff; }
        return lo < areaLo ? areaLo - lo : hi > areaHi ? areaHi - hi : 0;
    }
}

// Presses on this object drive its scroll view.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    protected void OnPress(bool pressed)
    {
        var sv = scrollView ? scrollView : NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv && enabled && NGUITools.GetActive(gameObject)) sv.Press(pressed);
    }
}

// Dragged by UICamera: it stops taking touches while dragged, follows the drag, and on release its grid lays it out again.
public class UIDragDropItem : MonoBehaviour
{
    bool mDragging;

    protected void OnDragStart() { if (enabled && !mDragging) OnDragDropStart(); }
    protected void OnDrag(Vector2 delta) { if (enabled && mDragging) OnDragDropMove(delta); }
    protected void OnDragEnd() { if (enabled && mDragging) OnDragDropRelease(UICamera.hoveredObject); }

    protected virtual void OnDragDropStart()
    {
        mDragging = true;
        SetTouchable(false);
    }

    protected virtual void OnDragDropMove(Vector2 delta) => transform.localPosition += new Vector3(delta.x, delta.y, 0);

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        SetTouchable(true);
        var grid = transform.parent != null ? NGUITools.FindInParents<UIGrid>(transform.parent.gameObject) : null;
        if (grid != null) grid.repositionNow = true;
    }

    void SetTouchable(bool on)
    {
        var b = GetComponent<UIButton>();
        if (b != null) b.isEnabled = on;
        else if (collider != null) collider.enabled = on;
    }
}
