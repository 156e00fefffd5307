/*
 * Plays the five straw exercises through the same host commands a user would give. Apri starts the
 * program, seeds Random and opens an exercise from the menu, while Clic, Digita and the straw
 * helpers press buttons and read the scene back by path. Tests check counters, colours and sounds
 * for right and wrong answers, tying a bundle of ten, the numeric keypad's limits and blinking,
 * and the PDF reports written under DatiUtente. Counts such as the number of straws are read from
 * the scene after opening, so each expected answer is computed by the test rather than fixed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Test.Ambiente;

namespace Test
{
    // Gli esercizi aperti dal menu e giocati coi pulsanti della scena, il riscontro esatto/errato,
    // il tastierino numerico e il report in PDF
    public class EserciziTest
    {
        const string DESTRA = "Esercizio/PanelPulsantiDestra/";
        const string CANNUCCE = "Esercizio/PanelCannucce/";
        /// <summary>
        /// Colour strings as compared against Image.color.ToString(): white, green for a right
        /// answer and orange for a wrong one.
        /// </summary>
        const string BIANCO = "#FFFFFF";
        const string VERDE = "#80FF80";
        const string ARANCIO = "#FF9900";

        //----------
        static void Apri(string esercizio, int seme)
        {
            Avvia();
            // Seeding after Avvia and before opening the exercise makes the generated exercise
            // repeat for a given seed.
            UnityEngine.Random.InitState(seme);
            Comando("click PulsantiMenu/" + esercizio);
            Assert.Equal(esercizio, SceneManager.GetActiveScene().name);
        }

        //----------
        static void Clic(string pulsante, int volte = 1)
        {
            for (int i = 0; i < volte; i++)
            {
                // Each press goes through Comando, so each is followed by a second of frames;
                // volte 0 presses nothing.
                Comando("click " + DESTRA + pulsante + "/PulsanteQuadrato");
            }
        }

        //----------
        static void Digita(int numero)
        {
            // One keypad button per decimal digit: 47 clicks btn4 and then btn7.
            foreach (char cifra in numero.ToString())
            {
                Comando("click Esercizio/InputNumerico/PanelCompleto/PanelTastieraNumerica/btn" + cifra);
            }
        }

        //----------
        static Cannuccia[] CannucceVisibili(string pannello)
        {
            // Passing false skips inactive objects, and GetVisibile then drops straws that are
            // active but not visible.
            return Trova(CANNUCCE + pannello).transform.GetComponentsInChildren<Cannuccia>(false)
                .Where(c => c.GetVisibile()).ToArray();
        }

        //----------
        static int Attivi(string pannello, string prefisso)
        {
            // Only direct children are considered, and activeSelf reads each child's own flag, not
            // whether its parents are active.
            return Figli(CANNUCCE + pannello).Count(n => n.StartsWith(prefisso) && Trova(CANNUCCE + pannello + "/" + n).activeSelf);
        }

        //----------
        static string Colore(string percorso)
        {
            return Trova(percorso).GetComponent<Image>().color.ToString();
        }

        //----------
        static string Esatti()
        {
            // Counters are read as the text on screen, so they are compared as strings.
            return Testo("Esercizio/EsattoErrato/ContEsatti").text;
        }

        //----------
        static string Errati()
        {
            return Testo("Esercizio/EsattoErrato/ContErrati").text;
        }

        //----------
        [Fact]
        public void Es1ColoraLegaIlFascettoEContaLeCannucce()
        {
            Apri("Es1", 2);
            int quante = CannucceVisibili("PanelSpazioCannucce").Length;
            // With seed 2 the count lies between 11 and 19, so one ten can be tied and some straws
            // remain.
            Assert.InRange(quante, 11, 19);

            // Tying before ten straws are coloured is the first error, and confirming before any
            // bundle is the second; each plays its own sound.
            Comando("click " + CANNUCCE + "ButtonFascetta");
            Assert.Equal("1", Errati());
            Assert.Contains("[suono] Es1_vociErrato0", Uscita);
            Clic("Conferma");
            Assert.Equal("2", Errati());
            Assert.Contains("[suono] Es1_vociErrato2", Uscita);

            Clic("Colora", 10);
            string[] colori = Enumerable.Range(0, 10)
                .Select(i => Colore(CANNUCCE + "PanelSpazioCannucce/Cannuccia" + i + "/Image")).ToArray();
            // Coloured straws come in groups of five: the first five share one colour and the next
            // five share another.
            Assert.Single(colori.Take(5).Distinct());
            Assert.Single(colori.Skip(5).Distinct());
            Assert.NotEqual(colori[0], colori[5]);
            // Decolora undoes the last colouring, so Cannuccia9 returns to the uncoloured blue,
            // and clicking it colours it again with its earlier colour.
            Clic("Decolora");
            Assert.Equal("#6B90CA", Colore(CANNUCCE + "PanelSpazioCannucce/Cannuccia9/Image"));
            Comando("click " + CANNUCCE + "PanelSpazioCannucce/Cannuccia9/Image");
            Assert.Equal(colori[9], Colore(CANNUCCE + "PanelSpazioCannucce/Cannuccia9/Image"));

            Comando("click " + CANNUCCE + "ButtonFascetta");
            // Tying moves ten straws out into the first ten slot, leaving quante - 10 in the
            // space.
            Assert.True(Trova(CANNUCCE + "PanelSpazioNumeroFinito/Decina0").activeSelf);
            Assert.Equal(quante - 10, CannucceVisibili("PanelSpazioCannucce").Length);
            Clic("Conferma");
            // After the bundle is confirmed, the remaining straws appear as images in the
            // finished-number panel.
            Assert.Equal(quante - 10, Attivi("PanelSpazioNumeroFinito", "ImgCannuccia"));

            // One more than the real count is the third error and turns the box orange.
            Digita(quante + 1);
            Clic("Conferma");
            Assert.Equal("3", Errati());
            Assert.Equal(ARANCIO, Colore("Esercizio/InputNumerico/PanelCompleto/PanelTesto"));
            // Elimina empties the box, so the right number is typed from scratch.
            Clic("Elimina");
            Digita(quante);
            Clic("Conferma");
            Assert.Equal("1", Esatti());
            Assert.Equal(VERDE, Colore("Esercizio/InputNumerico/PanelCompleto/PanelTesto"));

            Clic("Avanti");
            // Avanti clears the ten slot and the typed number, and shows a new set of straws.
            Assert.False(Trova(CANNUCCE + "PanelSpazioNumeroFinito/Decina0").activeSelf);
            Assert.Equal("", Testo("Esercizio/InputNumerico/PanelCompleto/PanelTesto/TestoNumero").text);
            Assert.NotEmpty(CannucceVisibili("PanelSpazioCannucce"));
        }

        //----------
        [Fact]
        public void Es2MescolaLeCannucceEChiedeIlFascettoPrimaDelNumero()
        {
            Apri("Es2", 5);
            Cannuccia[] tutte = Trova(CANNUCCE + "PanelSpazioCannucce").transform.GetComponentsInChildren<Cannuccia>(true);
            float[] posizioni = tutte.Select(c => c.transform.localPosition.x).ToArray();
            // The 20 straws, hidden ones included, sit at x = 0, 20, ..., 380, with each position
            // used once.
            Assert.Equal(Enumerable.Range(0, 20).Select(i => i * 20f), posizioni.OrderBy(x => x));
            // Names are "Cannuccia" followed by an index, so Substring(9) is the index; Cannuccia7
            // would sit at 140 if nothing were shuffled, and at least one straw must sit
            // elsewhere.
            Assert.Contains(tutte, c => c.transform.localPosition.x != int.Parse(c.name.Substring(9)) * 20);

            int quante = CannucceVisibili("PanelSpazioCannucce").Length;
            Assert.InRange(quante, 10, 19);
            // Confirming before tying is an error and plays the Errato2 sound.
            Clic("Conferma");
            Assert.Equal("1", Errati());
            Assert.Contains("[suono] Es2_vociErrato2", Uscita);

            // Then the full path follows: ten coloured, tied, bundle confirmed, count typed.
            Clic("Colora", 10);
            Comando("click " + CANNUCCE + "ButtonFascetta");
            Clic("Conferma");
            Digita(quante);
            Clic("Conferma");
            Assert.Equal("1", Esatti());
        }

        //----------
        [Fact]
        public void Es3DecineEUnitaDaLeggere()
        {
            Apri("Es3", 1);
            // Tens are counted from active Decina children and units from visible straws, so the
            // answer is decine * 10 + unita.
            int decine = Attivi("ScatolaDecine/Decine", "Decina");
            int unita = CannucceVisibili("ScatolaUnita/Unita").Length;
            Assert.InRange(decine, 1, 9);

            Digita(decine * 10 + unita + 1);
            Clic("Conferma");
            Assert.Equal("1", Errati());
            Clic("Elimina");
            Digita(decine * 10 + unita);
            Clic("Conferma");
            Assert.Equal("1", Esatti());
            Assert.True(Trova(DESTRA + "Avanti/PulsanteQuadrato").GetComponent<Button>().interactable);
            // Ascolta plays the exercise's instruction sound again.
            Comando("click Esercizio/PanelPulsantiSinistra/Ascolta/PulsanteQuadrato");
            Assert.Contains("[suono] Es3_voceConsegna", Uscita);
        }

        //----------
        [Fact]
        public void Es4LegaLaDecinaInPiuPoiScriveIlNumero()
        {
            Apri("Es4", 3);
            int decine = Attivi("ScatolaDecine/Decine", "Decina");
            int unita = CannucceVisibili("ScatolaUnita/Unita").Length;
            // Here the units are between 10 and 19, so a ten has to be tied before the number is
            // written.
            Assert.InRange(unita, 10, 19);

            Clic("Conferma");
            Assert.Contains("[suono] Es4_vociErrato2", Uscita);
            // Tying with only four straws coloured is the second error.
            Clic("Colora", 4);
            Comando("click " + CANNUCCE + "ButtonFascetta");
            Assert.Contains("[suono] Es4_vociErrato0", Uscita);
            Assert.Equal("2", Errati());

            // Six more make ten, so this tie succeeds: one more ten and ten fewer units.
            Clic("Colora", 6);
            Comando("click " + CANNUCCE + "ButtonFascetta");
            Assert.Equal(decine + 1, Attivi("ScatolaDecine/Decine", "Decina"));
            Assert.Equal(unita - 10, CannucceVisibili("ScatolaUnita/Unita").Length);
            Clic("Conferma");
            // The typed value is the original total; for example, 3 tens and 14 units make 34 both
            // before tying and after, as 4 tens and 4 units.
            Digita(decine * 10 + unita);
            Clic("Conferma");
            Assert.Equal("1", Esatti());
        }

        //----------
        [Fact]
        public void Es5CostruisceIlNumeroDettato()
        {
            Apri("Es5", 3);
            // The dictated number is the last console line starting with "[voce] ", and
            // Substring(7) drops that seven-character prefix.
            string dettato = Uscita.Split('\n').Last(r => r.StartsWith("[voce] ")).Substring(7).Trim();
            // Tens and units are taken as the digits before "decin" and "unità"; Groups[1] holds
            // only those digits.
            int decine = int.Parse(Regex.Match(dettato, @"(\d+) decin").Groups[1].Value);
            int unita = int.Parse(Regex.Match(dettato, @"(\d+) unità").Groups[1].Value);
            Assert.InRange(decine, 2, 9);

            // A single ten followed by a confirm is a wrong answer, and Ricomincia then clears the
            // tens and the TextDa counter.
            Comando("click " + CANNUCCE + "ButtonPiuDa");
            Clic("Conferma");
            Assert.Equal("1", Errati());
            Clic("Ricomincia");
            Assert.Equal("0", Testo("Esercizio/PanelRisultato/TextDa").text);
            Assert.Equal(0, Attivi("ScatolaDecine/Decine", "Decina"));

            // Ten more straws than the dictated units are added, so a ten must be tied first;
            // confirming at this point plays Errato2.
            for (int i = 0; i < 10 + unita; i++)
            {
                Comando("click " + CANNUCCE + "ButtonPiuU");
            }
            Clic("Conferma");
            Assert.Contains("[suono] Es5_vociErrato2", Uscita);
            Clic("Colora", 10);
            Comando("click " + CANNUCCE + "ButtonFascetta");
            // Tying turns those ten straws into one ten, leaving exactly the dictated units.
            Assert.Equal("1", Testo("Esercizio/PanelRisultato/TextDa").text);
            Assert.Equal(unita.ToString(), Testo("Esercizio/PanelRisultato/TextU").text);
            // The count starts at 1 because the tie already made one ten.
            for (int i = 1; i < decine; i++)
            {
                Comando("click " + CANNUCCE + "ButtonPiuDa");
            }
            Clic("Conferma");
            Assert.Equal("1", Esatti());

            Comando("click Esercizio/PanelConsegna/DimmiConsegna/PulsanteQuadrato");
            // Asking for the instruction again speaks the same line, so it appears twice in the
            // console.
            Assert.Equal(2, Regex.Matches(Uscita, Regex.Escape("[voce] " + dettato)).Count);
        }

        //----------
        [Fact]
        public void Es5TieneIlContoDelleColorateTolteORifiutate()
        {
            Apri("Es5", 6);
            for (int i = 0; i < 10; i++)
            {
                Comando("click " + CANNUCCE + "ButtonPiuU");
            }
            Clic("Colora", 10);
            // After one unit is removed and one straw is uncoloured, eight visible straws still
            // belong to a group of five, and Cannuccia9 belongs to none (-1).
            Comando("click " + CANNUCCE + "ButtonMenoU");
            Clic("Decolora");
            Assert.Equal(8, CannucceVisibili("ScatolaUnita/Unita").Count(c => c.GetCinquina() != -1));
            Assert.Equal(-1, Trova(CANNUCCE + "ScatolaUnita/Unita/Cannuccia9").GetComponent<Cannuccia>().GetCinquina());

            Clic("Ricomincia");
            // Nine tens are added, then ten units are coloured and tied twice.
            for (int i = 0; i < 9; i++)
            {
                Comando("click " + CANNUCCE + "ButtonPiuDa");
            }
            for (int i = 0; i < 10; i++)
            {
                Comando("click " + CANNUCCE + "ButtonPiuU");
            }
            Clic("Colora", 10);
            Comando("click " + CANNUCCE + "ButtonFascetta");
            Comando("click " + CANNUCCE + "ButtonFascetta");
            // Only the last console line mentioning fascetti is searched, and it must contain the
            // more-than-nine message twice; no message about coloured straws may appear anywhere.
            Assert.Equal(2, Regex.Matches(Uscita.Split('\n').Last(r => r.Contains("fascetti")), "più di 9 fascetti").Count);
            Assert.DoesNotContain("cannucce colorate", Uscita);
        }

        //----------
        [Fact]
        public void DecoloraSiSpegneQuandoNessunaCannucciaEColorata()
        {
            foreach ((string esercizio, int seme, string pannello) in new[] { ("Es1", 2, "PanelSpazioCannucce"),
                ("Es2", 5, "PanelSpazioCannucce"), ("Es3", 1, "ScatolaUnita/Unita"), ("Es4", 3, "ScatolaUnita/Unita"),
                ("Es5", 3, "ScatolaUnita/Unita") })
            {
                Apri(esercizio, seme);
                if (esercizio == "Es5")
                {
                    // Es5 gets one unit added so there is a straw to click.
                    Comando("click " + CANNUCCE + "ButtonPiuU");
                }
                // The first visible straw's image is clicked twice, colouring and then uncolouring
                // it, so Decolora is pressed with nothing coloured.
                string cannuccia = CANNUCCE + pannello + "/" + CannucceVisibili(pannello)[0].name + "/Image";
                Comando("click " + cannuccia);
                Comando("click " + cannuccia);
                Clic("Decolora");
                Assert.DoesNotContain("ECCEZIONE", Uscita);
                Assert.False(Trova(DESTRA + "Decolora/PulsanteQuadrato").GetComponent<Button>().interactable);
                Assert.DoesNotContain(CannucceVisibili(pannello), c => c.GetCinquina() != -1);

                // la decima colorata e il fascetto legato entro 0,2 s: Decolora non si riaccende
                if (esercizio != "Es3")
                {
                    // In Es5 one unit already exists, so nine more make ten.
                    for (int i = 1; esercizio == "Es5" && i < 10; i++)
                    {
                        Comando("click " + CANNUCCE + "ButtonPiuU");
                    }
                    Clic("Colora", 9);
                    // The tenth colouring bypasses Comando, so no second of frames passes before
                    // the tie.
                    Esempio.Programma.Esegui("click " + DESTRA + "Colora/PulsanteQuadrato");
                    Comando("click " + CANNUCCE + "ButtonFascetta");
                    Clic("Decolora");
                    Assert.DoesNotContain("ECCEZIONE", Uscita);
                    Assert.False(Trova(DESTRA + "Decolora/PulsanteQuadrato").GetComponent<Button>().interactable);
                }
            }
        }

        //----------
        [Fact]
        public void FacceSuoniEContatoriConImmagineUtente()
        {
            Avvia();
            string immagineSi = Path.Combine(DatiUtente, "Feedback", "img_si.png");
            File.WriteAllBytes(immagineSi, Png(64, 48));
            try
            {
                UnityEngine.Random.InitState(1);
                Comando("click PulsantiMenu/Es3");
                Image faccina = Trova("Esercizio/EsattoErrato/Faccina").GetComponent<Image>();
                // The face uses the user's img_si.png, loaded at its 64 by 48 size.
                Assert.Equal(64, faccina.sprite.texture.width);
                Assert.Equal(48, faccina.sprite.texture.height);

                int numero = Attivi("ScatolaDecine/Decine", "Decina") * 10 + CannucceVisibili("ScatolaUnita/Unita").Length;
                Digita(numero + 1);
                Clic("Conferma");
                // A wrong answer shows faccina_no and plays audio_no; a right one brings the user
                // image back and plays audio_si.
                Assert.Equal("faccina_no", faccina.sprite.name);
                Assert.Contains("[suono] audio_no", Uscita);
                Assert.Equal("1", Errati());

                Clic("Elimina");
                Digita(numero);
                Clic("Conferma");
                Assert.Equal(64, faccina.sprite.texture.width);
                Assert.Contains("[suono] audio_si", Uscita);
                Assert.Equal("1", Esatti());
            }
            finally
            {
                // DatiUtente is shared by all tests in the process, so the user image is removed
                // even when an assertion fails.
                File.Delete(immagineSi);
            }
        }

        //----------
        [Fact]
        public void TastierinoCifreMassimeEliminaELampeggio()
        {
            Apri("Es3", 1);
            TMP_Text numero = Testo("Esercizio/InputNumerico/PanelCompleto/PanelTesto/TestoNumero");
            Image casella = Trova("Esercizio/InputNumerico/PanelCompleto/PanelTesto").GetComponent<Image>();
            InputNumerico tastierino = Trova("Esercizio/InputNumerico").GetComponent<InputNumerico>();

            Digita(123);
            // The box takes at most two digits, so the 3 of 123 is dropped, and Elimina then
            // clears both remaining digits.
            Assert.Equal("12", numero.text);
            Clic("Elimina");
            Assert.Equal("", numero.text);

            tastierino.LampeggiaCasella(true);
            // Sixty frames are sampled while the box blinks, and both the translucent yellow and
            // the white must appear among them.
            string[] colori = Enumerable.Range(0, 60).Select(i => { Motore.EseguiFrame(); return casella.color.ToString(); }).ToArray();
            Assert.Contains("#FFEB0480", colori);
            Assert.Contains(BIANCO, colori);
            // Typing a digit stops the blinking and leaves the box white.
            Digita(4);
            Assert.Equal(BIANCO, casella.color.ToString());
            Assert.Equal("4", numero.text);

            // riacceso, poi spento e colorato: nessun lampeggio rimasto ridipinge la casella
            tastierino.LampeggiaCasella(true);
            Motore.EseguiSecondi(0.2f);
            tastierino.LampeggiaCasella(true);
            Motore.EseguiSecondi(0.2f);
            // After two starts and one stop, all 60 sampled frames must keep the error orange.
            tastierino.LampeggiaCasella(false);
            tastierino.CasellaTestoColoraErrato();
            colori = Enumerable.Range(0, 60).Select(i => { Motore.EseguiFrame(); return casella.color.ToString(); }).ToArray();
            Assert.All(colori, c => Assert.Equal("#FF9900", c));

            // With the keypad disabled, the click is logged and the digit is ignored.
            tastierino.SetPulsantiAttivi(false);
            Digita(5);
            Assert.Equal("4", numero.text);
            Assert.Contains("non è cliccabile", Uscita);
        }

        //----------
        [Fact]
        public void ReportInPdfConTitoloConteggiETabella()
        {
            Apri("Es3", 1);
            string report = Path.Combine(DatiUtente, "Report");
            // Emptying the report folder makes file numbering start at 1.
            foreach (string file in Directory.GetFiles(report))
            {
                File.Delete(file);
            }
            int decine = Attivi("ScatolaDecine/Decine", "Decina");
            int unita = CannucceVisibili("ScatolaUnita/Unita").Length;
            Digita(decine * 10 + unita);
            Clic("Conferma");

            Comando("click Esercizio/PanelPulsantiSinistra/Stampa/PulsanteQuadrato");
            // Each print takes the next free number, so the second print is file 2; the name is
            // year, month and day without padding, followed by the number.
            Comando("click Esercizio/PanelPulsantiSinistra/Stampa/PulsanteQuadrato");
            DateTime oggi = DateTime.Today;
            string nome = oggi.Year + "_" + oggi.Month + "_" + oggi.Day + "_";
            Assert.True(File.Exists(Path.Combine(report, nome + "2.pdf")));
            string testo = TestoPdf(Path.Combine(report, nome + "1.pdf"));
            Assert.Contains("Leggi il numero nelle scatole", testo);
            Assert.Contains("Scatole trasparenti - 1°", testo);
            // The date is compared in the current culture's long date format.
            Assert.Contains(oggi.ToString("D"), testo);
            Assert.Contains("Esatti: 1 - Errati: 0", testo);
            Assert.Contains("Numero cannucce", testo);
            Assert.Contains("Descrizione errori", testo);
            // Runs of spaces are collapsed because TestoPdf joins strings with spaces and a table
            // cell may be spread over several strings.
            Assert.Contains(decine + "da " + unita + "u", Regex.Replace(testo, " +", " "));

            StampaReport stampa = Trova("Esercizio").GetComponent<StampaReport>();
            stampa.InserisciRigaReport("Una riga del report");
            stampa.StampaDocumentoTesto(false);
            // Printing the text document after adding a row by hand gives file 3, which holds that
            // row.
            Assert.Contains("Una riga del report", TestoPdf(Path.Combine(report, nome + "3.pdf")));

            File.WriteAllBytes(Path.Combine(DatiUtente, "tmp", "disegno.png"), Png(4, 4));
            stampa.StampaTabellaImmagini(false, 2);
            // The raw file is read as Latin-1 and searched for an image object, since TestoPdf
            // sees only page text.
            string pdfImmagini = Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(report, nome + "4.pdf")));
            Assert.Matches(@"/Subtype\s*/Image", pdfImmagini);

            // un'immagine illeggibile: l'errore arriva a chi stampa e il PDF è comunque chiuso e leggibile
            File.WriteAllText(Path.Combine(DatiUtente, "tmp", "rotto.png"), "non è un png");
            // An unreadable PNG in tmp makes the print throw, yet file 5 is still closed and its
            // first page readable.
            Assert.ThrowsAny<Exception>(() => stampa.StampaTabellaImmagini(false, 2));
            Assert.Contains(oggi.ToString("D"), TestoPdf(Path.Combine(report, nome + "5.pdf")));

            // il file del report non si può creare: l'errore arriva a chi stampa, non si apre un file che non c'è
            Directory.CreateDirectory(Path.Combine(report, nome + "6.pdf"));
            Assert.Throws<UnauthorizedAccessException>(() => stampa.StampaDocumentoTesto(false));
            Directory.Delete(Path.Combine(report, nome + "6.pdf"));
            // Going back to the menu is expected to empty the tmp folder, including both images
            // written here.
            Comando("click Esercizio/PanelPulsantiSinistra/Menu/PulsanteQuadrato");
            Assert.Empty(Directory.GetFiles(Path.Combine(DatiUtente, "tmp")));
        }

        //----------
        // Il testo della prima pagina: le stringhe del contenuto, unite da spazi
        static string TestoPdf(string percorso)
        {
            // Only page 1's content stream is read, and its bytes are decoded as Latin-1 so each
            // byte maps to one character.
            PdfReader lettore = new PdfReader(percorso);
            string contenuto = Encoding.Latin1.GetString(lettore.GetPageContent(1));
            lettore.Close();
            // Each literal string in parentheses is matched, escaped characters included, and each
            // backslash escape is then replaced by the character after it: (a\)b) gives a)b.
            return string.Join(" ", Regex.Matches(contenuto, @"\(((?:\\.|[^\\)])*)\)")
                .Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1")));
        }
    }
}
