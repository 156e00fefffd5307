/*
 * Keeps one persistent instance that loads a language's key/value table from
 * StreamingAssets/Localisation/<id>.json and answers text lookups for the UI. At start it uses the
 * stored language preference if that id is among the supported languages, otherwise the Inspector
 * default, and then reads the small-caps preference. LoadLanguageFile can be called again at
 * runtime to switch language: it rebuilds the table and updates the current language. A lookup for
 * a key not in the table returns the key itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class LocalisationManager : MonoBehaviour
{
    const string FOLDER_LOCALISATION = "Localisation";

    /// <summary>
    /// Created by LoadLanguageFile, so at least one load must have run before any lookup.
    /// </summary>
    Dictionary<string, string> localisedText;

    [Tooltip("Lingua caricata di default, se non sovrascritta dal system locale. Deve essere il nome esatto del file nella cartella StreamingAssets/Localisation, SENZA estensione .json.")]
    [SerializeField]
    private string defaultLanguageFile = "it";

    [Tooltip("Elenco delle lingue disponibili e delle immagini delle relative bandiere."
       + "Il codice lingua (es: 'it' deve essere lo stesso usato per il nome del file .json di quella lingua")]
    [SerializeField]
    private LanguageFlag[] lingueSupportate;


    public static LocalisationManager instance;

    bool isReady = false;
    string linguaCorrente;

    bool maiuscoletto;

    //------------------------------
    void Awake()
    {
            SingletonEnforcer();
    }

    //------------------------------------
    void SingletonEnforcer()
    {
            // The first instance becomes the shared one; a later copy, for example one in a
            // reloaded scene, destroys its own GameObject.
            if (instance == null)
            {
                    instance = this;
            }
            else if (instance != this)
            {
                    Destroy(gameObject);
            }

            // Keeps the object across scene loads, so the loaded table stays available.
            DontDestroyOnLoad(gameObject);
    }

    //------------------------------------
    void Start()
    {
        LoadStartingLanguage();

        maiuscoletto = PlayerPrefsController.GetMaiuscolettoPref();

    }

    //-----------------------
    List<string> FindSupportedLanguageIDs()
    {
        List<string> listaIDlingue = new List<string>();

        foreach (LanguageFlag laLinguaSupportata in lingueSupportate)
        {
            listaIDlingue.Add(laLinguaSupportata.languageID);
        }

        return listaIDlingue;
    }

    //------------------------------------
    private void LoadStartingLanguage()
    {
        linguaCorrente = PlayerPrefsController.GetLanguagePref();

        List<string> listaIDlingue = FindSupportedLanguageIDs();

        // Contains is case-sensitive; for example, with supported ids "it" and "en" and a stored
        // "fr", the defaultLanguageFile is loaded instead.
        if (!listaIDlingue.Contains(linguaCorrente))
        {
            linguaCorrente = defaultLanguageFile;
        }

        LoadLanguageFile(linguaCorrente);

    }

    //------------------------------------
    public void LoadLanguageFile(string languageID)
    {
        isReady = false;

        // A fresh dictionary drops the previous language's entries before the new file is read.
        localisedText = new Dictionary<string, string>();

        string filePath = Path.Combine(Application.streamingAssetsPath,
                                        FOLDER_LOCALISATION,
                                        languageID + ".json");

        if (File.Exists(filePath))
        {
            string localisationFileText = File.ReadAllText(filePath);

            // The JSON must hold an items array of key/value pairs in the shape LocalisationData
            // expects.
            LocalisationData loadedData = JsonUtility.FromJson<LocalisationData>(localisationFileText);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Each key may appear only once in the file, because Dictionary.Add throws on a
                // repeated key.
                localisedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }
        }
        else
        {
            // With no file the table stays empty, so every lookup returns its key unchanged.
            Debug.LogError("Cannot find file " + filePath);
        }

        // Recorded even when the file was not found.
        linguaCorrente = languageID;

        isReady = true;
    }

    //------------------------------------
    public bool GetIsReady()
    {
        return isReady;
    }

    //------------------------------------
    public string GetLocalisedValue(string key)
    {
        if (localisedText.ContainsKey(key))
        {
            return localisedText[key];
        }
        else
        {
            // Returning the key shows untranslated entries as their key rather than as blank text.
            return key;
        }
    }

    //------------
    public LanguageFlag[] GetLingueSupportate()
    {
        return lingueSupportate;
    }

    //------------
    public string GetLinguaCorrente()
    {
        return linguaCorrente;
    }

    //------------
    public bool GetMaiuscoletto()
    {
        return maiuscoletto;
    }

    //------------
    public void SetMaiuscoletto(bool newValue)
    {
        maiuscoletto = newValue;
    }


}
