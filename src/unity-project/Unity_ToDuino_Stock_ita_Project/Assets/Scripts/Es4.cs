/*
 * Runs a two-step place-value exercise. A random number up to 99 is shown as tens objects plus up
 * to twenty loose straws. The user colors the straws and binds ten at a time into a new ten before
 * typing the total. qualeStep drives the flow: in step 0 Conferma calls ControllaFascette, which
 * moves on only once fewer than ten straws are loose; in step 1 Conferma calls ControllaRisultato,
 * and a correct total sets step 2. RaggruppaDecina and MostraDecina turn ten colored straws into
 * the next tens object by advancing decineVisibili, which CannucceVisibili uses to count the loose
 * straws. Errors are counted separately for each step, joined into one description and stored per
 * exercise in listaReport for the PDF.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Es4 : MonoBehaviour
{
    /// <summary>
    /// One instruction clip per step. Parla indexes this array with qualeStep, so it needs entries
    /// 0, 1 and 2.
    /// </summary>
    [SerializeField] private AudioClip[] vociConsegna = null;
    /// <summary>
    /// Error voices. Entry 0 is for binding fewer than ten straws, 1 for more than ten, and 2 for
    /// confirming while ten or more straws are still loose.
    /// </summary>
    [SerializeField] private AudioClip[] vociErrato = null;

    private AudioSource mioAudioSource;

    private SuoniDefault mieiSuoni;

    private ColoriCannucce mioColoriCannucce;

    private GameObject panelCannucce;
    /// <summary>
    /// Twenty straw slots, since unita can reach 20.
    /// </summary>
    private Cannuccia[] mieCannucce = new Cannuccia[20];
    /// <summary>
    /// Nine suffice: totale is at most 99, so decine plus the tens that can be bound never exceed
    /// nine.
    /// </summary>
    private GameObject[] mieDecine = new GameObject[9];

    private InputNumerico mioInputNumerico;

    private EsattoErrato mioEsattoErrato;

    private Button pulsanteAvanti;
    private Button pulsanteConferma;
    private Button pulsanteElimina;
    private Button pulsanteColora;
    private Button pulsanteDecolora;
    /// <summary>
    /// The bind button sits inside panelCannucce, not with the right-hand buttons.
    /// </summary>
    private Button pulsanteFascetta;

    private TMP_Text testoRisultato;

    private StampaReport mioStampaReport;

    private ReportEsercizio reportCorrente;
    private List<ReportEsercizio> listaReport = new List<ReportEsercizio>();

    private List<int> elencoCannucceColorate = new List<int>();

    private int numCannucceColorate = 0;
    private int[] coloriDaUsare = null;

    private int qualeStep = 0;
    // 0  Raggruppamento

    // 1  Risultato
    // 2  Fine


    float Durata = 0;

    /// <summary>
    /// Reset when step 0 ends. It holds binding errors during step 0 and wrong totals during step
    /// 1.
    /// </summary>
    int numErroriEs = 0;

    /// <summary>
    /// Tens shown so far. It starts at decine and grows by one with each successful bind.
    /// </summary>
    private int decineVisibili;

    private int decine;
    private int unita;
    private int totale;


    void Awake()
    {
        // Lookups happen before Start so ImpostaOggetti can use panelCannucce.
        RecuperaOggetti();
    }


    void Start()
    {
        ImpostaOggetti();
        StartCoroutine(AttesaIniziale());
    }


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

        pulsanteFascetta = panelCannucce.transform.Find("ButtonFascetta").GetComponent<Button>();

        testoRisultato = transform.Find("InputNumerico").transform.Find("PanelCompleto").transform.Find("PanelTesto").transform.Find("TestoNumero").GetComponent<TMP_Text>();

        mioStampaReport = GetComponent<StampaReport>();
        mioStampaReport.SetSottoTitolo("Scatole trasparenti - 2°");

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
            // Decina0 to Decina8. All start hidden until ReimpostaCannucce runs.
            mieDecine[i] = panelCannucce.transform.Find("ScatolaDecine").transform.Find("Decine").transform.Find(myNome).gameObject;
            mieDecine[i].SetActive(false);
        }


        //  Elenco delle unità! utilizzo la raccolta unità!!
        for (int i = 0; i < 20; i++)
        {
            //  Recupero le cannucce..
            string myNome = "Cannuccia" + i.ToString().Trim();
            // Cannuccia0 to Cannuccia19, each told its own index and hidden.
            mieCannucce[i] = panelCannucce.transform.Find("ScatolaUnita").transform.Find("Unita").transform.Find(myNome).GetComponent<Cannuccia>();
            mieCannucce[i].SetNumeroCannuccia(i);
            mieCannucce[i].SetVisibile(false);
        }

        // Created once, then emptied by GeneraEsercizio for every exercise.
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
        // Timer for the whole exercise, covering both steps.
        Durata = Durata + Time.deltaTime;
    }


    public void GeneraEsercizio()
    {
        qualeStep = 0;
        // 0 Raggruppamento
        // 1 Risultato
        // 2 Fine esercizio

        numErroriEs = 0;

        reportCorrente.SvuotaReport();

        // With decine from 1 to 9 and unita from 0 to 20, the sum can pass 99. For example, 9 and
        // 12 give 102, so the pair is redrawn until totale is at most 99.
        do
        {
            decine = Random.Range(1, 10);
            unita = Random.Range(0, 21);
            totale = (decine * 10) + unita;
            //  Mi assicuro di non superare 99
        } while (totale > 99);


        // Binding starts from the tens that already exist.
        decineVisibili = decine;


        // Four colors cover twenty straws: the twentieth colored straw falls in group 19 / 5 = 3.
        coloriDaUsare = GestioneNumeri.ArrayNumeriInteri(0, 14, 4);

        MescolaCannucce();

        mioInputNumerico.SvuotaCasellaTesto();

        ReimpostaCannucce();
        ImpostaPulsanti();

        Durata = 0;

        reportCorrente.Consegna = decine.ToString().Trim() + "da   " + unita.ToString().Trim() + "u";
    }


    /// <summary>
    /// Swaps each straw's position with that of straw mieiNumeri[i]. This moves the visible first
    /// unita straws to mixed screen slots, and positions carry over between exercises.
    /// </summary>
    void MescolaCannucce()
    {
        //  Quantità
        int Max = 19;
        //  Quante ne devo generare
        int quante = 20;

        //  Recupero gli elementi non ripetuti
        int[] mieiNumeri = GestioneNumeri.ArrayNumeriInteri(0, Max, quante);

        //  Effettuo spostamento
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            Vector3 nuovaPosizione = mieCannucce[i].transform.localPosition;
            mieCannucce[i].transform.localPosition = mieCannucce[mieiNumeri[i]].transform.localPosition;
            mieCannucce[mieiNumeri[i]].transform.localPosition = nuovaPosizione;
        }
    }


    /// <summary>
    /// In step 0 only coloring, binding and Conferma are live. The keypad and Elimina open when
    /// ControllaFascette passes.
    /// </summary>
    void ImpostaPulsanti()
    {
        pulsanteAvanti.interactable = false;

        pulsanteConferma.interactable = true;

        pulsanteElimina.interactable = false;
        mioInputNumerico.SetPulsantiAttivi(false);

        pulsanteColora.interactable = true;
        pulsanteDecolora.interactable = false;

        pulsanteFascetta.interactable = true;
    }


    /// <summary>
    /// Shows decine tens objects and unita straws in the base color, all with group -1.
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

        for (int i = unita; i < 20; i++)
        {
            mieCannucce[i].SetVisibile(false);
        }

    }


    public void PulsanteColoraCannuccia()
    {
        pulsanteColora.interactable = false;

        //  Effettuo ricerca
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            // Picks the lowest-index straw that is uncolored and still active.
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

        // Decolora is only enabled while the list is non-empty, so the last entry exists.
        ClicSuCannuccia(elencoCannucceColorate[elencoCannucceColorate.Count - 1]);
    }


    void ClicSuCannuccia(int numCannuccia)
    {
        if (mieCannucce[numCannuccia].GetCinquina() == -1)
        {
            //  Non è colorata.. la aggiungo alle colorate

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
            // ReimpostaColori then reassigns groups from list order.
            elencoCannucceColorate.Remove(numCannuccia);

            //  E rimetto i colori al proprio posto
            ReimpostaColori();

            mieiSuoni.SuonoTogli();
        }


        // The target is the loose straw count from CannucceVisibili, not unita, because each bind
        // removes ten straws.
        if (numCannucceColorate != CannucceVisibili())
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
            // Group from list position: positions 0 to 4 take group 0, 5 to 9 take group 1, and so
            // on up to 3.
            int qualeCinquina = i / 5;
            mieCannucce[elencoCannucceColorate[i]].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);
            mieCannucce[elencoCannucceColorate[i]].SetCinquina(qualeCinquina);
        }
    }


    void InserisciDescrizioneErrore(string descrizione)
    {
        // Entries are joined with "  -  "; the first one goes in without the separator.
        if (reportCorrente.DescrErrori != "")
        {
            reportCorrente.DescrErrori = reportCorrente.DescrErrori + "  -  ";
        }

        reportCorrente.DescrErrori = reportCorrente.DescrErrori + descrizione;
    }


    IEnumerator Feedback(bool seEsatto)
    {
        // Short pause before the animation.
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

    IEnumerator MessaggioErrato(AudioClip audioClip)
    {
        // The 0.3 s wait lets the voice follow the 0.1 s Feedback animation.
        yield return new WaitForSeconds(0.3f);
        RiproduciClip(audioClip);
    }


    /// <summary>
    /// Binding works only with exactly ten colored straws. Any other count gives error feedback, a
    /// matching voice message and one error in the description.
    /// </summary>
    public void RaggruppaDecina()
    {
        pulsanteFascetta.interactable = false;

        // The colored straws must be exactly ten.
        if (numCannucceColorate == 10)
        {
            //  Ok..
            MostraDecina();
            numCannucceColorate = 0;
        }
        else
        {
            //  Feedback di errore
            StartCoroutine(Feedback(false));

            // Fewer than ten colored straws plays voice 0.
            if (numCannucceColorate < 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[0]));
                string myMessaggio = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";
                InserisciDescrizioneErrore(myMessaggio);

                numErroriEs = numErroriEs + 1;
            }

            // More than ten colored straws plays voice 1.
            if (numCannucceColorate > 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[1]));
                string myMessaggio = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";
                InserisciDescrizioneErrore(myMessaggio);

                numErroriEs = numErroriEs + 1;
            }

        }


        // Fascetta returns after 0.2 s whether or not the bind succeeded.
        StartCoroutine(AttivaPulsante(pulsanteFascetta));
    }


    /// <summary>
    /// Hides every straw whose group is 0 or more, meaning every colored straw. It then shows the
    /// tens object at index decineVisibili and advances the index. With 3 tens shown, Decina3
    /// appears and decineVisibili becomes 4.
    /// </summary>
    void MostraDecina()
    {
        //  Elimino le cannucce colorate
        for (int i = 0; i < mieCannucce.Length; i++)
        {
            if (mieCannucce[i].GetCinquina() >= 0)
            {
                mieCannucce[i].SetVisibile(false);
            }
        }

        //  Mostro la decina successiva!
        mieDecine[decineVisibili].SetActive(true);
        decineVisibili = decineVisibili + 1;

        numCannucceColorate = 0;
        elencoCannucceColorate.Clear();

        // Nothing is colored after a bind, so Decolora goes off.
        pulsanteDecolora.interactable = false;

        mieiSuoni.SuonoAggancia();
    }


    //  Conferma risultato!
    public void Conferma()
    {
        // Step 2 matches no case, so Conferma does nothing after a correct total.
        switch (qualeStep)
        {
            case 0:
                ControllaFascette();
                break;
            case 1:
                ControllaRisultato();
                break;
        }

    }


    int CannucceVisibili()
    {
        // For 3 tens and 14 units, totale is 44 and decineVisibili is 3, giving 14 loose straws.
        // After one bind the value is 4.
        return totale - (decineVisibili * 10);
    }


    void ControllaFascette()
    {
        //  Recupero cannucce rimaste
        int cannucceRimaste = CannucceVisibili();

        // Passes only once fewer than ten loose straws remain. With 14 loose straws the user must
        // bind first.
        if (cannucceRimaste < 10)
        {
            //  Procedo allo step seguente..
            mioInputNumerico.SetPulsantiAttivi(true);
            pulsanteElimina.interactable = true;

            // Binding errors are saved before the counter is reset, so step 1 counts only wrong
            // totals.
            qualeStep = 1;
            reportCorrente.NumeroErroriRaggruppamento = numErroriEs.ToString().Trim();
            numErroriEs = 0;
        }
        else
        {
            //  Feedback di errore
            StartCoroutine(Feedback(false));
            // Confirming too early plays voice 2.
            StartCoroutine(MessaggioErrato(vociErrato[2]));
            string myMessaggio = "Provato a confermare senza raggruppare con " + cannucceRimaste.ToString().Trim() + " cannucce.";
            InserisciDescrizioneErrore(myMessaggio);

            numErroriEs = numErroriEs + 1;
        }
    }


    public void ControllaRisultato()
    {
        //  Recupero il valore inserito
        string myRisultatoString = testoRisultato.text.Trim();

        // Empty input is ignored without counting an error.
        if (myRisultatoString != "")
        {
            if (int.Parse(myRisultatoString) == totale)
            {
                //  BRAVO!!!
                reportCorrente.Durata = Formati.DurataFormattataMS(Durata);
                reportCorrente.NumeroErroriRisultato = numErroriEs.ToString().Trim();
                InserisciRecordReport();

                StartCoroutine(Feedback(true));

                // Step 2 makes Conferma a no-op and makes Parla pick vociConsegna[2].
                qualeStep = 2;

                // Every input is switched off, including Fascetta. Only Avanti comes back, after
                // 0.2 s.
                pulsanteElimina.interactable = false;
                pulsanteConferma.interactable = false;

                pulsanteColora.interactable = false;
                pulsanteDecolora.interactable = false;
                pulsanteFascetta.interactable = false;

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

                // Each wrong total adds one step 1 error.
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
        // Stores a copy, because reportCorrente is reused and emptied for the next exercise.
        listaReport.Add(new ReportEsercizio());
        listaReport[listaReport.Count - 1].Consegna = reportCorrente.Consegna;
        listaReport[listaReport.Count - 1].Durata = reportCorrente.Durata;
        listaReport[listaReport.Count - 1].NumeroErroriRaggruppamento = reportCorrente.NumeroErroriRaggruppamento;
        listaReport[listaReport.Count - 1].NumeroErroriRisultato = reportCorrente.NumeroErroriRisultato;
        listaReport[listaReport.Count - 1].DescrErrori = reportCorrente.DescrErrori;
    }


    //  Stampa report
    public void AvviaStampa()
    {
        mioStampaReport.CreaPDF(true);

        //  Larghezza di ogni colonna
        float[] mieLarghezze = new float[5] { 80, 80, 80, 80, 300 };
        mioStampaReport.PreparaTabella(5, mieLarghezze);

        //  Titoli
        mioStampaReport.InserisciCellaTesto("Numero cannucce", true);
        mioStampaReport.InserisciCellaTesto("Durata", true);
        mioStampaReport.InserisciCellaTesto("Numero errori nel raggruppamento", true);
        mioStampaReport.InserisciCellaTesto("Numero errori nel risultato", true);
        mioStampaReport.InserisciCellaTesto("Descrizione errori", true);


        for (int i = 0; i < listaReport.Count; i++)
        {
            mioStampaReport.InserisciCellaTesto(listaReport[i].Consegna, false);
            mioStampaReport.InserisciCellaTesto(listaReport[i].Durata, false);

            mioStampaReport.InserisciCellaTesto(listaReport[i].NumeroErroriRaggruppamento, false);

            mioStampaReport.InserisciCellaTesto(listaReport[i].NumeroErroriRisultato, false);

            mioStampaReport.InserisciCellaTesto(listaReport[i].DescrErrori, false);

        }

        mioStampaReport.CompletaDocumento();
    }


    public void Parla()
    {
        // A press while a clip is playing stops it instead of restarting it.
        if (mioAudioSource.isPlaying)
        {
            mioAudioSource.Stop();
        }
        else
        {
            // Plays the instruction for the current step.
            RiproduciClip(vociConsegna[qualeStep]);
        }
    }


    public void NonParlare()
    {
        mioAudioSource.Stop();
    }


    public void RiproduciClip(AudioClip audioClip)
    {
        // Replaces any loaded clip, such as an error voice, and plays the new one from the start.
        mioAudioSource.clip = audioClip;
        mioAudioSource.Play();
    }
}
