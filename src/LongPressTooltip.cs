/*
 * Raises OnTooltip on a pressed object after it has been held for delay seconds, and hides every
 * shown tooltip on the next press or release. It listens to UICamera's global onPress only while
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LongPressTooltip : MonoBehaviour
{
    /// <summary>
    /// Amount of time to wait before firing off an OnTooltip event.
    /// </summary>

    public float delay = 1.0f;

    List<GameObject> tooltips = new List<GameObject>();

    void OnEnable()
    {
        UICamera.onPress += OnPress;
    }

    void OnDisable()
    {
        UICamera.onPress -= OnPress;
    }

    void Hide(GameObject target)
    {
        tooltips.Remove(target);
        UICamera.Notify(target, "OnTooltip", false);
    }

    void OnPress(GameObject target, bool pressed)
    {
        // A coroutine started by name can be stopped by name, so a release before the delay
        // cancels the pending tooltip.
        StopCoroutine("OnLongPres");
        // Iterates a copy because Hide removes items from tooltips.
        foreach(var item in new List<GameObject>(tooltips))
        {
            Hide(item);
        }

        if (pressed) 
            StartCoroutine("OnLongPres", new object[] {target, delay } );
         
    }

 

    IEnumerator OnLongPres(object[] parms)
    {
        GameObject target = (GameObject)parms[0];
        float waitTime = (float)parms[1];

        yield return new WaitForSeconds(waitTime);

        UICamera.Notify(target, "OnTooltip", true);
        tooltips.Add(target);
        
 
    }
 
}
