/*
 * Builds a PDF report with iTextSharp in the Report folder and opens it in the system's default
 * viewer. Each document starts with the localised title, an optional subtitle, today's long date
 * and, on request, the right/wrong counts read from the scene. StampaDocumentoTesto adds the lines
 * queued by InserisciRigaReport, and StampaTabellaImmagini lays the tmp PNGs out in a grid. For a
 * custom table, call CreaPDF, then PreparaTabella, then the cell methods, then CompletaDocumento.
 * Fields carry state from step to step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using iTextSharp.text;
using iTextSharp.text.pdf;

using TMPro;

//--------------------------

public class StampaReport : MonoBehaviour
{
    string NomeCartellaFileTemporanei;
    string NomeCartellaReport;
    string NomeFile;
    /// <summary>
    /// One document per print: it is created in CreaDocumento and closed by whichever method
    /// finishes the print.
    /// </summary>
    Document MioPdf;
    DateTime Oggi;
    string DataOdierna;
    string EsattiErrati;
    BaseFont MioFontDiBase;
    iTextSharp.text.Font FontTitolo;
    iTextSharp.text.Font FontSottoTitolo;
    iTextSharp.text.Font FontTabella;
    iTextSharp.text.Font FontIntestazioneTabella;
    PdfPTable TabellaPersonale;
    
    [Header("Titolo: Inserire la key ")]
    [SerializeField]
    string TitoloAttivita = "Titolo dell'attività";

    /// <summary>
    /// Printed as given, without translation, only when not empty, and kept for later prints until
    /// changed.
    /// </summary>
    string SottoTitolo = "";

    /// <summary>
    /// Lines persist across prints until SvuotaArrayReport clears them.
    /// </summary>
    List<string> ListaRighe = new List<string>();
    
    //--------------------
    public void SetSottoTitolo(string strSottoTitolo)
    {
        SottoTitolo = strSottoTitolo;
    }
    
    //--------------------
    public void StampaDocumentoTesto(bool SeEsattiErrati)
    {
        // Order matters: the folder paths are needed to build the file name, and the name and date
        // are needed for the document.
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);
        CreaPDFTesto(SeEsattiErrati);

    }

    //--------------------
    public void StampaTabellaImmagini(bool SeEsattiErrati, int QuanteColonne)
    {
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);
        CreaPDFImmagini(SeEsattiErrati, QuanteColonne);

    }

    //--------------------
    void CreaPDFImmagini(bool SeEsattiErrati, int QuanteColonne)
    {
        PreparaDocumento(SeEsattiErrati);
        
        // creare tabella immagini
        PdfPTable MiaTabella = new PdfPTable(QuanteColonne);
        MiaTabella.TotalWidth = 550f;
        
        // caricare tutti i png
        DirectoryInfo dirInfo = new DirectoryInfo(NomeCartellaFileTemporanei);

        int numImmagini = 0;
        try
        {
            // Only .png files are placed, one per cell, filling rows left to right in the order
            // GetFiles returns them.
            foreach (FileInfo file in dirInfo.GetFiles("*.png"))
            {
                // inserirli nella cella giusta
                iTextSharp.text.Image png = iTextSharp.text.Image.GetInstance(file.FullName);
                MiaTabella.AddCell(png);
                numImmagini++;
            }
        }
        catch
        {
            // un'immagine illeggibile: il documento si chiude comunque, così il file non resta aperto a metà
            MioPdf.Close();
            // The exception is rethrown unchanged, so the viewer is not launched.
            throw;
        }

        // vedere se il numero di immagnini è multiplo del numero di colonne
        // se no, aggiungere alcune celle vuote
        if (numImmagini % QuanteColonne != 0)
        {
            // For example, 7 images in 3 columns leave a remainder of 1, so 3 blank cells are
            // added: two fill the third row and one starts a fourth. With no images, 0 % n is 0
            // and nothing is added.
            for (int k = 1; k <= QuanteColonne; k++)
            {
                MiaTabella.AddCell(new Paragraph("    "));
            }
        }

        MioPdf.Add(MiaTabella);

        MioPdf.Close();
        // UseShellExecute lets the operating system open the .pdf with its associated application.
        System.Diagnostics.Process.Start(new ProcessStartInfo(NomeFile) { UseShellExecute = true });
    }

    //--------------------
    void PreparaDocumento(bool SeEsattiErrati)
    {
        ImpostaFont();
        CreaDocumento();
        InserisciTitolo();
       
        // The date and the counts come from RicavaDati, which must have run first.
        MioPdf.Add(new Paragraph(DataOdierna));

        if(SeEsattiErrati)
        {
            MioPdf.Add(new Paragraph(EsattiErrati));
        }

        // A blank paragraph separates the header from the content.
        MioPdf.Add(new Paragraph("    "));
    }

    //--------------------
    void CreaPDFTesto(bool SeEsattiErrati)
    {
        PreparaDocumento(SeEsattiErrati);

        InserisciRighe();



        MioPdf.Close();
        System.Diagnostics.Process.Start(new ProcessStartInfo(NomeFile) { UseShellExecute = true });

    }

    //-------------------
    void ImpostaFont()
    {
        // Built-in Helvetica with Windows-1252 encoding, not embedded in the file; the four fonts
        // differ only in size, style and colour.
        MioFontDiBase = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
        FontTitolo = new iTextSharp.text.Font(MioFontDiBase, 20, iTextSharp.text.Font.ITALIC, BaseColor.Red);
        FontSottoTitolo = new iTextSharp.text.Font(MioFontDiBase, 16, iTextSharp.text.Font.ITALIC, BaseColor.Red); //Font titoli
        FontTabella = new iTextSharp.text.Font(MioFontDiBase, 12, iTextSharp.text.Font.NORMAL, BaseColor.DarkGray);
        FontIntestazioneTabella = new iTextSharp.text.Font(MioFontDiBase, 11, iTextSharp.text.Font.BOLD, BaseColor.DarkGray);
    }

    //--------------------
    void CreaDocumento()
    {
        // A4 page with margins of 7, 5, 5 and 0 points for left, right, top and bottom.
        MioPdf = new Document(PageSize.A4, 7, 5, 5, 0);

        try
        {
            // FileMode.Create overwrites any existing file at that path; the writer must be
            // attached before Open.
            PdfWriter.GetInstance(MioPdf, new FileStream(NomeFile, FileMode.Create));
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            // Logged to the Unity console, then rethrown so the print stops before any content is
            // added.
            throw;
        }

        MioPdf.Open();
    }


    //------------------------
    // è meglio inserire la key di titolo e farsi ritornare la stringa tradotta
    void InserisciTitolo()
    {
        // 1) nome esercizio
        Paragraph worksheetTitlePdf = new Paragraph(StringaTradotta(TitoloAttivita), FontTitolo); // titolo elemento

        worksheetTitlePdf.Alignment = Element.ALIGN_CENTER; // allineato al centro
        MioPdf.Add(worksheetTitlePdf);                 // creazione titolo nel PDF

        if(SottoTitolo != "")
        {
            Paragraph subTitlePdf = new Paragraph(SottoTitolo, FontSottoTitolo);
            subTitlePdf.Alignment = Element.ALIGN_CENTER; // allineato al centro
            MioPdf.Add(subTitlePdf);                 // creazione sottotitolo nel PDF
        }



    }

    //---------------------
    string StringaTradotta(string key)
    {
        // Unknown keys come back unchanged, so an untranslated title prints as its key.
        return LocalisationManager.instance.GetLocalisedValue(key);
    }


    //-------
    void InserisciRighe()
    {
        if (ListaRighe.Count > 0)
        {
            foreach (string riga in ListaRighe)
            {
                MioPdf.Add(new Paragraph(riga));
            }
        }


    }

    //---------------
    public void InserisciRigaReport(string StringaRiga)
    {
        ListaRighe.Add(StringaRiga);
    }

    //------------------
    public void SvuotaArrayReport()
    {
        ListaRighe.Clear();
    }
    
    //-------------------
    void RecuperaNomiCartelle()
    {
        // Controlla le cartelle e, se manca qualcuna, la crea
        GestoreCartelle.GestisciCartelle();

        // Recupera i percorsi delle cartelle
        NomeCartellaFileTemporanei = GestoreCartelle.GetPathCartellaFileTemporanei();
        NomeCartellaReport = GestoreCartelle.GetPathCartellaReport();
    }

    //---------------------
    void RicavaDati(bool SeEsattiErrati)
    {
        // Data del giorno
        Oggi = DateTime.Today;
        // "D" is the current culture's long date pattern, so the wording follows the system
        // language.
        DataOdierna = Oggi.ToString("D");


        // Calcolo del nome del file. Se esistono già i file, incrementare OGNI VOLTA di una unità
        NomeFile = RicavaNomeFile();

        // Esatti/errati
        if(SeEsattiErrati)
        {
            EsattiErrati = RicavaEsattiErrati();
        }
    }

    //------------------
    string RicavaNomeFile()
    {
        // Month and day are not zero-padded. The loop then takes the first unused number counting
        // up from 1; for example, with _1 and _2 already present it returns the _3 path in the
        // Report folder.
        string SistemaNome = Oggi.Year.ToString() + "_" + Oggi.Month.ToString() + "_" + Oggi.Day.ToString() + "_";

        int NumProgressivo = 1;

        string NomeCompleto = SistemaNome + NumProgressivo.ToString() + ".pdf";
        string percorsoCompleto = Path.Combine(NomeCartellaReport, NomeCompleto);
        while (File.Exists(percorsoCompleto))
        {
            NumProgressivo++;
            NomeCompleto = SistemaNome + NumProgressivo.ToString() + ".pdf";
            percorsoCompleto = Path.Combine(NomeCartellaReport, NomeCompleto);
        }

        return percorsoCompleto;
    }

    //------------------
    string RicavaEsattiErrati()
    {
        // Needs an active object named EsattoErrato that carries that component; GameObject.Find
        // does not see inactive objects.
        EsattoErrato codiceEsattoErrato = GameObject.Find("EsattoErrato").GetComponent<EsattoErrato>();

        int conteggioEsatti = codiceEsattoErrato.GetConteggioEsatti();
        int conteggioErrati = codiceEsattoErrato.GetConteggioErrati();

        string strEsatti = StringaTradotta("feedback_esattoErrato_esatti") + " ";
        string strErrati = StringaTradotta("feedback_esattoErrato_errati") + " ";

        // For 4 right and 1 wrong, this gives the translated right label, 4, a dash, the
        // translated wrong label, and 1.
        return strEsatti + conteggioEsatti.ToString() + " - " + strErrati + conteggioErrati.ToString();
        
    }

    
    //*************************** ESPERIMENTI

    //-------------------
    public void CreaPDF(bool SeEsattiErrati)
    {
        // Opens the document and writes the header but does not close it, so CompletaDocumento
        // must follow.
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);
        PreparaDocumento(SeEsattiErrati);

    }

    //-------------------
    public void PreparaTabella(int QuanteColonne, float[] LarghezzaColonne)
    {
        TabellaPersonale = new PdfPTable(QuanteColonne);
        // LarghezzaColonne needs one relative width per column; for example, {1, 3} makes the
        // second column three times as wide as the first.
        TabellaPersonale.SetWidths(LarghezzaColonne);
    }

    //-------------------
    public void InserisciStringaTesto(string Stringa)
    {
        // Goes straight into the document, so it appears above the custom table, which is added
        // only in CompletaDocumento.
        MioPdf.Add(new Paragraph(Stringa));
    }

    //-------------------
    public void InserisciCellaTesto(string Stringa, bool Grassetto = false)
    {
        Paragraph DaInserire = new Paragraph(Stringa, FontTabella);
        if(Grassetto)
        {
            // A bold cell uses the 11 pt bold header font instead of the 12 pt table font.
            DaInserire = new Paragraph(Stringa, FontIntestazioneTabella);
        }

        TabellaPersonale.AddCell(DaInserire);
    }

    //-------------------
    public void InserisciCellaTestoCentrato(string Stringa, bool Grassetto = false)
    {
        Paragraph DaInserire = new Paragraph(Stringa, FontTabella);
        if (Grassetto)
        {
            DaInserire = new Paragraph(Stringa, FontIntestazioneTabella);
        }

        PdfPCell CellaSfusa = new PdfPCell(DaInserire);
        // Centred both horizontally and vertically, unlike InserisciCellaTesto, which keeps the
        // default alignment.
        CellaSfusa.HorizontalAlignment = Element.ALIGN_CENTER;
        CellaSfusa.VerticalAlignment = Element.ALIGN_MIDDLE;

        TabellaPersonale.AddCell(CellaSfusa);
    }

    //-------------------
    public void CompletaDocumento()
    {
        // Adds the table built since PreparaTabella, then closes and opens the file as the other
        // print paths do.
        MioPdf.Add(TabellaPersonale);

        MioPdf.Close();
        System.Diagnostics.Process.Start(new ProcessStartInfo(NomeFile) { UseShellExecute = true });
    }

}
