/*
 * Plain holder for one exercise's report fields as text: instruction, duration, grouping and
 * result error counts, and an error description. SvuotaReport resets each field to an empty
 * string.
 */
using UnityEngine;

public class ReportEsercizio
{ 
    public string Consegna = "";                // Consegna dell'esercizio
    public string Durata = "";                  // Durata
    public string NumeroErroriRaggruppamento = "";                   
    public string NumeroErroriRisultato = "";
    public string DescrErrori = "";             // Descrizione conteggio errori
    
    //---------
    public void SvuotaReport()
    {
        Consegna = "";
        Durata = "";
        NumeroErroriRaggruppamento = "";
        NumeroErroriRisultato = "";
        DescrErrori = "";
    }
    
}
