using UnityEngine;

// Classe per formattare le stringhe con i tempi. ATTENZIONE: bada solo alla struttura, non ai valori ammissibili
public class Formati
{
    // Formatta in minuti e secondi a parire dalla variabile Durata
    public static string DurataFormattataMS(float Durata)
    {
        string risp = "";
        // The cast truncates the fraction, so 125.9 gives "2'   05\"".
        int dur = (int)Durata;
        int min = dur / 60;
        dur = dur % 60;

        // Under one minute the minutes part is left out entirely.
        if (min > 0)
        {
            string strmin = min.ToString().Trim();
            risp += strmin + "'   ";
        }

        string strsec = dur.ToString("00").Trim();
        risp += strsec + "\"" ;

        return risp;
    }

    // stessa cosa ma con centesimi
    public static string DurataFormattataMSC(float Durata)
    {
        string risp = "";
        int dur = (int)Durata;
        int min = dur / 60;
        // Computed before dur is reduced modulo 60, since it needs the whole truncated seconds;
        // 125.37 gives 37, shown as "2'   05\"   37c".
        int cent = (int)((Durata - dur) * 100);
        dur = dur % 60;

        if (min > 0)
        {
            string strmin = min.ToString().Trim();
            risp += strmin + "'   ";
        }

        string strsec = dur.ToString("00").Trim();
        risp += strsec + "\"" + "   ";

        string strcent = cent.ToString("00").Trim();
        risp += strcent + "c";

        return risp;
    }
}
