/*
 * Shows right/wrong feedback with a face image, a sound and two on-screen counters. Awake finds
 * the face Image and the counter texts among the children, and can replace both face sprites with
 * image files from the feedback folder. Start styles all child texts and writes the first counts.
 * Esatto, Errato and Resetta change the face and the counters, and the Get/Set pairs let other
 * code read or restore the counts, with each write refreshing the texts.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EsattoErrato : MonoBehaviour
{
    [Header("Immagini")]
    [Tooltip("Immagine per risposta esatta.")]
    [SerializeField] Sprite faccinaSi;
    [Tooltip("Immagine per risposta errata.")]
    [SerializeField] Sprite faccinaNo;
    [Header("Suoni")]
    [Tooltip("Suono per risposta esatta.")]
    [SerializeField] AudioClip audioSi;
    [Tooltip("Suono per risposta errata.")]
    [SerializeField] AudioClip audioNo;
    [Tooltip("Suono per il termine serie attività.")]
    [SerializeField] AudioClip audioFinito;
    [Header("Testo")]
    [Tooltip("Font del testo.")]
    [SerializeField] TMP_FontAsset fontAssetTMP;
    [Tooltip("Dimensione del testo.")]
    [SerializeField] float dimensioneFont = 36;
    [Tooltip("Colore del testo.")]
    [SerializeField] Color coloreTesto = Color.green;

    int conteggioEsatti = 0;
    int conteggioErrati = 0;

    const string NOME_CHILD_FACCINA = "Faccina";
    const string NOME_CHILD_CONTEGGIO_ESATTI = "ContEsatti";
    const string NOME_CHILD_CONTEGGIO_ERRATI = "ContErrati";

    [Header("Personalizzazione Utente")]
    [Tooltip("Nome immagine faccina si.")]
    [SerializeField] string nomeImmagineSi = "img_si.png";
    [Tooltip("Nome immagine faccina no.")]
    [SerializeField] string nomeImmagineNo = "img_no.png";
    string pathRinforzo;

    Image myImage;
    TextMeshProUGUI[] elementiTMP;
    TextMeshProUGUI contEsattiTMP;
    TextMeshProUGUI contErratiTMP;
    Camera myCamera;

    void Awake()
    {
        pathRinforzo = GestoreCartelle.GetPathCartellaFeedback();

        // Only direct children are checked; without a child named Faccina, myImage stays null and
        // the sprite assignment at the end of Awake throws.
        foreach (Transform child in transform)
        {
            if (child.name == NOME_CHILD_FACCINA)
            {
                myImage = child.GetComponent<Image>();
            }
        }

        myCamera = FindObjectOfType<Camera>();
        TrovaTesti();
        ControllaAssetUtente();
        // Runs after the user images are loaded, so a replaced happy face is shown from the start.
        myImage.sprite = faccinaSi;
    }

    void Start()
    {
        InizializzaTesti();
        AggiornaConteggi();
    }

    public void Esatto(bool hoFinito = false, bool Muto = false)
    {
        myImage.sprite = faccinaSi;

        if (!Muto)
        {
            // hoFinito swaps the normal success sound for the end-of-series one, and Muto silences
            // both; the face and count still update. E.g. two Esatto calls and one Errato show 2
            // and 1.
            if (!hoFinito)
            {
                AudioSource.PlayClipAtPoint(audioSi, myCamera.transform.position);
            }
            else
            {
                AudioSource.PlayClipAtPoint(audioFinito, myCamera.transform.position);
            }
        }

        conteggioEsatti++;
        AggiornaConteggi();
    }

    public void Errato()
    {
        myImage.sprite = faccinaNo;
        AudioSource.PlayClipAtPoint(audioNo, myCamera.transform.position);
        conteggioErrati++;
        AggiornaConteggi();
    }


    public void Resetta()
    {
        myImage.sprite = faccinaSi;
        conteggioEsatti = 0;
        conteggioErrati = 0;
        AggiornaConteggi();
    }


    void TrovaTesti()
    {
        // The true argument includes inactive children, so counters on hidden objects are still
        // found and styled.
        elementiTMP = GetComponentsInChildren<TextMeshProUGUI>(true);

        foreach (TextMeshProUGUI tmp in elementiTMP)
        {
            if (tmp.gameObject.name == NOME_CHILD_CONTEGGIO_ESATTI)
            {
                contEsattiTMP = tmp;
            }
            if (tmp.gameObject.name == NOME_CHILD_CONTEGGIO_ERRATI)
            {
                contErratiTMP = tmp;
            }
        }
    }


    void InizializzaTesti()
    {
        foreach (TextMeshProUGUI tmp in elementiTMP)
        {
            // Styling applies to every child text, counters included; the font is replaced only
            // when one is assigned.
            if (fontAssetTMP)
                tmp.font = fontAssetTMP;
            tmp.fontSize = dimensioneFont;
            tmp.color = coloreTesto;
        }
    }


    void AggiornaConteggi()
    {
        // Both counter children must exist, or this throws.
        contEsattiTMP.text = conteggioEsatti.ToString();
        contErratiTMP.text = conteggioErrati.ToString();
    }


    void ControllaAssetUtente()
    {
        RimpiazzaConAssetUtente(ref faccinaSi, nomeImmagineSi);
        RimpiazzaConAssetUtente(ref faccinaNo, nomeImmagineNo);
    }

    void RimpiazzaConAssetUtente(ref Sprite daRimpiazzare, string nomeFileInRinforzo)
    {
        byte[] datifile;
        try
        {
            // Only a missing file falls back to the built-in sprite; other read errors, such as a
            // missing folder, propagate.
            datifile = File.ReadAllBytes(Path.Combine(pathRinforzo, nomeFileInRinforzo));
        }
        catch (FileNotFoundException)
        {
            return;
        }


        Texture2D textureTemp = new Texture2D(2, 2);

        // LoadImage resizes the texture to the decoded image, so the starting 2x2 size does not
        // matter; on undecodable data the built-in sprite is kept.
        if (!textureTemp.LoadImage(datifile))
        {
            return;
        }

        // Pixels per unit equals the width, so the sprite is one unit wide: a 256x128 image gives
        // 1 x 0.5 units, pivoted at its centre.
        Sprite imgCaricata = Sprite.Create(textureTemp, new Rect(0.0f, 0.0f, textureTemp.width, textureTemp.height), new Vector2(0.5f, 0.5f), textureTemp.width);
        daRimpiazzare = imgCaricata;
    }

    public int GetConteggioEsatti()
    {
        return conteggioEsatti;
    }

    public int GetConteggioErrati()
    {
        return conteggioErrati;
    }

    public void SetConteggioEsatti(int EsattiTmp)
    {
        conteggioEsatti = EsattiTmp;
        AggiornaConteggi();
    }

    public void SetConteggioErrati(int ErratiTmp)
    {
        conteggioErrati = ErratiTmp;
        AggiornaConteggi();
    }
}
