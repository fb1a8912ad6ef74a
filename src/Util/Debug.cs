/*
 * Formats log arguments, sends them to Unity's console at the matching severity, and keeps the
 * most recent lines in a shared static list that OnGUI draws in colour. Each stored line starts
 * with a three-character tag ("[D]", "[W]" or "[E]") that OnGUI reads to pick the colour and
 * strips before drawing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Util {
public class Debug : MonoBehaviour {

    private enum Level {
        DEBUG,
        WARNING,
        ERROR
    }

    static List<string> mLines = new List<string>();
    private static void LogString(Level lvl, string text) 
    {
        // The list is trimmed before the new line is added, so it holds at most 11 lines: at 11,
        // one is removed and one added.
        if (mLines.Count > 10)
            mLines.RemoveAt(0);

        string prefix;
        switch (lvl)
        {
            default:
            case Level.DEBUG:
                UnityEngine.Debug.Log(text);
                prefix = "[D]";
                break;
            case Level.WARNING:
                UnityEngine.Debug.LogWarning(text);
                prefix = "[W]";
                break;
            case Level.ERROR:
                UnityEngine.Debug.LogError(text);
                prefix = "[E]";
                break;
        }
        mLines.Add(prefix + text);
    }

    private static void lvlLog(Level lvl, params object[] objs)
    {
        // Arguments are joined with ", ". For example, Log("a", 3) stores "[D]a, 3", and no
        // arguments gives an empty message.
        string text = string.Empty;
        for (int i = 0; i < objs.Length; i++)
        {
            if (i == 0)
                text += objs[i];
            else
                text = text + ", " + objs[i];
        }
        LogString(lvl, text);
    }

    public static void LogError(params object[] objs)
    {
        lvlLog(Level.ERROR, objs);
    }

    public static void LogWarning(params object[] objs)
    {
        lvlLog(Level.WARNING, objs);
    }

    public static void Log(params object[] objs)
    {
        lvlLog(Level.DEBUG, objs);
    }

	private void OnGUI()
	{
		if (!UtilsSingleton.Get.debug)
			return;
		
		GUILayout.Label(string.Empty);
		int size = Debug.mLines.Count;
		for (int i = 0; i < size; ++i) {
			// Substring(0, 3) is safe here because LogString adds a tag to every stored line.
			if (Debug.mLines[i].Substring(0, 3)  == "[W]")
				GUI.color = UnityEngine.Color.yellow;
			else if (Debug.mLines[i].Substring(0, 3) == "[E]")
				GUI.color = UnityEngine.Color.red;
			else
				GUI.color = UnityEngine.Color.green;
			
			GUILayout.Label(Debug.mLines[i].Substring(3));
		}
	}
}
}
