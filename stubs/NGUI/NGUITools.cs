// Stands in for the NGUI toolkit: NGUITools, the helpers for children, activity and destruction.
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize => new Vector2(Screen.width, Screen.height);

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab) => Attach(parent, (GameObject)Object.Instantiate(prefab));

    // The child is named after the type, without a "UI" prefix.
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        string name = typeof(T).Name;
        return Attach(parent, new GameObject(name.StartsWith("UI") ? name.Substring(2) : name)).AddComponent<T>();
    }

    // Taken out of the hierarchy at once, destroyed at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (!obj) return;
        if (obj is GameObject go)
        {
            go.SetActive(false);
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            var comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static bool GetActive(Behaviour mb) => mb && mb.enabled && mb.gameObject.activeInHierarchy;
    public static bool GetActive(GameObject go) => go && go.activeInHierarchy;

    public static void SetActiveSelf(GameObject go, bool state) => go.SetActive(state);

    public static void SetActive(GameObject go, bool state)
    {
        if (!go) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    // Activating an object whose children are all inactive activates them too (the old nested scheme).
    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
    }
}
