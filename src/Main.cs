/*
 * Holds a single scene-wide Main instance reachable through Get and reparents registered objects
 * under itself. It also opens a configured URL when a remote notification arrives and can run a
 * frame-counting test coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


// The main script of the app, see static Get property for access
public class Main : MonoBehaviour
{
    private static Main instance = null;

    private void Awake()
    {
        // The first Main to wake keeps the slot; later copies do not replace it, and Get returns
        // null until one has woken.
        if (instance == null)
        {
            instance = this;
        }
    }

	public string onRemoteNotificationOpenUrl = null;

    public static Main Get { get { return instance; } }
 
    void Start()
    {
        if (this.runTest)
        {
            StartCoroutine(this.Test());
        }
    }

    private void remoteNotificationReceived(string alert)
    {
        Debug.Log("remoteNotificationReceived: " + alert);

		Application.OpenURL(onRemoteNotificationOpenUrl);
    }

    // Registers a game object to this object (so it gets destroyed, when scene destroyed)
    public void Register(GameObject go)
    {
        go.transform.parent = this.gameObject.transform;
    }

    public bool runTest = false;
    public int testIterationLimit = 400;

    IEnumerator Test()
    {
        Debug.Log("*************** Starting test ***************");
        int i = 0;
        // Each pass waits one frame, so the default limit of 400 takes 400 frames.
        while (i < testIterationLimit)
        {
            yield return null;
            i++;
        }
        Debug.Log("*************** Test DONE afert iteration " + testIterationLimit);
    }
}
