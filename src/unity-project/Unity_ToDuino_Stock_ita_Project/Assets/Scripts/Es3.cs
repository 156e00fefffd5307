/*
 * Runs one place-value exercise. A random number from 10 to 99 is shown as tens objects plus loose
 * straws. The user can color the straws in groups of five and must type the total. Awake finds
 * child objects by fixed names, Start fills the tens and straw arrays, and half a second later
 * GeneraEsercizio draws the numbers, shuffles straw positions and resets the buttons. All coloring
 * and uncoloring goes through ClicSuCannuccia, which keeps numCannucceColorate and
 * elencoCannucceColorate in step. A correct answer copies reportCorrente into listaReport, which
 * AvviaStampa writes out as a PDF table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Es3 : MonoBehaviour
{
    /// <summary>
    /// Single clip that Parla plays through RiproduciClip.
    /// </summary>
    [SerializeField] private AudioClip voceConsegna = null;

    private AudioSource mioAudioSource;

    private SuoniDefault mieiSuoni;

    private ColoriCannucce mioColoriCannucce;

    private GameObject panelCannucce;
    /// <summary>
    /// Nine straw slots, Cannuccia0 to Cannuccia8. Only the first unita entries are made visible,
    /// so there are at most nine loose units.
    /// </summary>
    private Cannuccia[] mieCannucce = new Cannuccia[9];
    /// <summary>
    /// One object per ten. Entries 0 to decine-1 are active and the rest are hidden.
    /// </summary>
    private GameObject[] mieDecine = new GameObject[9];

    private InputNumerico mioInputNumerico;

    private EsattoErrato mioEsattoErrato;

    private Button pulsanteAvanti;
    private Button pulsanteConferma;
    private Button pulsanteElimina;
    private Button pulsanteColora;
    private Button pulsanteDecolora;

    private TMP_Text testoRisultato;

    private StampaReport mioStampaReport;

    private ReportEsercizio reportCorrente;
    private List<ReportEsercizio> listaReport = new List<ReportEsercizio>();

    /// <summary>
    /// Indices of the colored straws, in the order they were colored. A straw's position in this
    /// list decides its group of five, and Decolora always undoes the last entry.
    /// </summary>
    private List<int> elencoCannucceColorate = new List<int>();

    /// <summary>
    /// Kept equal to elencoCannucceColorate.Count by ClicSuCannuccia.
    /// </summary>
    private int numCannucceColorate = 0;
    /// <summary>
    /// Indices into mioColoriCannucce.coloreCannuccia, one per group of five. Entry 0 colors straws
    /// 1 to 5 and entry 1 colors straws 6 to 10.
    /// </summary>
    private int[] coloriDaUsare = null;

    /// <summary>
    /// Seconds since GeneraEsercizio last ran, accumulated by Update.
    /// </summary>
    float Durata = 0;

    /// <summary>
    /// Wrong totals entered for the current exercise. GeneraEsercizio resets it.
    /// </summary>
    int numErroriEs = 0;

    private int decine;
    private int unita;
    private int totale;


    void Awake()
    {
        // Lookups run in Awake so every reference exists before ImpostaOggetti uses panelCannucce
        // in Start.
        RecuperaOggetti();
    }


    void Start()
    {
        ImpostaOggetti();
        // GeneraEsercizio runs half a second later, after ImpostaOggetti has filled the arrays and
        // created reportCorrente.
        StartCoroutine(AttesaIniziale());
    }


    /// <summary>
    /// Every lookup uses a fixed child name. If a name doesn't match, Find returns null and the
    /// chained call throws.
    /// </summary>
    void RecuperaOggetti()
    {
        mieiSuoni = transform.Find("SuoniDefault").GetComponent<SuoniDefault>();

        mioColoriCannucce = GetComponent<ColoriCannucce>();

        panelCannucce = transform.Find("PanelCannucce").gameObject;
        mioInputNumerico = transform.Find("InputNumerico").GetComponent<InputNumerico>();

        mioEsattoErrato = transform.Find("EsattoErrato").GetComponent<EsattoErrato>();

        pulsanteAvanti = transform.Find("PanelPulsantiDestra").transform.Find("Avanti").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteConferma = transform.Find("PanelPulsantiDestra").transform.Find("Conferma").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteElimina = transform.Find("PanelPulsantiDestra").transform.Find("Elimina").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteColora = transform.Find("PanelPulsantiDestra").transform.Find("Colora").transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteDecolora = transform.Find("PanelPulsantiDestra").transform.Find("Decolora").transform.Find("PulsanteQuadrato").GetComponent<Button>();

        testoRisultato = transform.Find("InputNumerico").transform.Find("PanelCompleto").transform.Find("PanelTesto").transform.Find("TestoNumero").GetComponent<TMP_Text>();

        mioStampaReport = GetComponent<StampaReport>();
        // The subtitle is set once and carries over to every PDF printed from this scene.
        mioStampaReport.SetSottoTitolo("Scatole trasparenti - 1°");

        mioAudioSource = GetComponent<AudioSource>();
    }


    void ImpostaOggetti()
    {
        mioEsattoErrato.Resetta();

        //  Elenco decine
        for (int i = 0; i < 9; i++)
        {
            //  Recupero le decine..
            string myNome = "Decina" + i.ToString().Trim();
            // Decina0 to Decina8 under ScatolaDecine/Decine. All start hidden until
            // ReimpostaCannucce shows the first decine.
            mieDecine[i] = panelCannucce.transform.Find("ScatolaDecine").transform.Find("Decine").transform.Find(myNome).gameObject;
            mieDecine[i].SetActive(false);
        }


        //  Elenco delle unità! utilizzo la raccolta unità!!
        for (int i = 0; i < 9; i++)
        {
            //  Recupero le cannucce..
            string myNome = "Cannuccia" + i.ToString().Trim();
            mieCannucce[i] = panelCannucce.transform.Find("ScatolaUnita").transform.Find("Unita").transform.Find(myNome).GetComponent<Cannuccia>();
            // Each straw is given its own array index.
            mieCannucce[i].SetNumeroCannuccia(i);
            mieCannucce[i].SetVisibile(false);
        }

        // Created once and reused: GeneraEsercizio empties it for each new exercise.
        reportCorrente = new ReportEsercizio();
    }


    IEnumerator AttesaIniziale()
    {
        yield return new WaitForSeconds(0.5f);
        GeneraEsercizio();
    }


    // Update is called once per frame
    void Update()
    {
        // Keeps counting after a correct answer; only the value at that moment is stored.
        Durata = Durata + Time.deltaTime;
    }


    public void GeneraEsercizio()
    {
        numErroriEs = 0;

        reportCorrente.SvuotaReport();

        // The int overload of Random.Range excludes its upper bound, so decine is 1 to 9, unita is
        // 0 to 9 and totale is 10 to 99. For example, 4 and 7 give 47.
        decine = Random.Range(1, 10);
        unita = Random.Range(0, 10);
        totale = (decine * 10) + unita;

        // Asks for four color choices. Only the first two can be reached here, because nine straws
        // make at most two groups of five.
        coloriDaUsare = GestioneNumeri.ArrayNumeriInteri(0, 14, 4);

        MescolaCannucce();

        mioInputNumerico.SvuotaCasellaTesto();

        ReimpostaCannucce();
        ImpostaPulsanti();

        Durata = 0;

        // With 4 tens and 7 units this reads "4da   7u".
        reportCorrente.Consegna = decine.ToString().Trim() + "da   " + unita.ToString().Trim() + "u";
    }


    /// <summary>
    /// Swaps each straw's local position with that of straw mieiNumeri[i]. For example,
    /// mieiNumeri[0] = 3 swaps straws 0 and 3. This changes which screen slots the visible first
    /// unita straws occupy. Positions carry over from the previous shuffle rather than starting
    /// fresh.
    /// </summary>
    void MescolaCannucce()
    {
        //  Quantità
        int Max = 8;
        //  Quante ne devo generare
        int quante = 9;

        //  Recupero gli elementi non ripetuti
        int[] mieiNumeri = GestioneNumeri.ArrayNumeriInteri(0, Max, quante);

        //  Effettuo spostamento
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            // Held so the two positions can be swapped.
            Vector3 nuovaPosizione = mieCannucce[i].transform.localPosition;
            mieCannucce[i].transform.localPosition = mieCannucce[mieiNumeri[i]].transform.localPosition;
            mieCannucce[mieiNumeri[i]].transform.localPosition = nuovaPosizione;
        }
    }


    void ImpostaPulsanti()
    {
        // Start of an exercise: Avanti stays off until the total is right, and Decolora stays off
        // until something is colored.
        pulsanteAvanti.interactable = false;

        pulsanteConferma.interactable = true;

        pulsanteElimina.interactable = true;
        mioInputNumerico.SetPulsantiAttivi(true);

        pulsanteColora.interactable = true;
        pulsanteDecolora.interactable = false;

    }


    /// <summary>
    /// Resets the coloring state, then shows exactly decine tens objects and unita straws. The
    /// visible straws get the base color and group -1, meaning uncolored.
    /// </summary>
    void ReimpostaCannucce()
    {
        numCannucceColorate = 0;
        elencoCannucceColorate.Clear();

        //  Decine che non monto non esistono..
        for (int i = 0; i < decine; i++)
        {
            mieDecine[i].SetActive(true);
        }

        for (int i = decine; i < 9; i++)
        {
            mieDecine[i].SetActive(false);
        }

        //  Unità!
        for (int i = 0; i < unita; i++)
        {
            mieCannucce[i].SetVisibile(true);
            mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase);
            mieCannucce[i].SetCinquina(-1);
        }

        for (int i = unita; i < 9; i++)
        {
            mieCannucce[i].SetVisibile(false);
        }
    }


    public void PulsanteColoraCannuccia()
    {
        // Switched off first; ClicSuCannuccia decides whether it comes back. If no uncolored
        // active straw is found, it stays off.
        pulsanteColora.interactable = false;

        //  Effettuo ricerca
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            // Picks the lowest-index straw that is uncolored and active.
            if (mieCannucce[i].GetCinquina() == -1 && mieCannucce[i].gameObject.activeSelf)
            {
                ClicSuCannuccia(i);
                return;
            }
        }
    }


    public void PulsanteDecoloraCannuccia()
    {
        pulsanteDecolora.interactable = false;

        // Expects a non-empty list, which holds because Decolora is only enabled while some straw
        // is colored.
        ClicSuCannuccia(elencoCannucceColorate[elencoCannucceColorate.Count - 1]);
    }


    /// <summary>
    /// Toggles one straw between colored and uncolored, then re-enables Colora and Decolora to
    /// match the new count.
    /// </summary>
    void ClicSuCannuccia(int numCannuccia)
    {
        if (mieCannucce[numCannuccia].GetCinquina() == -1)
        {
            //  Non è colorata.. la aggiungo alle colorate

            //  Colore? 
            int qualeCinquina = numCannucceColorate / 5;
            numCannucceColorate = numCannucceColorate + 1;
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);
            mieCannucce[numCannuccia].SetCinquina(qualeCinquina);

            elencoCannucceColorate.Add(numCannuccia);

            mieiSuoni.SuonoInserisci();
        }
        else
        {
            //  La tolgo da quelle colorate
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreBase);
            mieCannucce[numCannuccia].SetCinquina(-1);
            numCannucceColorate = numCannucceColorate - 1;
            elencoCannucceColorate.Remove(numCannuccia);

            //  E rimetto i colori al proprio posto
            ReimpostaColori();

            mieiSuoni.SuonoTogli();
        }


        // Colora returns after 0.2 s only while some units are still uncolored. Once all unita are
        // colored it stays off.
        if (numCannucceColorate != unita)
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


    void ReimpostaColori()
    {
        //  reimposto i colori in ordine
        for (int i = 0; i < elencoCannucceColorate.Count; i++)
        {
            //  Colore? 
            int qualeCinquina = i / 5;
            // List positions 0 to 4 take coloriDaUsare[0] and positions 5 to 8 take
            // coloriDaUsare[1].
            mieCannucce[elencoCannucceColorate[i]].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);
            mieCannucce[elencoCannucceColorate[i]].SetCinquina(qualeCinquina);
        }
    }


    /// <summary>
    /// Adding "A" and then "B" gives "A  -  B": the first entry is written without the separator.
    /// </summary>
    void InserisciDescrizioneErrore(string descrizione)
    {
        if (reportCorrente.DescrErrori != "")
        {
            reportCorrente.DescrErrori = reportCorrente.DescrErrori + "  -  ";
        }

        reportCorrente.DescrErrori = reportCorrente.DescrErrori + descrizione;
    }


    IEnumerator Feedback(bool seEsatto)
    {
        // Short delay before the right or wrong animation.
        yield return new WaitForSeconds(0.1f);

        if (seEsatto)
        {
            mioEsattoErrato.Esatto(false, false);
        }
        else
        {
            mioEsattoErrato.Errato();
        }
    }


    //  Conferma risultato!
    public void Conferma()
    {
        ControllaRisultato();
    }


    public void ControllaRisultato()
    {
        //  Recupero il valore inserito
        string myRisultatoString = testoRisultato.text.Trim();

        // Empty input is ignored: no feedback is shown and no error is counted.
        if (myRisultatoString != "")
        {
            if (int.Parse(myRisultatoString) == totale)
            {
                //  BRAVO!!!
                reportCorrente.Durata = Formati.DurataFormattataMS(Durata);
                // Counts the wrong tries before this correct one.
                reportCorrente.NumeroErroriRisultato = numErroriEs.ToString().Trim();
                // Copies the record before anything else can change reportCorrente.
                InserisciRecordReport();

                StartCoroutine(Feedback(true));

                // Every input is switched off so the accepted answer can't be edited. Only Avanti
                // comes back, 0.2 s later.
                pulsanteElimina.interactable = false;
                pulsanteConferma.interactable = false;

                pulsanteColora.interactable = false;
                pulsanteDecolora.interactable = false;

                mioInputNumerico.SetPulsantiAttivi(false);

                StartCoroutine(AttivaPulsante(pulsanteAvanti));

                mioInputNumerico.CasellaTestoColoraEsatto();
            }
            else
            {
                StartCoroutine(Feedback(false));

                mioInputNumerico.CasellaTestoColoraErrato();

                string myMessaggio = "Inserito risultato errato: " + myRisultatoString;
                InserisciDescrizioneErrore(myMessaggio);

                // Each wrong total adds one error and one line to the description.
                numErroriEs = numErroriEs + 1;
            }
        }
    }


    IEnumerator AttivaPulsante(Button pulsante)
    {
        // The delay keeps a button from being pressed again straight away.
        yield return new WaitForSeconds(0.2f);
        // Decolora resta spento se intanto non ci sono più cannucce colorate (decolorate, legate o tolte)
        pulsante.interactable = pulsante != pulsanteDecolora || elencoCannucceColorate.Count > 0;
    }


    public void InserisciRecordReport()
    {
        // Stores a copy rather than reportCorrente itself, because reportCorrente is emptied and
        // reused by the next GeneraEsercizio.
        listaReport.Add(new ReportEsercizio());
        listaReport[listaReport.Count - 1].Consegna = reportCorrente.Consegna;
        listaReport[listaReport.Count - 1].Durata = reportCorrente.Durata;
        listaReport[listaReport.Count - 1].NumeroErroriRisultato = reportCorrente.NumeroErroriRisultato;
        listaReport[listaReport.Count - 1].DescrErrori = reportCorrente.DescrErrori;
    }


    //  Stampa report
    public void AvviaStampa()
    {
        mioStampaReport.CreaPDF(true);

        //  Larghezza di ogni colonna
        float[] mieLarghezze = new float[4] { 80, 80, 80, 400 };
        mioStampaReport.PreparaTabella(4, mieLarghezze);

        //  Titoli
        mioStampaReport.InserisciCellaTesto("Numero cannucce", true);
        mioStampaReport.InserisciCellaTesto("Durata", true);
        mioStampaReport.InserisciCellaTesto("Numero errori nel risultato", true);
        mioStampaReport.InserisciCellaTesto("Descrizione errori", true);


        for (int i = 0; i < listaReport.Count; i++)
        {
            mioStampaReport.InserisciCellaTesto(listaReport[i].Consegna, false);
            mioStampaReport.InserisciCellaTesto(listaReport[i].Durata, false);

            mioStampaReport.InserisciCellaTesto(listaReport[i].NumeroErroriRisultato, false);

            mioStampaReport.InserisciCellaTesto(listaReport[i].DescrErrori, false);
        }


        mioStampaReport.CompletaDocumento();
    }


    public void Parla()
    {
        // A second press stops the clip instead of restarting it.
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
        // Replaces any clip that was loaded and plays the new one from the start.
        mioAudioSource.clip = audioClip;
        mioAudioSource.Play();
    }
}
