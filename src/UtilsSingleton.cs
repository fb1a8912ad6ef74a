using System;
using UnityEngine;

/// <summary>
/// Scene settings shared by every part: the debug switch (debug overlay, test cards, AI-only games)
/// and the protocol version every online lobby is matched on.
/// </summary>
public class UtilsSingleton : MonoBehaviour
{
    public bool debug = false;
    public string PROTOCOLE_VERSION = "1";

    private static UtilsSingleton instance;
    public static UtilsSingleton Get { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning(String.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Writes to the debug overlay's log, only in debug mode.
    /// </summary>
    public static void Log(params object[] objs)
    {
        if (instance != null && instance.debug)
            Util.Debug.Log(objs);
    }
}
