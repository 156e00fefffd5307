/*
 * Static helper for the user-data folder tree under StreamingAssets: DatiUtente, with tmp, Report
 * and Feedback inside it. GestisciCartelle creates any folder that is missing, and the getters
 * return the full paths. EliminaFileTemporanei empties tmp, and ElencoFileImgCartella lists the
 * image file names in a folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GestoreCartelle
{

    /// <summary>
    /// Static initialisers run in textual order, so the parent path is built before the three paths
    /// that combine with it; the constants can sit below because const values are fixed at compile
    /// time.
    /// </summary>
    static string PathCartellaDatiUtente = Path.Combine(Application.streamingAssetsPath, NOME_CARTELLA_DATI_UTENTE);
    static string PathCartellaFileTemporanei = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_FILE_TEMPORANEI);
    static string PathCartellaReport = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_REPORT);
    static string PathCartellaFeedback = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_FEEDBACK);

    const string NOME_CARTELLA_DATI_UTENTE = "DatiUtente";
    const string NOME_CARTELLA_FILE_TEMPORANEI = "tmp";
    const string NOME_CARTELLA_REPORT = "Report";
    const string NOME_CARTELLA_FEEDBACK = "Feedback";

    //---------------------
    public static void GestisciCartelle()
    {
        // Controlla le cartelle e, se manca qualcuna, la crea
        ControllaCartelle();

    }

    //----------------------
    static void ControllaCartelle()
    {
        // Each folder is created only when missing, so repeated calls change nothing once all four
        // exist.
        if (!Directory.Exists(PathCartellaDatiUtente))
        {
            Directory.CreateDirectory(PathCartellaDatiUtente);
        }

        if (!Directory.Exists(PathCartellaFileTemporanei))
        {
            Directory.CreateDirectory(PathCartellaFileTemporanei);
        }

        if (!Directory.Exists(PathCartellaReport))
        {
            Directory.CreateDirectory(PathCartellaReport);
        }

        if (!Directory.Exists(PathCartellaFeedback))
        {
            Directory.CreateDirectory(PathCartellaFeedback);
        }
    }

    //--------------------
    public static void EliminaFileTemporanei()
    {
        // tmp must exist, because GetFiles on a missing folder throws; GestisciCartelle creates
        // it.
        DirectoryInfo dirInfo = new DirectoryInfo(GetPathCartellaFileTemporanei());
        // AllDirectories also deletes files in nested folders, but the folders themselves remain.
        foreach (FileInfo file in dirInfo.GetFiles("*.*", SearchOption.AllDirectories))
        {
            try
            {
                // A file that cannot be deleted, for example one still open, is skipped and the
                // loop continues.
                File.Delete(file.FullName);
            }
            catch {}
        }

    }

    //-----------------------
    public static string GetPathCartellaDatiUtente()
    {
        return PathCartellaDatiUtente;
    }

    //---------------
    public static string GetPathCartellaFileTemporanei()
    {
        return PathCartellaFileTemporanei;
    }

    //---------------
    public static string GetPathCartellaReport()
    {
        return PathCartellaReport;
    }

    //---------------
    public static string GetPathCartellaFeedback()
    {
        return PathCartellaFeedback;
    }

    //---------------
    public static List<string> ElencoFileImgCartella(string Percorso)
    {
        List<string> listaImg = new List<string>();

        DirectoryInfo dirInfo = new DirectoryInfo(Percorso);

        // Returns bare file names, not paths, with all .png names listed before all .jpg names.
        foreach (FileInfo file in dirInfo.GetFiles("*.png"))
        {
            listaImg.Add(file.Name);
        }

        foreach (FileInfo file in dirInfo.GetFiles("*.jpg"))
        {
            listaImg.Add(file.Name);
        }


        return listaImg;
    }


}
