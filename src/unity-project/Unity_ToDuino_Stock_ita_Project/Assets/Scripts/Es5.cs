/*
 * Runs a place-value exercise on a Unity canvas: a random two-digit target is posed in one of
 * several written or spoken forms, and the learner builds it from loose straws and bundles of ten.
 * Awake caches child objects by hierarchy path, Start binds the 9 bundle slots and 20 straw slots,
 * and after half a second GeneraEsercizio resets the board and creates the target. Button handlers
 * change shared counters (visible tens, visible units, coloured straws) and the ordered list of
 * coloured straws, which together decide straw colours and which buttons are enabled. Conferma
 * compares tens times ten plus units with the target and, on success, appends a copy of the
 * current report to a list that AvviaStampa writes out as a three-column PDF table through
 * StampaReport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

using iTextSharp.text.pdf;
using iTextSharp.text;


/// <summary>
/// Expects a ColoriCannucce, a StampaReport and an AudioSource on the same GameObject, plus child
/// objects at the exact paths searched in RecuperaOggetti; vociErrato is indexed from 0 to 6, so it
/// needs at least seven clips.
/// </summary>
public class Es5 : MonoBehaviour
{
    #region "Variabili pubbliche tipo SerializeField"
    [SerializeField] private AudioClip[] vociErrato;
    [SerializeField] private AudioClip voceConsegna;
    #endregion

    #region "Variabili private per riferimenti ad altri oggetti"
    private AudioSource mioAudioSource;
    private SuoniDefault mieiSuoni;
    private ColoriCannucce mioColoriCannucce;
    private GameObject panelCannucce;
    /// <summary>
    /// Fixed at 20 slots; a straw whose cinquina is -1 is uncoloured, otherwise the value is the
    /// index of its group of five among the coloured straws.
    /// </summary>
    private Cannuccia[] mieCannucce = new Cannuccia[20];
    /// <summary>
    /// Bundles are shown strictly in slot order, so the first decineVisibili entries are the active
    /// ones.
    /// </summary>
    private GameObject[] mieDecine = new GameObject[9];
    private EsattoErrato mioEsattoErrato;
    
    private Button pulsanteAvanti;
    private Button pulsanteConferma;
    private Button pulsanteRicomincia;
    private Button pulsanteColora;
    private Button pulsanteDecolora;
    private Button pulsanteFascetta;
    private Button pulsantePiuDa;
    private Button pulsanteMenoDa;
    private Button pulsantePiuU;
    private Button pulsanteMenoU;
    private Button pulsanteConsegna;
    private TMP_Text testoConsegna;
    private TMP_Text testoDa;
    private TMP_Text testoU;
    private StampaReport mioStampaReport;
    private ReportEsercizio reportCorrente;
    #endregion

    #region "Variabili private diverse"
    /// <summary>
    /// Chosen again for each exercise and indexed by group of five (0 to 3 with 20 straws); each
    /// value picks a colour from mioColoriCannucce.coloreCannuccia.
    /// </summary>
    private int[] coloriDaUsare;
    private int numCannucceColorate;
    /// <summary>
    /// Keeps the order in which straws were coloured; position i in this list fixes that straw's
    /// group as i / 5, and it holds the same straws as those whose cinquina is not -1.
    /// </summary>
    private List<int> elencoCannucceColorate = new List<int>();
    /// <summary>
    /// Seconds since the exercise was generated, accumulated every frame in Update and formatted
    /// only when a correct answer is confirmed.
    /// </summary>
    private float Durata;
    private int decine;
    private int decineVisibili;
    private int unita;
    private int unitaVisibili;
    /// <summary>
    /// decine is 1 to 9 and unita 0 to 9, so the target runs from 10 to 99.
    /// </summary>
    private int totale;
    /// <summary>
    /// The task text for the current exercise; SintesiParla passes it again so it can be repeated.
    /// </summary>
    private string consegna;
    private List<ReportEsercizio> listaReport = new List<ReportEsercizio>();
    #endregion
    /// <summary>
    /// References are fetched here so they exist before Start binds the slots and before any button
    /// handler runs.
    /// </summary>
    void Awake()
    {
        RecuperaOggetti();
    }

    // Reperimento dei vari oggetti necessari al programma. Moltissimo utilizzo di Find, ma se le gerarchie dei
    // Canvas non cambiano non ci sono rischi.
    // Abbastanza lento, ma viene eseguito sopratutto all'inizio. Se nel corso dell'utilizzo, occorre eseguire questo
    // codice conviene memorizzare in una variabile i vari GameObject.
    private void RecuperaOggetti()
    {
        mieiSuoni = transform.Find("SuoniDefault").GetComponent<SuoniDefault>();
        mioColoriCannucce = GetComponent<ColoriCannucce>();
        panelCannucce = transform.Find("PanelCannucce").gameObject;
        mioEsattoErrato = transform.Find("EsattoErrato").GetComponent<EsattoErrato>();
        // Each button is the PulsanteQuadrato child of a named holder; if an object is renamed or
        // moved, Find returns null and the chained call throws.
        pulsanteAvanti = transform.Find("PanelPulsantiDestra").transform.Find("Avanti").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteConferma = transform.Find("PanelPulsantiDestra").transform.Find("Conferma").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteRicomincia = transform.Find("PanelPulsantiDestra").transform.Find("Ricomincia").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteColora = transform.Find("PanelPulsantiDestra").transform.Find("Colora").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteDecolora = transform.Find("PanelPulsantiDestra").transform.Find("Decolora").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteFascetta = panelCannucce.transform.Find("ButtonFascetta").GetComponent<Button>();
        pulsantePiuDa = panelCannucce.transform.Find("ButtonPiuDa").GetComponent<Button>();
        pulsanteMenoDa = panelCannucce.transform.Find("ButtonMenoDa").GetComponent<Button>();
        pulsantePiuU = panelCannucce.transform.Find("ButtonPiuU").GetComponent<Button>();
        pulsanteMenoU = panelCannucce.transform.Find("ButtonMenoU").GetComponent<Button>();
        pulsanteConsegna = transform.Find("PanelConsegna").transform.Find("DimmiConsegna").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        testoConsegna = transform.Find("PanelConsegna").transform.Find("TestoConsegna").GetComponent<TMP_Text>();
        testoDa = transform.Find("PanelRisultato").transform.Find("TextDa").GetComponent<TMP_Text>();
        testoU = transform.Find("PanelRisultato").transform.Find("TextU").GetComponent<TMP_Text>();
        mioStampaReport = GetComponent<StampaReport>();
        // The subtitle is set once here, before AvviaStampa creates any PDF.
        mioStampaReport.SetSottoTitolo("Scatole trasparenti - 2°");
        mioAudioSource = GetComponent<AudioSource>();
    }

    private void ImpostaOggetti()
    {
        mioEsattoErrato.Resetta();
        for (int i = 0; i < 9; i++)
        {
            string NomeDecina = "Decina" + i.ToString().Trim();
            // Slot names are built from the index, e.g. i = 3 gives Decina3 under
            // ScatolaDecine/Decine; all nine start hidden.
            mieDecine[i] = panelCannucce.transform.Find("ScatolaDecine").transform.Find("Decine").transform.Find(NomeDecina).gameObject;
            mieDecine[i].SetActive(false);
        }
        for (int i = 0; i < 20; i++)
        {
            string NomeCannuccia = "Cannuccia" + i.ToString().Trim();
            mieCannucce[i] = panelCannucce.transform.Find("ScatolaUnita").transform.Find("Unita").transform.Find(NomeCannuccia).GetComponent<Cannuccia>();
            // Each straw is told its own index, matching its slot in mieCannucce.
            mieCannucce[i].SetNumeroCannuccia(i);
            mieCannucce[i].SetVisibile(false);
        }

        // One report object is reused for every exercise; finished records are copied out by
        // InserisciRecordReport.
        reportCorrente = new ReportEsercizio();
    }

    private void Start()
    {
        ImpostaOggetti();
        // The first exercise is generated after a 0.5 second wait, not inside Start itself.
        StartCoroutine(AttesaIniziale());
    }

    private IEnumerator AttesaIniziale()
    {
        yield return new WaitForSeconds(0.5f);
        GeneraEsercizio();
    }

    private void Update()
    {
        Durata += Time.deltaTime;
    }

    #region "Metodi di GeneraEsercizio"
    // Metodi collegati al comando GENERA
    public void GeneraEsercizio()
    {
        // Order matters: the straws are reset before the buttons, and CreaConsegna runs after
        // ImpostaPulsanti because it decides the final visibility of the DimmiConsegna button that
        // ImpostaPulsanti has just hidden.
        testoConsegna.text = "";
        reportCorrente.SvuotaReport();
        // Four values cover the at most four groups of five that 20 straws can form.
        coloriDaUsare = GestioneNumeri.ArrayNumeriInteri(0, 14, 4);
        MescolaCannucce();
        ReimpostaCannucce();
        ImpostaPulsanti();
        // The timer restarts just before the task is created, so the startup wait and earlier
        // exercises are not counted.
        Durata = 0;
        CreaConsegna();
    }

    private void CreaConsegna()
    {
        // Random.Range with int bounds excludes the maximum, so decine is 1..9 and unita 0..9;
        // e.g. 4 and 7 give totale 47.
        decine = Random.Range(1, 10);
        unita = Random.Range(0, 10);
        totale = decine * 10 + unita;

        // Crea il tipo consegna chiedendo di individuare il numero...
        int sceglieConsegna = Random.Range(1, 11);
        // sceglieConsegna is 1 to 10; cases 1, 5, 6 and 8 speak the task and show the
        // DimmiConsegna button, leaving the cleared text box empty, while the others write the
        // task in testoConsegna and hide the button.
        switch (sceglieConsegna)
        {
            case 1:
            case 0:
                // - dettato numerico
                pulsanteConsegna.gameObject.SetActive(true);
                consegna = totale.ToString();
                // The report stores the number in words, while the digits are what is spoken.
                reportCorrente.Consegna = "Dettato il numero '" + NumeriInLettere.NumeroInLettere(totale) + "'.";
                SintesiVocale.Parla(consegna);
                break;
            case 2:
                //- numero in lettere (senza spazi - all'americana)
                pulsanteConsegna.gameObject.SetActive(false);
                // Traced for 47: the last triple 047 gives quaranta plus sette, capitalised to
                // Quarantasette, with an empty period suffix for the units group.
                consegna = NumeriInLettere.NumeroInLettere(totale, NumeriInLettere.enumFormato.CAPITALIZZATO);
                // Inserisce il testo della consegna anche nel riquadro in alto
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
            case 3:
                // - numero in cifre
                pulsanteConsegna.gameObject.SetActive(false);
                consegna = totale.ToString().Trim();
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
            case 4:
                // - matematica in formato numerico compatto (da ... e ... u)
                pulsanteConsegna.gameObject.SetActive(false);
                // With decine 3 and unita 7 this yields "3 da  e  7 u"; the doubled spaces come
                // from the separate literal pieces.
                consegna = decine.ToString().Trim() + " da " + " e  " + unita.ToString().Trim() + " u";
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
            case 5:
            case 6:
                // - matematica prima decine poi unità (numerica)
                pulsanteConsegna.gameObject.SetActive(true);
                // With decine 1 and unita 4 this reads "1 decina  e  4 unità.", with the singular
                // supplied by strDecine.
                consegna = decine.ToString().Trim() + strDecine() + " " + " e  " + unita.ToString().Trim() + " unità.";
                SintesiVocale.Parla(consegna);
                reportCorrente.Consegna = "Dettato: '" + consegna + "'.";
                break;
            case 7:
                // - matematica prima unità poi decine (compatta numerica)
                pulsanteConsegna.gameObject.SetActive(false);
                // Units are named before tens here, e.g. "7 u  e  3 da" for a target of 37.
                consegna = unita.ToString().Trim() + " u  " + " e  " + decine.ToString().Trim() + " da";
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
            case 8:
                // - matematica in formato estteso prima unità poi decine
                pulsanteConsegna.gameObject.SetActive(true);
                consegna = unita.ToString().Trim() + " unità " + " e  " + decine.ToString().Trim() + strDecine() + ".";
                SintesiVocale.Parla(consegna);
                reportCorrente.Consegna = "Dettato: '" + consegna + "'.";
                break;
            case 9:
                // - matematica in formato estteso prima decine poi unità
                pulsanteConsegna.gameObject.SetActive(false);
                consegna = decine.ToString().Trim() + strDecine() + " " + " e  " + unita.ToString().Trim() + " unità";
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
            case 10:
                // - matematica in formato estteso prima unità poi decine
                pulsanteConsegna.gameObject.SetActive(false);
                consegna = unita.ToString().Trim() + " unità " + " e  " + decine.ToString().Trim() + strDecine();
                testoConsegna.text = consegna;
                reportCorrente.Consegna = consegna;
                break;
        }



    }

    // Metodo per la corretta grammatica sul numero di decine.
    private string strDecine()
    {
        // Returns the singular only when decine is exactly 1; it is never 0 here because
        // CreaConsegna draws it from 1 to 9 before building the text.
        string risp = " decine";
        if (decine == 1)
        {
            risp = " decina";
        }
        return risp;
    }

    // Metodo per mescolare esternamente le cannucce
    private void MescolaCannucce()
    {
        // Swaps each straw's local position with the one at posCan[i]; swapping keeps the same set
        // of on-screen positions and only changes which straw sits where, while array indices stay
        // fixed.
        int[] posCan = GestioneNumeri.ArrayNumeriInteri(0, 19, 20);
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            Vector3 conservaPos = mieCannucce[i].transform.localPosition;
            mieCannucce[i].transform.localPosition = mieCannucce[posCan[i]].transform.localPosition;
            mieCannucce[posCan[i]].transform.localPosition = conservaPos;
        }
    }

    // Metodo per impostare come interagibili (true) / non interagibili (false) i pulsanti
    private void ImpostaPulsanti()
    {
        // Colour and decolour start disabled because no straw is visible yet; Avanti becomes
        // usable only after a correct Conferma.
        pulsanteAvanti.interactable = false;
        pulsanteConferma.interactable = true;
        pulsanteRicomincia.interactable = true;
        pulsanteColora.interactable = false;
        pulsanteDecolora.interactable = false;
        pulsanteFascetta.interactable = true;
        pulsantePiuDa.interactable = true;
        pulsantePiuU.interactable = true;
        pulsanteMenoDa.interactable = true;
        pulsanteMenoU.interactable = true;
        pulsanteConsegna.gameObject.SetActive(false);
    }

    // Metodo per Reimpostare le variabili di ogni cannuccia alle condizioni non colorata e non visibile.
    // Reimposta anche tutti i contatori interni al programma
    private void ReimpostaCannucce()
    {
        // The counters go back to zero together with the visuals, so decineVisibili, unitaVisibili
        // and numCannucceColorate keep matching what is shown.
        numCannucceColorate = 0;
        decineVisibili = 0;
        unitaVisibili = 0;

        elencoCannucceColorate.Clear();

        for (int i = 0; i < 9; i++)
        {
            mieDecine[i].SetActive(false);
        }

        for (int i = 0; i < 20; i++)
        {
            mieCannucce[i].SetVisibile(false);
            mieCannucce[i].SetCinquina(-1);
            mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase);
        }

        // Sets both the da and u readouts to 0.
        AggiornaTestiDaU();
    }

    private void AggiornaTestiDaU()
    {
        // These readouts mirror the counters, not the target, so they show what the learner has
        // built so far.
        testoDa.text = decineVisibili.ToString().Trim();
        testoU.text = unitaVisibili.ToString().Trim();
    }
    #endregion

    #region "Metodi per pulsanti"
    // Metodi chiamati cliccando direttamente sui pulsanti.
    // Per aggiungere o togliere un singolo contenitore (fascetta/cannuccia)
    public void PiuDa()
    {
        // The button is disabled at once and re-enabled by AttivaPulsante after 0.2 s, so repeated
        // clicks in that interval are ignored.
        pulsantePiuDa.interactable = false;
        // Nine bundles is the maximum; a tenth attempt plays error clip 4 and is written to the
        // report instead.
        if (decineVisibili < 9)
        {
            // Shows slot decineVisibili before incrementing, e.g. with 2 visible, Decina2 appears
            // and the count becomes 3.
            mieDecine[decineVisibili].SetActive(true);
            decineVisibili++;
            mieiSuoni.SuonoInserisci();
        }
        else
        {
            RiproduciClip(vociErrato[4]);
            InserisciDescrizioneErrore("Tentato inserimento di più di 9 fascetti.");
        }
        StartCoroutine(AttivaPulsante(pulsantePiuDa));
        AggiornaTestiDaU();
    }

    public void MenoDa()
    {
        pulsanteMenoDa.interactable = false;
        if (decineVisibili > 0)
        {
            // Decrements first so the index points at the last active slot.
            decineVisibili--;
            mieDecine[decineVisibili].SetActive(false);
            mieiSuoni.SuonoElimina();
        }
        else
        {
            RiproduciClip(vociErrato[5]);
            InserisciDescrizioneErrore("Tentato di togliere fascetti senza fascetti visibili.");
        }
        StartCoroutine(AttivaPulsante(pulsanteMenoDa));
        AggiornaTestiDaU();
    }

    public void PiuU()
    {
        pulsantePiuU.interactable = false;
        // The loop below stops at the first hidden straw; this guard ensures one exists, and it
        // may be a gap left by MostraDecina rather than the end of the row.
        if (unitaVisibili < 20)
        {
            int i = 0;
            for ( ; mieCannucce[i].GetVisibile(); i++)
            {

            }
            mieCannucce[i].SetVisibile(true);
            unitaVisibili++;
            mieiSuoni.SuonoInserisci();

        }
        else
        {
            RiproduciClip(vociErrato[6]);
            InserisciDescrizioneErrore("Tentato inserimento di più di 20 cannucce.");
        }
        StartCoroutine(AttivaPulsante(pulsantePiuU));
        // A new straw is uncoloured, so colouring becomes possible whenever fewer straws are
        // coloured than are visible.
        pulsanteColora.interactable = (numCannucceColorate != unitaVisibili);
        pulsanteDecolora.interactable = (numCannucceColorate != 0);
        AggiornaTestiDaU();
    }

    public void MenoU()
    {
        pulsanteMenoU.interactable = false;
        if (unitaVisibili > 0)
        {
            int i = 19;
            // Scans down from slot 19 to the highest-index visible straw, which is the one
            // removed.
            for ( ; mieCannucce[i].GetVisibile() == false;  i--)
            {

            }
            unitaVisibili--;
            // If it was coloured, it leaves the list and ReimpostaColori regroups the rest; e.g.
            // removing the 3rd of 7 coloured straws moves the straw that was 6th into the first
            // group of five.
            if (mieCannucce[i].GetCinquina() != -1)
            {
                numCannucceColorate--;
                elencoCannucceColorate.Remove(i);
                ReimpostaColori();
            }
            mieCannucce[i].SetVisibile(false);
            mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase);
            mieCannucce[i].SetCinquina(-1);
            mieiSuoni.SuonoElimina();
            pulsanteColora.interactable = (numCannucceColorate != unitaVisibili);
            pulsanteDecolora.interactable = (numCannucceColorate != 0);
        }
        else
        {
            RiproduciClip(vociErrato[6]);
            InserisciDescrizioneErrore("Tentato di togliere cannucce senza cannucce visibili.");
        }
        StartCoroutine(AttivaPulsante(pulsanteMenoU));
        AggiornaTestiDaU();
    }

    /// <summary>
    /// Clears the board but keeps the task, the timer and the report; the restart itself is written
    /// into the process text.
    /// </summary>
    public void Ricomincia()
    {
        ReimpostaCannucce();
        pulsanteColora.interactable = false;
        pulsanteDecolora.interactable = false;
        InserisciDescrizioneErrore("Premuto il pulsante 'Ricomincia'.");
    }

    public void PulsanteColoraCannuccia()
    {
        pulsanteColora.interactable = false;
        // Colours the lowest-index straw that is visible and uncoloured; if there is none, the
        // button stays disabled.
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            if (mieCannucce[i].GetCinquina() == -1 && mieCannucce[i].GetVisibile())
            {
                ClicSuCannuccia(i);
                return;
            }
        }
    } // Colora cannuccia

    public void PulsanteDecoloraCannuccia()
    {
        pulsanteDecolora.interactable = false;
        // Undoes the most recently coloured straw; the button is enabled only while the list is
        // non-empty, which keeps this index valid.
        ClicSuCannuccia(elencoCannucceColorate[elencoCannucceColorate.Count - 1]);
    } // Decolora cannuccia
    #endregion

    /// <summary>
    /// Toggles one straw: an uncoloured straw joins the next group, a coloured one leaves and the
    /// remaining ones are regrouped.
    /// </summary>
    private void ClicSuCannuccia(int numCannuccia)
    {
        if (mieCannucce[numCannuccia].GetCinquina() == -1)
        {
            // Colora la cannuccia
            int cinquina = numCannucceColorate / 5;
            numCannucceColorate++;
            mieiSuoni.SuonoInserisci();
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[cinquina]]);
            mieCannucce[numCannuccia].SetCinquina(cinquina);
            elencoCannucceColorate.Add(numCannuccia);
        }
        else
        {
            // decolora la cannuccia
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreBase);
            mieCannucce[numCannuccia].SetCinquina(-1);
            mieiSuoni.SuonoTogli();
            numCannucceColorate--;
            elencoCannucceColorate.Remove(numCannuccia);
            // Regrouping keeps the groups contiguous in colouring order after a removal from the
            // middle of the list.
            ReimpostaColori();
        }
        // Colour is re-enabled only while visible uncoloured straws remain; decolour goes off
        // immediately when none is coloured.
        if (numCannucceColorate != unitaVisibili)
        {
            StartCoroutine(AttivaPulsante(pulsanteColora));
        }
        if (numCannucceColorate != 0)
        {
            StartCoroutine(AttivaPulsante(pulsanteDecolora));
        }
        else
        {
            pulsanteDecolora.interactable = false;
        }
    }

    // Reimposta i colori di tutte le cannucce colorate, per modifiche nella sequenza dei colori.
    private void ReimpostaColori()
    {
        // Each straw's group comes from its position in the list: positions 0-4 take
        // coloriDaUsare[0], 5-9 coloriDaUsare[1], and so on.
        for (int i = 0; i < elencoCannucceColorate.Count; i++)
        {
            int cinquina = i / 5;
            mieCannucce[elencoCannucceColorate[i]].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[cinquina]]);
            mieCannucce[elencoCannucceColorate[i]].SetCinquina(cinquina);
        }
    }

    #region "Metodi vari di supporto"
    // Metodo per aggiungere una descrizione all'errore individuato e loggarla sulla console
    private void InserisciDescrizioneErrore(string descrizione)
    {
        // Entries are joined with a spaced dash; the first one is appended without it.
        if (reportCorrente.DescrErrori != "")
        {
            reportCorrente.DescrErrori += "  -  ";
        }
        reportCorrente.DescrErrori += descrizione;
        // The whole accumulated text is logged each time, not just the new entry.
        Debug.Log(reportCorrente.DescrErrori);
    }

    private IEnumerator Feedback(bool seEsatto)
    {
        yield return new WaitForSeconds(0.1f);
        if (seEsatto)
        {
            mioEsattoErrato.Esatto();
        }
        else
        {
            mioEsattoErrato.Errato();
        }
    }

    /// <summary>
    /// The spoken error clip waits 0.3 s, so it follows the 0.1 s feedback started by Feedback.
    /// </summary>
    private IEnumerator MessaggioErrato(AudioClip audioClip)
    {
        yield return new WaitForSeconds(0.3f);
        RiproduciClip(audioClip);
    }
    #endregion

    #region "Metodi che raggruppano decine e controllano risultato in Conferma"
    // Raggruppa le cannucce colorate in una decina
    public void RaggruppaDecina()
    {
        pulsanteFascetta.interactable = false;
        // A bundle needs exactly ten coloured straws; fewer plays clip 0, more plays clip 1, and
        // both cases are logged with the count.
        if (numCannucceColorate == 10)
        {
            MostraDecina();
        }
        else
        {
            StartCoroutine(Feedback(false));
            if (numCannucceColorate < 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[0]));
                string descrizione = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce colorate.";
                InserisciDescrizioneErrore(descrizione);
            }
            if (numCannucceColorate > 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[1]));
                string descrizione = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce colorate.";
                InserisciDescrizioneErrore(descrizione);
            }
        }
        StartCoroutine(AttivaPulsante(pulsanteFascetta));
    }

    // Mostra la decina raggruppata e toglie le cannucce colorate, anche da elenco delle cannucce colorate.
    private void MostraDecina()
    {
        // With nine bundles already shown no tenth can be made: clip 3 plays and the coloured
        // straws stay as they are.
        if (decineVisibili < 9)
        {
            for (int i = 0; i < mieCannucce.Length; i++)
            {
                // Every coloured straw is hidden and reset; since this runs only with ten
                // coloured, unitaVisibili drops by exactly 10.
                if (mieCannucce[i].GetCinquina() >= 0)
                {
                    mieCannucce[i].SetVisibile(false);
                    mieCannucce[i].SetCinquina(-1);
                    mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase);
                }
            }
            mieDecine[decineVisibili].SetActive(true);
            decineVisibili++;
            unitaVisibili -= 10;
            numCannucceColorate = 0;
            // The list is emptied together with the straws so the list and the straws' cinquina
            // values stay in step.
            elencoCannucceColorate.Clear();
            pulsanteDecolora.interactable = false;
            mieiSuoni.SuonoAggancia();
        }
        else
        {
            StartCoroutine(MessaggioErrato(vociErrato[3]));
            string descrizione = "Provato a realizzare più di 9 fascetti.";
            InserisciDescrizioneErrore(descrizione);
        }
        AggiornaTestiDaU();
    }

    public void Conferma()
    {
        string descrizione;

        // Se ci sono superiori a 9 cannucce singole
        if (unitaVisibili > 9)
        {
            // More than nine loose straws must be bundled first, so the answer is not checked at
            // all; only clip 2 and the report record the attempt.
            StartCoroutine(MessaggioErrato(vociErrato[2]));

            descrizione = "Provato a confermare senza raggruppare con " + unitaVisibili.ToString().Trim() + " cannucce e " + decineVisibili.ToString().Trim() + " fascetti.";
            InserisciDescrizioneErrore(descrizione);
            return;
        }
        // Calcolo valore rappresentato
        int totaleStudente = decineVisibili * 10 + unitaVisibili;
        // totaleStudente is bundles times ten plus loose straws, e.g. 4 bundles and 7 straws give
        // 47, matching a target of 47.
        if (totaleStudente == totale)
        {
            // Feedback positivo se corrisponde il valore
            reportCorrente.Durata = Formati.DurataFormattataMS(Durata);
            // Only correct answers produce a stored record; wrong attempts only add to
            // DescrErrori, which carries over into that record.
            InserisciRecordReport();
            StartCoroutine(Feedback(true));
            pulsanteRicomincia.interactable = false;
            pulsanteConferma.interactable = false;
            pulsanteColora.interactable = false;
            pulsanteDecolora.interactable = false;
            pulsanteFascetta.interactable = false;
            // Only Avanti is re-enabled, after 0.2 s; Conferma, Ricomincia, colour, decolour and
            // bundle stay disabled.
            StartCoroutine(AttivaPulsante(pulsanteAvanti));
        }
        else
        {
            // Feedback negativo se non corrisponde il valore
            StartCoroutine(Feedback(false));
            descrizione = "Inserito risultato errato: " + totaleStudente.ToString() + " composto da " + decineVisibili.ToString().Trim() + " fascetti e " + unitaVisibili.ToString().Trim() + " cannucce.";
            InserisciDescrizioneErrore(descrizione);
        }
    }
    #endregion

    // Metodo per temporaneo blocco pulsante dopo averlo cliccato, per evitare di cliccare più volte nello stesso frame.
    private IEnumerator AttivaPulsante(Button pulsante)
    {
        // Every button re-enabled through here waits 0.2 s after the click that disabled it.
        yield return new WaitForSeconds(0.2f);
        // Decolora resta spento se intanto non ci sono più cannucce colorate (decolorate, legate o tolte)
        pulsante.interactable = pulsante != pulsanteDecolora || elencoCannucceColorate.Count > 0;
    }

    #region "Metodi per creazione report"

    // Inserisce un nuovo record nel report
    public void InserisciRecordReport()
    {
        // A new object receives the three fields, so reusing reportCorrente for the next exercise
        // does not change stored records.
        listaReport.Add(new ReportEsercizio());
        listaReport[listaReport.Count - 1].Consegna = reportCorrente.Consegna;
        listaReport[listaReport.Count - 1].Durata = reportCorrente.Durata;
        listaReport[listaReport.Count - 1].DescrErrori = reportCorrente.DescrErrori;
    }

    // Metodo invocato dal pulsante da usare per la stampa del report
    public void AvviaStampa()
    {
        // Builds the PDF in order: create, a three-column table sized 80, 80 and 400, a header row
        // passed with the true flag, then three cells per stored record in the order they were
        // confirmed, and finally CompletaDocumento.
        mioStampaReport.CreaPDF(true);
        float[] widths = { 80f, 80f, 400f };
        mioStampaReport.PreparaTabella(3, widths);
        mioStampaReport.InserisciCellaTesto("Consegna", true);
        mioStampaReport.InserisciCellaTesto("Durata", true);
        mioStampaReport.InserisciCellaTesto("Processo", true);

        for (int i = 0; i < listaReport.Count; i++)
        {
            mioStampaReport.InserisciCellaTesto(listaReport[i].Consegna);
            mioStampaReport.InserisciCellaTesto(listaReport[i].Durata);
            mioStampaReport.InserisciCellaTesto(listaReport[i].DescrErrori);
        }
        mioStampaReport.CompletaDocumento();
    }
    #endregion

    #region "Metodi per ascoltare utilizzando file audio"
    public void Parla()
    {
        // Works as a toggle: a click while any clip is playing, including an error clip, stops it
        // without starting the task clip.
        if (mioAudioSource.isPlaying)
        {
            mioAudioSource.Stop();
        }
        else
        {
            RiproduciClip(voceConsegna);
        }
    }

    public void NonParlare()
    {
        mioAudioSource.Stop();
    }

    public void RiproduciClip(AudioClip audioClip)
    {
        // Assigning a new clip replaces the one set before, so one AudioSource plays the task and
        // every error voice.
        mioAudioSource.clip = audioClip;
        mioAudioSource.Play();
    }

    #endregion

    #region "Metodi per ascoltare utilizzando la sintesi vocale"
    public void SintesiParla()
    {
        // Repeats the current task text, whichever form CreaConsegna chose.
        SintesiVocale.Parla(consegna);
    }
    #endregion
}
