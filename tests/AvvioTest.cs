/*
 * Checks startup and the menu end to end through the Ambiente helpers. It covers starting from a
 * saved or missing language preference, localised text and small caps, and the settings panel
 * applying, saving, restoring and resetting values. It also covers keyboard shortcuts, navigation,
 * and the clamping and defaults of PlayerPrefsController. Each test begins with Prepara or Avvia,
 * so it gets fresh preferences and a fresh console; tests that need saved values write them to
 * disk and then call Riavvia.
 */
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Test.Ambiente;

namespace Test
{
    // L'avvio dal Loader al menu, i testi localizzati, le impostazioni e il menu, come li unisce l'ospite
    public class AvvioTest
    {
        /// <summary>
        /// A saved language wins over the system culture; with nothing saved, it-IT and fr-FR both
        /// end up on Italian.
        /// </summary>
        [Theory]
        [InlineData("en", "it-IT", "en")]
        [InlineData(null, "it-IT", "it")]
        [InlineData(null, "fr-FR", "it")]
        public void AvvioCreaCartelleCaricaLinguaEVaAlMenu(string salvata, string cultura, string attesa)
        {
            Prepara(cultura);
            // The temporary folder is shared by all tests, so it is removed here to check that
            // startup recreates the user folders.
            if (Directory.Exists(DatiUtente))
            {
                Directory.Delete(DatiUtente, true);
            }
            if (salvata != null)
            {
                PlayerPrefsController.SetLanguagePref(salvata);
                PlayerPrefsController.SavePrefsToDisk();
                // Riavvia is used rather than Avvia, because Avvia would call Prepara again and
                // switch to a new, empty preferences file.
                Riavvia();
            }
            else
            {
                Esempio.Programma.Avvia();
            }

            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal(attesa, LocalisationManager.instance.GetLinguaCorrente());
            foreach (string sottocartella in new[] { "tmp", "Report", "Feedback" })
            {
                Assert.True(Directory.Exists(Path.Combine(DatiUtente, sottocartella)));
            }
            // The speech call is expected to appear in the captured console with the [voce]
            // prefix.
            SintesiVocale.Parla("ciao");
            Assert.Contains("[voce] ciao", Uscita);
        }

        //----------
        [Fact]
        public void TestiNellaLinguaCorrenteChiaveMancanteEMaiuscoletto()
        {
            Prepara();
            // Small caps is saved before the restart so the menu reads it at startup.
            PlayerPrefsController.SetMaiuscolettoPref(true);
            PlayerPrefsController.SavePrefsToDisk();
            Riavvia();

            TMP_Text esci = Testo("PulsantiMenu/Esci/TestoPulsante");
            Assert.Equal("Esci", esci.text);
            Assert.Equal(FontStyles.SmallCaps, esci.fontStyle);

            GameObject prova = new GameObject("Prova");
            TMP_Text testo = prova.AddComponent<TextMeshProUGUI>();
            // The key has surrounding spaces; the expected text shows it trimmed and, with no
            // translation, displayed as the key itself.
            prova.AddComponent<LocalisedText>().key = " chiave_che_non_esiste ";
            // LocalisedText fills the text during a frame, so one frame must run before the check.
            Motore.EseguiFrame();
            Assert.Equal("chiave_che_non_esiste", testo.text);
        }

        //----------
        [Fact]
        public void ImpostazioniCambianoSubitoSiSalvanoESiRipristinano()
        {
            Avvia();
            Comando("click Impostazioni");

            // Each setting takes effect on its own command, before saving: volume, language
            // (option 1 gives English), background and small caps.
            Comando("set PanelImpostazioni/Volume 0.3");
            Assert.Equal(0.3f, AudioListener.volume, 3);
            Comando("set PanelImpostazioni/Lingua 1");
            Assert.Equal("Quit", Testo("PulsantiMenu/Esci/TestoPulsante").text);
            TMP_Dropdown sfondi = Trova("PanelImpostazioni/Sfondo").GetComponent<TMP_Dropdown>();
            // The background option is found by its text, so the test does not depend on option
            // order.
            Comando("set PanelImpostazioni/Sfondo " + sfondi.options.FindIndex(o => o.text == "sfondo_prato"));
            Assert.Equal(new[] { "SfondoPrato(Clone)" }, Figli("Sfondo"));
            Comando("set PanelImpostazioni/Maiuscoletto true");
            Assert.Equal(FontStyles.SmallCaps, Testo("Titolo").fontStyle);
            Comando("click PanelImpostazioni/CartellaFeedback");
            Comando("click PanelImpostazioni/CartellaReport");
            // Opening the two user folders must not log an exception.
            Assert.DoesNotContain("ECCEZIONE", Uscita);
            Comando("click PanelImpostazioni/Salva");

            // The volume is changed in memory so that the value seen after Riavvia can only come
            // from the saved file.
            AudioListener.volume = 1f;
            Riavvia();
            Assert.Equal(0.3f, AudioListener.volume, 3);
            Assert.Equal("Quit", Testo("PulsantiMenu/Esci/TestoPulsante").text);
            Assert.Equal(new[] { "SfondoPrato(Clone)" }, Figli("Sfondo"));
            Assert.Equal(FontStyles.SmallCaps, Testo("Titolo").fontStyle);

            Comando("click Impostazioni");
            // Reset removes the saved language, stays on the menu and brings back Italian, the sky
            // background and the normal font style.
            Comando("click PanelImpostazioni/Ripristina");
            Assert.False(PlayerPrefs.HasKey("Language"));
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal("Esci", Testo("PulsantiMenu/Esci/TestoPulsante").text);
            Assert.Equal(new[] { "SfondoCielo(Clone)" }, Figli("Sfondo"));
            Assert.Equal(FontStyles.Normal, Testo("Titolo").fontStyle);
        }

        //----------
        [Fact]
        public void MenuPannelloScorciatoieEserciziEUscita()
        {
            Avvia();
            GameObject pannello = Trova("PanelImpostazioni");
            Animator animazione = Trova("Impostazioni").GetComponent<Animator>();

            Comando("key LeftControl+I");
            Assert.True(pannello.activeSelf);
            Assert.Equal("menu_disabilitato", Testo("PulsantiMenu/Es1/TestoPulsante").fontMaterial.name);
            Assert.Equal("Normal", animazione.ultimoTrigger);
            // Holding both keys for one more frame must leave the last trigger at Normal.
            Input.PremiTasto(KeyCode.LeftControl);
            Input.PremiTasto(KeyCode.I);
            Motore.EseguiFrame();
            Assert.Equal("Normal", animazione.ultimoTrigger);
            // The keys are released so later commands start with no key held.
            Input.RilasciaTasto(KeyCode.LeftControl);
            Input.RilasciaTasto(KeyCode.I);

            // Escape closes the panel and gives the buttons their default material back.
            Comando("key Escape");
            Assert.False(pannello.activeSelf);
            Assert.Equal("testo_default", Testo("PulsantiMenu/Es1/TestoPulsante").fontMaterial.name);
            Comando("click Impostazioni");
            Assert.True(pannello.activeSelf);
            Comando("click PanelImpostazioni/Chiudi");
            Assert.False(pannello.activeSelf);

            Comando("click PulsantiMenu/Es3");
            Assert.Equal("Es3", SceneManager.GetActiveScene().name);
            // The menu button in the exercise's left panel leads back to the menu scene.
            Comando("click Esercizio/PanelPulsantiSinistra/Menu/PulsanteQuadrato");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            Comando("click PulsantiMenu/Esci");
            // Esci is checked only through the quit request flag.
            Assert.True(Application.UscitaRichiesta);
        }

        //----------
        [Fact]
        public void PreferenzeVolumeLinguaMaiuscolettoSfondo()
        {
            Prepara("ja-JP");
            // Volume is clamped to the range 0 to 1: 1.7 reads back as 1 and -2 as 0.
            PlayerPrefsController.SetVolumePref(1.7f);
            Assert.Equal(1f, PlayerPrefsController.GetVolumePref());
            PlayerPrefsController.SetVolumePref(-2f);
            Assert.Equal(0f, PlayerPrefsController.GetVolumePref());

            // With no saved language, the preference follows the current UI culture at the moment
            // it is read: ja-JP gives en, and de-DE gives de without any restart.
            Assert.Equal("en", PlayerPrefsController.GetLanguagePref());
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Assert.Equal("de", PlayerPrefsController.GetLanguagePref());

            PlayerPrefsController.SetMaiuscolettoPref(true);
            // The flag is stored as an int, 1 or 0.
            Assert.Equal(1, PlayerPrefs.GetInt("Maiuscoletto"));
            PlayerPrefsController.SetMaiuscolettoPref(false);
            Assert.Equal(0, PlayerPrefs.GetInt("Maiuscoletto"));

            // Background names are stored trimmed.
            PlayerPrefsController.SetSfondoPref("  sfondo_prato ");
            Assert.Equal("sfondo_prato", PlayerPrefsController.GetSfondoPref());
        }

        //----------
        [Fact]
        public void LinguaSenzaFileEChiaveMancante()
        {
            Avvia();
            // A language with no file is logged, leaves the manager ready, and unknown keys come
            // back unchanged.
            LocalisationManager.instance.LoadLanguageFile("xx");

            Assert.Contains("Cannot find file", Uscita);
            Assert.True(LocalisationManager.instance.GetIsReady());
            Assert.Equal("menu_esci", LocalisationManager.instance.GetLocalisedValue("menu_esci"));
        }

        //----------
        [Fact]
        public void SfondoSconosciutoTornaAlDefaultEVieneRifiutato()
        {
            Prepara();
            // An unknown background saved in preferences makes startup fall back to the sky
            // background.
            PlayerPrefsController.SetSfondoPref("sfondo_luna");
            PlayerPrefsController.SavePrefsToDisk();
            Riavvia();
            Assert.Equal(new[] { "SfondoCielo(Clone)" }, Figli("Sfondo"));

            BackgroundLoader sfondi = Trova("Sfondo").GetComponent<BackgroundLoader>();
            // Loading the unknown background directly logs a rejection and keeps both the current
            // name and the instantiated child as they were.
            sfondi.LoadBackground("sfondo_luna");
            Motore.EseguiFrame();
            Assert.Contains("non è tra i dizionari supportati", Uscita);
            Assert.Equal("sfondo_cielo", sfondi.GetNomeSfondoCorrente());
            Assert.Equal(new[] { "SfondoCielo(Clone)" }, Figli("Sfondo"));
        }
    }
}
