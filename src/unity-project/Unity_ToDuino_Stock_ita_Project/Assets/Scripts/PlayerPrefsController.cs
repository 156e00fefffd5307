/*
 * Static wrapper over Unity PlayerPrefs for the game's volume, language, small-caps and background
 * settings, each stored under its own key. The setters only change the stored values;
 * SavePrefsToDisk or DeleteAllPrefs forces a write. The getters return a default when a key is
 * missing. For the background, HasBackgroundPref tells a missing key apart from an empty value.
 */
using UnityEngine;

public class PlayerPrefsController : MonoBehaviour
{
    const string VOLUME_KEY = "GameVolume";
    const string LANGUAGE_KEY = "Language";
    const string MAIUSCOLETTO_KEY = "Maiuscoletto";
    const string BACKGROUND_KEY = "Sfondo";


    //------------
    public static void DeleteAllPrefs()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    //------------
    public static bool HasBackgroundPref()
    {
        return PlayerPrefs.HasKey(BACKGROUND_KEY);
    }

    //------------
    public static void SavePrefsToDisk()
    {
        PlayerPrefs.Save();
    }

    //------------
    /////////////// VOLUME  ////////////////////
    //------------
    public static float GetVolumePref()
    {
        // A missing key reads as 0.5.
        return PlayerPrefs.GetFloat(VOLUME_KEY, 0.5f);
    }

    //------------
    public static void SetVolumePref(float volume)
    {
        // Out-of-range input is clamped before storing; for example, 1.3 is saved as 1 and -0.2 as
        // 0.
        volume = Mathf.Clamp(volume, 0, 1);

        PlayerPrefs.SetFloat(VOLUME_KEY, volume);
    }

    //------------
    /////////////// LINGUA  ////////////////////
    //------------
    public static string GetLanguagePref()
    {
        // restituisce la lingua caricata all'avvio
        // questa potrebbe non corrispondere alla lingua corrente del gioco, se 
        // è stato richiesto un cambio di lingua e non è stato riavviato il gioco

        if (PlayerPrefs.HasKey(LANGUAGE_KEY))   // se esiste la chiave
        {
            return PlayerPrefs.GetString(LANGUAGE_KEY);
        }
        else
        {
            // lingua di sistema
            LocaleIDs localeIDs = new LocaleIDs();
            // Maps the operating-system language through the LocaleIDs table; a language absent
            // from that table falls through to "en".
            if (localeIDs.GetLanguageIdDict().ContainsKey(Application.systemLanguage))
            {
                return localeIDs.GetLanguageIdDict()[Application.systemLanguage];
            }

            // lingua di default
            return "en";
        }
    }

    //------------
    public static void SetLanguagePref(string languageID)
    {
        PlayerPrefs.SetString(LANGUAGE_KEY, languageID);

    }

    //------------
    /////////////// MAIUSCOLETTO  ////////////////////
    //------------
    public static bool GetMaiuscolettoPref()
    {

        // Stored as 0 or 1; any non-zero value reads as true and a missing key reads as false.
        if (PlayerPrefs.GetInt(MAIUSCOLETTO_KEY, 0) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    //------------
    public static void SetMaiuscolettoPref(bool maiuscoletto)
    {
        if (maiuscoletto)
        {
            PlayerPrefs.SetInt(MAIUSCOLETTO_KEY, 1);
        }
        else
        {
            PlayerPrefs.SetInt(MAIUSCOLETTO_KEY, 0);
        }
    }

    //------------
    /////////////// SFONDO  ////////////////////
    //------------
    public static string GetSfondoPref()
    {
        // GetString returns an empty string for a missing key; the value is trimmed both when
        // saved and when read.
        return PlayerPrefs.GetString(BACKGROUND_KEY).Trim();
    }

    //------------
    public static void SetSfondoPref(string sfondoID)
    {
        PlayerPrefs.SetString(BACKGROUND_KEY, sfondoID.Trim());
    }
}
