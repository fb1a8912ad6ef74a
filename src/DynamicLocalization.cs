using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton holding the texts of the current language, read from the text asset
/// "Localization/&lt;language&gt;" (one "Key = Value" pair per line). A missing key is returned as it
/// is, so card texts that are not keys pass through unchanged.
/// </summary>
public class DynamicLocalization : MonoBehaviour
{
    public static DynamicLocalization instance { get; private set; }

    /// <summary>
    /// Raised after a language is loaded; widgets that are not labels (materials, textures) follow
    /// the language through it, labels through the "OnLocalize" message.
    /// </summary>
    public static Action<DynamicLocalization> onLocalize;

    public string[] languages = { "English", "Polish" };
    public string startingLanguage = "English";

    private const string languageKey = "Language";
    private Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    private string mLanguage;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            currentLanguage = PlayerPrefs.HasKey(languageKey) ? PlayerPrefs.GetString(languageKey) : startingLanguage;
        }
        else
        {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Setting a language loads its file, remembers the choice and re-localizes the scene. An
    /// unknown language keeps the current one.
    /// </summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value)
            {
                return;
            }
            TextAsset asset = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning("DynamicLocalization: missing language " + value);
                return;
            }
            mDictionary = Parse(asset.text);
            mLanguage = value;
            PlayerPrefs.SetString(languageKey, value);
            if (onLocalize != null)
            {
                onLocalize(this);
            }
            UIRoot.Broadcast("OnLocalize", this);
        }
    }

    private static Dictionary<string, string> Parse(string text)
    {
        var result = new Dictionary<string, string>();
        foreach (string line in text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith("//"))
            {
                continue;
            }
            result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return result;
    }

    public string Get(string key)
    {
        string value;
        return key != null && mDictionary.TryGetValue(key, out value) ? value : key;
    }

    public static string Localize(string key)
    {
        return instance != null ? instance.Get(key) : key;
    }
}
