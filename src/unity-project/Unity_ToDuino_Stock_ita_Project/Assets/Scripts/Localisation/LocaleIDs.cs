/*
 * On first request, lazily builds a map from five Unity SystemLanguage values to two-letter codes,
 * and returns that same dictionary instance on every later call. Other languages have no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocaleIDs
{
    /// <summary>
    /// https://docs.unity3d.com/ScriptReference/SystemLanguage.html
    /// </summary>
    Dictionary<SystemLanguage, string> LocalesIDs;

    void InitLanguageIdDict()
    {
        LocalesIDs = new Dictionary<SystemLanguage, string>();

        LocalesIDs.Add(SystemLanguage.English, "en");
        LocalesIDs.Add(SystemLanguage.French, "fr");
        LocalesIDs.Add(SystemLanguage.Italian, "it");
        LocalesIDs.Add(SystemLanguage.German, "de");
        LocalesIDs.Add(SystemLanguage.Spanish, "es");
    }

    public Dictionary<SystemLanguage, string> GetLanguageIdDict()
    {
        if(LocalesIDs == null)
        {
            InitLanguageIdDict();
        }

        return LocalesIDs;
    }
}
