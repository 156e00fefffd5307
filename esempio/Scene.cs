/*
 * Builds the objects of each scene in code. Registra gives Motore one builder per scene name:
 * Loader, Menu, and Es1 to Es5, which all share Esercizio with different parameters. Builders
 * create objects with Crea and add components. Imposta fills serialized fields, private ones
 * included, by reflection, and onClick listeners are wired by hand, with Chiama binding
 * exercise-script methods by name. Because fields and methods are named by strings, renaming one
 * in the scripts shows up only at runtime. CartellaAssets finds the folder that Programma uses as
 * Application.dataPath.
 */
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Esempio
{
    // Costruisce in codice gli oggetti di ogni scena, come li caricherebbe Unity dal file della scena:
    // nomi, componenti, campi serializzati e collegamenti dei pulsanti.
    // Grafica e suoni sono segnaposto vuoti: un nome e nient'altro.
    public static class Scene
    {
        /// <summary>
        /// A relative path, looked up under each ancestor folder by CartellaAssets.
        /// </summary>
        const string CARTELLA_ASSETS = "src/unity-project/Unity_ToDuino_Stock_ita_Project/Assets";

        //----------
        public static void Registra()
        {
            Motore.RegistraScena("Loader", Loader);
            Motore.RegistraScena("Menu", Menu);
            // The arguments are cannucceSparse, quanteCannucce, conFascetta and conInputNumerico.
            // Es3, for example, gets the box layout with 9 straws and no bundle button, and Es5 is
            // the only exercise without numeric input.
            Motore.RegistraScena("Es1", () => Esercizio(typeof(Es1), "titolo_es1", true, 20, true, true));
            Motore.RegistraScena("Es2", () => Esercizio(typeof(Es2), "titolo_es2", true, 20, true, true));
            Motore.RegistraScena("Es3", () => Esercizio(typeof(Es3), "titolo_es3", false, 9, false, true));
            Motore.RegistraScena("Es4", () => Esercizio(typeof(Es4), "titolo_es4", false, 20, true, true));
            Motore.RegistraScena("Es5", () => Esercizio(typeof(Es5), "titolo_es5", false, 20, true, false));
        }

        //----------
        // La cartella Assets del progetto Unity, cercata risalendo dalla cartella corrente o da quella del programma
        public static string CartellaAssets()
        {
            // The current directory is searched up to the root before the program's own folder,
            // and the first match wins.
            foreach (string inizio in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(inizio); d != null; d = d.Parent)
                {
                    string percorso = Path.Combine(d.FullName, CARTELLA_ASSETS);
                    if (Directory.Exists(percorso))
                    {
                        return percorso;
                    }
                }
            }
            throw new DirectoryNotFoundException(CARTELLA_ASSETS);
        }

        //----------
        static void Loader()
        {
            Crea("Main Camera").AddComponent<Camera>();

            GameObject loader = Crea("Loader");
            loader.AddComponent<GameLoader>();
            loader.AddComponent<SceneLoader>();

            LocalisationManager localisation = Crea("LocalisationManager").AddComponent<LocalisationManager>();
            // These private serialized fields are set by their exact names. Only it and en are
            // offered as languages.
            Imposta(localisation, "defaultLanguageFile", "it");
            Imposta(localisation, "lingueSupportate", new[]
            {
                new LanguageFlag { languageID = "it", flagImage = new Sprite("bandiera_it") },
                new LanguageFlag { languageID = "en", flagImage = new Sprite("bandiera_en") }
            });
        }

        //----------
        static void Menu()
        {
            Crea("Main Camera").AddComponent<Camera>();

            GameObject gestori = Crea("Gestori");
            gestori.AddComponent<VolumeAudio>();
            SceneLoader sceneLoader = gestori.AddComponent<SceneLoader>();

            // The Prefabs root is inactive, so the background prefabs under it stay hidden and
            // Mostra never lists them. BackgroundLoader only holds references to them, and
            // SfondoCielo is the default.
            GameObject prefabs = Crea("Prefabs");
            prefabs.SetActive(false);
            Imposta(Crea("Sfondo").AddComponent<BackgroundLoader>(), "sfondiSupportati", new[]
            {
                new BackgroundData { backgroundPrefab = Sfondo("SfondoCielo", "#87CEEB", prefabs), backgroundNameID = "sfondo_cielo", isDefault = true },
                new BackgroundData { backgroundPrefab = Sfondo("SfondoPrato", "#7CB342", prefabs), backgroundNameID = "sfondo_prato" }
            });

            Testo("Titolo", null, "menu_titolo");

            // Pulsanti degli esercizi e dell'uscita
            Transform pulsantiMenu = Crea("PulsantiMenu").transform;
            // Each exercise button's PulsantiMenu is kept so the panel's open and close buttons
            // can disable and re-enable it below.
            PulsantiMenu[] pulsantiEsercizi = new PulsantiMenu[5];
            for (int i = 0; i < 5; i++)
            {
                // scena is declared inside the loop, so each lambda captures its own name. When i
                // is 2, the button is "Es3", has the key "titolo_es3" and opens Es3.
                string scena = "Es" + (i + 1);
                Button pulsante = PulsanteConTesto(scena, pulsantiMenu, "titolo_es" + (i + 1));
                PulsantiMenu materiali = pulsante.gameObject.AddComponent<PulsantiMenu>();
                Imposta(materiali, "materialeDisabilitato", new Material("menu_disabilitato"));
                Imposta(materiali, "materialeSelezionato", new Material("menu_selezionato"));
                pulsantiEsercizi[i] = materiali;
                // Listeners run in the order added, so the selected material is applied before the
                // scene opens.
                pulsante.onClick.AddListener(materiali.UsaMaterialeSelezionato);
                pulsante.onClick.AddListener(() => sceneLoader.ApriScenaERitorna(scena));
            }
            Button esci = PulsanteConTesto("Esci", pulsantiMenu, "menu_esci");
            // testoEsci is kept because the settings buttons change its material later.
            PulsanteTesto testoEsci = MaterialiTesto(esci);
            esci.onClick.AddListener(testoEsci.PremiPulsante);
            esci.onClick.AddListener(sceneLoader.ChiudiProgramma);

            // Pannello delle impostazioni, chiuso all'avvio
            GameObject pannello = Crea("PanelImpostazioni");
            // The panel starts inactive, so Trova and Mostra treat it as hidden until apri
            // activates it.
            pannello.tag = "Menu";
            pannello.SetActive(false);
            Transform p = pannello.transform;
            GestioneImpostazioni impostazioni = pannello.AddComponent<GestioneImpostazioni>();
            Testo("Titolo", p, "menu_impostazioni");

            Slider volume = Controllo<Slider>("Volume", p, "impostazioni_volume");
            TMP_Dropdown lingua = Controllo<TMP_Dropdown>("Lingua", p, "impostazioni_lingua");
            TMP_Dropdown sfondo = Controllo<TMP_Dropdown>("Sfondo", p, "impostazioni_sfondo");
            Toggle maiuscoletto = Controllo<Toggle>("Maiuscoletto", p, "impostazioni_maiuscoletto");
            Imposta(impostazioni, "volumeSlider", volume);
            Imposta(impostazioni, "dropdownLingua", lingua);
            Imposta(impostazioni, "dropdownSfondo", sfondo);
            Imposta(impostazioni, "maiuscolettoToggle", maiuscoletto);
            // The value the event passes is discarded, and the handlers are called with no
            // argument.
            lingua.onValueChanged.AddListener(_ => impostazioni.ChangeLanguageToDropdownSelection());
            sfondo.onValueChanged.AddListener(_ => impostazioni.LoadSelectedBackground());
            maiuscoletto.onValueChanged.AddListener(_ => impostazioni.RefreshAllText());

            // PulsanteConTesto has already added an empty listener, so each real action runs
            // second.
            PulsanteConTesto("Salva", p, "impostazioni_salva").onClick.AddListener(impostazioni.SaveOptions);
            PulsanteConTesto("Ripristina", p, "impostazioni_ripristina").onClick.AddListener(impostazioni.ResettaPreferenzeRiavviaGioco);
            PulsanteConTesto("CartellaFeedback", p, "impostazioni_cartella_feedback").onClick.AddListener(impostazioni.ApriCartellaFeedback);
            PulsanteConTesto("CartellaReport", p, "impostazioni_cartella_report").onClick.AddListener(impostazioni.ApriCartellaReport);

            // Apertura (pulsante o scorciatoia) e chiusura (pulsante o Esc) del pannello
            Button apri = PulsanteConTesto("Impostazioni", null, "menu_impostazioni");
            PulsanteTesto testoApri = MaterialiTesto(apri);
            apri.gameObject.AddComponent<Animator>();
            KeyboardShortcut scorciatoia = apri.gameObject.AddComponent<KeyboardShortcut>();
            Imposta(scorciatoia, "tastoModificatore", KeyCode.LeftControl);
            Imposta(scorciatoia, "tastoComando", KeyCode.I);
            // Opening activates the panel, and the close button below deactivates it. Both go
            // through ElementActivationToggle.
            Attivazione(apri, new[] { pannello }, new GameObject[0]);

            Button chiudi = PulsanteConTesto("Chiudi", p, "impostazioni_chiudi");
            chiudi.gameObject.AddComponent<EsciDaMenu>();
            Attivazione(chiudi, new GameObject[0], new[] { pannello });

            // Col pannello aperto i pulsanti del menu sono disabilitati
            apri.onClick.AddListener(testoApri.PremiPulsante);
            apri.onClick.AddListener(testoEsci.PulsanteDisattivo);
            chiudi.onClick.AddListener(testoApri.PulsanteAttivo);
            chiudi.onClick.AddListener(testoEsci.PulsanteAttivo);
            foreach (PulsantiMenu materiali in pulsantiEsercizi)
            {
                Button pulsante = materiali.GetComponent<Button>();
                apri.onClick.AddListener(() => { materiali.UsaMaterialeDisabilitato(); pulsante.interactable = false; });
                chiudi.onClick.AddListener(() => { materiali.UsaMaterialeDefault(); pulsante.interactable = true; });
            }
            // Exit is disabled while the panel is open and enabled again on close, like the
            // exercise buttons.
            apri.onClick.AddListener(() => esci.interactable = false);
            chiudi.onClick.AddListener(() => esci.interactable = true);
        }

        //----------
        // Una scena d'esercizio: l'oggetto radice col suo script e ciò che lo script cerca sotto di sé
        static void Esercizio(Type tipo, string titolo, bool cannucceSparse, int quanteCannucce, bool conFascetta, bool conInputNumerico)
        {
            Crea("Main Camera").AddComponent<Camera>();
            SceneLoader sceneLoader = Crea("SceneLoader").AddComponent<SceneLoader>();

            GameObject esercizio = Crea("Esercizio");
            // The script type is known only at runtime, so the generic AddComponent is built for
            // it by reflection.
            Component script = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(tipo).Invoke(esercizio, null);
            esercizio.AddComponent<ColoriCannucce>();
            Imposta(esercizio.AddComponent<StampaReport>(), "TitoloAttivita", titolo);
            esercizio.AddComponent<AudioSource>();
            Transform e = esercizio.transform;
            // Only non-public instance fields are scanned, and private fields of base classes are
            // not among them. Each AudioClip field gets a 1.5 s clip. Each AudioClip[] field gets
            // 3 clips, except Es5's vociErrato, which gets 7, named "Es5_vociErrato0" to
            // "Es5_vociErrato6".
            foreach (FieldInfo campo in tipo.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (campo.FieldType == typeof(AudioClip))
                {
                    campo.SetValue(script, new AudioClip(tipo.Name + "_" + campo.Name, 1.5f));
                }
                else if (campo.FieldType == typeof(AudioClip[]))
                {
                    int quante = campo.Name == "vociErrato" && tipo == typeof(Es5) ? 7 : 3;
                    AudioClip[] clip = new AudioClip[quante];
                    for (int i = 0; i < quante; i++)
                    {
                        clip[i] = new AudioClip(tipo.Name + "_" + campo.Name + i, 1.5f);
                    }
                    campo.SetValue(script, clip);
                }
            }

            Testo("Titolo", e, titolo);

            Transform suoni = Crea("SuoniDefault", e).transform;
            suoni.gameObject.AddComponent<SuoniDefault>();
            foreach (string nome in new[] { "Aggancia", "Ricomincia", "Elimina", "Inserisci", "Togli", "Click", "PulsanteDefault" })
            {
                // Each sound object gets a 0.3 s clip named from its lower-cased name, for example
                // "suono_pulsantedefault".
                Imposta(Crea(nome, suoni).AddComponent<ClickSound>(), "suonoClick", new AudioClip("suono_" + nome.ToLower(), 0.3f));
            }

            GameObject esattoErrato = Crea("EsattoErrato", e);
            EsattoErrato feedback = esattoErrato.AddComponent<EsattoErrato>();
            Imposta(feedback, "faccinaSi", new Sprite("faccina_si"));
            Imposta(feedback, "faccinaNo", new Sprite("faccina_no"));
            Imposta(feedback, "audioSi", new AudioClip("audio_si", 1f));
            Imposta(feedback, "audioNo", new AudioClip("audio_no", 1f));
            Imposta(feedback, "audioFinito", new AudioClip("audio_finito", 2f));
            Crea("Faccina", esattoErrato.transform).AddComponent<Image>();
            Crea("ContEsatti", esattoErrato.transform).AddComponent<TextMeshProUGUI>();
            Crea("ContErrati", esattoErrato.transform).AddComponent<TextMeshProUGUI>();

            // Pulsanti a destra, collegati allo script come nell'inspector di Unity
            Transform destra = Crea("PanelPulsantiDestra", e).transform;
            // The numeric input is built before the right-hand buttons because Elimina needs its
            // SvuotaCasellaTesto. When conInputNumerico is false, input stays null and is used
            // only inside the branch below, and Ricomincia takes Elimina's place.
            InputNumerico input = conInputNumerico ? InputNumerico(e) : null;
            // PulsanteQuadrato puts the button one level down, so a click path looks like
            // "Esercizio/PanelPulsantiDestra/Avanti/PulsanteQuadrato".
            PulsanteQuadrato("Avanti", destra, Chiama(script, "GeneraEsercizio"));
            PulsanteQuadrato("Conferma", destra, Chiama(script, "Conferma"));
            if (conInputNumerico)
            {
                PulsanteQuadrato("Elimina", destra, input.SvuotaCasellaTesto);
            }
            else
            {
                PulsanteQuadrato("Ricomincia", destra, Chiama(script, "Ricomincia"));
            }
            PulsanteQuadrato("Colora", destra, Chiama(script, "PulsanteColoraCannuccia"));
            PulsanteQuadrato("Decolora", destra, Chiama(script, "PulsanteDecoloraCannuccia"));

            // Stampa, ascolto e ritorno al menu
            Transform sinistra = Crea("PanelPulsantiSinistra", e).transform;
            // The label goes under the inner button: "…/Stampa/PulsanteQuadrato/TestoPulsante".
            TestoPulsante(PulsanteQuadrato("Stampa", sinistra, Chiama(script, "AvviaStampa")), "pulsante_stampa");
            TestoPulsante(PulsanteQuadrato("Ascolta", sinistra, Chiama(script, "Parla")), "pulsante_ascolta");
            // Temporary files are deleted before returning to the previous scene, because
            // listeners run in the order added.
            Button menu = PulsanteQuadrato("Menu", sinistra, sceneLoader.EliminaFileTemporanei);
            menu.onClick.AddListener(sceneLoader.TornaScenaPrecedente);
            TestoPulsante(menu, "pulsante_menu");

            Transform pannelloCannucce = Crea("PanelCannucce", e).transform;
            // The sparse layout puts the straws in PanelSpazioCannucce and adds a finished-number
            // area with 2 bundles and 9 straw images. Otherwise, 9 bundles go in the tens box and
            // the straws in the units box.
            if (cannucceSparse)
            {
                Cannucce(Crea("PanelSpazioCannucce", pannelloCannucce).transform, quanteCannucce);
                Transform finito = Crea("PanelSpazioNumeroFinito", pannelloCannucce).transform;
                Fascetti(finito, 2);
                for (int i = 0; i < 9; i++)
                {
                    Crea("ImgCannuccia" + i, finito).AddComponent<Image>();
                }
            }
            else
            {
                Fascetti(Crea("Decine", Crea("ScatolaDecine", pannelloCannucce).transform).transform, 9);
                Cannucce(Crea("Unita", Crea("ScatolaUnita", pannelloCannucce).transform).transform, quanteCannucce);
            }
            if (conFascetta)
            {
                Pulsante("ButtonFascetta", pannelloCannucce, Chiama(script, "RaggruppaDecina"));
            }

            if (tipo == typeof(Es5))
            {
                // Each Es5 button calls the script method of the same name, so ButtonPiuDa calls
                // PiuDa.
                foreach (string nome in new[] { "PiuDa", "MenoDa", "PiuU", "MenoU" })
                {
                    Pulsante("Button" + nome, pannelloCannucce, Chiama(script, nome));
                }
                Transform consegna = Crea("PanelConsegna", e).transform;
                PulsanteQuadrato("DimmiConsegna", consegna, Chiama(script, "SintesiParla"));
                Crea("TestoConsegna", consegna).AddComponent<TextMeshProUGUI>();
                Transform risultato = Crea("PanelRisultato", e).transform;
                Crea("TextDa", risultato).AddComponent<TextMeshProUGUI>();
                Crea("TextU", risultato).AddComponent<TextMeshProUGUI>();
            }
        }

        //----------
        // Casella del numero e tastierino da 0 a 9
        static InputNumerico InputNumerico(Transform padre)
        {
            GameObject oggetto = Crea("InputNumerico", padre);
            InputNumerico input = oggetto.AddComponent<InputNumerico>();
            // The input accepts at most two digits.
            Imposta(input, "maxCifreNumero", 2);
            Transform completo = Crea("PanelCompleto", oggetto.transform).transform;
            GameObject casella = Crea("PanelTesto", completo);
            casella.AddComponent<Image>();
            Crea("TestoNumero", casella.transform).AddComponent<TextMeshProUGUI>();
            Transform tastiera = Crea("PanelTastieraNumerica", completo).transform;
            for (int i = 0; i < 10; i++)
            {
                // The copy is needed because the for variable is shared by all the lambdas.
                // Without it, every key would pass the final value, 10.
                int cifra = i;
                Pulsante("btn" + i, tastiera, () => input.CliccatoPulsanteNumero(cifra));
            }
            return input;
        }

        //----------
        static void Cannucce(Transform padre, int quante)
        {
            for (int i = 0; i < quante; i++)
            {
                GameObject cannuccia = Crea("Cannuccia" + i, padre);
                // Straws are spaced 20 units apart along x, so Cannuccia3 sits at x = 60.
                cannuccia.transform.localPosition = new Vector3(i * 20, 0, 0);
                Cannuccia script = cannuccia.AddComponent<Cannuccia>();
                GameObject immagine = Crea("Image", cannuccia.transform);
                immagine.AddComponent<Image>();
                // The clickable part is the child "Image". Its Button calls the parent's Cannuccia
                // script.
                immagine.AddComponent<Button>().onClick.AddListener(script.CliccataCannuccia);
            }
        }

        //----------
        static void Fascetti(Transform padre, int quanti)
        {
            for (int i = 0; i < quanti; i++)
            {
                Crea("Decina" + i, padre).AddComponent<Image>().sprite = new Sprite("fascetto");
            }
        }

        //----------
        static GameObject Sfondo(string nome, string colore, GameObject prefabs)
        {
            GameObject sfondo = Crea(nome, prefabs.transform);
            // Each background gets the tag "BackgroundPrefab" and a plain image coloured from the
            // hex string.
            sfondo.tag = "BackgroundPrefab";
            ColorUtility.TryParseHtmlString(colore, out Color c);
            sfondo.AddComponent<Image>().color = c;
            return sfondo;
        }

        //----------
        static GameObject Crea(string nome, Transform padre = null)
        {
            GameObject oggetto = new GameObject(nome);
            // A null parent leaves the object at the root, where Trova looks up first path
            // segments.
            oggetto.transform.SetParent(padre);
            return oggetto;
        }

        //----------
        static TextMeshProUGUI Testo(string nome, Transform padre, string chiave)
        {
            GameObject oggetto = Crea(nome, padre);
            TextMeshProUGUI testo = oggetto.AddComponent<TextMeshProUGUI>();
            // Every text gets the material "testo_default", which Mostra prints next to it. The
            // LocalisedText key sets what the text shows.
            testo.fontMaterial = new Material("testo_default");
            oggetto.AddComponent<LocalisedText>().key = chiave;
            return testo;
        }

        //----------
        static Button Pulsante(string nome, Transform padre, UnityAction azione)
        {
            GameObject oggetto = Crea(nome, padre);
            oggetto.AddComponent<Image>();
            Button pulsante = oggetto.AddComponent<Button>();
            pulsante.onClick.AddListener(azione);
            return pulsante;
        }

        //----------
        static Button PulsanteQuadrato(string nome, Transform padre, UnityAction azione)
        {
            return Pulsante("PulsanteQuadrato", Crea(nome, padre).transform, azione);
        }

        //----------
        static Button PulsanteConTesto(string nome, Transform padre, string chiave)
        {
            // An empty placeholder listener. Callers add the real actions afterwards.
            Button pulsante = Pulsante(nome, padre, () => { });
            TestoPulsante(pulsante, chiave);
            return pulsante;
        }

        //----------
        static void TestoPulsante(Button pulsante, string chiave)
        {
            Testo("TestoPulsante", pulsante.transform, chiave);
        }

        //----------
        static PulsanteTesto MaterialiTesto(Button pulsante)
        {
            PulsanteTesto materiali = pulsante.gameObject.AddComponent<PulsanteTesto>();
            Imposta(materiali, "materialeDisabilitato", new Material("testo_disabilitato"));
            Imposta(materiali, "materialeSelezionato", new Material("testo_selezionato"));
            return materiali;
        }

        //----------
        static T Controllo<T>(string nome, Transform padre, string chiave) where T : Component
        {
            // The control component sits on the named object and the label on its child
            // "Etichetta", so "set PanelImpostazioni/Volume 0.5" reaches the slider.
            GameObject oggetto = Crea(nome, padre);
            Testo("Etichetta", oggetto.transform, chiave);
            return oggetto.AddComponent<T>();
        }

        //----------
        static void Attivazione(Button pulsante, GameObject[] daAttivare, GameObject[] daDisattivare)
        {
            ElementActivationToggle attivazione = pulsante.gameObject.AddComponent<ElementActivationToggle>();
            Imposta(attivazione, "elementiDaAttivare", daAttivare);
            Imposta(attivazione, "elementiDaDisattivare", daDisattivare);
            // The toggle listener is added after the button's own, so it runs after any listener
            // added at creation.
            pulsante.onClick.AddListener(attivazione.ToggleElements);
        }

        //----------
        // Un metodo pubblico dello script scelto per nome, come un collegamento dell'inspector
        static UnityAction Chiama(Component script, string metodo)
        {
            // The method is looked up once, while the scene is built, among public parameterless
            // methods. If none matches, info is null and the failure shows only when the button is
            // clicked: a NullReferenceException that Button.Clicca logs. Exceptions the script
            // throws arrive wrapped in TargetInvocationException.
            MethodInfo info = script.GetType().GetMethod(metodo, Type.EmptyTypes);
            return () => info.Invoke(script, null);
        }

        //----------
        // Riempie un campo serializzato, anche privato, come fa il caricatore delle scene di Unity
        static void Imposta(object oggetto, string campo, object valore)
        {
            // A misspelled field name makes GetField return null, so this line throws
            // NullReferenceException while the scene is built. A value of the wrong type makes
            // SetValue throw ArgumentException.
            oggetto.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(oggetto, valore);
        }
    }
}
