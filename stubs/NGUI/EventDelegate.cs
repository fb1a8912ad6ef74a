// Stands in for the NGUI toolkit: EventDelegate, the callback lists of buttons, toggles, inputs and tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // A method of a component is kept by target and name, so copies of an object call their own copy.
    MonoBehaviour mTarget;
    string mMethodName;
    [NonSerialized] Callback mCachedCallback;

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
        mTarget = call?.Target as MonoBehaviour;
        mMethodName = mTarget != null ? call.Method.Name : null;
    }

    public bool Execute()
    {
        if (mCachedCallback == null && mTarget && mMethodName != null)
            mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethodName);
        if (mCachedCallback == null) return false;
        mCachedCallback();
        return true;
    }

    public override bool Equals(object obj) => obj is Callback cb
        ? cb.Equals(mCachedCallback) || (mTarget != null && cb.Target as MonoBehaviour == mTarget && cb.Method.Name == mMethodName)
        : base.Equals(obj);

    public override int GetHashCode() => base.GetHashCode();

    // Runs each delegate in turn; a delegate may change the list while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            var del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d != null && d.Equals(callback));
        if (i >= 0) list.RemoveAt(i);
        return i >= 0;
    }
}
