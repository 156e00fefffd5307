/*
 * Runs a counting exercise with straws. A random number of straws (1 to 20) is laid out. The child
 * colors them in groups of five, ties each ten colored straws into a bundle, confirms once fewer
 * than ten are loose, and then types the total. Awake finds the child objects, Start hides
 * everything, and half a second later GeneraEsercizio draws a count, scatters the straws and
 * resets the buttons. qualeStep moves Conferma from checking the bundles (0) to checking the typed
 * number (1) to finished (2). Errors and timing collect in reportCorrente, which is copied into
 * listaReport on success and later printed as a PDF table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Es2: MonoBehaviour
{
    #region  VARIABILI INSERIBILI NELL'INSPECTOR
    /// <summary>
    /// Error voices are indexed 0 (fewer than ten colored when bundling), 1 (more than ten) and 2
    /// (confirming while ten or more straws are still loose), so three entries are read.
    /// </summary>
    [SerializeField] AudioClip[] vociErrato;
    /// <summary>
    /// Instruction voices are indexed by qualeStep, which ranges from 0 to 2.
    /// </summary>
    [SerializeField] AudioClip[] vociConsegna;

    #endregion


    #region VARIABILI INTERE
    /// <summary>
    /// Straws used in the current exercise; only mieCannucce[0] to mieCannucce[numCannucce-1] are
    /// shown.
    /// </summary>
    private int numCannucce = 0;
    /// <summary>
    /// Colored straws not yet bundled; it moves together with elencoCannucceColorate.Count.
    /// </summary>
    private int numCannucceColorate = 0;
    /// <summary>
    /// One color index per group of five colored straws; with up to 20 straws the group index
    /// reaches 3, so four entries are read.
    /// </summary>
    private int[] coloriDaUsare;
    private int qualeStep = 0;
    #endregion
    

    #region VARIABILI FLOAT
    /// <summary>
    /// Seconds accumulated each frame in Update, reset when an exercise is ready.
    /// </summary>
    private float Durata = 0;
    #endregion
    

    #region VARIABILI ARRAY
    private Cannuccia[] mieCannucce = new Cannuccia[20];
    private GameObject[] mieDecine = new GameObject[2];
    #endregion


    #region Variabili INT
    /// <summary>
    /// Bundles already made; CannucceVisibili subtracts ten straws for each one.
    /// </summary>
    private int decineVisibili = 0; 
    /// <summary>
    /// Errors in the current phase; saved and reset when the bundling is accepted, then counted
    /// again for the typed result.
    /// </summary>
    private int numErroriEs = 0; 
    #endregion



    #region VARIABILI GAMEOBJECT
    private GameObject panelCannucce;
    private GameObject panelSpazioNumeroFinito;
    private GameObject panelSpazioCannucce;
    /// <summary>
    /// Nine images are enough because the final display is reached only with fewer than ten loose
    /// straws.
    /// </summary>
    private GameObject[] mieCannucceFinali = new GameObject[9];
    #endregion


    #region VARIABILI AUDIOSOURCE
    private AudioSource mioAudioSource;
    #endregion


    #region VARIABILI PULSANTI E TESTO
    private Button pulsanteAvanti, pulsanteConferma;
    private Button pulsanteElimina, pulsanteColora, pulsanteDecolora;
    private Button pulsanteFascetta;

    private TMP_Text testoRisultato;
    #endregion


    #region VARIABILI SCRIPT
    private StampaReport mioStampaReport;
    private SuoniDefault mieiSuoni;
    private ColoriCannucce mioColoriCannucce;
    private InputNumerico mioInputNumerico;
    private EsattoErrato mioEsattoErrato;
    #endregion


    #region VARIABILI LIST
    /// <summary>
    /// Straw indices in coloring order; list position i belongs to group i / 5, which Decolora and
    /// ReimpostaColori rely on.
    /// </summary>
    private List<int> elencoCannucceColorate = new List<int>();
    List<ReportEsercizio> listaReport = new List<ReportEsercizio>();
    private ReportEsercizio reportCorrente;
    #endregion


    private void Awake() 
    {
        RecuperaOggetti();
    }


    private void Start() 
    {
        ImpostaOggetti();

        StartCoroutine(AttesaIniziale());
    }


    /// <summary>
    /// Looks up children by exact hierarchy names; if a child is renamed, Find returns null and the
    /// chained access throws.
    /// </summary>
    private void RecuperaOggetti()
    {
        mieiSuoni = transform.Find("SuoniDefault").GetComponent<SuoniDefault>();
        mioColoriCannucce = GetComponent<ColoriCannucce>();
           
        panelCannucce = transform.Find("PanelCannucce").gameObject;
        panelSpazioCannucce = panelCannucce.transform.Find("PanelSpazioCannucce").gameObject;
        panelSpazioNumeroFinito = panelCannucce.transform.Find("PanelSpazioNumeroFinito").gameObject;
        mieDecine[0] = panelSpazioNumeroFinito.transform.Find("Decina0").gameObject;
        mieDecine[1] = panelSpazioNumeroFinito.transform.Find("Decina1").gameObject;

        mioInputNumerico = transform.Find("InputNumerico").GetComponent<InputNumerico>();
        mioEsattoErrato = transform.Find("EsattoErrato").GetComponent<EsattoErrato>();
     

        pulsanteAvanti = transform.Find("PanelPulsantiDestra").transform.Find("Avanti").
            transform.Find("PulsanteQuadrato").GetComponent<Button>();
       
        pulsanteConferma = transform.Find("PanelPulsantiDestra").transform.Find("Conferma").
            transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteElimina = transform.Find("PanelPulsantiDestra").transform.Find("Elimina").
            transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteColora = transform.Find("PanelPulsantiDestra").transform.Find("Colora").
            transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteDecolora = transform.Find("PanelPulsantiDestra").transform.Find("Decolora").
            transform.Find("PulsanteQuadrato").GetComponent<Button>();
        pulsanteFascetta = panelCannucce.transform.Find("ButtonFascetta").GetComponent<Button>();


        testoRisultato = transform.Find("InputNumerico").transform.Find("PanelCompleto").
            transform.Find("PanelTesto").transform.Find("TestoNumero").GetComponent<TMP_Text>();


        mioStampaReport = GetComponent<StampaReport>();
        mioStampaReport.SetSottoTitolo("Cannucce e fascetti - 2°");

        mioAudioSource = GetComponent<AudioSource>();
    }


    /// <summary>
    /// Must run after RecuperaOggetti, because it searches under panels found there; it binds
    /// images 0..8 and straws 0..19 by name suffix and gives each straw its index.
    /// </summary>
    private void ImpostaOggetti()
    {
        mioEsattoErrato.Resetta();

        for(int i = 0; i < 9; i++)
        {
            string nomeImgCannuccia = "ImgCannuccia" + i.ToString().Trim();
            mieCannucceFinali[i] = panelSpazioNumeroFinito.transform.Find(nomeImgCannuccia).gameObject;
            mieCannucceFinali[i].SetActive(false);           
        }

        mieDecine[0].SetActive(false);
        mieDecine[1].SetActive(false);              

        for(int i = 0; i < 20; i++)
        {
            string nomeCannuccia = "Cannuccia" + i.ToString().Trim();
            mieCannucce[i] = panelSpazioCannucce.transform.Find(nomeCannuccia).GetComponent<Cannuccia>();
            mieCannucce[i].SetNumeroCannuccia(i);
            mieCannucce[i].SetVisibile(false);            
        }      

        reportCorrente = new ReportEsercizio();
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
    

    public void GeneraEsercizio()
    {
        decineVisibili = 0;
        qualeStep = 0;
        numErroriEs = 0;

        reportCorrente.SvuotaReport();
        
        // Picks any count from 1 to 20 one time in three and from 10 to 20 otherwise (the integer
        // Random.Range excludes its upper bound), so most exercises need at least one bundle.
        if(Random.Range(0, 3) == 0)
        {
            numCannucce = Random.Range(1, 21);
        }
        else
        {
            numCannucce = Random.Range(10, 21);
        }

        coloriDaUsare = GestioneNumeri.ArrayNumeriInteri(0, 14, 4);

        MescolaCannucce();
        mioInputNumerico.SvuotaCasellaTesto();
        ReimpostaCannucce();
        ImpostaPulsanti();

        // Resets the timer after setup, so the recorded duration starts with the ready exercise.
        Durata = 0;

        reportCorrente.Consegna = numCannucce.ToString().Trim();
    }


    /// <summary>
    /// Swaps the local position and rotation of each used straw i with straw listaCasuale[i].
    /// Objects 0..numCannucce-1 stay the active ones but sit in scattered slots among the 20
    /// places, so index-based loops stay valid.
    /// </summary>
    private void MescolaCannucce()
    {
        int[] listaCasuale = GestioneNumeri.ArrayNumeriInteri(0, 19, 20);

        for(int i = 0; i < numCannucce; i++)
        {
            Vector3 tempVec = mieCannucce[i].transform.localPosition;
            Quaternion tempRot = mieCannucce[i].transform.localRotation;

            mieCannucce[i].transform.localPosition = mieCannucce[listaCasuale[i]].transform.localPosition;
            mieCannucce[i].transform.localRotation = mieCannucce[listaCasuale[i]].transform.localRotation;

            mieCannucce[listaCasuale[i]].transform.localPosition = tempVec;
            mieCannucce[listaCasuale[i]].transform.localRotation = tempRot;
        }
    }


    /// <summary>
    /// Decolora starts off because it needs a colored straw. Elimina and the keypad open in step 1,
    /// and Avanti opens only after a correct answer.
    /// </summary>
    private void ImpostaPulsanti()
    {
        pulsanteAvanti.interactable = false;        
        pulsanteConferma.interactable = true;     
        pulsanteElimina.interactable = false;
        mioInputNumerico.SetPulsantiAttivi(false);
        pulsanteColora.interactable = true;
        pulsanteDecolora.interactable = false;
        pulsanteFascetta.interactable = true;
    }


    private void ReimpostaCannucce()
    {
        numCannucceColorate = 0;
        elencoCannucceColorate.Clear();

        mieDecine[0].SetActive(false);
        mieDecine[1].SetActive(false);

        for(int i = 0; i < 9; i++)
        {
            mieCannucceFinali[i].SetActive(false);
        }

        for(int i = 0; i < numCannucce; i++)
        {
            mieCannucce[i].SetVisibile(true);
            mieCannucce[i].ImpostaColore(mioColoriCannucce.coloreBase); 
            // -1 marks a straw as uncolored; the coloring branch and PulsanteColoraCannuccia test
            // for it.
            mieCannucce[i].SetCinquina(-1);
        }

        for(int i = numCannucce; i < 20; i++)
        {
            mieCannucce[i].SetVisibile(false);
        }       
    }


    /// <summary>
    /// Colors the first uncolored, active straw in index order. Bundled straws keep group 0 or 1,
    /// so they are skipped. If no straw qualifies, the button stays disabled.
    /// </summary>
    public void PulsanteColoraCannuccia()
    {
        pulsanteColora.interactable = false;

        for(int i = 0; i < numCannucce; i++)
        {
            if(mieCannucce[i].GetCinquina() == -1 && mieCannucce[i].gameObject.activeSelf)
            {
                ClicSuCannuccia(i);
                return;
            }
        }
    }


    /// <summary>
    /// Always undoes the most recently colored straw, so only the last group changes.
    /// </summary>
    public void PulsanteDecoloraCannuccia()
    {
        pulsanteDecolora.interactable = false;
        ClicSuCannuccia(elencoCannucceColorate[elencoCannucceColorate.Count - 1]);
    }


    private void ClicSuCannuccia(int numCannuccia)
    {
        if(mieCannucce[numCannuccia].GetCinquina() == - 1)
        {            
            // The group is taken before the increment: with 7 already colored, 7 / 5 = 1, so the
            // eighth straw joins the second group and gets coloriDaUsare[1].
            int qualeCinquina = numCannucceColorate / 5;
            
            numCannucceColorate++;

            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]); 

            mieCannucce[numCannuccia].SetCinquina(qualeCinquina);          

            elencoCannucceColorate.Add(numCannuccia); 

            mieiSuoni.SuonoInserisci();
        }
        else
        {
            mieCannucce[numCannuccia].ImpostaColore(mioColoriCannucce.coloreBase);             

            mieCannucce[numCannuccia].SetCinquina(-1);

            numCannucceColorate--;

            elencoCannucceColorate.Remove(numCannuccia); 

            mieiSuoni.SuonoTogli();
               
            // Rebuilds groups and colors from the remaining list positions after the removal.
            ReimpostaColori();
        }

        // Colora returns only while some loose straw is uncolored. With 14 straws and one bundle,
        // 4 are loose, so the button stays off after the fourth is colored.
        if(numCannucceColorate != CannucceVisibili()) StartCoroutine(AttivaPulsante(pulsanteColora));
        if(numCannucceColorate != 0) StartCoroutine(AttivaPulsante(pulsanteDecolora));
        else pulsanteDecolora.interactable = false;
    }


    /// <summary>
    /// Recomputes each colored straw's group and color from its position in elencoCannucceColorate.
    /// </summary>
    private void ReimpostaColori()
    {
        for(int i = 0; i < elencoCannucceColorate.Count; i++)
        {
            int qualeCinquina = i / 5;
            mieCannucce[elencoCannucceColorate[i]].ImpostaColore(mioColoriCannucce.coloreCannuccia[coloriDaUsare[qualeCinquina]]);

            mieCannucce[elencoCannucceColorate[i]].SetCinquina(qualeCinquina);
        }   
    }


    private void InserisciDescrizioneErrore(string descrizione)
    {
        // Separates successive error descriptions with a dash; the first one gets none.
        if(reportCorrente.DescrErrori != "") reportCorrente.DescrErrori += "  -  ";
        reportCorrente.DescrErrori += descrizione;
    }


    IEnumerator Feedback(bool seEsatto)
    {
        yield return new WaitForSeconds(0.1f);
        if(seEsatto)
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
        yield return new WaitForSeconds(0.3f);

        RiproduciClip(audioClip);
    }


    /// <summary>
    /// Accepts a bundle only with exactly ten colored straws; fewer or more plays the matching
    /// voice and logs the attempt. The bundle button comes back after 0.2 s in every case.
    /// </summary>
    public void RaggruppaDecina()
    {
        pulsanteFascetta.interactable = false;

        if(numCannucceColorate != 10)
        {
            StartCoroutine(Feedback(false));

            if(numCannucceColorate < 10)
            {
                 StartCoroutine(MessaggioErrato(vociErrato[0]));
                 string msg = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";
                 InserisciDescrizioneErrore(msg);
                 numErroriEs ++;                 
            }
            if(numCannucceColorate > 10)
            {
                StartCoroutine(MessaggioErrato(vociErrato[1]));
                string msg = "Provato a raggruppare con " + numCannucceColorate.ToString().Trim() + " cannucce.";
                InserisciDescrizioneErrore(msg);
                numErroriEs ++;
            }
        }
        else
        {
            MostraDecina();
        }

        StartCoroutine(AttivaPulsante(pulsanteFascetta));     
    }


     private void MostraDecina()
    {
          // nascondo tutte le cannucce appartenenti a questo raggruppamento & mostro la decina
          

          for(int i = 0; i < numCannucce; i++)
          {
            // Exactly ten straws are colored here, so groups 0 and 1 are exactly those ten. Straws
            // from an earlier bundle also carry group 0 or 1 and are simply hidden again.
            if(mieCannucce[i].GetCinquina() == 0 || mieCannucce[i].GetCinquina() == 1)
            {
                mieCannucce[i].SetVisibile(false);
            }

          }

          // Selects the next bundle image; with at most 20 straws the index is 0 or 1, matching
          // mieDecine.
          mieDecine[decineVisibili].SetActive(true);   

          decineVisibili++;

          numCannucceColorate = 0;

          // Clearing the list restarts grouping at group 0 for the next ten.
          elencoCannucceColorate.Clear();

          pulsanteDecolora.interactable = false;
          
          mieiSuoni.SuonoAggancia();
    }


    public void Conferma()
    {      
        // In step 2 a confirmation does nothing.
        switch(qualeStep)
        {
            case 0:
                   ControllaFascette();
                   break;
            case 1:
                   ControllaRisultato();
                   break;
        }
    
    }


    private int CannucceVisibili()
    {
        // Loose straws still on screen: 17 straws with one bundle gives 17 - 10 = 7.
        return numCannucce - (decineVisibili * 10);
    }


    private void ControllaFascette()
    {
        int numVisibili = CannucceVisibili();
        
        // Bundling is complete once fewer than ten straws are loose. The loose count then appears
        // as single images beside the bundles, and the keypad opens.
        if(numVisibili < 10)
        {
            for(int i = 0; i < numVisibili; i++)
            {
                mieCannucceFinali[i].SetActive(true);            
            }

            for(int i= 0; i < numCannucce; i++)
            {
                mieCannucce[i].SetVisibile(false);
            }                
                              
            mioInputNumerico.SetPulsantiAttivi(true);
            pulsanteElimina.interactable = true;
            
            qualeStep = 1;

            // Saves the bundling errors, then restarts the counter for the typed result.
            reportCorrente.NumeroErroriRaggruppamento = numErroriEs.ToString().Trim();
            numErroriEs = 0;
        }
        else
        {
            StartCoroutine(Feedback(false));

            StartCoroutine(MessaggioErrato(vociErrato[2]));
            string msg = "Provato a confermare senza raggruppare con " + numVisibili.ToString().Trim() + " cannucce.";
            InserisciDescrizioneErrore(msg);
            numErroriEs ++;
        }
    }


    public void ControllaRisultato()
    {
        string valore = testoRisultato.text.Trim();
        
        // Empty input is ignored without counting an error.
        if(valore != "")
        {
            // A match stores the duration and result errors, files the report, locks every
            // control, and enables Avanti after 0.2 s. A mismatch marks the box and logs the typed
            // value.
            if(int.Parse(valore) == numCannucce)
            {                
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
                StartCoroutine(AttivaPulsante(pulsanteAvanti));
                mioInputNumerico.CasellaTestoColoraEsatto();
            }
            else
            {
                StartCoroutine(Feedback(false));
                
                mioInputNumerico.CasellaTestoColoraErrato();
                string msg = "Inserito risultato errato: " + valore;
                InserisciDescrizioneErrore(msg);
                numErroriEs ++;
            }
        }
    }


    IEnumerator AttivaPulsante(Button pulsante)
    {
        // Waiting before enabling makes the button ignore taps during the delay.
        yield return new WaitForSeconds(0.2f);
        // Decolora resta spento se intanto non ci sono più cannucce colorate (decolorate, legate o tolte)
        pulsante.interactable = pulsante != pulsanteDecolora || elencoCannucceColorate.Count > 0;
    }


    public void InserisciRecordReport()
    {
       // The list gets its own object copied field by field, separate from reportCorrente, which
       // GeneraEsercizio reuses for the next exercise.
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

      // preparo tabella 5 colonne con larghezze personalizzate
      float[] widths = {80f, 80f, 80f, 80f, 300f};       
      mioStampaReport.PreparaTabella(5, widths);

      // inserisco intestazioni di tabella 
      mioStampaReport.InserisciCellaTesto("Numero cannucce", true);        
      mioStampaReport.InserisciCellaTesto("Durata", true);                   
      mioStampaReport.InserisciCellaTesto("Numero errori nel raggruppamento", true);    
      mioStampaReport.InserisciCellaTesto("Numero errori nel risultato", true);
      mioStampaReport.InserisciCellaTesto("Descrizione errori", true);         

      // inserisco tutti i dati  
      for(int i = 0; i < listaReport.Count; i++)
      {
          mioStampaReport.InserisciCellaTesto(listaReport[i].Consegna, false);
          mioStampaReport.InserisciCellaTesto(listaReport[i].Durata, false);
          mioStampaReport.InserisciCellaTesto(listaReport[i].NumeroErroriRaggruppamento,false);
          mioStampaReport.InserisciCellaTesto(listaReport[i].NumeroErroriRisultato, false);
          mioStampaReport.InserisciCellaTesto(listaReport[i].DescrErrori, false);             
      }

      mioStampaReport.CompletaDocumento();
    }


    public void Parla()
    {
        // Acts as a toggle: a second press stops the clip; otherwise it plays the instruction for
        // the current step.
        if(mioAudioSource.isPlaying)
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
        // Replaces any clip in progress, since instructions and error voices share this one
        // AudioSource.
        mioAudioSource.clip = audioClip;
        mioAudioSource.Play();
    }

}
