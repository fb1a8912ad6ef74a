// Stands in for the NGUI toolkit: UICamera, the input device's stand-in that hands touches to objects as NGUI does.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Controller }
    public delegate void BoolDelegate(GameObject go, bool state);
    public class MouseOrTouch { public GameObject current; }

    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static Vector2 lastTouchPosition;
    public static BoolDelegate onPress;
    static GameObject mSelected, mLastClicked;
    static float mClickTime;

    // Selecting an object sends OnSelect(false) to the one before and OnSelect(true) to it.
    public static GameObject selectedObject
    {
        get => mSelected;
        set
        {
            if (mSelected == value) return;
            var before = mSelected;
            mSelected = value;
            if (before) Notify(before, "OnSelect", false);
            if (value) Notify(value, "OnSelect", true);
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // A click: press and release on the object, then OnClick (and OnDoubleClick for a second click on it within 0.35 s).
    public static void Click(GameObject go)
    {
        if (!Press(go)) return;
        Release(go);
        Notify(go, "OnClick", null);
        if (mLastClicked == go && Time.time < mClickTime + 0.35f) Notify(go, "OnDoubleClick", null);
        mLastClicked = go;
        mClickTime = Time.time;
        currentTouch = null;
    }

    // Presses the item, drags it onto the target and releases it there: OnDragStart, OnDrag and OnDragEnd to the item, OnDrop to the target.
    public static void DragAndDrop(GameObject item, GameObject target)
    {
        if (!Press(item)) return;
        Vector3 delta = target.transform.position - item.transform.position;
        Notify(item, "OnDragStart", null);
        Notify(item, "OnDrag", new Vector2(delta.x, delta.y));
        currentTouch.current = hoveredObject = target;
        lastTouchPosition = new Vector2(lastTouchPosition.x + delta.x, lastTouchPosition.y + delta.y);
        Notify(item, "OnDragEnd", null);
        Release(item);
        Notify(target, "OnDrop", item);
        currentTouch = null;
    }

    // Only an active object whose collider (or button) takes touches is hit.
    static bool Press(GameObject go)
    {
        var c = go ? go.GetComponent<Collider>() : null;
        var b = go ? go.GetComponent<UIButton>() : null;
        if (!NGUITools.GetActive(go) || (c != null ? !c.enabled : b != null && !b.colliderEnabled)) return false;
        currentTouch = new MouseOrTouch { current = go };
        hoveredObject = go;
        // In screen pixels, as the cameras centred on the screen see the object: the interface on its
        // x and y, the board (which lies on x and z) from above.
        var p = go.transform.position;
        lastTouchPosition = new Vector2(Screen.width / 2 + p.x, Screen.height / 2 + p.y + p.z);
        if (onPress != null) onPress(go, true);
        Notify(go, "OnPress", true);
        selectedObject = go;
        return true;
    }

    static void Release(GameObject go)
    {
        if (onPress != null) onPress(go, false);
        Notify(go, "OnPress", false);
    }
}
