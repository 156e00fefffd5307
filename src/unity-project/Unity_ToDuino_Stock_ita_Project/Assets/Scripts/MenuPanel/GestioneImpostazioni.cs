/*
 * Drives the settings panel, made of a volume slider, a language dropdown, a background dropdown
 * and a small-caps toggle. Start fills each control from stored preferences, the localisation
 * manager and the background loader. After that, changes take effect at once, but only SaveOptions
 * writes them through PlayerPrefsController to disk. The panel can also reset every preference and
 * restart the game, and open the feedback and report folders.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class GestioneImpostazioni : MonoBehaviour
{
    [Header("Volume Audio")]
    [Tooltip("L'oggetto slider con cui si setta il volume")]
    [SerializeField] Slider volumeSlider;

    [Header("Lingue")]
    [Tooltip("L'oggetto TMP_Dropdown con cui si cambia la lingua.")]
    [SerializeField] TMP_Dropdown dropdownLingua;

    [Header("Sfondi")]
    [Tooltip("L'oggetto TMP_Dropdown con cui si cambia lo sfondo.")]
    [SerializeField] TMP_Dropdown dropdownSfondo;

    [Header("Maiuscoletto")]
    [Tooltip("L'oggetto toggle che setta il maiuscoletto")]
    [SerializeField] Toggle maiuscolettoToggle;

    bool maiuscoletto;

    string linguaCorrente;
    LanguageFlag[] lingueSupportate;

    List<string> nomiSfondi = new List<string>();

    VolumeAudio volumeAudio;
    BackgroundLoader backgroundLoader;

    void Awake()
    {
        volumeAudio = FindObjectOfType<VolumeAudio>();
        backgroundLoader = FindObjectOfType<BackgroundLoader>();
    }


    void Start()
    {
        // Inizializzazione volume
        volumeSlider.value = PlayerPrefsController.GetVolumePref();

        // Inizializzazione dropdown lingue

        lingueSupportate = LocalisationManager.instance.GetLingueSupportate();

        linguaCorrente = LocalisationManager.instance.GetLinguaCorrente();

        SetLanguageDropdownOptions();

        SetDropDownToCurrentLanguage();

        // Inizializzazione toggle maiuscoletto
        maiuscoletto = PlayerPrefsController.GetMaiuscolettoPref();

        maiuscolettoToggle.isOn = maiuscoletto;

        // Inizializzazione dropdown sfondi

        foreach (string nome in backgroundLoader.GetDizionarioSfondi().Keys)
        {
            nomiSfondi.Add(nome);
        }

        SetBackGroundDropdownOptions();

        StartCoroutine(SetDropDownToCurrentBackground());
    }

    void Update()
    {
        // Pushed every frame, so moving the slider changes the audible volume right away, before
        // any save.
        volumeAudio.SetListenerVolume(volumeSlider.value);
    }

    /// <summary>
    /// Da richiamare quando viene premuto "Salva" tra le impostazioni.
    /// </summary>
    public void SaveOptions()
    {
        PlayerPrefsController.SetVolumePref(volumeSlider.value);
        // maiuscoletto is updated only by RefreshAllText, so the saved value matches the toggle
        // only after that method has run.
        PlayerPrefsController.SetMaiuscolettoPref(maiuscoletto);
        // Stores a language ID, because the dropdown's option texts are the languageID values.
        PlayerPrefsController.SetLanguagePref(linguaCorrente);
        PlayerPrefsController.SetSfondoPref(backgroundLoader.GetNomeSfondoCorrente());

        PlayerPrefsController.SavePrefsToDisk();
    }

    public void RefreshAllText()
    {
        maiuscoletto = maiuscolettoToggle.isOn;
        LocalisationManager.instance.SetMaiuscoletto(maiuscoletto);

        // The true argument also reaches texts on inactive objects, so hidden panels show the new
        // style when opened.
        foreach (LocalisedText localisedText in FindObjectsOfType<LocalisedText>(true))
        {
            localisedText.RefreshText();
        }
    }

    public void ChangeLanguageToDropdownSelection()
    {
        int index = dropdownLingua.value;
        linguaCorrente = dropdownLingua.options[index].text;
        ChangeLanguageOnAllText();

        // Background options are rebuilt because their order depends on localised names, which
        // change with the language.
        SetBackGroundDropdownOptions();

        StartCoroutine(SetDropDownToCurrentBackground());
    }

    public void LoadSelectedBackground()
    {
        int index = dropdownSfondo.value;
        string nomeSfondo = dropdownSfondo.options[index].text;

        backgroundLoader.LoadBackground(nomeSfondo);
    }

    public void ResettaPreferenzeRiavviaGioco()
    {
        PlayerPrefsController.DeleteAllPrefs();
        Destroy(LocalisationManager.instance);
        FindObjectOfType<SceneLoader>().RestartGame();
    }

    public void ApriCartellaFeedback()
    {
        // UseShellExecute lets the operating system open the folder path with its default handler
        // instead of running it as a program.
        Process.Start(new ProcessStartInfo(GestoreCartelle.GetPathCartellaFeedback()) { UseShellExecute = true });
    }


    public void ApriCartellaReport()
    {
        Process.Start(new ProcessStartInfo(GestoreCartelle.GetPathCartellaReport()) { UseShellExecute = true });
    }


    void ChangeLanguageOnAllText()
    {
        LocalisationManager.instance.LoadLanguageFile(linguaCorrente);

        foreach (LocalisedText localisedText in FindObjectsOfType<LocalisedText>(true))
        {
            localisedText.RefreshText();
        }
    }

    void SetLanguageDropdownOptions()
    {
        dropdownLingua.ClearOptions();
        List<TMP_Dropdown.OptionData> daAggiungere = new List<TMP_Dropdown.OptionData>();

        foreach (LanguageFlag languageFlag in lingueSupportate)
        {
            daAggiungere.Add(new TMP_Dropdown.OptionData(languageFlag.languageID, languageFlag.flagImage));
        }

        dropdownLingua.AddOptions(daAggiungere);
    }

    /// <summary>
    /// Assigning value raises the dropdown's onValueChanged, so any listener wired to it also runs;
    /// without a match the selection is left unchanged.
    /// </summary>
    void SetDropDownToCurrentLanguage()
    {
        for (int i = 0; i < dropdownLingua.options.Count; i++)
        {
            if (dropdownLingua.options[i].text == linguaCorrente)
            {
                dropdownLingua.value = i;
                break;
            }
        }
    }

    void SetBackGroundDropdownOptions()
    {
        dropdownSfondo.ClearOptions();
        List<TMP_Dropdown.OptionData> daAggiungere = new List<TMP_Dropdown.OptionData>();

        foreach (string nomeSfondo in nomiSfondi)
        {
            daAggiungere.Add(new TMP_Dropdown.OptionData(nomeSfondo));
        }

        // Sorts by localised name, not by ID, and names with no localised value come first. E.g.
        // IDs a, b and c localised as Zeta, Alfa and null are ordered c, b, a, while the option
        // texts stay the IDs.
        daAggiungere.Sort((x, y) =>
        {
            var keyX = LocalisationManager.instance.GetLocalisedValue(x.text);
            var keyY = LocalisationManager.instance.GetLocalisedValue(y.text);

            // Gestisce il caso in cui sia keyX che keyY siano null
            if (keyX == null && keyY == null) return 0;

            // Gestisce il caso in cui keyX sia null (consideralo come un valore molto basso)
            if (keyX == null) return -1;

            // Gestisce il caso in cui keyY sia null (consideralo come un valore molto basso)
            if (keyY == null) return 1;

            // Confronto normale quando entrambe le chiavi non sono null
            return keyX.CompareTo(keyY);
        });

        dropdownSfondo.AddOptions(daAggiungere);
    }

    IEnumerator SetDropDownToCurrentBackground()
    {
        // The name is read before the wait. If no option matches it, for instance when it is still
        // null because no background has been loaded, the selection stays as it was.
        string nomeSfondoCorrente = backgroundLoader.GetNomeSfondoCorrente();

        yield return new WaitForEndOfFrame(); // Per evitare un warning con il dropdown 'Template is uninitialized'

        for (int i = 0; i < dropdownSfondo.options.Count; i++)
        {
            if (dropdownSfondo.options[i].text == nomeSfondoCorrente)
            {
                dropdownSfondo.value = i;
                break;
            }
        }
    }
}
