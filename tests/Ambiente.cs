/*
 * Builds the environment every test runs in. Prepara points Application.dataPath at a temporary
 * folder that holds the localisation files, gives each test a new preferences file, and sends the
 * console into a StringWriter that Uscita reads back. Avvia and Riavvia start the program on top
 * of that. Comando runs a host command and then a second of frames, and Trova, Testo and Figli
 * look up scene objects by path. Png, with its helpers Blocco and Intero, writes small valid PNG
 * files for tests that need user images.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Esempio;
using TMPro;
using UnityEngine;

namespace Test
{
    // Un'esecuzione del programma come la fa l'ospite, con i dati utente in una cartella temporanea
    // (copia delle StreamingAssets) e le preferenze in un file temporaneo nuovo per ogni test.
    public static class Ambiente
    {
        /// <summary>
        /// Created once per process and kept across tests, so files written under DatiUtente stay
        /// there for later tests unless a test removes them.
        /// </summary>
        static string cartella;
        /// <summary>
        /// Replaced by each Prepara, so Uscita holds only what was written since the last Prepara,
        /// including output after a Riavvia.
        /// </summary>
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
            // Only the first call builds the folder and copies the localisation files; later calls
            // reuse it.
            if (cartella == null)
            {
                cartella = Path.Combine(Path.GetTempPath(), "toduino-test-" + Guid.NewGuid().ToString("N"));
                string lingue = Path.Combine(cartella, "StreamingAssets", "Localisation");
                Directory.CreateDirectory(lingue);
                foreach (string file in Directory.GetFiles(Path.Combine(Scene.CartellaAssets(), "StreamingAssets", "Localisation")))
                {
                    File.Copy(file, Path.Combine(lingue, Path.GetFileName(file)));
                }
                // DatiUtente is built from this path, so all user data lands under the temporary
                // folder.
                Application.dataPath = cartella;
            }
            CultureInfo.CurrentUICulture = new CultureInfo(cultura);
            // A new file name on each call means every test starts with no saved preferences.
            PlayerPrefs.PercorsoFile = Path.Combine(cartella, "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            console = new StringWriter();
            Console.SetOut(console);
        }

        //----------
        public static void Avvia(string cultura = "it-IT")
        {
            // Prepara runs first, so a new preferences file is used; a test that saved preferences
            // must call Riavvia instead.
            Prepara(cultura);
            Programma.Avvia();
        }

        //----------
        // Una nuova esecuzione, che rilegge le preferenze salvate
        public static void Riavvia()
        {
            // Assigning the same path still runs the setter, and the file is kept, unlike in
            // Prepara, so whatever SavePrefsToDisk wrote is there to read.
            PlayerPrefs.PercorsoFile = PlayerPrefs.PercorsoFile;
            Programma.Avvia();
        }

        //----------
        // Un comando dell'ospite, seguito come nell'ospite da un secondo di frame
        public static void Comando(string riga)
        {
            Programma.Esegui(riga);
            // Running frames after the command lets effects that are spread over later frames
            // settle before the test inspects the scene.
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
            // Enumerating a Transform yields only its direct children, in order, so grandchildren
            // are not listed.
            return Trova(percorso).transform.Cast<Transform>().Select(t => t.name).ToArray();
        }
    
        //----------
        // Un PNG vero (grigio, largo w e alto h), come le immagini che l'utente mette nelle sue cartelle
        public static byte[] Png(int w, int h)
        {
            MemoryStream righe = new MemoryStream();
            // leaveOpen true keeps righe usable after the using block, and disposing the zlib
            // stream there flushes the compressed data before righe is read.
            using (ZLibStream zlib = new ZLibStream(righe, CompressionLevel.Fastest, true))
            {
                for (int y = 0; y < h; y++)
                {
                    // Each scanline starts with filter byte 0 (no filter) and holds w pixels of
                    // three bytes, all 128; Png(4, 4) gives 4 rows of 13 bytes before compression.
                    zlib.WriteByte(0);
                    zlib.Write(Enumerable.Repeat((byte)128, w * 3).ToArray());
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            // Width and height as big-endian ints, then bit depth 8, colour type 2 (RGB), and
            // compression, filter and interlace methods 0, as the PNG format lays out IHDR.
            byte[] intestazione = Intero(w).Concat(Intero(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray();
            Blocco(png, "IHDR", intestazione);
            Blocco(png, "IDAT", righe.ToArray());
            Blocco(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        //----------
        static void Blocco(MemoryStream png, string tipo, byte[] dati)
        {
            // The CRC covers the chunk type and the data but not the length, as PNG requires.
            byte[] tipoEDati = Encoding.ASCII.GetBytes(tipo).Concat(dati).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in tipoEDati)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    // Bitwise CRC-32 with the reflected polynomial, starting from all ones and
                    // inverted when written.
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            png.Write(Intero(dati.Length));
            png.Write(tipoEDati);
            // The cast keeps the bits unchanged, and Intero writes them big-endian.
            png.Write(Intero((int)~crc));
        }

        //----------
        static byte[] Intero(int valore)
        {
            // Most significant byte first, so 64 gives 0, 0, 0, 64.
            return new[] { (byte)(valore >> 24), (byte)(valore >> 16), (byte)(valore >> 8), (byte)valore };
        }
    }
}
