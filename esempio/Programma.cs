/*
 * Runs the game from the console in place of Unity. Main can seed Random from the first argument,
 * points Application.dataPath at the project's Assets folder, and Avvia loads scene 0 and runs
 * frames until Menu is active. Each non-blank input line is echoed with "> " and passed to Esegui,
 * which splits it into a verb and an argument and hands it to Clicca, Imposta, Tasti, Mostra or a
 * timed wait. After each command one simulated second runs. Commands name objects by
 * slash-separated paths, which Trova resolves against Motore.Oggetti.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Esempio
{
    // L'avvio: fa la parte di Unity. Carica la scena Loader, fa girare i frame fino al menu, poi legge i comandi,
    // uno per riga, fino alla fine dell'ingresso o a Application.Quit; dopo ogni comando fa girare un secondo.
    public static class Programma
    {
        //----------
        public static int Main(string[] args)
        {
            // int.Parse throws FormatException on a non-numeric argument, and nothing here catches
            // it, so the program stops. With no argument, no seed is set here.
            if (args.Length > 0)
            {
                UnityEngine.Random.InitState(int.Parse(args[0]));
            }
            // CartellaAssets throws DirectoryNotFoundException when no ancestor folder holds the
            // Assets path, so the program ends before any scene loads.
            Application.dataPath = Scene.CartellaAssets();
            Avvia();

            string riga;
            // The quit flag is checked before each read, so a command that leads to
            // Application.Quit ends the loop after its one-second run and reads no more input.
            while (!Application.UscitaRichiesta && (riga = Console.ReadLine()) != null)
            {
                // Blank or whitespace-only lines are not echoed and let no time pass.
                if (riga.Trim() == "")
                {
                    continue;
                }
                Console.WriteLine("> " + riga.Trim());
                Esegui(riga);
                // Every command, including unknown and invalid ones, is followed by one second, so
                // "wait 2" advances three seconds in all.
                Motore.EseguiSecondi(1f);
            }
            return 0;
        }

        //----------
        // Registra le scene, carica la prima e fa girare i frame finché il menu è pronto
        public static void Avvia()
        {
            Motore.Azzera();
            Scene.Registra();
            Motore.CaricaScena(0);
            // The 500-frame cap ends the wait if Menu never becomes active, and the program then
            // goes on with whatever scene is active.
            for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != "Menu"; i++)
            {
                Motore.EseguiFrame();
            }
            Motore.EseguiSecondi(0.2f);
        }

        //----------
        public static void Esegui(string riga)
        {
            // Split(' ', 2) keeps everything after the first space as one argument: "set
            // PanelImpostazioni/Volume 0.5" gives the verb "set" and the argument
            // "PanelImpostazioni/Volume 0.5".
            string[] parti = riga.Trim().Split(' ', 2);
            string argomento = parti.Length > 1 ? parti[1].Trim() : "";
            try
            {
                switch (parti[0])
                {
                    case "click":
                        Clicca(argomento);
                        break;
                    case "set":
                        // Splitting at the last space lets the path contain spaces. With no space
                        // at all, LastIndexOf gives -1 and Substring(0, -1) throws
                        // ArgumentOutOfRangeException, which the first catch reports as an invalid
                        // command.
                        int spazio = argomento.LastIndexOf(' ');
                        Imposta(argomento.Substring(0, spazio), argomento.Substring(spazio + 1));
                        break;
                    case "key":
                        Tasti(argomento);
                        break;
                    case "show":
                        Console.Write(Mostra());
                        break;
                    case "wait":
                        // Invariant culture makes "0.5" parse with a dot whatever the machine's
                        // locale.
                        Motore.EseguiSecondi(float.Parse(argomento, CultureInfo.InvariantCulture));
                        break;
                    default:
                        Console.WriteLine("Comando sconosciuto: " + parti[0] + " (click, set, key, show, wait)");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Comando non valido: " + riga.Trim() + " (" + e.Message + ")");
            }
            catch (Exception e)
            {
                // Handlers bound by name in Scene are run through reflection, so their exceptions
                // arrive wrapped in TargetInvocationException and are unwrapped before logging.
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        //----------
        // L'oggetto al percorso dato: i nomi dalla radice della scena, uniti da /
        public static GameObject Trova(string percorso)
        {
            // Only the first segment names a root. The rest, which may hold further slashes, goes
            // to Transform.Find: "PanelImpostazioni/Salva" finds the root PanelImpostazioni, then
            // its child Salva.
            string[] parti = percorso.Split('/', 2);
            // Several roots can share a name. An active one is preferred, and among equals the
            // stable OrderBy keeps the first in Motore.Oggetti.
            GameObject radice = Motore.Oggetti
                .Where(go => go.transform.parent == null && go.name == parti[0])
                .OrderBy(go => go.activeSelf ? 0 : 1)
                .FirstOrDefault();
            // A missing root and a missing child both end in null and the ArgumentException below.
            Transform trovato = radice == null || parti.Length == 1 ? radice?.transform : radice.transform.Find(parti[1]);
            if (trovato == null)
            {
                throw new ArgumentException("nessun oggetto " + percorso);
            }
            return trovato.gameObject;
        }

        //----------
        static void Clicca(string percorso)
        {
            // Button.Clicca refuses inactive or non-interactable buttons. The message below tells
            // the two apart by activeInHierarchy.
            Button pulsante = Trova(percorso).GetComponent<Button>();
            if (pulsante == null)
            {
                Console.WriteLine(percorso + " non è un pulsante");
            }
            else if (!pulsante.Clicca())
            {
                Console.WriteLine(percorso + (pulsante.gameObject.activeInHierarchy ? " non è cliccabile" : " non è attivo"));
            }
        }

        //----------
        static void Imposta(string percorso, string valore)
        {
            GameObject oggetto = Trova(percorso);
            // The checks run in the order slider, toggle, dropdown, and the first match wins.
            // Values go through each component's setter, so the onValueChanged listeners wired in
            // Scene fire whenever the value actually changes.
            if (oggetto.GetComponent<Slider>() is Slider slider)
            {
                slider.value = float.Parse(valore, CultureInfo.InvariantCulture);
            }
            else if (oggetto.GetComponent<Toggle>() is Toggle toggle)
            {
                // bool.Parse ignores case: "True" and "false" are both accepted.
                toggle.isOn = bool.Parse(valore);
            }
            else if (oggetto.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                dropdown.value = int.Parse(valore);
            }
            else
            {
                Console.WriteLine(percorso + " non è uno slider, un toggle o un dropdown");
            }
        }

        //----------
        // Preme i tasti (es. Escape o LeftControl+I) per un frame e li rilascia nel seguente
        static void Tasti(string tasti)
        {
            // Names are matched ignoring case, so "leftcontrol+i" works like "LeftControl+I". All
            // keys are pressed together for exactly one frame.
            KeyCode[] codici = tasti.Split('+').Select(t => Enum.Parse<KeyCode>(t.Trim(), true)).ToArray();
            foreach (KeyCode codice in codici)
            {
                Input.PremiTasto(codice);
            }
            Motore.EseguiFrame();
            foreach (KeyCode codice in codici)
            {
                // No frame runs after the release here, so the next frame to run, normally within
                // the second that follows the command, is the first to see the keys up.
                Input.RilasciaTasto(codice);
            }
        }

        //----------
        // La scena attiva: un oggetto attivo per riga, rientrato secondo la profondità, col suo stato
        public static string Mostra()
        {
            StringBuilder testo = new StringBuilder("Scena " + SceneManager.GetActiveScene().name + "\n");
            // Only roots are walked here. The recursion covers the rest.
            foreach (GameObject radice in Motore.Oggetti.Where(go => go.transform.parent == null))
            {
                Mostra(radice, 0, testo);
            }
            return testo.ToString();
        }

        //----------
        static void Mostra(GameObject oggetto, int profondita, StringBuilder testo)
        {
            // Returning here skips the whole subtree, so children of a hidden object are never
            // listed, whatever their own state.
            if (!oggetto.activeSelf)
            {
                return;
            }
            // Two spaces per level of depth.
            testo.Append(new string(' ', profondita * 2)).Append(oggetto.name);
            if (oggetto.GetComponent<TMP_Text>() is TMP_Text tmp)
            {
                testo.Append("  \"").Append(tmp.text).Append('"');
                // The style is compared with ==, so only a style of exactly SmallCaps is reported.
                if (tmp.fontStyle == FontStyles.SmallCaps)
                {
                    testo.Append(" maiuscoletto");
                }
                if (tmp.fontMaterial != null)
                {
                    testo.Append(" materiale ").Append(tmp.fontMaterial.name);
                }
            }
            if (oggetto.GetComponent<Image>() is Image immagine)
            {
                testo.Append("  colore ").Append(immagine.color);
                if (immagine.sprite != null)
                {
                    // A sprite with no name is shown by its texture size instead, for example
                    // "utente 64x64".
                    testo.Append(" immagine ").Append(immagine.sprite.name != "" ? immagine.sprite.name
                        : "utente " + immagine.sprite.texture.width + "x" + immagine.sprite.texture.height);
                }
            }
            if (oggetto.GetComponent<Button>() is Button pulsante)
            {
                testo.Append(pulsante.interactable ? "  [cliccabile]" : "  [non cliccabile]");
            }
            if (oggetto.GetComponent<Toggle>() is Toggle toggle)
            {
                testo.Append("  spunta ").Append(toggle.isOn ? "sì" : "no");
            }
            if (oggetto.GetComponent<Slider>() is Slider slider)
            {
                // "0.##" prints at most two decimals: 0.756 prints as "0.76" and 1 as "1".
                testo.Append("  valore ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            if (oggetto.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                // Prints the selected index and then every option's text in list order.
                testo.Append("  scelta ").Append(dropdown.value)
                    .Append(" [").Append(string.Join(", ", dropdown.options.Select(o => o.text))).Append(']');
            }
            testo.Append('\n');
            foreach (Transform figlio in oggetto.transform)
            {
                Mostra(figlio.gameObject, profondita + 1, testo);
            }
        }
    }
}
