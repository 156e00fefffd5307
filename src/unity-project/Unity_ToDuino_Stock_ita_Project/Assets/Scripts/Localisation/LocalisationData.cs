/*
 * Serializable data shapes: a localisation file's key/value items, and a language ID paired with
 * its flag sprite.
 */
using UnityEngine;

[System.Serializable]
public class LocalisationData
{
    public LocalisationItem[] items;
}

[System.Serializable]
public class LocalisationItem
{
    public string key;
    public string value;
}

[System.Serializable]
public class LanguageFlag
{
    public string languageID;
    public Sprite flagImage;
}
