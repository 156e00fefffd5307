/*
 * Runs a counting exercise with a random number of straws between 1 and 20. The child colours
 * straws one at a time and ties each group of exactly ten into a bundle. Once fewer than ten loose
 * straws remain, they confirm and type the total. qualeStep moves the button handlers from
 * grouping (0) to answer checking (1) to finished (2). Errors and elapsed time collect in
 * reportCorrente, which is copied into listaReport on a correct answer and later printed as one
 * table row per exercise.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Es1 : MonoBehaviour
{

    [SerializeField] private AudioClip[] vociErrato;   //0 mancano cannucce - 1 troppe cannucce - 2 non raggruppate

    [SerializeField] private AudioClip[] vociConsegna;  //menù - 0 cannucce
    //objects


    private AudioSource mioAudioSource;

    private SuoniDefault mieiSuoni;

    private ColoriCannucce mioColoriCannucce;

    private GameObject panelCannucce, panelSpazioNumeroFinito, panelSpazioCannucce;

    /// <summary>
    /// Holds the straws found as Cannuccia0..Cannuccia19. Only the first numCannucce are shown in a
    /// round, so every loop over them stops at numCannucce.
    /// </summary>
    private Cannuccia[] mieCannucce = new Cannuccia[20];

    /// <summary>
    /// Holds the two bundle images, shown in order as decineVisibili grows. Two is enough because
    /// at most 20 straws allow two bundles of ten.
    /// </summary>
    private GameObject[] mieDecine = new GameObject[2];

    /// <summary>
    /// Holds the images of the loose straws left after bundling. Confirmation is only accepted with
    /// fewer than ten loose straws, so nine slots cover every case.
    /// </summary>
    private GameObject[] mieCannucceFinali = new GameObject[9];

    private InputNumerico mioInputNumerico;
    private EsattoErrato mioEsattoErrato;

    private Button pulsanteAvanti, pulsanteConferma, pulsanteElimina, pulsanteColora, pulsanteDecolora;
    private Button pulsanteFascetta;
    private TMP_Text testoRisultato;
    private StampaReport mioStampaReport;

    private List<ReportEsercizio> listaReport = new List<ReportEsercizio>();

    private ReportEsercizio reportCorrente;

    //data

    private int numCannucce;
    private int numCannucceColorate;
    /// <summary>
    /// Lists coloured straws in the order they were coloured. A straw's position here decides its
    /// group of five and so its colour, and the last entry is the one the Decolora button removes.
    /// </summary>
    private List<int> elencoCannucceColorate = new List<int>();

    /// <summary>
    /// Holds four indexes into mioColoriCannucce.coloreCannuccia, one per group of five coloured
    /// straws (groups 0 to 3 cover up to 20 straws).
    /// </summary>
    private int[] coloriDaUsare;

    private int qualeStep;

    //0 fascette
    //1 risultato
    //2 fine esercizio

    private float Durata;
    /// <summary>
    /// Counts errors in the current step. It is saved as the grouping error count and reset when
    /// step 0 ends, then saved as the answer error count when step 1 ends.
    /// </summary>
    private int numErroriEs;
    /// <summary>
    /// Counts bundles already tied. Each one removes ten straws from the count that still needs
    /// grouping.
    /// </summary>
    private int decineVisibili;

    #region Inizializzazioni
    /// <summary>
    /// Component lookups happen here, before any Start runs, so Start and every handler can rely on
    /// the references.
    /// </summary>
    void Awake() //RECUPERO oggetti
    {
        RecuperaOggetti();
    }

    void Start()
    {
        ImpostaOggetti();

        // The short delay before the first exercise is generated runs as a coroutine so Start
        // returns at once.
        StartCoroutine(AttesaIniziale());
    }

    void RecuperaOggetti()
    {
        // These lookups use fixed child names, so renaming an object in the scene breaks retrieval
        // with a null reference here.
        mieiSuoni = transform.Find("SuoniDefault").GetComponent<SuoniDefault>();
        mioColoriCannucce = GetComponent<ColoriCannucce>();

        panelCannucce = transform.Find("PanelCannucce").gameObject;
        panelSpazioCannucce = panelCannucce.transform.Find("PanelSpazioCannucce").gameObject;
        panelSpazioNumeroFinito = panelCannucce.transform.Find("PanelSpazioNumeroFinito").gameObject;

        mieDecine[0] = panelSpazioNumeroFinito.transform.Find("Decina0").gameObject;
        mieDecine[1] = panelSpazioNumeroFinito.transform.Find("Decina1").gameObject;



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
        mioStampaReport.SetSottoTitolo("Cannucce e fascetti - 1°");
        mioAudioSource = GetComponent<AudioSource>();
    }

    void ImpostaOggetti()
    {
        mioEsattoErrato.Resetta();

        // Hides the nine leftover-straw images. Their indexes 0 to 8 match the names ImgCannuccia0
        // to ImgCannuccia8.
        for (int i = 0; i < 9; i++)
        {
            string nomeCannuccia = "ImgCannuccia" + i.ToString().Trim();
            mieCannucceFinali[i] = panelSpazioNumeroFinito.transform.Find(nomeCannuccia).gameObject;
            mieCannucceFinali[i].SetActive(false);
        }

        mieDecine[0].SetActive(false);
        mieDecine[1].SetActive(false);

        for (int i = 0; i < 20; i++)
        {
            string nomeCannuccia = "Cannuccia" + i.ToString().Trim();
            mieCannucce[i] = panelSpazioCannucce.transform.Find(nomeCannuccia).GetComponent<Cannuccia>();
            // Gives each straw its own index so it can be matched to its slot in mieCannucce.
            mieCannucce[i].SetNumeroCannuccia(i);

            mieCannucce[i].SetVisibile(false);
        }

        // This report object is reused for every exercise and emptied by GeneraEsercizio.
        // InserisciRecordReport copies its fields out rather than storing it.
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
        // Accumulates seconds since the last GeneraEsercizio. The total is only read when the
        // answer is correct.
        Durata += Time.deltaTime;
    }
    #endregion



    //selezione casuale delle cannucce
    public void GeneraEsercizio()
    {
        decineVisibili = 0;

        qualeStep = 0;
        numErroriEs = 0;

        reportCorrente.SvuotaReport();

        // One time in three the count is anywhere from 1 to 20. Otherwise it is 10 to 20, so most
        // rounds need at least one bundle. Range's upper bound is exclusive, hence 21.
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            numCannucce = UnityEngine.Random.Range(1, 21);
        }
        else
        {
            numCannucce = UnityEngine.Random.Range(10, 21);
        }

        // Picks the colour index list afresh for each round.
        coloriDaUsare = GestioneNumeri.ArrayNumeriInteri(0, 14, 4);

        //resetto casella di testo 
        mioInputNumerico.SvuotaCasellaTesto();
        //assegno il numero random delle  cannucce

        ReimpostaCannucce();
        ImpostaPulsanti();

        Durata = 0;

        // Stores the straw count as the report's first column.
        reportCorrente.Consegna = numCannucce.ToString().Trim();

    }

    void ImpostaPulsanti()
    {
        // Avanti stays off until the answer is right. Elimina and the number keys stay off until
        // the grouping step is confirmed.
        pulsanteAvanti.interactable = false;
        pulsanteConferma.interactable = true;
        pulsanteElimina.interactable = false;
        mioInputNumerico.SetPulsantiAttivi(false);

        pulsanteColora.interactable = true;
        pulsanteDecolora.interactable = false;
        pulsanteFascetta.interactable = true;
    }

    //ogni click su una cannuccia cambia colore verso la seuqenza di colori 5 per volta

    void ReimpostaCannucce()
    {
        // Clears all colouring state along with the visuals, so a new round starts with no groups
        // and no bundles.
        numCannucceColorate = 0;
        elencoCannucceColorate.Clear();

        mieDecine[0].SetActive(false);
        mieDecine[1].SetActive(false);

        for (int i = 0; i < 9; i++)
        {
            mieCannucceFinali[i].SetActive(false);
        }

        for (int i = 0; i < numCannucce; i++)
        {
            mieCannucce[i].SetVisibile(true);
            mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase);
            // A group of -1 marks a straw as uncoloured. Every coloured check in this class tests
            // for that value.
            mieCannucce[i].SetCinquina(-1);
        }
        for (int i = numCannucce; i < 20; i++)
        {
            mieCannucce[i].SetVisibile(false);
        }
    }

    public void PulsanteColoraCannuccia()
    {
        // The button is disabled immediately and re-enabled after a delay by ClicSuCannuccia,
        // which prevents rapid double taps.
        pulsanteColora.interactable = false;

        for (int i = 0; i < numCannucce; i++)
        {
            // Colours the first uncoloured straw in index order. If none is left, nothing happens
            // and the button stays disabled.
            if (mieCannucce[i].GetCinquina() == -1)
            {
                ClicSuCannuccia(i);
                return;
            }
        }
    }

    public void PulsanteDecoloraCannuccia()
    {
        pulsanteDecolora.interactable = false;
        // Uncolours the most recently coloured straw. It relies on the button being enabled only
        // while the list is non-empty.
        ClicSuCannuccia(elencoCannucceColorate[elencoCannucceColorate.Count - 1]);
    }

    private void ClicSuCannuccia(int numCannuccia)
    {

        if (mieCannucce[numCannuccia].GetCinquina() == -1)   //la coloro
        {
            // The group is the count before this straw is added, divided by five. Example: with 6
            // already coloured, 6/5 = 1, so the seventh straw takes the second colour.
            int qualeCinquina = numCannucceColorate / 5;

            numCannucceColorate = numCannucceColorate + 1;

            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);
            mieCannucce[numCannuccia].SetCinquina(qualeCinquina);

            elencoCannucceColorate.Add(numCannuccia);
            mieiSuoni.SuonoInserisci();
        }
        else                                                 //la decoloro
        {
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreBase);
            mieCannucce[numCannuccia].SetCinquina(-1);
            numCannucceColorate = numCannucceColorate - 1;

            elencoCannucceColorate.Remove(numCannuccia);
            mieiSuoni.SuonoTogli();

            // Removing a straw can shift later entries across a group boundary, so all remaining
            // straws are recoloured by their new position.
            ReimpostaColori();
        }

        // Colora comes back only while some loose straw is still uncoloured. Example: with 14
        // straws and one bundle, it stays off after the fourth colouring.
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

    private void ReimpostaColori()
    {
        for (int i = 0; i < elencoCannucceColorate.Count; i++)
        {
            int qualeCinquina = i / 5;
            mieCannucce[elencoCannucceColorate[i]].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);
            mieCannucce[elencoCannucceColorate[i]].SetCinquina(qualeCinquina);
        }
    }

    private void InserisciDescrizioneErrore(string descrizione)
    {
        if (reportCorrente.DescrErrori != "")
        {
            reportCorrente.DescrErrori += "  -  ";
        }

        reportCorrente.DescrErrori += descrizione;
    }

    /// <summary>
    /// The 0.1-second delay lets the click finish before the right/wrong feedback appears.
    /// </summary>
    private IEnumerator Feedback(bool seEsatto)
    {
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
    /// <summary>
    /// The 0.3-second delay plays the spoken hint after the visual wrong feedback.
    /// </summary>
    private IEnumerator MessaggioErrato(AudioClip audioClip)
    {
        yield return new WaitForSeconds(0.3f);
        RiproduciClip(audioClip);
    }
    public void RaggruppaDecina()
    {
        pulsanteFascetta.interactable = false;

        // Only exactly ten coloured straws form a bundle. Fewer or more counts as an error with
        // its own spoken hint, and the coloured straws stay as they are.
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

                string errore = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";

                InserisciDescrizioneErrore(errore);
                numErroriEs++;
            }

            if (numCannucceColorate > 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[1]));

                string errore = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";

                InserisciDescrizioneErrore(errore);
                numErroriEs++;
            }

        }
        StartCoroutine(AttivaPulsante(pulsanteFascetta));
    }

    private void MostraDecina()
    {
        for (int i = 0; i < numCannucce; i++)
        {
            // With exactly ten coloured, only groups 0 and 1 are in use, so this hides just the
            // straws being bundled. Straws hidden by earlier bundles are simply hidden again.
            if (mieCannucce[i].GetCinquina() == 0 || mieCannucce[i].GetCinquina() == 1)
            {
                mieCannucce[i].SetVisibile(false);
            }
        }


        mieDecine[decineVisibili].SetActive(true);

        decineVisibili = decineVisibili + 1;

        // The bundled straws are no longer in the list, so the next colouring restarts at group 0
        // and the first colour.
        numCannucceColorate = 0;
        elencoCannucceColorate.Clear();
        pulsanteDecolora.interactable = false;

        mieiSuoni.SuonoAggancia();
    }

    public void Conferma()
    {
        // In step 2, Conferma does nothing.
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

    /// <summary>
    /// Returns the straws not yet bundled, whether coloured or not. Example: 17 straws with one
    /// bundle gives 7.
    /// </summary>
    private int CannucceVisibili()   //quelle che non rientrano nelle decine (ne visibili ne non)
    {
        return (numCannucce - decineVisibili * 10);
    }

    private void ControllaFascette()
    {
        int quanteCannucceVisibili = CannucceVisibili();

        // Moving on requires every possible bundle to be tied. With ten or more loose straws, the
        // attempt is recorded as an error.
        if (quanteCannucceVisibili < 10)
        {
            // The loose straws reappear as static images beside the bundles, and the clickable
            // straws are hidden.
            for (int i = 0; i < quanteCannucceVisibili; i++)
            {
                mieCannucceFinali[i].SetActive(true);
            }

            for (int i = 0; i < numCannucce; i++)
            {
                mieCannucce[i].SetVisibile(false);
            }

            mioInputNumerico.SetPulsantiAttivi(true);
            pulsanteElimina.interactable = true;

            qualeStep = 1;

            reportCorrente.NumeroErroriRaggruppamento = numErroriEs.ToString().Trim();
            numErroriEs = 0;
        }
        else
        {
            StartCoroutine(Feedback(false));
            StartCoroutine(MessaggioErrato(vociErrato[2]));

            string errore = "Provato a confermare senza raggruppare con " + quanteCannucceVisibili.ToString().Trim() + " cannucce.";

            InserisciDescrizioneErrore(errore);
            numErroriEs++;
        }
    }

    public void ControllaRisultato()
    {
        string stringaNumero = testoRisultato.text.Trim();

        // An empty text box is ignored and not counted as an error.
        if (stringaNumero != "")
        {
            int numero = int.Parse(stringaNumero);

            if (numero == numCannucce)
            {
                // Duration and answer errors are written to the report before it is copied into
                // listaReport.
                reportCorrente.Durata = Formati.DurataFormattataMS(Durata);
                reportCorrente.NumeroErroriRisultato = numErroriEs.ToString().Trim();

                InserisciRecordReport();

                StartCoroutine(Feedback(true));

                qualeStep = 2;

                pulsanteElimina.interactable = false;
                pulsanteConferma.interactable = false;
                pulsanteColora.interactable = false;
                pulsanteDecolora.interactable = false;
                pulsanteFascetta.interactable = false;

                mioInputNumerico.SetPulsantiAttivi(false);

                // The other controls are disabled at once. Avanti is enabled after the usual
                // delay.
                StartCoroutine(AttivaPulsante(pulsanteAvanti));

                mioInputNumerico.CasellaTestoColoraEsatto();
            }
            else
            {
                StartCoroutine(Feedback(false));
                mioInputNumerico.CasellaTestoColoraErrato();

                string errore = "Inserito risultato errato: " + stringaNumero;

                InserisciDescrizioneErrore(errore);
                numErroriEs++;
            }
        }
    }

    private IEnumerator AttivaPulsante(Button pulsante)
    {
        yield return new WaitForSeconds(0.2f);
        // Decolora resta spento se intanto non ci sono più cannucce colorate (decolorate, legate o tolte)
        pulsante.interactable = pulsante != pulsanteDecolora || elencoCannucceColorate.Count > 0;
    }

    //report e stampa
    public void InserisciRecordReport()
    {
        // Fields are copied one by one into a new record because reportCorrente is emptied and
        // refilled in the next round.
        listaReport.Add(new ReportEsercizio());

        listaReport[listaReport.Count - 1].Consegna = reportCorrente.Consegna;
        listaReport[listaReport.Count - 1].Durata = reportCorrente.Durata;
        listaReport[listaReport.Count - 1].NumeroErroriRaggruppamento = reportCorrente.NumeroErroriRaggruppamento;
        listaReport[listaReport.Count - 1].NumeroErroriRisultato = reportCorrente.NumeroErroriRisultato;
        listaReport[listaReport.Count - 1].DescrErrori = reportCorrente.DescrErrori;
    }

    public void AvviaStampa()
    {
        mioStampaReport.CreaPDF(true);
        // Sets five column widths, with the widest for the error description. The five cells per
        // row follow the same column order.
        float[] grandezzaColonne = new float[5];
        grandezzaColonne[0] = 80;
        grandezzaColonne[1] = 80;
        grandezzaColonne[2] = 80;
        grandezzaColonne[3] = 80;
        grandezzaColonne[4] = 300;

        mioStampaReport.PreparaTabella(5, grandezzaColonne);

        // The header cells are flagged true, and data cells below are flagged false.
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
        // The same action stops speech that is playing, or otherwise starts the instruction clip
        // for the current step.
        if (mioAudioSource.isPlaying)
        {
            mioAudioSource.Stop();
        }
        else
        {

            RiproduciClip(vociConsegna[qualeStep]);
        }
    }

    public void NonParlare()
    {
        mioAudioSource.Stop();
    }

    public void RiproduciClip(AudioClip audioClip)
    {
        // Setting a new clip and calling Play replaces any clip already playing on this source.
        mioAudioSource.clip = audioClip;
        mioAudioSource.Play();
    }
}
