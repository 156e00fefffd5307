using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Esempio;
using TMPro;
using UnityEngine;

namespace Test
{
    // Un'esecuzione del programma come la fa l'ospite, con i dati utente in una cartella temporanea
    // (copia delle StreamingAssets) e le preferenze in un file temporaneo nuovo per ogni test.
    public static class Ambiente
    {
        static string cartella;
        static StringWriter console;

        public static string DatiUtente
        {
            get { return Path.Combine(cartella, "StreamingAssets", "DatiUtente"); }
        }

        public static string Uscita
        {
            get { return console.ToString(); }
        }

        //----------
        public static void Prepara(string cultura = "it-IT")
        {
            if (cartella == null)
            {
                cartella = Path.Combine(Path.GetTempPath(), "toduino-test-" + Guid.NewGuid().ToString("N"));
                string lingue = Path.Combine(cartella, "StreamingAssets", "Localisation");
                Directory.CreateDirectory(lingue);
                foreach (string file in Directory.GetFiles(Path.Combine(Scene.CartellaAssets(), "StreamingAssets", "Localisation")))
                {
                    File.Copy(file, Path.Combine(lingue, Path.GetFileName(file)));
                }
                Application.dataPath = cartella;
            }
            CultureInfo.CurrentUICulture = new CultureInfo(cultura);
            PlayerPrefs.PercorsoFile = Path.Combine(cartella, "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            console = new StringWriter();
            Console.SetOut(console);
        }

        //----------
        public static void Avvia(string cultura = "it-IT")
        {
            Prepara(cultura);
            Programma.Avvia();
        }

        //----------
        // Una nuova esecuzione, che rilegge le preferenze salvate
        public static void Riavvia()
        {
            PlayerPrefs.PercorsoFile = PlayerPrefs.PercorsoFile;
            Programma.Avvia();
        }

        //----------
        // Un comando dell'ospite, seguito come nell'ospite da un secondo di frame
        public static void Comando(string riga)
        {
            Programma.Esegui(riga);
            Motore.EseguiSecondi(1f);
        }

        //----------
        public static GameObject Trova(string percorso)
        {
            return Programma.Trova(percorso);
        }

        //----------
        public static TMP_Text Testo(string percorso)
        {
            return Trova(percorso).GetComponent<TMP_Text>();
        }

        //----------
        public static string[] Figli(string percorso)
        {
            return Trova(percorso).transform.Cast<Transform>().Select(t => t.name).ToArray();
        }
    }
}
