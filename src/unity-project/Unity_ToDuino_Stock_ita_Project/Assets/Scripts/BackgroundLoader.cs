/*
 * Keeps a set of background prefabs, keyed by trimmed ID, and shows one of them at a time as a
 * child of this object. Awake trims the IDs and builds the lookup. Start loads the saved
 * preference if it names a known ID, otherwise the first entry marked default, otherwise the first
 * entry. LoadBackground swaps the child, and the settings panel reads back the dictionary and the
 * current name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundData
{
    public GameObject backgroundPrefab;
    public string backgroundNameID;
    public bool isDefault;
}

public class BackgroundLoader : MonoBehaviour
{
    [Tooltip("Vanno impostati tutti gli sfondi che l'utente deve poter usare con questo software. Righe non utilizzate vano rimosse." +
        "Il primo della lista ad avere la spunta su 'Is Default' sarà lo sfondo di default.")]
    [SerializeField] BackgroundData[] sfondiSupportati;

    Dictionary<string, GameObject> dizionarioSfondi = new Dictionary<string, GameObject>();

    string nomeSfondoCorrente;

    const string NOME_TAG_BACKGROUND_PREFAB = "BackgroundPrefab";

    void Awake()
    {
        TrimNameIDs();
        InitDizionarioSfondi();
    }

    void Start()
    {
        CheckPrefAndLoad();
    }

    void TrimNameIDs()
    {
        foreach (BackgroundData data in sfondiSupportati)
        {
            data.backgroundNameID = data.backgroundNameID.Trim();
        }
    }

    void InitDizionarioSfondi()
    {
        foreach (BackgroundData data in sfondiSupportati)
        {
            // IDs must be unique after trimming, because Dictionary.Add throws on a repeated key.
            dizionarioSfondi.Add(data.backgroundNameID.Trim(), data.backgroundPrefab);
        }
    }

    void LoadDefaultBackground()
    {
        foreach (BackgroundData data in sfondiSupportati)
        {
            if (data.isDefault)
            {
                LoadBackground(data.backgroundNameID);
                return;
            }
        }

        // Reached when no entry is marked default; an empty array throws here.
        LoadBackground(sfondiSupportati[0].backgroundNameID);
    }

    void CheckPrefAndLoad()
    {
        if (PlayerPrefsController.HasBackgroundPref())
        {
            string prefSfondo = PlayerPrefsController.GetSfondoPref();

            if (dizionarioSfondi.ContainsKey(prefSfondo))
            {
                LoadBackground(prefSfondo);
                return;
            }
        }

        LoadDefaultBackground();
    }

    public void LoadBackground(string backgroundNameID)
    {
        backgroundNameID = backgroundNameID.Trim();

        if (!dizionarioSfondi.ContainsKey(backgroundNameID))
        {
            Debug.Log("Lo sfondo '" + backgroundNameID + "' non è tra i dizionari supportati e non può essere caricato.");
            return;
        }

        // Only children tagged BackgroundPrefab are removed. Destroy is deferred to the end of the
        // frame, so the loop is not disturbed, and the new instance, created after it, is not
        // touched.
        foreach (Transform child in transform)
        {
            if (child.CompareTag(NOME_TAG_BACKGROUND_PREFAB))
            {
                Destroy(child.gameObject);
            }
        }

        nomeSfondoCorrente = backgroundNameID;

        Instantiate(dizionarioSfondi[backgroundNameID], transform);
    }

    public Dictionary<string, GameObject> GetDizionarioSfondi()
    {
        return dizionarioSfondi;
    }

    public string GetNomeSfondoCorrente()
    {
        return nomeSfondoCorrente;
    }
}
